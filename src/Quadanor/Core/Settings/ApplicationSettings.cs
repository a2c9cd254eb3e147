/*
 * Holds the difficulty and the two camera-reverse flags as pending values behind a lazily created
 * single instance, loaded from PlayerPrefs when that instance is built. The Set methods change
 * only the pending fields, while the Get methods read PlayerPrefs again, so they report the saved
 * value until Apply runs. Apply writes all three values, saves PlayerPrefs and then raises the two
 * camera events with the pending flags.
 */
using Quadanor.Core.User;
using Quadanor.Core.Events;
using UnityEngine;

namespace Quadanor.Core.Settings
{
	public class ApplicationSettings
	{
        public enum DifficultyOption
        {
            Normal,
            Hardcore
        }

		/// <summary>
		/// Raised by Apply with the pending X flag, even when that flag did not change.
		/// </summary>
		public EventBoolean OnReverseCameraXChangedEvent;
		public EventBoolean OnReverseCameraYChangedEvent;

		private static ApplicationSettings instance;

        private DifficultyOption m_difficulty;
        private bool m_reverseCameraX;
        private bool m_reverseCameraY;

        private string m_difficultyKey = "Difficulty";
        private string m_reverseCameraXKey = "ReverseCameraX"; 
        private string m_reverseCameraYKey = "ReverseCameraY";
        
		/// <summary>
		/// Seeds the pending fields from the saved values, so an Apply with no Set calls writes
		/// back what was already stored.
		/// </summary>
		public ApplicationSettings()
		{
			OnReverseCameraXChangedEvent = new EventBoolean ();
			OnReverseCameraYChangedEvent = new EventBoolean ();

            m_difficulty = GetDifficulty();
            m_reverseCameraX = GetReverseCameraX();
            m_reverseCameraY = GetReverseCameraY();
		}

		/// <summary>
		/// Builds the instance on the first call, which reads PlayerPrefs; later calls return the
		/// same object.
		/// </summary>
		public static ApplicationSettings GetInstance(){
			if (instance == null)
				instance = new ApplicationSettings ();
			return instance;
		}

        public ThreadPriority AsyncSceneLoadingOperationPriority
        {
            get { return ThreadPriority.Normal; }
        }

        public bool IsFirstLaunch
        {
            get
            {
                return false;
            }
        }
        
        public DifficultyOption GetDifficulty()
        {
            if (PlayerPrefs.HasKey(m_difficultyKey))
            {
                // The saved integer is cast straight to the enum: 0 gives Normal and 1 gives
                // Hardcore.
                return (DifficultyOption)PlayerPrefs.GetInt(m_difficultyKey);
            }
            return DifficultyOption.Normal;
        }
        
        public void SetDifficulty(int difficulty)
        {
            m_difficulty = (DifficultyOption)difficulty;
        }

        public bool GetReverseCameraX()
        {
            if (PlayerPrefs.HasKey(m_reverseCameraXKey))
            {
                int reverseValue = PlayerPrefs.GetInt(m_reverseCameraXKey);
                // Apply stores 1 or 0; any positive value reads as true.
                return reverseValue > 0;
            }
            return false;
        }
        
        public void SetReverseCameraX(bool state)
        {
            m_reverseCameraX = state;
        }
        
        public bool GetReverseCameraY()
        {
            if (PlayerPrefs.HasKey(m_reverseCameraYKey))
            {
                int reverseValue = PlayerPrefs.GetInt(m_reverseCameraYKey);
                return reverseValue > 0;
            }
            return false;
        }
        
        public void SetReverseCameraY(bool state)
        {
            m_reverseCameraY = state;
        }
        
        public void Apply()
        {
            PlayerPrefs.SetInt(m_difficultyKey, (int)m_difficulty);
            
            PlayerPrefs.SetInt(m_reverseCameraXKey, m_reverseCameraX ? 1 : 0);
            PlayerPrefs.SetInt(m_reverseCameraYKey, m_reverseCameraY ? 1 : 0);

            // Save flushes PlayerPrefs to disk before listeners react to the new flags.
            PlayerPrefs.Save();

			if (OnReverseCameraXChangedEvent != null)
				OnReverseCameraXChangedEvent.Invoke (m_reverseCameraX);

			if (OnReverseCameraYChangedEvent != null)
				OnReverseCameraYChangedEvent.Invoke(m_reverseCameraY);
        }
	}
}
