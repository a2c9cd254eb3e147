/*
 * Runs a two-stage letter puzzle: the CircularDrag children start at random positions, and once
 * every one sits near either end of its range they lock at the end and the letter buttons light up
 * and become tappable. The player must then tap buttons whose GameObject names spell MainWord in
 * order. Each correct tap raises a sound pitch and animates the material's _STEP up by one, a
 * wrong tap restarts the word, and the last letter fires onSolved and disables the buttons. step
 * and the material values are shared between the tap handler and the coroutines that animate them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Quadanor.Core;
using Quadanor.Riddlord.Inventory;
using Quadanor.Core.Events;

namespace Quadanor.Riddlord.Interactions
{
    public class ABCPuzzleController : Singleton<ABCPuzzleController>
    {
        #region Public Fields
        public UnityEvent onSolved;
        [SerializeField] public EventFloat OnLighting;
        public UnityEvent OnResetLighting;
        public string MainWord = "ALPHABETKILLER";
        /// <summary>
        /// Built in Start from MainWord; its length is the number of correct taps that solves the
        /// puzzle.
        /// </summary>
        public char[] letters;
        public CircularDrag[] Circles;
        public ABCButtons[] buttons;
        /// <summary>
        /// One flag per circle, rebuilt on each check; it is sized in Start, so
        /// CheckTimesOfAnimations needs Start to have run.
        /// </summary>
        public bool[] onPlace;
        public bool solved = false;
        private Material _puzzleMat;
        public Material ButtonMat;
        /// <summary>
        /// Index of the next letter to tap; when no animation is running, the shader's _STEP sits
        /// at step + 1.
        /// </summary>
        public int step = 0;
        private float soundPitch;
        public float StartSoundPitch = 0.2f;
        public float StepSoundPitch = 0.1f;
        #endregion

        #region Private Methods
        private void Start()
        {
            Circles = GetComponentsInChildren<CircularDrag>();
            onPlace = new bool[Circles.Length];
            buttons = GetComponentsInChildren<ABCButtons>();
            // Reading .material gives this renderer its own material instance, whereas ButtonMat
            // is the assigned material itself.
            _puzzleMat = GetComponent<MeshRenderer>().material;
            _puzzleMat.SetInt("_STEP", step + 1);
            _puzzleMat.SetFloat("_Emissive2amount", 0);
            ButtonMat.SetFloat("_Emissive2amount", 0);
            // Taps are lowered before they are compared, so the word's letters are lowered too.
            letters = MainWord.ToLower().ToCharArray();
            soundPitch = StartSoundPitch;
            if (Circles == null)
            {
                Debug.Log("You forgot Set Circular Drag");
            }
            foreach (var item in Circles)
            {
                // Float Random.Range includes both ends, so each circle starts between 0.1 and 0.9
                // and none counts as on place, which needs a time below 0.1 or above 0.95.
                float animTime = Random.Range(0.1f, 0.9f);
                item.AnimationTime = animTime;
                item.AnimationHandler.SetAnimationTime(item.AnimationTime);
            }
        }
        public void CheckTimesOfAnimations()
        {
            if (Circles.Length != 0)
            {
                for (int i = 0; i < Circles.Length; i++)
                {
                    onPlace[i] = false;
                    var time = Circles[i].AnimationTime;
                    // The test reduces to a time below 0.1 or above 0.95; for example 0.97 and
                    // 0.05 pass, while 0.5 fails.
                    if (time == 0 || time < 0.1f || time == 1 || time > 0.95f)
                    {
                        onPlace[i] = true;
                    }
                }
                // Any circle still off place ends the check with nothing else changed.
                foreach (var item in onPlace)
                {
                    if (!item)
                    {
                        return;
                    }
                }
                // Locks each circle by clearing its progress callback, turning off its collider
                // and snapping its animation to the end.
                foreach (var item in Circles)
                {
                    item.AnimationHandler.OnAnimationProgress = null;
                    item.gameObject.GetComponent<BoxCollider>().enabled = false;
                    item.AnimationHandler.SetAnimationTime(1f);
                }
                solved = true;
                SetButtonProperty();
            }
        }

        private void SetButtonProperty()
        {
            // Both emission fades run together over 0.5 seconds, the parent RectTransform's
            // rotation is reset to zero, and the letter button colliders are enabled.
            StartCoroutine(SetEmission(_puzzleMat, 2.7f));
            StartCoroutine(SetEmission(ButtonMat, 2.7f));
            PreviewItemController.Instance.SetDragState(false);
            var parentRect = GetComponentInParent<RectTransform>();
            parentRect.rotation = Quaternion.Euler(Vector3.zero);
            SetStateForButtonsColliders(true);
            PreviewItemController.Instance.SetDragState(false);
        }
        public void GetNameTapButton(ABCButtons button)
        {
            // The tapped letter is the button's GameObject name; a name that isn't exactly one
            // character resets step and _STEP to the start, with no sound or reset event.
            string name = button.gameObject.name;
            char[] tapLetter = name.ToCharArray();
            if (tapLetter.Length == 1)
            {
                // Once step reaches the word length, and the word is not empty, further taps are
                // ignored.
                if (step == 0 || step < letters.Length)
                {
                    tapLetter[0] = char.ToLower(tapLetter[0]);
                    // The lowered name is compared with letters[step]; with ALPHABETKILLER, taps
                    // on buttons named "A" then "l" take step to 2.
                    if (object.Equals(letters[step], tapLetter[0]))
                    {
                        // Pitch trace with the defaults: the first correct tap invokes OnLighting
                        // with 0.2, the next with 0.3, then 0.4.
                        OnLighting.Invoke(soundPitch);
                        soundPitch += StepSoundPitch;
                        // step rises before NextStep starts, so the coroutine animates from the
                        // new value; after the first correct tap, _STEP goes from 1 to 2.
                        step++;
                        StartCoroutine(NextStep());
                        // The last letter fires onSolved and turns off the button colliders, while
                        // the NextStep just started keeps running.
                        if (step == letters.Length && onSolved != null)
                        {
                            onSolved.Invoke();
                            SetStateForButtonsColliders(false);
                        }
                    }
                    else
                    {
                        // A wrong letter restarts the word; for example, after "ALP" a tap on "X"
                        // returns step to 0 and _STEP to 1.
                        OnResetLighting?.Invoke();
                        soundPitch = StartSoundPitch;
                        step = 0;
                        _puzzleMat.SetInt("_STEP", step + 1);
                    }
                }
            }
            else
            {
                step = 0;
                _puzzleMat.SetInt("_STEP", step + 1);
            }
        }
        public void SetStateForButtonsColliders(bool state)
        {
            foreach (var item in buttons)
            {
                // Expects every found ABCButtons object to carry a BoxCollider.
                item.GetComponent<BoxCollider>().enabled = state;
            }
        }
        public void ClosePreviewPanel()
        {
            InventoryUI.Instance.ClosePreviewPanel();
        }
        /// <summary>
        /// Reads the step field on every frame, so a reset during the 1.3 seconds moves the
        /// endpoints: the fade then runs between 0 and 1 and ends at 1.
        /// </summary>
        IEnumerator NextStep()
        {
            float duration = 1.3f;
            float time = 0f;
            float lerp = 0f;
            float lerpStep = step;

            while (time < duration)
            {
                time += Time.deltaTime;
                lerp = Mathf.Clamp(time / duration, 0f, 1f);
                lerpStep = Mathf.Lerp(step, (step + 1), lerp);
                _puzzleMat.SetFloat("_STEP", lerpStep);
                yield return null;
            }
            _puzzleMat.SetFloat("_STEP", step + 1);
        }
        /// <summary>
        /// Fades the material's _Emissive2amount from 0 to end over 0.5 seconds; at 0.25 seconds it
        /// is 1.35 for an end of 2.7, and the last frame, clamped to 1, leaves exactly end.
        /// </summary>
        IEnumerator SetEmission(Material material, float end)
        {
            float duration = 0.5f;
            float time = 0f;
            float lerp = 0f;
            float lerpStep = step;

            while (time < duration)
            {
                time += Time.deltaTime;
                lerp = Mathf.Clamp(time / duration, 0f, 1f);
                lerpStep = Mathf.Lerp(0, end, lerp);
                material.SetFloat("_Emissive2amount", lerpStep);
                yield return null;
            }
        }
        public void SetSolvedState()
        {

        }
        #endregion

        #region MonoBehaviour Methods
        /// <summary>
        /// Drag is switched off while this puzzle is enabled and back on when it is disabled.
        /// </summary>
        public void OnEnable() => PreviewItemController.Instance.SetDragState(false);
        public void OnDisable() => PreviewItemController.Instance.SetDragState(true);
        #endregion
    }
}
