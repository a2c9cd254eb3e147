/*
 * Holds the debug-panel commands and read-outs shown through SRDebug: scene jumps, puzzle solving,
 * save and load calls, inventory handedness and system information. One shared instance is reached
 * through Current. Its methods look up game singletons on demand and cache the TransitionManager
 * and InventoryLayout they find. The nested attributes only carry metadata such as display names
 * and ranges, and DisplayName is the one applied here.
 */
using System;
using System.ComponentModel;
using UnityEngine;
using Quadanor.Core.Saver;
using Quadanor.Riddlord.Managers;

public delegate void SROptionsPropertyChanged(object options, string propertyName);

public class SROptions
{
    /// <summary>
    /// Created once, when the class is first used, and never replaced, so cached references live as
    /// long as the process.
    /// </summary>
    private static readonly SROptions _current = new SROptions();

    public static SROptions Current
    {
        get
        {
            return _current;
        }
    }

    public event SROptionsPropertyChanged PropertyChanged;

    /// <summary>
    /// Passes this instance and the property name to subscribers; with none attached it does
    /// nothing.
    /// </summary>
    public void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, propertyName);
        }
    }
    // -----------------------------------------------------------------------------
    public enum Hand { Left, Right }
    /// <summary>
    /// Holds the last value set through ChangeHand and starts as Left, the enum's first value.
    /// </summary>
    Hand m_hand;
    Quadanor.Riddlord.Inventory.InventoryLayout m_inventoryLayout;

    /// <summary>
    /// Found on first use. Unity's null check reports a destroyed manager as null, so a later call
    /// looks it up again.
    /// </summary>
    TransitionManager m_transitionManager;

    [Category("Locations")]
    public void LocationThree()
    {
        // Either branch transitions to the location with the UI scene OR-ed in as a flag, then
        // hides the debug panel. With no manager it only logs a warning and leaves the panel open.
        if (m_transitionManager == null)
        {
            if (Quadanor.Core.Singleton<TransitionManager>.Instance != null)
            {
                m_transitionManager = Quadanor.Core.Singleton<TransitionManager>.Instance;
                m_transitionManager.Transition(TransitionManager.Scenes.Location_03 | TransitionManager.Scenes.UI);
                SRDebug.Instance.HideDebugPanel();
            }
            else
            {
                Debug.LogWarning("Something went wrong with going to Location Three. Cannot find TransitionManager!");
            }
        }
        else
        {
            m_transitionManager.Transition(TransitionManager.Scenes.Location_03 | TransitionManager.Scenes.UI);
            SRDebug.Instance.HideDebugPanel();
        }
    }

    [Category("Locations")]
    public void LocationOne()
    {
        // Same flow as LocationThree, targeting Location_01.
        if (m_transitionManager == null)
        {
            if (Quadanor.Core.Singleton<TransitionManager>.Instance != null)
            {
                m_transitionManager = Quadanor.Core.Singleton<TransitionManager>.Instance;
                m_transitionManager.Transition(TransitionManager.Scenes.Location_01 | TransitionManager.Scenes.UI);
                SRDebug.Instance.HideDebugPanel();
            }
            else
            {
                Debug.LogWarning("Something went wrong with going to Location One. Cannot find TransitionManager!");
            }
        }
        else
        {
            m_transitionManager.Transition(TransitionManager.Scenes.Location_01 | TransitionManager.Scenes.UI);
            SRDebug.Instance.HideDebugPanel();
        }
    }

    [Category("Locations")]
    public void LocationTwo()
    {
        // Same flow, targeting Location_02.
        if (m_transitionManager == null)
        {
            if (Quadanor.Core.Singleton<TransitionManager>.Instance != null)
            {
                m_transitionManager = Quadanor.Core.Singleton<TransitionManager>.Instance;
                m_transitionManager.Transition(TransitionManager.Scenes.Location_02 | TransitionManager.Scenes.UI);
                SRDebug.Instance.HideDebugPanel();
            }
            else
            {
                Debug.LogWarning("Something went wrong with going to LocationTwo. Cannot find TransitionManager!");
            }
        }
        else
        {
            m_transitionManager.Transition(TransitionManager.Scenes.Location_02 | TransitionManager.Scenes.UI);
            SRDebug.Instance.HideDebugPanel();
        }
    }

    [Category("Sweeeet!")]
    public void SolvePuzzle()
    {
        // Does nothing when no PuzzleSolver singleton exists.
        if (Quadanor.Core.Singleton<Quadanor.Riddlord.Helpers.PuzzleSolver>.Instance != null)
        {
            Quadanor.Core.Singleton<Quadanor.Riddlord.Helpers.PuzzleSolver>.Instance.Solve();
        }
    }

    [Category("Sweeeet!")]
    public void CopySaves()
    {
        // Builds the save string for the active scene and writes it to the log.
        string saveString = PlayerReactStack.GetInstance().GetSaveString(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Debug.Log(saveString);
    }

    [Category("Sweeeet!")]
    public void QuitGame()
    {
        // Application.Quit is ignored in the Unity editor, so this only closes player builds.
        Application.Quit();
    }

    [Category("Sweeeet!")]
    public Hand ChangeHand
    {
        get { return m_hand; }
        set
        {
            // The value is stored before the lookup, so the getter reflects it even when no
            // InventoryLayout is found; the next set tries the lookup again.
            m_hand = value;
            if (m_inventoryLayout == null)
            {
                m_inventoryLayout = GameObject.FindObjectOfType<Quadanor.Riddlord.Inventory.InventoryLayout>();
                if (m_inventoryLayout == null)
                    return;
            }


            switch (m_hand)
            {
                case Hand.Left:
                    m_inventoryLayout.Anchor = Quadanor.Riddlord.Inventory.InventorySide.LEFT;
                    break;
                case Hand.Right:
                    m_inventoryLayout.Anchor = Quadanor.Riddlord.Inventory.InventorySide.RIGHT;
                    break;
            }
        }
    }

    [SROptions.DisplayName("System Lenguage")]
    [Category("System Information")]
    public string SystemLenguage
    {
        // Name of the SystemLanguage enum value, such as English.
        get { return Application.systemLanguage.ToString(); }
    }

    [SROptions.DisplayName("Shader Model")]
    [Category("System Information")]
    public string GraphicsDeviceShaderLavel
    {
        get
        {
            string result = string.Empty;
            // Maps Unity's graphicsShaderLevel to a space-padded label, e.g. 35 gives OpenGL ES
            // 3.0 capabilities; unlisted levels give Undefined.
            switch (SystemInfo.graphicsShaderLevel)
            {
                case 50:
                    result = "Shader Model 5.0          ";
                    break;
                case 46:
                    result = "OpenGL 4.1 capabilities   ";
                    break;
                case 45:
                    result = "OpenGL ES 3.1 capabilities";
                    break;
                case 40:
                    result = "Shader Model 4.0          ";
                    break;
                case 35:
                    result = "OpenGL ES 3.0 capabilities";
                    break;
                case 30:
                    result = "Shader Model 3.0          ";
                    break;
                case 25:
                    result = "Shader Model 2.5          ";
                    break;
                case 20:
                    result = "Shader Model 2.0          ";
                    break;
                default:
                    result = "Undefined                 ";
                    break;
            }

            return result;
        }
    }

    [SROptions.DisplayName("Level Device")]
    [Category("System Information")]
    public string IsHiEndDevice
    {
        get
        {
            string str = "Low";
            if (Quadanor.Core.SysInfo.IsHiEndDevice())
            {
                str = "Hi";
            }
            return str;
        }
    }

    [SROptions.DisplayName("Load Step")]
    [Category("Saver")]
    public void LoadStep()
    {
        // The Saver commands forward straight to the Saver instance.
        Quadanor.Core.Saver.Saver.GetInstance().LoadStep();
    }

    [SROptions.DisplayName("Load")]
    [Category("Saver")]
    public void Load()
    {
        Quadanor.Core.Saver.Saver.GetInstance().Load();
    }

    [SROptions.DisplayName("Save")]
    [Category("Saver")]
    public void Save()
    {
        Quadanor.Core.Saver.Saver.GetInstance().Save();
    }
    // -----------------------------------------------------------------------------
    [System.AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        public readonly double Max;
        public readonly double Min;
        /// <summary>
        /// Arguments come min first, then max, the reverse of the field order.
        /// </summary>
        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }

    [System.AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        public readonly double Increment;

        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }

    /// <summary>
    /// Sort and DisplayName may mark methods or properties, while NumberRange and Increment are
    /// limited to properties by their AttributeUsage.
    /// </summary>
    [System.AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class SortAttribute : Attribute
    {
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }

    [System.AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public readonly string Name;

        /// <summary>
        /// Stores the label passed in, as used on SystemLenguage and the Saver commands.
        /// </summary>
        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }
}
