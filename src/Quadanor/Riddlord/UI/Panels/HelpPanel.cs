/*
 * Pages through a list of help page objects, switching pages by turning the old one off and the
 * new one on, and shows the 1-based page number. The CurrentPage setter ignores out-of-range
 * values. As a result PreviousPage on page 1 does nothing, while NextPage on the last page closes
 * the panel instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Riddlord.UI.Panels
{
    public class HelpPanel : PanelBase
    {
        //Data
        public List<GameObject> Pages;

        //Components
        public Text TextCurrentPage;

        //Instances
        [SerializeField]
        int m_currentPage = 1;

        //Properties
        public int CurrentPage
        {
            get => m_currentPage;
            set
            {
                // The valid range is 1 to Pages.Count. Anything else, such as 0 from PreviousPage
                // on page 1, leaves the page as it is.
                if (value > 0 && value <= Pages.Count)
                {
                    // Reads the old index through the property before the field changes, so it is
                    // the page being left that gets hidden.
                    Pages[CurrentPage - 1].SetActive(false);
                    m_currentPage = value;
                    Pages[CurrentPage - 1].SetActive(true);
                    // "{0:00}" pads to two digits, so page 3 shows as "03".
                    TextCurrentPage.text = string.Format("{0:00}",value);
                }
            }
        }

        //Methods
        public override void Show()
        {
            PanelsController.Instance.ShowPanel(PanelType.Help);
            // Every Show starts again at page 1, after the panel has been registered as current.
            CurrentPage = 1;
        }
        public override void Close()
        {
            PanelsController.Instance.HidePanel(PanelType.Help);
        }
        public void NextPage()
        {
            if (CurrentPage == Pages.Count)
                Close();
            else
                CurrentPage++;
        }
        public void PreviousPage()
        {
            CurrentPage--;
        }
    }
}
