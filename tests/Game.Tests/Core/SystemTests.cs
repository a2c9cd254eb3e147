/*
 * Checks two core helpers against engine values the tests set directly: the high-end device check,
 * which reads the shader level, processor count and operating-system string from SystemInfo, and
 * the singleton asset base, whose Instance is looked up in Resources under the class's own name.
 */
using Quadanor.Core;
using UnityEngine;
using Xunit;

namespace Game.Tests.Core
{
    public class SystemTests : GameTest
    {
        [Fact]
        public void HighEndDeviceNeedsShaderLevelOsVersionAndEightCores()
        {
            // This baseline passes all three checks. Each later block changes one value, such as
            // an older iOS version, shader level 30 or 4 cores, and expects the check to fail; the
            // "Linux" string still passes, so the version check bites only on iOS strings.
            SystemInfo.graphicsShaderLevel = 35;
            SystemInfo.processorCount = 8;
            SystemInfo.operatingSystem = "iOS-21.2";
            Assert.True(SysInfo.IsHiEndDevice());
            SystemInfo.operatingSystem = "Linux";
            Assert.True(SysInfo.IsHiEndDevice());
            SystemInfo.operatingSystem = "iOS-12.4";
            Assert.False(SysInfo.IsHiEndDevice());
            SystemInfo.operatingSystem = "iOS-21.2";
            SystemInfo.graphicsShaderLevel = 30;
            Assert.False(SysInfo.IsHiEndDevice());
            SystemInfo.graphicsShaderLevel = 50;
            SystemInfo.processorCount = 4;
            Assert.False(SysInfo.IsHiEndDevice());
        }

        public class GameData : ScriptableObjectBase<GameData>
        {
        }

        [Fact]
        public void ScriptableObjectBaseLoadsTheAssetNamedAfterItsClass()
        {
            Assert.Null(GameData.Instance);
            var data = Asset<GameData>("GameData");
            Resources.Add("GameData", data);

            Assert.Same(data, GameData.Instance);
        }
    }
}
