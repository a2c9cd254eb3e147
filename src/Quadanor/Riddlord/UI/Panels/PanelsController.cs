/*
 * Keeps a stack of UI panels and fades their content in and out. Each Panel entry ties a PanelType
 * to its behaviour, content roots and particle systems. ShowPanel pushes the current panel, fades
 * it out and fades the new one in. HidePanel fades a panel out and pops the previous one back as
 * current. The Escape key opens the pause panel when nothing is shown, closes the overlay types
 * listed, and is ignored on menu-flow panels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quadanor.Core;
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Riddlord.UI.Panels
{
    public class PanelsController : Singleton<PanelsController>
    {

        [Serializable]
        public class Panel
        {
            //Data
            public PanelType Type;

            //Components
            public PanelBase Behaviour;
            /// <summary>
            /// Root objects whose CanvasGroups are faded and whose GameObjects are turned on and
            /// off.
            /// </summary>
            public List<RectTransform> Contents;
            public List<ParticleSystem> Particles;
            /// <summary>
            /// Filled lazily from Contents on the first fade and then reused.
            /// </summary>
            [HideInInspector]
            public List<CanvasGroup> CanvasGroups;

            //Instances
            public Coroutine StateCoroutineIntance;

            //Methods
            public IEnumerator SetPanelsState(bool state, float duration, bool manipulateGameObjects = true)
            {
                // Runs only while the list is null or empty, and adds a CanvasGroup to any content
                // root that has none.
                if (CanvasGroups == null || CanvasGroups.Count == 0)
                {
                    CanvasGroups = new List<CanvasGroup>();
                    foreach (RectTransform content in Contents)
                    {
                        CanvasGroup cg = content.GetComponent<CanvasGroup>();
                        if (cg == null)
                            cg = content.gameObject.AddComponent<CanvasGroup>();
                        CanvasGroups.Add(cg);
                    }
                }

                //Display all canvas group
                foreach (CanvasGroup content in CanvasGroups)
                {
                    // Contents are activated even for a hide, so the fade-out is visible; they are
                    // switched off again only at the end.
                    content.gameObject.SetActive(true);
                }

                //Fader setup
                float targetAlpha = state ? 1f : 0f;
                float time = 0f;
                float lerp = 0f;
                // Particle colors are floats from 0 to 1, so the byte value 128 is 128 / 255, about
                // half opacity when shown.
                float targetParticlesAlpha = state ? 128 / 255f : 0f;

                // Ends when time is clamped exactly to duration, about 0.75 s with the
                // controller's value. With a duration of 0 the loop never runs, so nothing is
                // divided by zero and alphas are left unchanged. It uses scaled Time.deltaTime, so
                // with Time.timeScale at 0 the fade makes no progress.
                while (time != duration)
                {
                    time = Mathf.Clamp(time + Time.deltaTime, 0, duration);
                    lerp = time / duration;
                    //Alpha change
                    foreach (CanvasGroup cg in CanvasGroups)
                    {
                        // Lerps from the current alpha with a growing factor, so the change eases
                        // out. At lerp 0.5, alpha covers half the remaining gap, and at lerp 1 it
                        // lands exactly on the target.
                        cg.alpha = Mathf.Lerp(cg.alpha, targetAlpha, lerp);
                    }
                    if (Particles != null)
                    {
                        foreach (ParticleSystem particleSystem in Particles)
                        {
                            // Live particles are copied into an array, their alpha is eased toward
                            // the target the same way, and then they are written back with
                            // SetParticles.
                            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystem.particleCount];
                            particleSystem.GetParticles(particles);
                            for (int i=0;i<particles.Length;i++)
                            {
                                Color particleColor = particles[i].GetCurrentColor(particleSystem);
                                particleColor.a = Mathf.Lerp(particleColor.a, targetParticlesAlpha, lerp);
                                particles[i].color = particleColor;
                            }
                            particleSystem.SetParticles(particles, particles.Length);
                        }
                    }

                    yield return null;
                }

                // Only a finished hide switches contents off. With manipulateGameObjects false
                // they stay active at alpha 0.
                if (!state && manipulateGameObjects)
                {
                    //Hide all
                    foreach (RectTransform content in Contents)
                    {
                        content.gameObject.SetActive(false);
                    }
                }
                StateCoroutineIntance = null;
            }
        }

        //Data
        public List<Panel> PanelsList;
        /// <summary>
        /// The panel on top. None means no panel is open, which is the state in which Escape opens
        /// the pause panel.
        /// </summary>
        public PanelType CurrentPanel;

        //Instances
        public Stack<PanelType> PanelsStack;

        //Methods
        protected override void Awake()
        {
            // Holds the panels covered by later ShowPanel calls, the most recent on top.
            PanelsStack = new Stack<PanelType>();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
                HandleEscapeButtonPress();
        }

        void HandleEscapeButtonPress()
        {
            Debug.Log(CurrentPanel);
            switch (CurrentPanel)
            {
                // Opens the pause panel only if one is registered. Its Show then makes it current
                // through ShowPanel.
                case PanelType.None:
                    Panel pausePanel = GetPanelByType(PanelType.Pause);
                    if (pausePanel != null)
                        pausePanel.Behaviour.Show();
                    break;

                // For these overlay panels, Escape does whatever their own Close does.
                case PanelType.Help:
                case PanelType.OptionsShort:
                case PanelType.OptionsDetailed:
                case PanelType.Rewards:
                case PanelType.Dialogue:
                case PanelType.Pause:
                    Panel panel = GetPanelByType(CurrentPanel);
                    if (panel != null)
                        panel.Behaviour.Close();
                    break;

                // Menu-flow panels ignore Escape and can only be left through their own buttons.
                case PanelType.MainMenu:
                case PanelType.CreateUser:
                case PanelType.SelectDifficulty:
                case PanelType.SelectLanguage:
                case PanelType.SelectUser:
                    break;
            }
        }

        //Methodss
        public void ShowPanel(PanelType type, bool manipulateGameObjects = true)
        {
            // Unregistered types are skipped silently, leaving CurrentPanel and the stack
            // unchanged.
            if (GetPanelByType(type) == null)
                return;

            // Example: with MainMenu shown, ShowPanel(Help) pushes MainMenu, fades it out and
            // makes Help current; a later HidePanel(Help) pops MainMenu back.
            if (CurrentPanel != PanelType.None)
            {
                PanelsStack.Push(CurrentPanel);
                Hide(CurrentPanel, manipulateGameObjects);
            }

            CurrentPanel = type;

            Show(type, manipulateGameObjects);
        }
        void Show(PanelType type, bool manipulateGameObjects = true)
        {
            Panel panel = GetPanelByType(type);
            // Stopping a fade halfway leaves the alphas where they were, and the new fade starts
            // from those values.
            if (panel.StateCoroutineIntance != null)
                StopCoroutine(panel.StateCoroutineIntance);

            panel.StateCoroutineIntance = StartCoroutine(panel.SetPanelsState(true, 0.75f, manipulateGameObjects));
        }
        /// <summary>
        /// Whatever type is passed, the top of the stack becomes current and fades back in. With an
        /// empty stack, CurrentPanel returns to None.
        /// </summary>
        public void HidePanel(PanelType type, bool manipulateGameObjects = true)
        {
            Hide(type, manipulateGameObjects);
            if (PanelsStack.Count > 0)
            {
                PanelType pt = PanelsStack.Pop();
                CurrentPanel = pt;
                Show(pt, manipulateGameObjects);
            }
            else
            {
                CurrentPanel = PanelType.None;
            }
        }
        void Hide(PanelType type, bool manipulateGameObjects = true)
        {
            // The type must be listed in PanelsList, because the panel found here is used without
            // a null check.
            Panel panel = GetPanelByType(type);
            if (panel.StateCoroutineIntance != null)
                StopCoroutine(panel.StateCoroutineIntance);

            panel.StateCoroutineIntance = StartCoroutine(panel.SetPanelsState(false, 0.75f, manipulateGameObjects));
        }

        Panel GetPanelByType(PanelType type)
        {
            // If a type is listed twice the first entry wins; the result is null when none
            // matches.
            return PanelsList.FirstOrDefault(x => x.Type == type);
        }

    }
}
