/*
 * Runs a row of buttons in which clicking one toggles it and its direct neighbours; the puzzle is
 * solved once every button is pressed. States holds the pressed flags and m_coroutineInstances the
 * running slide for each button; Awake sizes both from Buttons. Start presses buttons 3 and 5
 * instantly as the starting layout.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
	public class CylinderButtonsSolver : MonoBehaviour
	{
		public UnityEvent OnSolved;

		public bool IsSolved;

		public Transform[] Buttons;
		public bool[] States;

		private Coroutine[] m_coroutineInstances;
		/// <summary>
		/// Local z of a button when pressed and when raised.
		/// </summary>
		private float pressedZ = -1.174f;
		private float unpressedZ = -1.164f;
		private void Awake()
		{
			States = new bool[Buttons.Length];
			m_coroutineInstances = new Coroutine[Buttons.Length];
		}

		private void Start()
		{
			// Initial States

			SwitchButtonStateImmediately(3);
			// The starting layout needs at least six buttons.
			SwitchButtonStateImmediately(5);
		}

		public void OnButtonClick(int index)
		{
			if (IsSolved)
			{
				return;
			}

			// Example: index 0 toggles buttons 0 and 1 and skips -1; index 4 toggles 3, 4 and 5.
			for (int i = index - 1; i < index + 2; i++)
			{
				if (i >= 0 && i < Buttons.Length)
				{
					SwitchButtonState(i);
				}
			}

			CheckPuzzle();
		}

		#region Methods
		public void SwitchButtonState(int index)
		{
			if (m_coroutineInstances[index] != null)
			{
				StopCoroutine(m_coroutineInstances[index]);
			}

			// The state flips at once, so CheckPuzzle sees the new layout before the slide
			// finishes.
			States[index] = !States[index];

			m_coroutineInstances[index] = StartCoroutine(SwitchButtonStateCoroutine(index));
		}
		public void SwitchButtonStateImmediately(int index)
		{
			if (m_coroutineInstances[index] != null)
			{
				StopCoroutine(m_coroutineInstances[index]);
			}

			States[index] = !States[index];

			// Sets z directly, without animation, and keeps x and y.
			Buttons[index].localPosition = new Vector3(Buttons[index].localPosition.x, Buttons[index].localPosition.y, States[index] ? pressedZ : unpressedZ);
		}
		private IEnumerator SwitchButtonStateCoroutine(int index)
		{
			float lerp = 0.0f;
			Transform buttonTransform = Buttons[index];
			float targetZ = States[index] ? pressedZ : unpressedZ;
			float speed = 1.0f;

			// Eases z from its current value toward the target; t reaches 1 after about one
			// second.
			while (lerp != 1.0f)
			{
				lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0.0f, 1.0f);
				buttonTransform.localPosition = new Vector3(buttonTransform.localPosition.x, buttonTransform.localPosition.y, Mathf.Lerp(buttonTransform.localPosition.z, targetZ, lerp));
				yield return null;
			}
		}

		/// <summary>
		/// Solve is reached only when no state is false.
		/// </summary>
		private void CheckPuzzle()
		{
			foreach (bool state in States)
			{
				if (!state)
				{
					// Return if there is an unpressed button
					return;
				}
			}

			Solve();
		}


		#endregion

		public void Solve()
		{
			IsSolved = true;

			if (OnSolved != null)
			{
				OnSolved.Invoke();
			}
		}

	}
}
