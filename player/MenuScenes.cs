/*
 * Builds the main-menu and pause scenes in code as object trees under a root with no parent, and
 * builds the menus' text table from a file beside the build. Node, Rect, Label and Button make
 * single objects. Panel adds a panel behaviour with a hidden content child and records both in the
 * list that the scene's PanelsController holds. Swich and Toggled tie settings components to their
 * controls, and Options and Dialogue are shared by both builders. The builders load the table with
 * Resources.Load under LocalizationPath, so they find it only if a host has added it there first,
 * as Program does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quadanor.Core.Localization;
using Quadanor.Core.Settings;
using Quadanor.Riddlord.MainMenu;
using Quadanor.Riddlord.UI.Panels;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The "MainMenu" and "Pause" scenes as their scene files would hold them: panels under a PanelsController
    /// (each panel's behaviour on an active object, its content hidden until shown); buttons call what the
    /// scene's persistent listeners call.
    /// </summary>
    public static class MenuScenes
    {
        /// <summary>Where a host places the menus' text table, built by Localization.</summary>
        public const string LocalizationPath = "LocalizationUI";

        /// <summary>The menus' text table, from the file src/ ships beside the build (one language per line).</summary>
        public static ScriptableLocalization Localization()
        {
            // The instance lives only in memory, and its name is set to the resource path the
            // builders later load it by.
            var table = ScriptableObject.CreateInstance<ScriptableLocalization>();
            table.name = LocalizationPath;
            // Every line of LocalizationPath + ".json" in the executable's folder goes to
            // AddLanguages; if the file is missing, ReadAllLines throws and no table is made.
            table.AddLanguages(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, LocalizationPath + ".json")));
            return table;
        }

        /// <summary>
        /// Passing false keeps the local position, rotation and scale under the parent, and a null
        /// parent leaves the object at the scene root. Components are added in the given order, and
        /// with none the object has only its default Transform.
        /// </summary>
        static GameObject Node(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            foreach (Type type in components) go.AddComponent(type);
            return go;
        }

        /// <summary>
        /// Adding RectTransform replaces the default Transform, which is why callers can cast the
        /// returned Transform to RectTransform.
        /// </summary>
        static Transform Rect(string name, Transform parent) { return Node(name, parent, typeof(RectTransform)).transform; }

        static Text Label(string name, Transform parent) { return Node(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>(); }

        /// <summary>
        /// With onClick left null the button gets no runtime listener; the builders still keep such
        /// buttons in panel fields.
        /// </summary>
        static Button Button(string name, Transform parent, UnityAction onClick = null)
        {
            var button = Node(name, parent, typeof(RectTransform), typeof(Button)).GetComponent<Button>();
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>
        /// The behaviour T sits on an active object directly under the canvas, and its visible
        /// parts go under a child named after T plus "Content", returned through content for the
        /// caller to fill. The list entry takes the T cast with "as" to PanelBase, so a T outside
        /// PanelBase leaves the entry's Behaviour null.
        /// </summary>
        static T Panel<T>(PanelType type, Transform canvas, List<PanelsController.Panel> panels, out Transform content) where T : Component
        {
            GameObject go = Node(typeof(T).Name, canvas, typeof(RectTransform), typeof(T));
            content = Rect(typeof(T).Name + "Content", go.transform);
            // The content starts both transparent and inactive, so nothing shows until the
            // PanelsController brings it up.
            content.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            content.gameObject.SetActive(false);
            // Entries go in creation order, which becomes the order of the controller's list.
            panels.Add(new PanelsController.Panel { Type = type, Behaviour = go.GetComponent<T>() as PanelBase, Contents = new List<RectTransform> { (RectTransform)content } });
            return go.GetComponent<T>();
        }

        /// <summary>A left/right switch: its label, a SwichSlider over ButtonLeft and ButtonRight, and the setting's switch.</summary>
        static T Swich<T>(string name, Transform parent, Func<T, UnityAction> left, Func<T, UnityAction> right) where T : Component
        {
            // A single object carries the label Text, the SwichSlider and the setting T, so the
            // left and right factories get the same component whose methods the events then call.
            // ButtonLeft and ButtonRight are made as children with no listeners.
            GameObject go = Node(name, parent, typeof(RectTransform), typeof(Text), typeof(SwichSlider), typeof(T));
            Button("ButtonLeft", go.transform);
            Button("ButtonRight", go.transform);
            var swich = go.GetComponent<SwichSlider>();
            swich.Label = go.GetComponent<Text>();
            // New events are made for each side, so each one holds only the listener from its
            // factory.
            swich.OnSwichLeft = new UnityEvent();
            swich.OnSwichLeft.AddListener(left(go.GetComponent<T>()));
            swich.OnSwichRight = new UnityEvent();
            swich.OnSwichRight.AddListener(right(go.GetComponent<T>()));
            return go.GetComponent<T>();
        }

        /// <summary>
        /// The Toggle and T share one object, and the delegate picked from T gets each new bool
        /// value. Nothing is returned because no caller keeps the component.
        /// </summary>
        static void Toggled<T>(string name, Transform parent, Func<T, UnityAction<bool>> changed) where T : Component
        {
            GameObject go = Node(name, parent, typeof(RectTransform), typeof(Toggle), typeof(T));
            go.GetComponent<Toggle>().onValueChanged.AddListener(changed(go.GetComponent<T>()));
        }

        static Slider Volume(string name, Transform parent)
        {
            return Node(name, parent, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
        }

        /// <summary>The options screen: apply and back, the sound and music volumes, and in the detailed one the other switches.</summary>
        static OptionsPanel Options(PanelType type, Transform canvas, List<PanelsController.Panel> panels)
        {
            // Both kinds of options screen get apply, back and the two volume sliders.
            // OptionsShort stops there, and OptionsDetailed adds the switches and toggles in the
            // order below.
            Transform c;
            var options = Panel<OptionsPanel>(type, canvas, panels, out c);
            options.Type = type;
            options.ButtonApply = Button("ButtonApply", c);
            options.ButtonBack = Button("ButtonBack", c);
            Slider sound = Volume("SoundVolume", c);
            // The switch sits on its slider's own object; it gets the slider as its field and as
            // the source of its value changes.
            var soundSwitch = sound.gameObject.AddComponent<SwitchSoundVolume>();
            soundSwitch.VolumeSlider = sound;
            sound.onValueChanged.AddListener(soundSwitch.OnSoundVolumeSliderValueChanged);
            Slider music = Volume("MusicVolume", c);
            var musicSwitch = music.gameObject.AddComponent<SwitchMusicVolume>();
            musicSwitch.VolumeSlider = music;
            music.onValueChanged.AddListener(musicSwitch.OnMusicVolumeSliderValueChanged);
            // The pause menu asks for OptionsShort, so it never gets the language, graphics or
            // difficulty controls.
            if (type == PanelType.OptionsShort) return options;
            Swich<SwitchLanguage>("SwitchLanguage", c, s => s.Left, s => s.Right);
            Swich<SwitchResolution>("SwitchResolution", c, s => s.Left, s => s.Right);
            Swich<SwitchScreenMode>("SwitchScreenMode", c, s => s.Left, s => s.Right);
            Toggled<SwitchVSync>("VSync", c, s => s.OnToggleValueChanged);
            Toggled<SwitchReverseCameraX>("ReverseCameraX", c, s => s.OnToggleValueChanged);
            Toggled<SwitchReverseCameraY>("ReverseCameraY", c, s => s.OnToggleValueChanged);
            Swich<SwitchShadowsResolution>("SwitchShadowsResolution", c, s => s.Left, s => s.Right);
            // Antialiasing gets a one-element array holding a new, empty PostProcessingProfile.
            Swich<SwitchAntialiasing>("SwitchAntialiasing", c, s => s.Left, s => s.Right).PostProcessProfiles = new[] { ScriptableObject.CreateInstance<PostProcessingProfile>() };
            Toggled<SwitchAdvancedLighting>("AdvancedLighting", c, s => s.OnToggleValueChanged);
            Toggled<SwitchMotionBlur>("MotionBlur", c, s => s.OnToggleValueChanged);
            // If no table was added under LocalizationPath, Resources.Load returns null and
            // Localization stays null.
            Swich<SwitchDifficulty>("SwitchDifficulty", c, s => s.Left, s => s.Right).Localization = Resources.Load<ScriptableLocalization>(LocalizationPath);
            return options;
        }

        /// <summary>
        /// The title and the yes/no buttons are made without listeners.
        /// </summary>
        static DialoguePanel Dialogue(Transform canvas, List<PanelsController.Panel> panels)
        {
            Transform c;
            var dialogue = Panel<DialoguePanel>(PanelType.Dialogue, canvas, panels, out c);
            dialogue.Title = Label("DialogueTitle", c);
            dialogue.ButtonYes = Button("ButtonYes", c);
            dialogue.ButtonNo = Button("ButtonNo", c);
            return dialogue;
        }

        /// <summary>The pause menu over a location: PausePanelLoader loads it and shows its panel; unpausing unloads it.</summary>
        public static void BuildPause()
        {
            // The same list object goes to the PausePanels controller before any panel exists, so
            // later Adds show up in its PanelsList. The order ends up as Pause, OptionsShort,
            // Dialogue.
            var panels = new List<PanelsController.Panel>();
            Transform root = Node("Pause", null).transform;
            Node("PausePanels", root, typeof(PanelsController)).GetComponent<PanelsController>().PanelsList = panels;
            // Options and Dialogue fill their own local c, so this c still holds the pause content
            // when the buttons below are added.
            Transform canvas = Rect("PauseCanvas", root), c;
            var pause = Panel<PausePanel>(PanelType.Pause, canvas, panels, out c);
            pause.LocalizationUI = Resources.Load<ScriptableLocalization>(LocalizationPath);
            pause.OptionsPanel = Options(PanelType.OptionsShort, canvas, panels);
            pause.DialoguePanel = Dialogue(canvas, panels);
            pause.ButtonOptions = Button("ButtonPauseOptions", c);
            pause.ButtonExitToMenu = Button("ButtonExitToMenu", c);
            pause.ButtonUnpause = Button("ButtonUnpause", c);
        }

        public static void BuildMainMenu()
        {
            // Panels end up in this order: CreateUser, SelectUser, SelectLanguage,
            // OptionsDetailed, Help, Dialogue, with MainMenu added last.
            var panels = new List<PanelsController.Panel>();
            Transform root = Node("MainMenu", null).transform;
            Node("EventSystem", root, typeof(EventSystem));
            // Before the panels, so the menu panel is shown first and a panel opened at start lies over it.
            GameObject menu = Node("Menu", root, typeof(MainMenuUI), typeof(MainMenuEvents));
            Node("Panels", root, typeof(PanelsController)).GetComponent<PanelsController>().PanelsList = panels;
            Transform canvas = Rect("Canvas", root);
            // The inactive Prefabs parent keeps the profile-row and language-option templates
            // hidden.
            Transform prefabs = Node("Prefabs", root).transform;
            prefabs.gameObject.SetActive(false);
            // Each Panel call overwrites c with that panel's content, so every block fills only
            // the panel it just made.
            Transform c;

            var create = Panel<CreateUserPanel>(PanelType.CreateUser, canvas, panels, out c);
            create.InputText = Label("InputName", c);
            create.ButtonOk = Button("ButtonCreateOk", c);
            create.ButtonCancel = Button("ButtonCreateCancel", c);

            var users = Panel<UserPanel>(PanelType.SelectUser, canvas, panels, out c);
            users.CreateUserPanel = create;
            users.UsersListParent = (RectTransform)Rect("UsersList", c);
            // These buttons call UserPanel methods directly rather than going through
            // MainMenuEvents.
            Button("ButtonCreateUser", c, users.OnCreateButtonClick);
            Button("ButtonUsersOk", c, users.OnOkButtonClick);
            Button("ButtonUsersBack", c, users.Close);
            // Each profile row has a select button carrying its own Text and a delete button with
            // no listener.
            Transform row = Rect("ProfileRow", prefabs);
            Node("ButtonSelectUser", row, typeof(RectTransform), typeof(Button), typeof(Text));
            Button("ButtonDeleteUser", row);
            users.ProfilePrefab = row.gameObject;

            var language = Panel<SelectLanguagePanel>(PanelType.SelectLanguage, canvas, panels, out c);
            language.Parent = (RectTransform)Rect("Languages", c);
            language.ButtonOk = Button("ButtonLanguageOk", c);
            // The language option template is a Button with a label child.
            Button option = Button("LanguageOption", prefabs);
            Label("LanguageLabel", option.transform);
            language.LanguageOptionPrefab = option.gameObject;

            OptionsPanel options = Options(PanelType.OptionsDetailed, canvas, panels);
            var help = Panel<HelpPanel>(PanelType.Help, canvas, panels, out c);
            help.Pages = new List<GameObject>();
            // Three pages are made and only the first is active; the page just added sits at index
            // i - 1. For example, i = 2 adds HelpPage2 at index 1 and switches it off.
            for (int i = 1; i <= 3; i++)
            {
                help.Pages.Add(Rect("HelpPage" + i, c).gameObject);
                help.Pages[i - 1].SetActive(i == 1);
            }
            help.TextCurrentPage = Label("HelpPageNumber", c);
            Button("ButtonNextPage", c, help.NextPage);
            Button("ButtonPreviousPage", c, help.PreviousPage);
            Button("ButtonHelpClose", c, help.Close);

            DialoguePanel dialogue = Dialogue(canvas, panels);

            var ui = menu.GetComponent<MainMenuUI>();
            ui.CreateUserPanel = create;
            ui.HelpPanel = help;
            ui.SelectLanguagePanel = language;
            ui.OptionsPanel = options;
            var events = menu.GetComponent<MainMenuEvents>();
            events.LocalizationUI = Resources.Load<ScriptableLocalization>(LocalizationPath);
            events.PanelOptions = options;
            events.PanelHelp = help;
            events.PanelDialogue = dialogue;

            // The main menu panel is built by hand with no behaviour component, so its entry has
            // no Behaviour. Its content is hidden the same way Panel does it, and the entry is
            // added last.
            Transform main = Rect("MainMenuPanel", canvas);
            c = Rect("MainMenuContent", main);
            c.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            c.gameObject.SetActive(false);
            panels.Add(new PanelsController.Panel { Type = PanelType.MainMenu, Contents = new List<RectTransform> { (RectTransform)c } });
            // The users panel's name label lives inside the main menu content.
            users.CurrentUserName = Label("CurrentUserName", c);
            // The continue button's object is the one entry in ContinueButtonContent.
            events.ContinueButtonContent = new List<GameObject> { Button("ButtonContinue", c, events.OnContinueButtonClick).gameObject };
            Button("ButtonNewGame", c, events.OnNewGameButtonClick);
            Button("ButtonOptions", c, events.OnOptionsButtonClick);
            Button("ButtonHelp", c, events.OnHelpButtonClick);
            Button("ButtonExit", c, events.OnExitButtonClick);
            // Profiles and Language open their panels through Show directly, skipping
            // MainMenuEvents.
            Button("ButtonProfiles", c, users.Show);
            Button("ButtonLanguage", c, language.Show);
        }
    }
}
