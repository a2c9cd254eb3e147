/*
 * Mirrors music volume on a slider: enabling copies the current value onto it, and slider moves
 * set AudioSettings live, saved only on Apply.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Core.Settings
{
    public class SwitchMusicVolume : MonoBehaviour
    {
        public Slider VolumeSlider;

        private void OnEnable()
        {
            VolumeSlider.value = AudioSettings.GetInstance().MusicVolume;
        }

        public void OnMusicVolumeSliderValueChanged(float value)
        {
            AudioSettings.GetInstance().MusicVolume = value;
        }
    }
}
