using System.Collections;
using UnityEngine;

namespace Quadanor.Core.Saver
{
    /// <summary>
    /// Replays the active scene's saved reactions, in the order they were played, on the
    /// interactables the parcers registered. isLoad is set while it replays, so replayed sounds and
    /// pop-ups stay silent and nothing is logged again.
    /// </summary>
    public class GameBot : MonoBehaviour
    {
        public bool isLoad;

        private int m_next;

        /// <summary>
        /// Replays every saved reaction, one a frame.
        /// </summary>
        public void LoadScene()
        {
            StartCoroutine(Replay());
        }

        /// <summary>
        /// Replays the next saved reaction only; the first call loads the save.
        /// </summary>
        public void LoadNext()
        {
            if (!isLoad)
                BeginReplay();
            ApplyNext();
            if (m_next >= PlayerReactStack.GetInstance().Count)
                StartCoroutine(EndReplay());
        }

        private IEnumerator Replay()
        {
            BeginReplay();
            while (m_next < PlayerReactStack.GetInstance().Count)
            {
                ApplyNext();
                yield return null;
            }
            yield return EndReplay();
        }

        private void BeginReplay()
        {
            isLoad = true;
            m_next = 0;
            PlayerReactStack.GetInstance().Load();
            PlayerReactStack.GetInstance().StartLoad();
        }

        private void ApplyNext()
        {
            if (m_next < PlayerReactStack.GetInstance().Count)
                PlayerReactStack.GetInstance().ApplyReact(ProjectInteractableListCreator.GetInstance().GetAllInteractable(), m_next++);
        }

        /// <summary>
        /// Waits a frame so reactions started by the last entry still see isLoad.
        /// </summary>
        private IEnumerator EndReplay()
        {
            yield return null;
            PlayerReactStack.GetInstance().EndLoad();
            isLoad = false;
        }
    }
}
