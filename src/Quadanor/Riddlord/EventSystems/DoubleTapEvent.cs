/*
 * Tells single taps from double taps. Each tap schedules SingleTap 0.2 s later to reset tracking,
 * and a second tap inside that window cancels it and raises OnDoubleTap.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Quadanor.Riddlord.EventSystems;

namespace Quadanor.Riddlord.EventSystems
{
	public class DoubleTapEvent : MonoBehaviour, IPointerClickHandler
	{
		public UnityEvent OnDoubleTap;

		float m_timeBetweenTaps = 0.2f;
		bool m_blockTaps;

		public void OnPointerClick(BaseEventData eventData)
		{
			OnPointerClick((PointerEventData)eventData);
		}

		public void OnPointerClick(PointerEventData pointerEventData)
		{
			if (pointerEventData.dragging)
			{
				return;
			}

			if (m_blockTaps)
				return;

			// A drag on any EventTriggerExtended, tracked by its static flag, also cancels a
			// pending single tap.
			if (EventTriggerExtended.IsDragHappened)
			{
				CancelInvoke("SingleTap");
				return;
			}
			Invoke("SingleTap", m_timeBetweenTaps);


			if (Input.touchCount < 2)
			{
				// Taps at 1.00 and 1.15 s are 0.15 s apart, under 0.2, so the double tap fires. A
				// second tap at 1.25 s comes after SingleTap has reset tracking, so it starts a
				// new pair.
				if (!m_doubleTapInitialized)
				{
					m_doubleTapInitialized = true;
					m_firstTapTime = Time.time;
				}
				else if (Time.time - m_firstTapTime < m_timeBetweenTaps)
				{
					CancelInvoke("SingleTap");
					DoubleTap();
				}
			}
		}

		bool m_doubleTapInitialized;
		float m_firstTapTime;


		void SingleTap()
		{
			m_doubleTapInitialized = false;
		}

		void DoubleTap()
		{
			m_doubleTapInitialized = false;
			if (OnDoubleTap != null)
			{
				OnDoubleTap.Invoke();
			}
		}

		public void BlockTaps(bool state)
		{
			m_blockTaps = state;
		}
	}
}
