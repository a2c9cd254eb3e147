/*
 * Forwards a pointer click on this object to the linking solver's socket handler; pointer down and
 * up events are accepted but do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Quadanor.Core;

namespace Quadanor.Riddlord.Interactions
{
    public class RainbowSocket : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {        
        public void OnPointerClick(PointerEventData eventData) 
        {            
            Singleton<RainbowLinkingSolver>.Instance.OnSocketClick(this);
        }
        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
