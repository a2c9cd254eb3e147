// Stand-in for Unity's pointer input module: a stand-in-only Gesture API plays presses, moves, releases and scrolls on named objects over frames and sends the pointer events to their handlers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Stand-in only. The host names the object under the pointer, where Unity's input module would raycast.
    /// Press, Move, Release and Scroll act in the next frame (the mouse or the touches of Input follow them);
    /// Click and Drag run the frames of a whole gesture. Pointer id -1 is the mouse, 0 and up are touches.
    /// Events go to the first object up the target's hierarchy that handles them, in the module's order:
    /// down, potential drag; begin drag (past the drag threshold) and drag on each move; up, click (when the
    /// pressed object also handles clicks and no other object took the drag), end drag.
    /// An object under a CanvasGroup that does not block raycasts, or inactive, receives nothing.
    /// </summary>
    public static class Gesture
    {
        class Pointer
        {
            public PointerEventData data;
            public GameObject target;
        }

        const float DoubleClickTime = 0.3f;

        static readonly List<Action> s_next = new List<Action>();
        static readonly Dictionary<int, Pointer> s_pointers = new Dictionary<int, Pointer>();
        static readonly Dictionary<int, PointerEventData.InputButton> s_buttons = new Dictionary<int, PointerEventData.InputButton>();
        static readonly SortedDictionary<int, Touch> s_touches = new SortedDictionary<int, Touch>();
        static readonly Dictionary<int, (GameObject press, float time, int count)> s_lastClicks = new Dictionary<int, (GameObject, float, int)>();

        static Gesture()
        {
            PlayerLoop.BeforeUpdate += RunFrame;
            PlayerLoop.Resetting += () =>
            {
                s_next.Clear();
                s_pointers.Clear();
                s_buttons.Clear();
                s_touches.Clear();
                s_lastClicks.Clear();
            };
        }

        /// <summary>
        /// Presses the pointer on the named object. camera: the camera it is seen through (default: none for an
        /// object with a RectTransform, as on an overlay canvas, else Camera.main).
        /// </summary>
        public static void Press(string target, Vector2 position, int pointerId = -1, PointerEventData.InputButton button = PointerEventData.InputButton.Left, Camera camera = null)
        {
            GameObject go = Find(target);
            Camera cam = camera != null ? camera : go.GetComponent<RectTransform>() != null ? null : Camera.main;
            s_buttons[pointerId] = button;
            SetInput(pointerId, position, TouchPhase.Began, true);
            s_next.Add(() => DoPress(pointerId, go, cam, position, button));
        }

        public static void Move(Vector2 position, int pointerId = -1)
        {
            SetInput(pointerId, position, TouchPhase.Moved, true);
            s_next.Add(() => DoMove(pointerId, position));
        }

        public static void Release(int pointerId = -1)
        {
            Vector2 position = pointerId < 0 ? (Vector2)Input.mousePosition : s_touches.TryGetValue(pointerId, out Touch t) ? t.position : Vector2.zero;
            SetInput(pointerId, position, TouchPhase.Ended, false);
            s_next.Add(() => DoRelease(pointerId));
        }

        /// <summary>Turns the mouse wheel over the named object.</summary>
        public static void Scroll(string target, Vector2 delta, Vector2 position = default(Vector2), Camera camera = null)
        {
            GameObject go = Find(target);
            Camera cam = camera != null ? camera : go.GetComponent<RectTransform>() != null ? null : Camera.main;
            Input.SetMousePosition(position);
            s_next.Add(() => DoScroll(go, cam, position, delta));
        }

        /// <summary>Press in one frame, release in the next (two frames run).</summary>
        public static void Click(string target, Vector2 position = default(Vector2), PointerEventData.InputButton button = PointerEventData.InputButton.Left, Camera camera = null)
        {
            Press(target, position, -1, button, camera);
            PlayerLoop.RunFrames(1);
            Release();
            PlayerLoop.RunFrames(1);
        }

        /// <summary>Press at from, move to to in equal steps (one a frame), release (steps + 2 frames run).</summary>
        public static void Drag(string target, Vector2 from, Vector2 to, int steps = 10, int pointerId = -1, Camera camera = null)
        {
            Press(target, from, pointerId, PointerEventData.InputButton.Left, camera);
            PlayerLoop.RunFrames(1);
            for (int i = 1; i <= steps; i++)
            {
                Move(from + (to - from) * ((float)i / steps), pointerId);
                PlayerLoop.RunFrames(1);
            }
            Release(pointerId);
            PlayerLoop.RunFrames(1);
        }

        static GameObject Find(string target)
        {
            GameObject go = GameObject.Find(target);
            if (go == null) throw new ArgumentException("Gesture target '" + target + "' is not an active GameObject.");
            return go;
        }

        static void SetInput(int pointerId, Vector2 position, TouchPhase phase, bool held)
        {
            if (pointerId < 0)
            {
                Input.SetMousePosition(position);
                Input.SetKey(KeyCode.Mouse0 + (s_buttons.TryGetValue(pointerId, out var button) ? (int)button : 0), held);
                return;
            }
            s_touches[pointerId] = new Touch { position = position, phase = phase };
            Input.SetTouches(s_touches.Values.ToArray());
        }

        // ---- the input module's frame ----

        static void RunFrame()
        {
            List<Action> actions = s_next.ToList();
            s_next.Clear();
            foreach (Action action in actions) action();

            // Ended touches are gone in the next frame; the others hold still unless moved again.
            if (s_touches.Count == 0) return;
            foreach (int id in s_touches.Keys.ToList())
            {
                Touch t = s_touches[id];
                if (t.phase == TouchPhase.Ended) s_touches.Remove(id);
                else s_touches[id] = new Touch { position = t.position, phase = TouchPhase.Stationary };
            }
            Input.SetTouches(s_touches.Values.ToArray());
        }

        static void DoPress(int id, GameObject go, Camera cam, Vector2 position, PointerEventData.InputButton button)
        {
            var data = new PointerEventData(EventSystem.current)
            {
                pointerId = id, position = position, pressPosition = position, button = button,
                eligibleForClick = true, useDragThreshold = true,
            };
            data.eventCamera = cam;
            GameObject over = Hittable(go) ? go : null;
            s_pointers[id] = new Pointer { data = data, target = over };
            if (over == null) return;

            data.pointerCurrentRaycast = Cast(over, position, cam);
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(over, data, (h, d) => h.OnPointerDown(d)) ?? GetEventHandler<IPointerClickHandler>(over);
            float now = Time.unscaledTime;
            data.clickCount = s_lastClicks.TryGetValue(id, out var last) && last.press == pressed && now - last.time < DoubleClickTime ? last.count + 1 : 1;
            s_lastClicks[id] = (pressed, now, data.clickCount);
            data.pointerPress = pressed;
            data.pointerDrag = GetEventHandler<IDragHandler>(over);
            if (data.pointerDrag != null) Execute<IInitializePotentialDragHandler>(data.pointerDrag, data, (h, d) => h.OnInitializePotentialDrag(d));
        }

        static void DoMove(int id, Vector2 position)
        {
            if (!s_pointers.TryGetValue(id, out Pointer p)) return;
            PointerEventData data = p.data;
            data.delta = position - data.position;
            data.position = position;
            if (p.target == null) return;
            data.pointerCurrentRaycast = Cast(p.target, position, data.eventCamera);
            if (data.pointerDrag == null) return;

            float threshold = EventSystem.current != null ? EventSystem.current.pixelDragThreshold : 10;
            if (!data.dragging && (!data.useDragThreshold || (position - data.pressPosition).sqrMagnitude >= threshold * threshold))
            {
                Execute<IBeginDragHandler>(data.pointerDrag, data, (h, d) => h.OnBeginDrag(d));
                data.dragging = true;
            }
            if (!data.dragging) return;
            if (data.pointerPress != data.pointerDrag)
            {
                // Another object took the drag: the pressed one is released and gets no click.
                if (data.pointerPress != null) Execute<IPointerUpHandler>(data.pointerPress, data, (h, d) => h.OnPointerUp(d));
                data.eligibleForClick = false;
                data.pointerPress = null;
            }
            Execute<IDragHandler>(data.pointerDrag, data, (h, d) => h.OnDrag(d));
        }

        static void DoRelease(int id)
        {
            if (!s_pointers.TryGetValue(id, out Pointer p)) return;
            s_pointers.Remove(id);
            PointerEventData data = p.data;
            if (p.target == null) return;

            if (data.pointerPress != null) Execute<IPointerUpHandler>(data.pointerPress, data, (h, d) => h.OnPointerUp(d));
            if (data.pointerPress != null && data.eligibleForClick && data.pointerPress == GetEventHandler<IPointerClickHandler>(p.target))
                Execute<IPointerClickHandler>(data.pointerPress, data, (h, d) => h.OnPointerClick(d));
            if (data.pointerDrag != null && data.dragging) Execute<IEndDragHandler>(data.pointerDrag, data, (h, d) => h.OnEndDrag(d));
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.pointerDrag = null;
            data.dragging = false;
        }

        static void DoScroll(GameObject go, Camera cam, Vector2 position, Vector2 delta)
        {
            if (!Hittable(go)) return;
            var data = new PointerEventData(EventSystem.current) { pointerId = -1, position = position, scrollDelta = delta };
            data.eventCamera = cam;
            data.pointerCurrentRaycast = Cast(go, position, cam);
            ExecuteHierarchy<IScrollHandler>(go, data, (h, d) => h.OnScroll(d));
        }

        // ---- targets and handlers ----

        static bool Hittable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            // The physics raycaster hits enabled colliders only: an object with colliders, none enabled, is not hit.
            Collider[] colliders = go.GetComponents<Collider>();
            if (colliders.Length > 0 && !colliders.Any(c => c.enabled)) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.blocksRaycasts) return false;
            return true;
        }

        static RaycastResult Cast(GameObject go, Vector2 position, Camera cam)
        {
            var result = new RaycastResult { screenPosition = position };
            if (cam == null) return result;
            Ray ray = cam.ScreenPointToRay(position);
            foreach (Collider c in go.GetComponents<Collider>())
            {
                if (!c.enabled || !c.Raycast(ray, float.PositiveInfinity, out RaycastHit hit)) continue;
                result.worldPosition = hit.point;
                result.worldNormal = hit.normal;
                break;
            }
            return result;
        }

        static IEnumerable<T> Handlers<T>(GameObject go)
        {
            return go.GetComponents(typeof(T)).Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).Cast<T>();
        }

        static GameObject GetEventHandler<T>(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }

        static void Execute<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> send)
        {
            if (!target) return;
            foreach (T handler in Handlers<T>(target).ToList())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
                try { send(handler, data); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> send)
        {
            GameObject handler = GetEventHandler<T>(go);
            if (handler != null) Execute(handler, data, send);
            return handler;
        }
    }
}
