using System.Collections.Generic;
using Quadanor.Core;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    /// <summary>
    /// The runes of the zodiac base. SlotIndex is a rune's slot around the dial: runes on the base
    /// move to the next slot with each turn, lifted runes keep theirs. A lifted rune is put back on
    /// the base slot that is under it then; the puzzle is solved when every rune is on the base at
    /// its right angle.
    /// </summary>
    public class ZodiacPuzzleController : Singleton<ZodiacPuzzleController>
    {
        public bool IsSolved;
        public UnityEvent OnSolved;
        public UnityEvent OnPowerOn;
        public UnityEvent OnPowerOff;

        public List<RuneController> Runes = new List<RuneController>();
        /// <summary>
        /// The lifted runes.
        /// </summary>
        public List<RuneController> LiftedRunes = new List<RuneController>();
        /// <summary>
        /// The base's slot angles, as a rune's local y angle on the base.
        /// </summary>
        public List<float> angles = new List<float>();

        float m_startAngle;

        void Start()
        {
            m_startAngle = ZodiacBaseRotation.Instance.SnapAngle;
        }

        public void AddRuneToList(RuneController rune)
        {
            if (!LiftedRunes.Contains(rune))
            {
                LiftedRunes.Add(rune);
            }
        }

        public void RemoveRuneFromList(RuneController rune)
        {
            LiftedRunes.Remove(rune);
            // The base has turned by this many slots since the start, so the rune lands that many
            // slots further on the base.
            int turns = (int)Mathf.Round((ZodiacBaseRotation.Instance.SnapAngle - m_startAngle) / ZodiacBaseRotation.Instance.SnappingStep);
            int slot = Mathl.Mod(rune.SlotIndex + turns, angles.Count);
            rune.positionOnBase = slot;
            rune.CurrentAngleOnBase = angles[slot];
            rune.shuffle();
        }

        public bool IsBaseSlotEmpty(int slotIndex)
        {
            return !Runes.Exists(r => r.IsOnBase && r.SlotIndex == slotIndex);
        }

        public bool IsNonBaseSlotEmpty(int slotIndex)
        {
            return !LiftedRunes.Exists(r => r.SlotIndex == slotIndex);
        }

        public void CheckAngels()
        {
            if (IsSolved)
            {
                return;
            }

            bool solved = true;
            foreach (RuneController rune in Runes)
            {
                bool wasCorrect = rune.IsOnCorrectPosition;
                rune.CheckState(ZodiacBaseRotation.Instance.SnapAngle);
                if (rune.IsOnCorrectPosition && !wasCorrect)
                {
                    rune.TurnOnEmmision();
                }
                else if (!rune.IsOnCorrectPosition && wasCorrect)
                {
                    rune.TurnOffEmmision();
                }
                solved &= rune.IsOnBase && rune.IsOnCorrectPosition;
            }

            if (solved)
            {
                IsSolved = true;
                OnSolved?.Invoke();
            }
        }

        public void PlaySoundPowerOn()
        {
            OnPowerOn?.Invoke();
        }

        public void PlaySoundPowerOff()
        {
            OnPowerOff?.Invoke();
        }
    }
}
