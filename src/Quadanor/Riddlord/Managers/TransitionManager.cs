/*
 * Singleton that switches the game between sets of additively loaded scenes, each set a
 * combination of Scenes flags whose names match the scene names. Transition starts
 * TransitionCoroutine, which covers the screen with a panel from a separately loaded Transition
 * scene, unloads every loaded scene except Persistent, Transition and Plugins, loads the requested
 * ones in flag order, waits a second and uncovers the screen. The SceneManager callbacks keep
 * LoadedScenes in step and set up the active location and inventory when scenes arrive. While the
 * panel is up, music and sound volumes are turned down and the saved values restored afterwards.
 */
using System.Collections;
using Quadanor.Core;
using Quadanor.Core.Settings;
using Quadanor.Riddlord.Inventory;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using AudioSettings = Quadanor.Core.Settings.AudioSettings;

namespace Quadanor.Riddlord.Managers
{
    public class TransitionManager : Singleton<TransitionManager>
    {
        /// <summary>
        /// Each member is its own bit, so a request like Location_02 | UI names two scenes; member
        /// names double as scene names, being parsed from and passed to SceneManager.
        /// </summary>
        [System.Flags]
        public enum Scenes
        {
            Persistent = (1 << 0),
            MainMenu = (1 << 1),
            Location_01 = (1 << 2),
            Location_02 = (1 << 3),
            Location_03 = (1 << 4),
            Location_04 = (1 << 5),
            Location_05 = (1 << 6),
            UI = (1 << 7),
            IntroScene = (1 << 8),
            OutroScene = (1 << 9),
            Agreement = (1 << 10),
            CutScene_1_2 = (1 << 11),
            CutScene_2_3 = (1 << 12),
            Transition = (1 << 13),
            Pause = (1 << 14),
            Plugins = (1 << 15),
            Credits = (1 << 16)
        }

        public UnityEvent OnTransitionPanelEnabled;
        public UnityEvent OnTransitionPanelDisabled;

        /// <summary>
        /// Each of these events is handed the single Scenes member being loaded or unloaded.
        /// </summary>
        public SceneLoadedEvent OnSceneLoadedEvent = new SceneLoadedEvent();
        public SceneLoadedEvent OnSceneUnloadBeganEvent = new SceneLoadedEvent();
        public SceneLoadedEvent OnSceneUnloadCompleteEvent = new SceneLoadedEvent();

        /// <summary>
        /// Bits are added in OnSceneLoaded and removed in OnSceneUnloaded, including the Transition
        /// panel scene while it is loaded.
        /// </summary>
        public Scenes LoadedScenes;
        /// <summary>
        /// The set from the latest request, read when the faded panel is built to pick its
        /// background.
        /// </summary>
        public Scenes LoadingScenes;
        public GameObject PanelObject;
        public CanvasGroup PanelCanvasGroup;
        public float FadeSpeed = 1.0f;
        public bool IsPanelEnabled = false;
        public bool IsInTransition = false;
        public bool IsLoading = false;
        public float LoadingProgress;
        /// <summary>
        /// The fade coroutine currently running, so a new fade stops the previous one before
        /// starting.
        /// </summary>
        Coroutine m_setTransitionCanvasStateInstance = null;
        Scenes m_activeScene;
        /// <summary>
        /// Volumes to restore when the panel hides; Awake fills them with the current settings so a
        /// hide without an earlier show keeps the volumes as they are.
        /// </summary>
        float m_savedMusicVolume, m_savedSoundVolume;

        protected override void Awake()
        {
            base.Awake();
            m_savedMusicVolume = AudioSettings.GetInstance().MusicVolume;
            m_savedSoundVolume = AudioSettings.GetInstance().SoundVolume;
        }

        private void Start()
        {

        }

        private void OnEnable()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }

        /// <summary>
        /// FadeOut and FadeIn stop any running fade, start the instant or gradual panel coroutine
        /// and wait for it to finish.
        /// </summary>
        IEnumerator FadeOut(bool instant = false)
        {
            if (m_setTransitionCanvasStateInstance != null)
            {
                StopCoroutine(m_setTransitionCanvasStateInstance);
            }
            {
                if (instant)
                {
                    m_setTransitionCanvasStateInstance = StartCoroutine(SetTransitionCanvasStateInstant(false));
                    yield return m_setTransitionCanvasStateInstance;
                }
                else
                {
                    m_setTransitionCanvasStateInstance = StartCoroutine(SetTransitionCanvasState(false));
                    yield return m_setTransitionCanvasStateInstance;
                }
            }
        }

        IEnumerator FadeIn(bool instant = false)
        {
            if (m_setTransitionCanvasStateInstance != null)
            {
                StopCoroutine(m_setTransitionCanvasStateInstance);
            }
            {
                if (instant)
                {
                    m_setTransitionCanvasStateInstance = StartCoroutine(SetTransitionCanvasStateInstant(true));
                    yield return m_setTransitionCanvasStateInstance;
                }
                else
                {
                    m_setTransitionCanvasStateInstance = StartCoroutine(SetTransitionCanvasState(true));
                    yield return m_setTransitionCanvasStateInstance;
                }
            }
        }

        /// <summary>
        /// Shows or hides the panel in one step. Unlike the faded path it picks no background and
        /// leaves IsInTransition alone; showing saves and zeroes both volumes, hiding restores them
        /// and then unloads the Transition scene.
        /// </summary>
        IEnumerator SetTransitionCanvasStateInstant(bool state)
        {
            // The panel lives in its own scene, loaded on demand and found by tag here.
            if (PanelObject == null)
            {
                var loadOperation = SceneManager.LoadSceneAsync("Transition", LoadSceneMode.Additive);
                while (!loadOperation.isDone)
                {
                    yield return null;
                }
                PanelObject = GameObject.FindGameObjectWithTag("TransitionPanel");
                PanelCanvasGroup = PanelObject.GetComponent<CanvasGroup>();
            }

            PanelObject.SetActive(state);
            PanelCanvasGroup.interactable = true;
            PanelCanvasGroup.blocksRaycasts = true;
            PanelCanvasGroup.alpha = state ? 1f : 0f;

            if (state)
            {
                m_savedMusicVolume = AudioSettings.GetInstance().MusicVolume;
                m_savedSoundVolume = AudioSettings.GetInstance().SoundVolume;
                AudioSettings.GetInstance().MusicVolume = 0f;
                AudioSettings.GetInstance().SoundVolume = 0f;

                if (OnTransitionPanelEnabled != null)
                {
                    OnTransitionPanelEnabled.Invoke();
                }
            }
            else
            {
                AudioSettings.GetInstance().MusicVolume = m_savedMusicVolume;
                AudioSettings.GetInstance().SoundVolume = m_savedSoundVolume;

                if (OnTransitionPanelDisabled != null)
                {
                    OnTransitionPanelDisabled.Invoke();
                }
            }

            if (!state)
            {
                {
                    var unloadOperation = SceneManager.UnloadSceneAsync("Transition");
                    while (!unloadOperation.isDone)
                    {
                        yield return null;
                    }
                }
                {
                    // Clearing the references makes the next show load the panel scene again.
                    PanelObject = null;
                    PanelCanvasGroup = null;
                }
            }
        }

        /// <summary>
        /// Fades the panel alpha in or out and moves the volumes with it. Showing captures the
        /// current volumes and fades them to 0; hiding fades them back to the captured values,
        /// hides and unloads the panel scene, and clears IsInTransition.
        /// </summary>
        IEnumerator SetTransitionCanvasState(bool state)
        {
            IsInTransition = true;

            // Backgrounds are chosen only when the panel scene has just been loaded; a panel
            // already present keeps its current ones.
            if (PanelObject == null)
            {
                var loadOperation = SceneManager.LoadSceneAsync("Transition", LoadSceneMode.Additive);
                while (!loadOperation.isDone)
                {
                    yield return null;
                }
                PanelObject = GameObject.Find("TransitionPanel");
                PanelCanvasGroup = PanelObject.GetComponent<CanvasGroup>();

                // Show or Hide images if using scene loading
                foreach (Transform child in PanelObject.transform)
                {
                    // Example: LoadingScenes of Location_02 | UI shows only BackgroundPreL02;
                    // MainMenu alone shows only BackgroundDefault; OutroScene shows
                    // BackgroundBlack and hides the default.
                    switch (child.name)
                    {
                        case "BackgroundPreL01":
                            child.gameObject.SetActive(LoadingScenes.Has(Scenes.Location_01));
                            break;
                        case "BackgroundPreL02":
                            child.gameObject.SetActive(LoadingScenes.Has(Scenes.Location_02));
                            break;
                        case "BackgroundPreL03":
                            child.gameObject.SetActive(LoadingScenes.Has(Scenes.Location_03));
                            break;
                        case "BackgroundDefault":
                            child.gameObject.SetActive(!LoadingScenes.Has(Scenes.UI) && !LoadingScenes.Has(Scenes.OutroScene));
                            break;
                        case "BackgroundBlack":
                            child.gameObject.SetActive(LoadingScenes.Has(Scenes.OutroScene));
                            break;
                        default:
                            break;
                    }
                }
            }

            float lerp = 0.0f;

            PanelObject.SetActive(true);
            PanelCanvasGroup.interactable = true;
            PanelCanvasGroup.blocksRaycasts = true;

            if (state)
            {
                m_savedMusicVolume = AudioSettings.GetInstance().MusicVolume;
                m_savedSoundVolume = AudioSettings.GetInstance().SoundVolume;

                if (OnTransitionPanelEnabled != null)
                {
                    OnTransitionPanelEnabled.Invoke();
                }
            }

            float startValue = state ? 0f : 1f;
            float targetValue = state ? 1f : 0f;
            float targetMusicVolume = state ? 0f : m_savedMusicVolume;
            float targetSoundVolume = state ? 0f : m_savedSoundVolume;

            while (lerp != 1.0f)
            {
                // Time.unscaledDeltaTime keeps the fade running when the time scale is 0; with
                // FadeSpeed 1 the fade lasts about one second, and the clamp lands lerp exactly on
                // 1 to end the loop.
                lerp = Mathf.Clamp(lerp + Time.unscaledDeltaTime * FadeSpeed, 0.0f, 1.0f);
                PanelCanvasGroup.alpha = Mathf.Lerp(startValue, targetValue, lerp);
                // Each frame lerps from the current volume, not a fixed start, with a growing
                // factor, so the volume closes in faster than linearly and equals the target once
                // lerp is 1; for example current 0.8, target 0 and lerp 0.5 give 0.4.
                AudioSettings.GetInstance().MusicVolume = Mathf.Lerp(AudioSettings.GetInstance().MusicVolume, targetMusicVolume, lerp);
                AudioSettings.GetInstance().SoundVolume = Mathf.Lerp(AudioSettings.GetInstance().SoundVolume, targetSoundVolume, lerp);
                yield return null;
            }

            if (!state)
            {
                PanelObject.SetActive(false);
                PanelCanvasGroup.interactable = true;
                PanelCanvasGroup.blocksRaycasts = true;

                if (OnTransitionPanelDisabled != null)
                {
                    OnTransitionPanelDisabled.Invoke();
                }
            }

            if (!state)
            {
                if (PanelObject != null)
                {
                    var unloadOperation = SceneManager.UnloadSceneAsync("Transition");
                    while (!unloadOperation.isDone)
                    {
                        yield return null;
                    }
                    PanelObject = null;
                    PanelCanvasGroup = null;
                }
                // Set back to false only after a fade-out, so Transition calls are ignored from
                // the request until the panel scene has been unloaded.
                IsInTransition = false;
            }
        }

        /// <summary>
        /// Records the loaded scene's bit, then reacts by kind: a location becomes the active scene
        /// and is remembered, and UI initializes the inventory and cheats for that remembered
        /// location. TransitionCoroutine loads in ascending flag order, so a location (bits 2 to 6)
        /// arrives before UI (bit 7) in the same request.
        /// </summary>
        void OnSceneLoaded(Scene scene, LoadSceneMode loadMode)
        {
            Scenes loadedScene = SceneFromString(scene.name);
            LoadedScenes |= loadedScene;

            switch (loadedScene)
            {
                case Scenes.MainMenu:
                    break;
                // Locations
                case Scenes.Location_01:
                case Scenes.Location_02:
                case Scenes.Location_03:
                case Scenes.Location_04:
                case Scenes.Location_05:
                    // m_activeScene changes only if SetActiveScene succeeds.
                    if (SceneManager.SetActiveScene(scene))
                    {
                        m_activeScene = loadedScene;
                    }
                    break;
                case Scenes.UI:
                    InventoryInit inventoryInit = FindObjectOfType<InventoryInit>();
                    if (inventoryInit != null)
                    {
                        inventoryInit.Initialize();
                    }
                    if (Inventory.Inventory.Instance != null)
                    {
                        Inventory.Inventory.Instance.InitilizeItems(m_activeScene);
                        Inventory.Inventory.Instance.InitializeItemsInPlayEvent();
                    }
                    if (Interactions.Cheats.Instance != null)
                    {
                        Interactions.Cheats.Instance.Initialize();
                    }
                    break;
                default:
                    break;
            }
        }

        void OnSceneUnloaded(Scene scene)
        {
            // This name is returned from before parsing, as it is no Scenes member.
            if (scene.name == "Preview Scene")
            {
                return;
            }
            Scenes unloadedScene = SceneFromString(scene.name);
            LoadedScenes &= ~unloadedScene;
        }

        /// <summary>
        /// Enum.Parse throws for a name that is not a Scenes member, so every scene loaded or
        /// unloaded while this component is enabled must carry a member's name.
        /// </summary>
        Scenes SceneFromString(string sceneName)
        {
            return (Scenes)System.Enum.Parse(typeof(Scenes), sceneName);
        }

        public bool IsSceneLoaded(Scenes scene)
        {
            return LoadedScenes.Has(scene);
        }

        /// <summary>
        /// The flag is set here, before the coroutine runs, so a second call in the same frame is
        /// already rejected; it is cleared at the end of the fade-out.
        /// </summary>
        public void Transition(Scenes scenes)
        {
            Debug.Log("Transition: " + scenes);

            if (IsInTransition)
            {
                return;
            }

            IsInTransition = true;
            StartCoroutine(TransitionCoroutine(scenes));
        }

        IEnumerator TransitionCoroutine(Scenes scenes)
        {
            IsLoading = true;
            LoadingScenes = scenes;


            // Enum.GetValues yields every Scenes member in ascending value order, not just the
            // requested ones, so each loop below walks all members and filters them itself.
            var allScenes = System.Enum.GetValues(scenes.GetType());

            // The panel appears instantly only when nothing but Persistent is loaded; otherwise it
            // fades in over the current scenes.
            bool instantFadeIn = true;
            foreach (Scenes scene in allScenes)
            {
                if (LoadedScenes.Has(scene) && scene != Scenes.Persistent)
                {
                    instantFadeIn = false;
                }
            }

            yield return FadeIn(instantFadeIn);

            // Every loaded scene is unloaded except Persistent, Transition and Plugins, even one
            // that is requested again: going from Location_01 | UI to Location_02 | UI unloads
            // both, then loads Location_02 and a fresh UI.
            foreach (Scenes scene in allScenes)
            {
                if (scene != Scenes.Persistent &&
                    scene != Scenes.Transition &&
                    scene != Scenes.Plugins)
                {
                }
                else
                {
                    continue;
                }

                if (LoadedScenes.Has(scene))
                {
                    if (OnSceneUnloadBeganEvent != null)
                    {
                        OnSceneUnloadBeganEvent.Invoke(scene);
                    }

                    var unloadOperation = SceneManager.UnloadSceneAsync(scene.ToString());
                    while (!unloadOperation.isDone)
                    {
                        LoadingProgress = unloadOperation.progress;
                        yield return null;
                    }

                    if (OnSceneUnloadCompleteEvent != null)
                    {
                        OnSceneUnloadCompleteEvent.Invoke(scene);
                    }

                    // Unused assets are released and the garbage collector run after each unload.
                    yield return ClearMemoryCoroutine();
                }
            }

            foreach (Scenes scene in allScenes)
            {
                if (scenes.Has(scene))
                {
                    if (!LoadedScenes.Has(scene))
                    {
                        // Background loading priority comes from the application settings before
                        // each load.
                        Application.backgroundLoadingPriority = ApplicationSettings.GetInstance().AsyncSceneLoadingOperationPriority;
                        var loadOperation = SceneManager.LoadSceneAsync(scene.ToString(), LoadSceneMode.Additive);
                        while (!loadOperation.isDone)
                        {
                            // LoadingProgress follows only the current operation, so it restarts
                            // for each scene rather than covering the whole request.
                            LoadingProgress = loadOperation.progress;
                            yield return null;
                        }
                        if (OnSceneLoadedEvent != null)
                        {
                            OnSceneLoadedEvent.Invoke(scene);
                        }
                    }
                }
            }

            IsLoading = false;

            yield return ClearMemoryCoroutine();
            // The panel stays up one more second of scaled time before fading out, and the
            // fade-out ends by clearing IsInTransition.
            yield return new WaitForSeconds(1.0f);
            yield return FadeOut(false);

            yield return ClearMemoryCoroutine();
        }


        public void UnloadScenes(Scenes scene)
        {

        }

        void ClearMemory()
        {
            StartCoroutine(ClearMemoryCoroutine());
        }

        /// <summary>
        /// Waits for Resources.UnloadUnusedAssets to finish, then forces a garbage collection.
        /// </summary>
        IEnumerator ClearMemoryCoroutine()
        {
            yield return Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }
}
