/*
 * Drives one puzzle plate that a click toggles between resting (Idle) and raised (Airborne),
 * moving it vertically in a coroutine. While a plate is raised, horizontal dragging turns it in
 * quarter steps. Every frame the plate wobbles, more strongly when raised. It glows when its
 * position index, rotation index and Idle state all match the solution. IsInTransition is set
 * during vertical and rotation moves and blocks clicks and further rotation until the move ends.
 * About 1.5 s after settling Idle, the plate asks the OctogramPlateSolver singleton to check the
 * whole puzzle.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    [RequireComponent(typeof(BoxCollider))]    
    [RequireComponent(typeof(EventTrigger))]
    public class OctogramPlate : MonoBehaviour
    {
        /// <summary>
        /// Each read flips a static flag shared by all plates, so successive reads alternate: the
        /// first gives 1.38, the next 1.4, then 1.38 again.
        /// </summary>
        public static float AirborneY => (AirborneFlagY = !AirborneFlagY) ? 1.38f : 1.4f;
        public static float IdleY = 1.305118f;
        private static bool AirborneFlagY;
        private static Color EmissionColor = new Color(0.036f, 0.82f, 0.98f, 1f);
        private static Color DefaultColor = new Color(0f, 0f, 0f, 1f);

        public enum PlateState
        {
            Disabled,
            Idle,
            Airborne
        }

        public UnityEvent OnPlaySoundRotate;
        public PlateState State = PlateState.Idle;
        /// <summary>
        /// While true, ApplyWaveMovement keeps the current yaw instead of snapping it to the
        /// rotation index, so the rotate coroutine's interpolation is not overwritten.
        /// </summary>
        public bool IsInTransition;

        [SerializeField]
        private bool m_emission;
        public bool Emission
        {
            get => m_emission;
            // The glow fade restarts only on a real change, and it starts from whatever emission
            // color the first renderer currently has.
            set 
            { 
                if(m_emission != value)
                {
                    m_emission = value;
                    if(m_emissionCoroutine != null)
                        StopCoroutine(m_emissionCoroutine);
                    m_emissionCoroutine = StartCoroutine(EmissionAnimation(m_emission ? EmissionColor : DefaultColor));
                }
            }
        }

        private Coroutine m_emissionCoroutine;

        public Transform Transform;
        public GameObject GameObject;
        public BoxCollider Collider;
        public MeshRenderer[] Renderers;
        public EventTrigger EventTrigger;

        /// <summary>
        /// Rotation indices count quarter turns, and the yaw is index * -90 degrees, so index 1
        /// means -90.
        /// </summary>
        public int PositionCorrect;
        public int PositionCurrent;
        public int RotationCorrect;
        public int RotationCurrent;

        [Range(0,10)]
        public float WavesMinStrength;
        public float WavesMaxStrength = 4f;
        public float WavesOffset = 2.5f;
        public float WavesSpeed = 3f;
        public float WavesStrength;
        public Vector3 WavesRotation;

        public float DragAmount;
        public float DragThreshold;
        public float TargetY;

        public UnityEvent PlayFlySoundEvent;
        public UnityEvent PlayPlaceSoundEvent;

        /// <summary>
        /// Caches components, then sets DragThreshold, both rotation indices and TargetY. These
        /// assignments replace any values set in the inspector.
        /// </summary>
        private void Awake()
        {
            Transform = GetComponent<Transform>();
            GameObject = Transform.gameObject;
            Collider = Transform.GetComponent<BoxCollider>();
            Renderers = Transform.GetComponentsInChildren<MeshRenderer>();
            EventTrigger = Transform.GetComponent<EventTrigger>();

            DragThreshold = 4f;
            WavesStrength = 0f;
            RotationCorrect = RotationCurrent = 1;
            TargetY = IdleY;
        }

        /// <summary>
        /// Lerp with deltaTime*5 moves the strength a fraction of the remaining gap each frame. At
        /// 60 fps that is about 8 percent, so the wobble eases rather than jumps.
        /// </summary>
        private void Update()
        {
            switch (State)
            {
                case PlateState.Disabled:
                    break;
                case PlateState.Idle:
                    WavesStrength = Mathf.Lerp(WavesStrength, WavesMinStrength, Time.deltaTime * 5);
                    ApplyWaveMovement();
                    break;
                case PlateState.Airborne:
                    WavesStrength = Mathf.Lerp(WavesStrength, WavesMaxStrength, Time.deltaTime * 5);
                    ApplyWaveMovement();
                    break;
            }
        }

        private void OnEnable()
        {
            EventTrigger.triggers.Add(CreateEventTriggerEntry(EventTriggerType.PointerClick, OnPointerClick));
            EventTrigger.triggers.Add(CreateEventTriggerEntry(EventTriggerType.Drag, OnDrag));
        }

        private void OnDisable()
        {
            // Clear removes every trigger entry, including any added outside OnEnable.
            EventTrigger.triggers.Clear();
        }
        /* Methods */

        private EventTrigger.Entry CreateEventTriggerEntry(EventTriggerType type, System.Action<BaseEventData> callback)
        {
            var entry = new EventTrigger.Entry { eventID = type };
            // The lambda adapts the System.Action to the UnityAction listener type the entry
            // callback expects.
            entry.callback.AddListener(eventData => callback(eventData));
            return entry;
        }

        private void ApplyWaveMovement()
        {
            // The X and Z tilts are sines a WavesOffset apart in time, so they are out of phase
            // and the plate traces a circular wobble of WavesStrength degrees.
            WavesRotation = new Vector3(
                Mathf.Sin(Time.time * WavesSpeed) * WavesStrength,
                IsInTransition ? Transform.eulerAngles.y : RotationCurrent * -90f,
                Mathf.Sin((Time.time + WavesOffset) * WavesSpeed) * WavesStrength
            );
            Transform.eulerAngles = WavesRotation;
        }

        public void RandomizeRotation()
        {
            // The integer Random.Range excludes its maximum, so this picks 0 to 3. RotationCorrect
            // is left unchanged.
            RotationCurrent = Random.Range(0, 4);
            Transform.eulerAngles = new Vector3(0, RotationCurrent * -90f, 0);
        }

        public void RotateCorrectly()
        {
            RotationCurrent = RotationCorrect;
            Transform.eulerAngles = new Vector3(0, RotationCurrent * -90f, 0);
        }

        /// <summary>
        /// Requiring Idle means a raised plate never counts as correct, even with matching indices.
        /// </summary>
        public bool IsInCorrectPosition() =>
            PositionCorrect == PositionCurrent &&
            RotationCorrect == RotationCurrent &&
            State == PlateState.Idle;

        public void SetActive(bool state)
        {
            Collider.enabled = state;
            State = state ? PlateState.Idle : PlateState.Disabled;
            foreach (var renderer in Renderers) renderer.enabled = state;
        }

        public void OnDrag(BaseEventData baseEventData)
        {
            // Dragging does nothing until the solver reports every plate placed.
            if (!OctogramPlateSolver.Instance.AllPlatesPlaced())
                return;
            if (!IsInTransition)
            {
                var eventData = (PointerEventData)baseEventData;
                // Horizontal pointer deltas add up. For example, deltas of 3 then 2 reach 5, which
                // exceeds the threshold of 4 and gives Rotate(+1). The sum then resets even if
                // Rotate ignores the call because the plate is Idle.
                DragAmount += eventData.delta.x;
                if (Mathf.Abs(DragAmount) > DragThreshold)
                {
                    Rotate(Mathf.Sign(DragAmount));
                    DragAmount = 0;
                }
            }
        }

        public void OnPointerClick(BaseEventData eventData)
        {
            if (IsInTransition || 
                OctogramPlateSolver.Instance.IsPuzzleSolved || 
                !OctogramPlateSolver.Instance.AllPlatesPlaced())
                return;
            // The solver is notified before this plate's own state toggles.
            OctogramPlateSolver.Instance.OnPlatePointerClick(this);
            switch (State)
            {
                case PlateState.Disabled:
                    break;
                case PlateState.Idle:
                    SetStateAirborne();
                    break;
                case PlateState.Airborne:
                    SetStateIdle();
                    break;
            }
        }

        public void SetStateAirborne()
        {
            State = PlateState.Airborne;
            TargetY = AirborneY;
            // Stopping all coroutines cancels an in-flight vertical move so two moves never fight
            // over the Y position. It also stops any running glow fade.
            StopAllCoroutines();
            StartCoroutine(MoveVertically());
        }

        public void SetStateIdle()
        {
            State = PlateState.Idle;
            TargetY = IdleY;
            StopAllCoroutines();
            StartCoroutine(MoveVertically());
            PlayPlaceSoundEvent?.Invoke();
        }

        /// <summary>
        /// lerp grows by deltaTime and is clamped, so the move takes about one second. Each frame
        /// lerps from the current Y by a growing fraction, which gives an ease-out, and the final
        /// frame at exactly 1 lands on TargetY.
        /// </summary>
        private System.Collections.IEnumerator MoveVertically()
        {
            IsInTransition = true;
            PlayFlySoundEvent?.Invoke();
            float lerp = 0;
            // When a plate rises, this always turns the glow off because it is no longer Idle.
            // When it lands, the glow turns on only if both indices match.
            UpdateEmission();
            while (lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * 1f, 0, 1);
                var pos = Transform.position;
                pos.y = Mathf.Lerp(pos.y, TargetY, lerp);
                Transform.position = pos;
                yield return null;
            }
            IsInTransition = false;
            yield return new WaitForSeconds(1.5f);
            // The check is skipped if the plate was raised again during the 1.5 s wait.
            if (State == PlateState.Idle)
                OctogramPlateSolver.Instance.CheckPuzzle();
        }


        private void Rotate(float direction)
        {
            if (IsInTransition || State != PlateState.Airborne)
                return;
            StartCoroutine(RotateCoroutine(direction));
        }

        private System.Collections.IEnumerator RotateCoroutine(float direction)
        {
            IsInTransition = true;
            // (int)direction is +1 or -1 because it comes from Mathf.Sign of a sum above the
            // threshold. The result is reduced modulo 4 by Core.Mathl.Mod.
            RotationCurrent = Core.Mathl.Mod(RotationCurrent + (int)direction, 4);
            OnPlaySoundRotate.Invoke();
            // LerpAngle takes the shortest way round, so going from index 3 (-270, read back as
            // 90) to 0 turns 90 degrees rather than 270.
            float targetAngle = RotationCurrent * -90f;
            float lerp = 0;
            while (lerp != 1)
            {
                // At speed 3, a quarter turn finishes in about a third of a second.
                lerp = Mathf.Clamp(lerp + Time.deltaTime * 3, 0, 1);
                var angles = Transform.eulerAngles;
                angles.y = Mathf.LerpAngle(angles.y, targetAngle, lerp);
                Transform.eulerAngles = angles;
                yield return null;
            }
            IsInTransition = false;
            UpdateEmission();
        }

        private void UpdateEmission()
        {
            Emission = IsInCorrectPosition();
        }
        private System.Collections.IEnumerator EmissionAnimation(Color targetColor)
        {
            float lerp = 0;
            float speed = 1f;
            // Reading .material gives each renderer its own material instance. The start color
            // comes from the first renderer only and is applied to all of them.
            Color startColor = Renderers[0].material.GetColor("_EmissionColor");
            // Enabling the _EMISSION keyword makes the shader use the emission color being
            // animated.
            for (int i = 0; i < Renderers.Length; i++)
                Renderers[i].material.EnableKeyword("_EMISSION");
            while (lerp != 1f)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0, 1);
                for(int i = 0; i < Renderers.Length; i++)
                    Renderers[i].material.SetColor("_EmissionColor", Color.Lerp(startColor, targetColor, lerp));
                yield return null;
            }
        }

        /// <summary>
        /// Removes the collider and this component, which ends clicks, drags and wobble but leaves
        /// the renderers and GameObject in place.
        /// </summary>
        public void DisableInteractions()
        {
            Destroy(Collider);
            Destroy(this);
        }

        private void OnDrawGizmosSelected()
        {
            // This runs only in play mode, because Transform is cached in Awake and the solver
            // singleton supplies the grid positions.
            if (!Application.isPlaying)
                return;
            if (Transform != null)
            {
                // Green means the rotation matches and red means it does not. The cyan cube marks
                // this plate's correct grid slot.
                Gizmos.color = RotationCurrent == RotationCorrect ? Color.green : Color.red;
                Gizmos.DrawSphere(Transform.position, 0.02f);
                Gizmos.color = Color.cyan;
                Gizmos.DrawCube(
                    OctogramPlateSolver.Instance.GridPositions[PositionCorrect],
                    Vector3.one * 0.02f
                );
            }
        }
    }
}
