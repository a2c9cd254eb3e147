/*
 * Turns vertical drag movement into single zodiac base rotation steps. The pointer's vertical
 * deltas add up in Drag, and each time the total passes DragThreshold one step starts and Drag
 * begins again from zero. Right selects the mapping: upward movement gives +1 when it is set and
 * -1 when it is not.
 */
using Quadanor.Riddlord.Inventory;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
    public class DirectionOfRotation : MonoBehaviour,  IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public float DragThreshold = 20;
        public float Drag;
        public bool Right;
        public float dir;
        public void OnBeginDrag(PointerEventData eventData)
        {
            
        }
        public void OnDrag(PointerEventData eventData)
        {
            Drag += eventData.delta.y;
          
            if (Mathf.Abs(this.Drag) > this.DragThreshold)
            {
                // dir is the sign of Drag, +1 or -1; with DragThreshold 20, deltas of 8, 7 and 6
                // reach 21 and trigger one step.
                dir = Drag / Mathf.Abs(Drag);
                if (Right)
                {
                    if (dir > 0)
                    {
                        ZodiacBaseRotation.Instance.StartRotation(1);
                    }
                    else
                    {
                        ZodiacBaseRotation.Instance.StartRotation(-1);
                    }
                }
                else
                {
                    if (dir > 0)
                    {
                        ZodiacBaseRotation.Instance.StartRotation(-1);
                    }
                    else
                    {
                        ZodiacBaseRotation.Instance.StartRotation(1);
                    }
                }
               
                Drag = 0;
            }
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            if(Mathf.Abs(Drag) > DragThreshold)
            {
                ZodiacBaseRotation.Instance.StartRotation((int)Mathf.Sign(Drag));
                Drag = 0;
            }
            
        }

    }
}
