/*
 * Singleton that checks button presses against a fixed code. Each reported button becomes its
 * 1-based position in Buttons and is compared with CodeSequence[Index]; a match toggles it and
 * advances Index, a miss resets Index and releases every button. When Index reaches the code
 * length the puzzle is marked solved, all buttons are pressed, Bottom is moved under NewParent and
 * OnSolved fires.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Quadanor.Core;

namespace Quadanor.Riddlord.Interactions
{
    public class HiddenStashPuzzleSolver : Singleton<HiddenStashPuzzleSolver>
    {
        public UnityEvent OnSolved;
        
        public bool IsSolved;
        
        public List<HiddenStashPuzzleButton> Buttons;
        public int[] CodeSequence;

        public int Index;

        public Transform Bottom;
        public Transform NewParent;

        public UnityEvent PlaySoundButtonClick;

        protected override void Awake()
        {                      
            // Replaces any Inspector sequence, so the code is always these four presses.
            CodeSequence = new int[]{1, 6, 1, 8};                       
        }

        public void OnButtonClick(HiddenStashPuzzleButton button)
        {                       
            // A button missing from the list gives -1 + 1 = 0, which matches no entry and counts
            // as a wrong press; the third button in the list gives 3.
            int index = Buttons.IndexOf(button) + 1;                        
                        
            // Check, is button from current sequence
            if (CodeSequence[Index] == index)
            {
                if (PlaySoundButtonClick != null)
                {
                    PlaySoundButtonClick.Invoke();
                }
                
                // Appling corret button
                button.Pressed = !button.Pressed;
                Index++;                
            }
            else
            {
                Index = 0;
                // Disable all button
                foreach (var b in Buttons)
                {
                    b.Pressed = false;
                }
                
                return;
            }

            // Check, is puslle solved?
            if (Index == CodeSequence.Length)
            {
                IsSolved = true;
                
                // Press all buttons
                foreach (var b in Buttons)
                {
                    b.Pressed = true;
                }

                ReparentBottom();

                if (OnSolved != null)
                {
                    OnSolved.Invoke();
                }
            }
        }
        
        public void ReparentBottom()
        {
            Bottom.SetParent(NewParent);
        }
    }
}
