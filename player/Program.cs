// The player's part of a start: a data folder, the menus' text table, the scenes, the first scene, then frames until Quit or the
// given seconds of game time (default 10). The engine log goes to standard output, then the scenes loaded and
// the panel on screen.
using System;
using System.Globalization;
using System.IO;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;

float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
Application.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "player-data");
Resources.Add(MenuScenes.LocalizationPath, MenuScenes.Localization());
StartScenes.Register();
SceneManager.LoadScene("Persistent");
PlayerLoop.RunSeconds(seconds);

// Where the run ended: the scenes loaded and the panel on screen.
var scenes = new System.Collections.Generic.List<string>();
for (int i = 0; i < SceneManager.sceneCount; i++) scenes.Add(SceneManager.GetSceneAt(i).name);
var panels = Quadanor.Riddlord.UI.Panels.PanelsController.Instance;
Console.WriteLine("Scenes: " + string.Join(", ", scenes) + "; panel: " + (panels ? panels.CurrentPanel.ToString() : "none"));
