using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace Quadanor.Riddlord.Managers
{
    /// <summary>
    /// PopUp container defines the details of
    /// the pop up type. Define one for informations
    /// and one for warnings.
    /// </summary>
    [Serializable]
    public class PopUpContainer
    {
        public GameObject Object;
        public CanvasGroup CanvasGroup;
        public Text Title;
        public Text Description;
        public Image Icon;
        public PopUpType Type;

        /// <summary>
        /// Running fade for this pop-up, kept so a new Show can stop it.
        /// </summary>
        public Coroutine FadeCoroutine;

        /// <summary>
        /// Rebuilt after text changes so sizes fit the new content.
        /// </summary>
        public List<HorizontalOrVerticalLayoutGroup> LayoutGroups;
    }
}
