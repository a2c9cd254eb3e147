/*
 * Tells single taps from double taps on a pointer-click target. Each accepted click schedules
 * SingleTap after 0.2 seconds. A second click inside that window cancels the pending call and
 * fires DoubleTap instead. Clicks are ignored while dragging, while blocked, or when
 * EventTriggerExtended reports a drag, which also cancels any pending single tap.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace Quadanor.Riddlord.EventSystems
{
    public class TapsEvents : MonoBehaviour, IPointerClickHandler {
        public UnityEvent OnSingleTap;
        public UnityEvent OnDoubleTap;
        bool m_blockTaps;
        float  m_firstTapTime;
        float  m_timeBetweenTaps = 0.2f;
        bool m_doubleTapInitialized = false;
        public void OnPointerClick(BaseEventData eventData){
            // Overload for wiring from event triggers; the cast assumes a pointer event.
            OnPointerClick((PointerEventData)eventData);
        }
        public void OnPointerClick(PointerEventData eventData){
            if(eventData.dragging) return;
            if(m_blockTaps) return;
            if(EventTriggerExtended.IsDragHappened){
                CancelInvoke("SingleTap");
                return;
            }
            // Scheduled before the double-tap check so that CancelInvoke removes both this call
            // and the first click's call.
            Invoke("SingleTap", m_timeBetweenTaps);
            // Multi-touch clicks still schedule a single tap, but they never start or complete a
            // double tap.
            if(Input.touchCount < 2){
                if(!m_doubleTapInitialized){
                    m_doubleTapInitialized = true;
                    m_firstTapTime = Time.time;
                }else if( Time.time - m_firstTapTime < m_timeBetweenTaps){
                    CancelInvoke("SingleTap");
                    DoubleTap();
                }
            }
        }
        void SingleTap(){
            m_doubleTapInitialized = false;
            if(OnSingleTap != null)
                OnSingleTap.Invoke();
        }
        void DoubleTap(){
            m_doubleTapInitialized = false;
            if(OnDoubleTap != null)
                OnDoubleTap.Invoke();
        }
        public void BlockTaps(bool state){
            m_blockTaps = state;
        }
    }
}
