/*
 * Runs the game's download code against a LoopbackServer: a singleton bundle manager, the asset
 * bundle handler and its demo, a single web request for an image, two content loaders, local
 * bundle verification, bundle ID naming and the failure paths. Tests serve JSON bundles made by
 * LoopbackServer.Bundle or files from Data, drive PlayerLoop until a condition holds, then check
 * results, the paths in server.Requests and the captured Log. Code with a fixed address of its own
 * gets a server on localhost port 80; everything else uses a free port, with the CDN pointed at it
 * through UseCdn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quadanor.Core.Bridge;
using Quadanor.Core.BundleBuilder;
using Quadanor.Core.WebServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.Web.LoopbackServer;

namespace Game.Tests.Web
{
    public class WebTests : GameTest
    {
        /// <summary>
        /// Registers a WebEnvironment under WebEnvironment.ResourcePath so that code reading it
        /// from Resources downloads from this server; the trailing slash lets a bundle name be
        /// appended directly, giving paths such as "/quadanor.riddlord.missing" at 415.
        /// </summary>
        void UseCdn(LoopbackServer server)
        {
            Resources.Add(WebEnvironment.ResourcePath, Asset<WebEnvironment>("Environment", e => e.CDN = server.Url + "/"));
        }

        [Fact]
        public void BundleDownloadManagerDownloadsAndHandsOutItsAsset()
        {
            // The manager's own address: http://localhost/files/quadanor.medici solitaire.deck1
            using (var server = new LoopbackServer(80))
            {
                // The key includes a space; the listener's LocalPath is unescaped, so the encoded
                // request still matches this entry.
                server.Add("files/quadanor.medici solitaire.deck1", Bundle("deck1", null, ("soDeck", "Deck", new { Cards = new object[0] })));
                BundleDownloadManager manager = Bridge.GetInstance();
                PlayerLoop.RunFrames(1);
                // -1 means no download is under way.
                Assert.Equal(-1, manager.Progress);

                manager.StartDownload();
                Assert.Equal(0, manager.Progress);
                Assert.True(PlayerLoop.RunUntil(() => manager.IsDone));
                // Reading Progress reports 100 once after completion and then falls back to -1, as
                // the next line shows.
                Assert.Equal(100, manager.Progress);
                Assert.Equal(-1, manager.Progress);
                soDeck deck = manager.GetAsset<soDeck>("Deck");
                Assert.Empty(deck.Cards);
                // IsDone is false again here, so the wait at 250 covers the second download
                // instead of passing at once.
                Assert.False(manager.IsDone);

                // A new download unloads the previous bundle with its assets; version 6 comes from the cache.
                manager.StartDownload();
                Assert.True(PlayerLoop.RunUntil(() => manager.IsDone));
                // Unity's == reports a destroyed object as null, so the first bundle's asset was
                // unloaded.
                Assert.True(deck == null);
                Assert.Equal("Deck", manager.GetAsset<soDeck>("Deck").name);
                // The server saw one request across both downloads.
                Assert.Single(server.Requests);
            }
        }

        [Fact]
        public void BundlesComeFromTheCdnToBundleBuilderDemo()
        {
            using (var server = new LoopbackServer())
            {
                // The test bundle holds a WebEnvironment and a TextAsset whose values the demo
                // logs at 285 and 286.
                byte[] test = Bundle("quadanor.riddlord.demo.test", null,
                    ("Quadanor.Core.WebServices.WebEnvironment", "Production", new { CDN = "https://cdn.example/bundles/" }),
                    ("UnityEngine.TextAsset", "settings", new { text = "{\"level\":2}" }));
                server.Add("quadanor.riddlord.demo.test", test)
                    .Add("quadanor.riddlord.demo.scene", Bundle("quadanor.riddlord.demo.scene", new[] { "Assets/Demo/DemoRoom.unity" }));
                UseCdn(server);
                // The name matches the scene in the scene bundle, so loading that scene creates
                // the "Room" object waited for at 282.
                SceneManager.RegisterSceneBuilder("DemoRoom", () => new GameObject("Room"));
                Build("Demo", go => go.AddComponent<BundleBuilderDemo>());

                var progress = new List<(string, float, ulong)>();
                AssetBundle loaded = null;
                // The handler is asked for version 1 of the bundle, and the test records each
                // progress report as it arrives.
                AssetBundleHandler.Request("quadanor.riddlord.demo.test", 1, (name, bundle) => loaded = bundle, (name, p, bytes) => progress.Add((name, p, bytes)));
                Assert.True(PlayerLoop.RunUntil(() => loaded != null));
                Assert.Equal(new[] { "Production", "settings" }, loaded.GetAllAssetNames());
                // The last report is complete, at 1, with a byte count equal to the whole served
                // bundle.
                Assert.Equal(("quadanor.riddlord.demo.test", 1f, (ulong)test.Length), progress.Last());

                // C clears the cache, so Space downloads both bundles again.
                Input.PressKey(KeyCode.C);
                // Two frames let the cache clear before Space starts new downloads.
                PlayerLoop.RunFrames(2);
                Input.PressKey(KeyCode.Space);
                Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("Room") != null, 600));
                // One request from 273, then both bundles again after the cache was cleared: 1 + 2
                // = 3.
                Assert.Equal(3, server.Requests.Count);
                Assert.Contains("Log: AssetBundle loading complete: quadanor.riddlord.demo.scene", Log);
                Assert.Contains("Log: Test scriptable: https://cdn.example/bundles", Log);
                Assert.Contains("Log: Test Json: {\"level\":2}", Log);
            }
        }

        [Fact]
        public void WebServicesDemoPutsTheDownloadedImageOnItsPlane()
        {
            using (var server = new LoopbackServer().Add("image.png", Data("image.png")))
            {
                // Disabled, so its Start never sends to its outside address; the test sends its own request.
                WebServicesDemo demo = Build("Demo", go =>
                {
                    // The demo writes the downloaded texture into this renderer's material, which
                    // 309 reads back.
                    go.AddComponent<WebServicesDemo>().Plane = go.AddComponent<MeshRenderer>();
                    go.GetComponent<WebServicesDemo>().enabled = false;
                }).GetComponent<WebServicesDemo>();
                // Binds the demo's own handlers by name, so the response goes through the same
                // code the demo's own request would use.
                var callback = (Action<AssetRequest>)Delegate.CreateDelegate(typeof(Action<AssetRequest>), demo, "Callback");
                var progress = (Action<string, float, ulong>)Delegate.CreateDelegate(typeof(Action<string, float, ulong>), demo, "ProgressCallback");
                var request = new AssetRequest("Image", AssetRequestType.None, callback, progress, server.Url + "/image.png");

                WebRequest.Send(request);
                // Waits for the request to leave InProgress, whether it succeeds or fails.
                Assert.True(PlayerLoop.RunUntil(() => request.Status != AssetRequestStatus.InProgress));

                Assert.Equal(AssetRequestStatus.Success, request.Status);
                Texture texture = demo.Plane.material.mainTexture;
                Assert.Equal((3, 2), (texture.width, texture.height));
                // The final progress report, at 1, carries the byte count received.
                Assert.Contains("Log: Test Progress in Image: 1. Bytes: 73", Log);
            }
        }

        [Fact]
        public void ContentLoaderAndTestBrigeReadTexturesClipsAndBundles()
        {
            // SLoadBundle's own address: http://localhost/OtherFiles/quadanor.riddlord.deck
            using (var server = new LoopbackServer(80))
            {
                // The deck bundle has a GameObject with no JSON data, a TextAsset and one scene,
                // which the loaders read below in turn.
                server.Add("image.png", Data("image.png")).Add("tone.ogg", Data("tone.ogg"))
                    .Add("OtherFiles/quadanor.riddlord.deck", Bundle("deck", new[] { "Assets/Scenes/Table.unity" },
                        ("UnityEngine.GameObject", "Card", null), ("UnityEngine.TextAsset", "Rules", new { text = "pairs" })));
                string deckUrl = server.Url + "/OtherFiles/quadanor.riddlord.deck";

                var loader = new ContentLoader();
                // True means the download started; the operation returned by RunProcess is still
                // unfinished until a frame runs.
                Assert.True(loader.DownloadComponent<Texture2D>(server.Url + "/image.png"));
                Assert.False(loader.RunProcess().isDone);
                PlayerLoop.RunFrames(1);
                Assert.Equal((3, 2), (loader.GetTexture.width, loader.GetTexture.height));
                loader.DownloadAsset(deckUrl);
                loader.RunProcess();
                PlayerLoop.RunFrames(1);
                Assert.Equal("Card", loader.GetAsset<GameObject>().name);
                // With no type given, GetAsset returns the bundle's scene path instead of an
                // object.
                Assert.Equal("Assets/Scenes/Table.unity", loader.GetAsset());
                // This path is not served, so the server answers 404; the error is checked at 351
                // after the frame at 350.
                loader.DownloadAsset(server.Url + "/none");
                loader.RunProcess();

                var brige = new TTestBrige();
                Assert.True(brige.DownloadComponent<AudioClip>(server.Url + "/tone.ogg"));
                Assert.False(brige.RunProcess().isDone);
                PlayerLoop.RunFrames(1);
                Assert.NotNull(brige.GetAudioClip);
                brige.DownloadAsset(deckUrl, 0);
                brige.RunProcess();
                PlayerLoop.RunFrames(1);
                Assert.Equal("pairs", brige.GetAsset<TextAsset>("Rules").text);
                brige.DownloadAsset(server.Url + "/none", 0);
                brige.RunProcess();
                PlayerLoop.RunFrames(1);
                // Both loaders flag the 404 responses as errors.
                Assert.True(loader.IsError && brige.IsError);

                Build("Loader", go => go.AddComponent<SLoadBundle>());
                PlayerLoop.RunFrames(2);
                // Unity's Object.ToString gives the name followed by the type in parentheses.
                Assert.Contains("Log: Card (UnityEngine.GameObject)", Log);
            }
        }

        [Fact]
        public void BuildMachineVerificationLoadsTheFirstSceneOfALocalBundle()
        {
            // A GUID suffix in "N" form, 32 hex digits without hyphens, keeps each run's bundle
            // file apart from files left by other runs.
            string id = "com.quadanor.riddlord.linux.high.verify" + Guid.NewGuid().ToString("N");
            // The file goes under StreamingAssets in a folder named after the application version,
            // where the verification component looks for it.
            string file = Path.Combine(Application.dataPath, "StreamingAssets", Application.version, id);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, Bundle(id, new[] { "Assets/Verify/Checked.unity", "Assets/Verify/Other.unity" }));
            try
            {
                SceneManager.RegisterSceneBuilder("Checked", () => new GameObject("Checked Root"));
                Build("Verification", go => go.AddComponent<BuildMachineBundleVerification>().BundleID = id);

                // Of the two scenes in the bundle, only the first becomes active.
                Assert.True(PlayerLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Checked", 10));
                Assert.NotNull(GameObject.Find("Checked Root"));
                Assert.Contains("Log: 0", Log);

                Build("Missing", go => go.AddComponent<BuildMachineBundleVerification>().BundleID = "none");
                PlayerLoop.RunFrames(3);
                // Matched by prefix, since the rest of the message depends on the path.
                Assert.Contains(Log, l => l.StartsWith("Error: Could not find file"));
            }
            finally
            {
                // Removes the bundle file even when an assertion above fails.
                File.Delete(file);
            }
        }

        [Fact]
        public void BundleDescriptionsNameTheirBundle()
        {
            var description = new AssetBundleDescriptionExtended
            {
                CompanyName = "Quadanor", ProjectName = "Riddlord", Platform = "Android", GraphicsQuality = "High",
                BundleName = "Demo.Scene",
            };
            // Built as "com" then company, project, platform, quality and bundle name, lowercased
            // and joined by dots: "Demo.Scene" becomes "demo.scene".
            description.SetBundleID();
            Assert.Equal("com.quadanor.riddlord.android.high.demo.scene", description.BundleID);
        }

        [Fact]
        public void UnreachableHostsAndMissingBundlesAreReported()
        {
            using (var server = new LoopbackServer())
            {
                UseCdn(server);
                // FreePort gives a port nothing listens on, so the connection fails instead of
                // receiving an HTTP error.
                var lost = new AssetRequest("Lost", AssetRequestType.None, null, "http://127.0.0.1:" + FreePort() + "/image.png");
                WebRequest.Send(lost);
                string name = null;
                AssetBundle bundle = null;
                // The server has no such bundle, so the callback gets the name and a null bundle.
                AssetBundleManager.GetAssetBundle("quadanor.riddlord.missing", 1, (n, b) => { name = n; bundle = b; });

                Assert.True(PlayerLoop.RunUntil(() => lost.Status != AssetRequestStatus.InProgress && name != null));
                Assert.Equal(AssetRequestStatus.Error, lost.Status);
                Assert.False(string.IsNullOrEmpty(lost.ErrorMessage));
                Assert.Null(lost.ResultData);
                Assert.Equal("quadanor.riddlord.missing", name);
                Assert.Null(bundle);
                // The failed request went to another port, so this server records only the bundle
                // path under the CDN root.
                Assert.Equal(new[] { "/quadanor.riddlord.missing" }, server.Requests);

                // A separate Bridge used directly as a loader, not the singleton from GetInstance
                // at 235.
                var bridge = new Bridge();
                bridge.DownloadAsset(server.Url + "/quadanor.riddlord.missing");
                bridge.RunProcess();
                PlayerLoop.RunFrames(1);
                Assert.True(bridge.IsError);
            }
        }
    }
}
