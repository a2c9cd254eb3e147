/*
 * Turns clicks on two child buttons into the OnSwichLeft and OnSwichRight events, so scenes can
 * wire the arrows to any handlers through the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Quadanor.Core.Settings
{
	public class SwichSlider : MonoBehaviour 
	{
		public Text Label;

		public UnityEvent OnSwichLeft;
		public UnityEvent OnSwichRight;

		private Button ButtonLeft;
		private Button ButtonRight;
		
		private void Awake()
		{
			// Buttons are found by their object names; any child button with another name is
			// ignored, and a missing one leaves its field null.
			Button[] buttons = GetComponentsInChildren<Button>();

			for (int i = 0; i < buttons.Length; ++i)
            {
				if (buttons[i].name == "ButtonLeft")
                {
					ButtonLeft = buttons[i];
				}
                else if (buttons[i].name == "ButtonRight")
                {
					ButtonRight = buttons[i];
				}
			}
		}

		void Start ()
		{
		}
		
		void Update () {
		}

		private void OnEnable()
        {
			ButtonLeft.onClick.AddListener (LeftSwich);
			ButtonRight.onClick.AddListener (RightSwich);
		}

		private void OnDisable()
        {
			// Removing on disable keeps repeated enables from adding the same listener twice.
			ButtonLeft.onClick.RemoveListener (LeftSwich);
			ButtonRight.onClick.RemoveListener (RightSwich);
		}
		
		private void LeftSwich()
		{
			if (OnSwichLeft != null)
				OnSwichLeft.Invoke ();
		}

		private void RightSwich()
		{
			if (OnSwichRight != null)
				OnSwichRight.Invoke ();
		}
	}
}
