/*
 * Tracks one zodiac rune: its slot on a rotating base, the angle it must reach to count as
 * correct, and its glowing material. SlotIndex wraps over twelve slots and follows
 * CircularRotationSnapping.Turn while the rune sits on the base. AddRune unsubscribes when the
 * rune is taken off, and RemoveRune subscribes again when it returns. CheckState derives the snap
 * angle from the base's SnapAngle and positionOnBase and compares it with RightSnapAngle;
 * TurnOnEmmision lights the rune only after that match. TurnOffEmmision reads the rune's Y angle
 * again to find its entry in ZodiacPuzzleController.angles.
 */
using UnityEngine;

namespace Quadanor.Riddlord.Interactions
{
    public class RuneController : MonoBehaviour
    {
        private Transform m_transform;

        public bool IsOnBase = true;
        public float RightSnapAngle;

        public float CorrectAngle;
        public float CurrentAngleOnBase;
        public int positionOnBase;

        public bool IsOnCorrectPosition;
        public FreeDragAnimatorHandler _anim;

        public Collider myCollider;
        public MeshRenderer rune;
        private Material mat;
        public float diffAngle;
        public int steps;


        public int SlotIndex;


        public void IncrementSlotIndex()
        {
            SlotIndex++;
            // Wraps from 11 to 0, so slots run from 0 to 11.
            if (SlotIndex == 12)
                SlotIndex = 0;
        }

        public void DecrementSlotIndex()
        {
            SlotIndex--;
            if (SlotIndex == -1)
                SlotIndex = 11;
        }

        public void ChangeSlotIndexValue(int direction)
        {
            // Any direction other than -1, including 0, counts as a step forward.
            if (direction == -1)
                DecrementSlotIndex();
            else
                IncrementSlotIndex();
        }

        public int GetSlotIndex()
        {
            return SlotIndex;
        }

        void Awake()
        {
            m_transform = GetComponent<Transform>();
            CorrectAngle = m_transform.localRotation.eulerAngles.y;
            _anim = GetComponent<FreeDragAnimatorHandler>();
            myCollider = GetComponentInChildren<BoxCollider>();
            mat = rune.material;
        }

        void Start()
        {
            StartCoroutine(SetSlotIndex());
        }

        System.Collections.IEnumerator SetSlotIndex()
        {
            // SlotIndex is seeded from positionOnBase one frame after Start, and the handler is
            // added one frame later.
            yield return null;
            SlotIndex = positionOnBase;
            yield return null;
            // Adds and removals must stay paired. Each added copy of the handler steps the slot
            // once per turn.
            CircularRotationSnapping.Turn += ChangeSlotIndexValue;
        }

        void OnDestroy()
        {
            CircularRotationSnapping.Turn -= ChangeSlotIndexValue;
        }

        public void Reset()
        {
            if (_anim != null)
            {
                _anim.ResetRune();
            }

            TurnOffEmmision();
            // GetComponentInChildren returns null when no child has a LinearDrag, and this line
            // then throws.
            GetComponentInChildren<LinearDrag>().AnimationTime = 0;

        }

        public void shuffle()
        {
            // Turns the rune to CurrentAngleOnBase about Y, enables its collider again and
            // recomputes CorrectAngle from the current slot.
            Vector3 rotation = new Vector3(0, CurrentAngleOnBase, 0);
            m_transform.localRotation = Quaternion.Euler(rotation);
            myCollider.enabled = true;
            SetCurrSnapAngle();
                       
        }

        public void AddRune()
        {
            IsOnBase = false;
            Core.Singleton<ZodiacPuzzleController>.Instance.AddRuneToList(this);
            // Clearing DragRune lets ZodiacBaseRotation.StartRotation turn the base again.
            ZodiacBaseRotation.Instance.DragRune = false;
            CircularRotationSnapping.Turn -= ChangeSlotIndexValue;
        }

        public void RemoveRune()
        {
            IsOnBase = true;
            Core.Singleton<ZodiacPuzzleController>.Instance.RemoveRuneFromList(this);
            ZodiacBaseRotation.Instance.DragRune = false;
            CircularRotationSnapping.Turn += ChangeSlotIndexValue;
        }

        /// <summary>
        /// The baseAngle argument is unused; correctness depends only on the derived CorrectAngle
        /// matching RightSnapAngle exactly.
        /// </summary>
        public void CheckState(float baseAngle)
        {
            SetCurrSnapAngle();
            // Uses exact float equality. With SnapAngle 90, step 30 and slot 1, CorrectAngle is
            // 60, which matches only a RightSnapAngle of exactly 60.
            if (CorrectAngle == RightSnapAngle)
            {
                IsOnCorrectPosition = true;
            }
            else
            {
                IsOnCorrectPosition = false;
            }
        }

        public void TurnOnEmmision()
        {
            if (IsOnCorrectPosition)
            {
                Core.Singleton<ZodiacPuzzleController>.Instance.PlaySoundPowerOn();
                mat.EnableKeyword("_EMISSION");
            }

        }

        public void TurnOffEmmision()
        {

            // The power-off sound plays only if the rune was marked correct, but the emission
            // keyword is cleared either way.
            if (IsOnCorrectPosition)
            {
                Core.Singleton<ZodiacPuzzleController>.Instance.PlaySoundPowerOff();
            }

            mat.DisableKeyword("_EMISSION");
            SetCurrSnapAngle();
            SetRightPosition();
        }

        void SetRightPosition()
        {
            float returnAngle = m_transform.localRotation.eulerAngles.y;
            if (returnAngle < 0)
            {
                if (Mathf.Abs(returnAngle) > 360)
                {
                    returnAngle = 720 - returnAngle;
                }
                else
                {
                    returnAngle = 360 - returnAngle;
                }
            }

            // A reading of 360 is stored as 0.
            if (returnAngle == 360)
            {
                returnAngle = 0;
            }
            CurrentAngleOnBase = returnAngle;

            //Find Rune position
            for (int i = 0; i < Core.Singleton<ZodiacPuzzleController>.Instance.angles.Count; i++)
            {
                // The match range is open, half a degree on each side: an entry of 90 matches 89.6
                // to 90.4 but not 90.5. The first match wins, and with no match positionOnBase
                // keeps its old value.
                if (Core.Singleton<ZodiacPuzzleController>.Instance.angles[i] - .5 < CurrentAngleOnBase && CurrentAngleOnBase < Core.Singleton<ZodiacPuzzleController>.Instance.angles[i] + .5)
                {
                    positionOnBase = i;
                    break;
                }
            }
        }

        public void SetCurrSnapAngle()
        {
            float correctAngle = ZodiacBaseRotation.Instance.SnapAngle;
            // Subtracts this slot's offset and wraps once. SnapAngle 30, step 30 and slot 3 give
            // 30 − 90 = −60, stored as 300.
            correctAngle -= positionOnBase * ZodiacBaseRotation.Instance.SnappingStep;

            if (correctAngle < 0)
            {
                correctAngle = 360 + correctAngle;
            }
            CorrectAngle = correctAngle;
        }
    }
}
