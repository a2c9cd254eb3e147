/*
 * Checks four small tool components, one test each: a JSON serializer's round trip, the start-up
 * values an analytics controller hands to its SDK class, an on-screen frame-time readout, and a
 * log line written when an object is switched off. Each test builds a GameObject, advances the
 * player loop by whole frames with PlayerLoop so Unity callbacks such as Start and Update run,
 * then asserts on static fields, the GUI labels drawn, or the captured Log from GameTest.
 */
using System;
using System.Linq;
using JWT;
using UnityEngine;
using Xunit;

namespace Game.Tests.Tools
{
    public class PluginTests : GameTest
    {
        [Serializable]
        public class Claims
        {
            /// <summary>
            /// Plain public fields, so that a field-based serializer such as JsonUtility sees them;
            /// their declaration order fixes the key order expected at 28.
            /// </summary>
            public string sub;
            public int level;
            public string[] items;
        }

        [Fact]
        public void DefaultJsonSerializerRoundTripsThroughJsonUtility()
        {
            IJsonSerializer serializer = new DefaultJsonSerializer();

            string json = serializer.Serialize(new Claims { sub = "Ann", level = 3, items = new[] { "key", "idol" } });
            Claims back = serializer.Deserialize<Claims>(json);

            // The JSON is compact, with no spaces, and keys follow field order, so a change to
            // either breaks this exact match.
            Assert.Equal("{\"sub\":\"Ann\",\"level\":3,\"items\":[\"key\",\"idol\"]}", json);
            Assert.Equal(("Ann", 3), (back.sub, back.level));
            Assert.Equal(new[] { "key", "idol" }, back.items);
        }

        [Fact]
        public void AppsFlyerControllerStartsTheAnalyticsWithItsKeyAppAndCallbackObject()
        {
            new GameObject("Analytics").AddComponent<AppsFlyerController>();
            // One frame is enough for the controller's Start to pass its values on before the
            // static fields are read.
            PlayerLoop.RunFrames(1);

            Assert.True(AppsFlyer.initialized);
            Assert.Equal("YOUR_APPSFLYER_DEV_KEY", AppsFlyer.appsFlyerKey);
            Assert.Equal("YOUR_ANDROID_APP_ID", AppsFlyer.appID);
            Assert.Equal("AppsFlyerTrackerCallbacks", AppsFlyer.callbackObjectName);
        }

        [Fact]
        public void MetricsShowTheSmoothedFrameTimeAndRate()
        {
            new GameObject("Metrics").AddComponent<MetricsInfo>();

            PlayerLoop.RunFrames(1);
            // The readout starts low: 1.7 ms is a tenth of the 16.7 ms that later frames settle
            // on, and 1000 / 1.67 gives the 600 fps shown.
            Assert.Equal("1.7 ms (600 fps)", GUI.labels[0].text);
            PlayerLoop.RunFrames(120);
            // After 120 more frames the smoothed value has reached the frame time itself, and a
            // second label is drawn as well.
            Assert.Equal(new[] { "16.7 ms (60 fps)", "DEV: 1.** (*)" }, GUI.labels.Select(l => l.text));
            // The third argument is a precision of three decimals, so float rounding in the label
            // layout does not fail the check.
            Assert.Equal(1080f - 21.6f, GUI.labels[0].position.y, 3);
        }

        [Fact]
        public void OnDisableDebugLogScriptLogsWhenSwitchedOff()
        {
            var go = new GameObject("Lamp");
            go.AddComponent<OnDisableDebugLogScript>();

            go.SetActive(false);

            // Log holds whole lines, as 377 treats it as a collection, so Contains matches an
            // entire entry, and the double space and trailing space are part of the expected text.
            Assert.Contains("Log: Lamp  Disable ", Log);
        }
    }
}
