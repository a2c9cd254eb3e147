// Stand-in for the post-processing package's profile data (UnityEngine.PostProcessing): the models keep their settings; no image effect is rendered.
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public abstract class PostProcessingModel
    {
        public bool enabled { get; set; }
    }

    [Serializable]
    public class AntialiasingModel : PostProcessingModel
    {
        public enum Method { Fxaa }

        /// <summary>
        /// Only three of the package's five FXAA presets are defined here, at the package's values;
        /// Performance (1) and Quality (3) are absent.
        /// </summary>
        public enum FxaaPreset { ExtremePerformance, Default = 2, ExtremeQuality = 4 }

        [Serializable]
        public struct FxaaSettings
        {
            public FxaaPreset preset;
        }

        [Serializable]
        public struct Settings
        {
            public Method method;
            public FxaaSettings fxaaSettings;
        }

        public Settings settings { get; set; }
    }

    [Serializable]
    public class MotionBlurModel : PostProcessingModel { }

    public class PostProcessingProfile : ScriptableObject
    {
        public AntialiasingModel antialiasing = new AntialiasingModel();
        public MotionBlurModel motionBlur = new MotionBlurModel();
    }
}
