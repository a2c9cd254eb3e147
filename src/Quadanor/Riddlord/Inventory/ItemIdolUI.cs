/*
 * Drives the effect image of an inventory slot that shows an idol, and passes its clicks to the
 * inventory UI singleton. The image is tinted a shared idle color in the IDLE state and the idol's
 * own overlay color in any other state. SetState fades toward that color over frames, and
 * SetStateImmediately snaps to it; each cancels any fade still running.
 */
using Quadanor.Core.InventorySystem.UnityComponents;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Riddlord.Inventory
{
    public class ItemIdolUI : ItemUIBase
    {
        public Image ImageFX;
        public Image ImageOverlay;
        private Coroutine m_setStateCoroutine;

        /// <summary>
        /// Shared by all idol slots; used whenever the state is IDLE.
        /// </summary>
        private static Color m_idleOverlayColor = new Color(1, 0.57f, 0, 0.36f);


        public Idol AssignedIdol
        {
            get
            {
                if (AssignedItem != null)
                {
                    // An explicit cast, so it throws if the assigned item is not an Idol.
                    return (Idol)AssignedItem;
                }
                else
                {
                    return null;
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
        }

        //// Button listener
        public void OnDoubleClick()
        {
            InventoryUI.Instance.OnItemDoubleClick(this);
        }

        //// Button listener
        public void OnSingleClick()
        {
            InventoryUI.Instance.OnItemSingleClick(this);
        }

        public override void SetStateImmediately(ItemState state)
        {
            if (m_setStateCoroutine != null)
            {
                StopCoroutine(m_setStateCoroutine);
            }

            // Any non-IDLE state reads the idol's color, so an idol must be assigned then.
            ImageFX.color = state == ItemState.IDLE ? m_idleOverlayColor : AssignedIdol.OverlayColor;
        }

        public override void SetState(ItemState state)
        {
            if (m_setStateCoroutine != null)
            {
                StopCoroutine(m_setStateCoroutine);
            }

            // Only one fade runs at a time, so a quick state change replaces the fade rather than
            // fighting it.
            m_setStateCoroutine = StartCoroutine(SetStateCoroutine(state));
        }

        private IEnumerator SetStateCoroutine(ItemState state)
        {
            float lerp = 0;
            float speed = 2;
            Color target = (state == ItemState.IDLE) ? m_idleOverlayColor : AssignedIdol.OverlayColor;

            // The clamp makes lerp reach exactly 1, so the loop ends after about half a second at
            // speed 2.
            while (lerp != 1f)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0, 1);
                // Blends from the current color each frame, so the fade eases out and starts from
                // wherever an interrupted fade stopped.
                ImageFX.color = Color.Lerp(ImageFX.color, target, lerp);

                yield return null;
            }
        }
    }
}
