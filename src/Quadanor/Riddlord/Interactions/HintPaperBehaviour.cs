/*
 * Drives the hint paper's glow through float properties of the renderer's second material,
 * following the Illumination and IsPatternActive flags from HintPaperComponents.
 * SetIllumination(true) runs IlluminationAnimation, while UpdateEmission sets the end values at
 * once. When the object is inactive, both are deferred through flags that OnEnable acts on, and a
 * pending immediate update takes precedence over a pending animation.
 */
using System.Collections;
using UnityEngine;

namespace Quadanor.Riddlord.Interactions
{
    [ExecuteInEditMode]
    public class HintPaperBehaviour : HintPaperComponents
    {

        public AnimationCurve IlluminationCurve;
        public MeshRenderer PaperRenderer;

        public float IlluminationTargetMax = 1.2f;
        public float IlluminationTargetMin = 0.6f;

        private bool animateIlluminationOnActivation;
        private bool updateEmissionOnActivation;


        public override void SetPatternState(bool state)
        {
            base.SetPatternState(state);
        }

        private void OnEnable()
        {
            // A pending immediate update cancels any pending animation, so the paper reappears in
            // its set state without animating.
            if(updateEmissionOnActivation)
            {
                animateIlluminationOnActivation = false;
                updateEmissionOnActivation = false;
                UpdateEmissionImmediately();
            }

            if (animateIlluminationOnActivation)
                StartCoroutine("IlluminationAnimation");
        }

        private void OnDisable()
        {
        }

        public void SetIllumination(bool state)
        {
            Illumination = state;
            if (Illumination)
            {
                // Coroutines cannot start on an inactive object, so the animation is remembered
                // and started in OnEnable instead. Setting false only stores the flag.
                if (gameObject.activeInHierarchy)
                {
                    // Stopping by name first restarts the animation from the beginning rather than
                    // running two at once.
                    StopCoroutine("IlluminationAnimation");
                    StartCoroutine("IlluminationAnimation");
                }
                else
                    animateIlluminationOnActivation = true;
            }
        }

        IEnumerator IlluminationAnimation()
        {
            // Targets are fixed when the animation starts, so a later pattern change does not
            // alter them.
            var illuminationTarget = IsPatternActive ? IlluminationTargetMax : IlluminationTargetMin;
            var colorIntensityTarget = IsPatternActive ? 0.5f : 1f;
            var lerp = 0f;
            var speed = 0.5f;


            PaperRenderer.materials[1].SetFloat("_Emcolortexture", IsPatternActive ? 1f : 0f);

            // lerp grows by half of deltaTime per frame, so the animation lasts about two seconds.
            // Illumination is read every frame, so turning it off partway switches to the reversed
            // curve.
            while (lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0f, 1f);
                PaperRenderer.materials[1].SetFloat("_Emissivemultiplier",
                    IlluminationCurve.Evaluate(Illumination ? lerp : 1f - lerp) * illuminationTarget);


                var colorIntensity = Mathf.Lerp(1f, colorIntensityTarget, lerp);
                PaperRenderer.materials[1].SetFloat("_Colorintensity", colorIntensity);
                yield return null;
            }
            animateIlluminationOnActivation = false;
        }

        public void UpdateEmission()
        {
            if(gameObject.activeInHierarchy)
                UpdateEmissionImmediately();
            else
                updateEmissionOnActivation = true;
        }

        private void UpdateEmissionImmediately()
        {
            // Uses the same targets as the animation but applies them directly. Emission is 0 when
            // not illuminated, and color intensity is 0.5 only when both flags are set.
            PaperRenderer.materials[1].SetFloat("_Emcolortexture", IsPatternActive ? 1f : 0f);
            PaperRenderer.materials[1].SetFloat("_Emissivemultiplier",
                Illumination ? (IsPatternActive ? IlluminationTargetMax : IlluminationTargetMin) : 0f);
            PaperRenderer.materials[1].SetFloat("_Colorintensity", Illumination && IsPatternActive ? 0.5f : 1f);
        }
    }
}
