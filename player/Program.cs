// The player's part of a start: a data folder, the scenes, the first scene, then frames until Quit or the
// given seconds of game time (default 10). The engine log goes to standard output.
using System;
using System.Globalization;
using System.IO;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;

float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
Application.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "player-data");
StartScenes.Register();
SceneManager.LoadScene("Persistent");
PlayerLoop.RunSeconds(seconds);
