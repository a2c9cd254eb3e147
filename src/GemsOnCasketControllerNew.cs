using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Single casket controller; holds the tapped path and the color the next tap must have.
/// </summary>
public class GemsOnCasketControllerNew : MonoBehaviour 
{
    public static GemsOnCasketControllerNew Instance = null;

    public static bool Finished; // if true - user solve puzzle

    public UnityEvent PuzzleSolved; // event for unity inspector, 

    public GemOnCasketNew StartingGemFirst; // ref to first gem from green circle
    public GemOnCasketNew StartingGemSecond; // ref to second gem from green circle
    public GemOnCasketNew PreviouslyPressedGem; // previously tapped gem
    public GemOnCasketNew.Color NextColorToPress; // after previously tapped gem was changed on opposite with gem previously tapped
    public System.Collections.Generic.List<GemOnCasketNew> Gems = new System.Collections.Generic.List<GemOnCasketNew>(); // all gems in casket; they need to TurnOffColliders, when player solve puzzle to prevent change state of gems

    private System.Collections.Generic.List<GemOnCasketNew> m_history = new System.Collections.Generic.List<GemOnCasketNew>(); // user's path

    private void Awake()
    {
        Instance = this;
        // Finished is static, so it is reset here or a solved state would carry into the next load
        // of the scene.
        Finished = false;

        // Set in Awake so the starting flags are in place before any gem can be tapped.
        StartingGemFirst.IsStarting = true;
        StartingGemSecond.IsStarting = true;
    }

    private void Start()
    {
        NextColorToPress = GemOnCasketNew.Color.Red;

        StartingGemFirst.HighlightGem();
        StartingGemSecond.HighlightGem();
    }

    public void PuzzleComplete()
    {
        Finished = true;
        PuzzleSolved.Invoke();        
    }
            
    public void AddToHistory(GemOnCasketNew gem)
    {
        PreviouslyPressedGem = gem;
        // Colors alternate: after a blue gem red is expected, after red blue.
        NextColorToPress = PreviouslyPressedGem.color == GemOnCasketNew.Color.Blue ? GemOnCasketNew.Color.Red : GemOnCasketNew.Color.Blue;
        m_history.Add(gem);
    }

    public void GoBackInHistoryToGem(GemOnCasketNew gem)
    {
        System.Collections.Generic.List<GemOnCasketNew> gemsToDisable = new System.Collections.Generic.List<GemOnCasketNew>(); // gems, that user have to disable

        // Gems after the given one are dropped; with history A,B,C,D and gem B, C and D are
        // removed.
        int idx = m_history.IndexOf(gem) + 1; // only child, that behind previous tapped gem
        int count = m_history.Count - idx; // how many gem user have to disable

        gemsToDisable = m_history.GetRange(idx, count); // get all gem user have to disable

        //user have to disable gems
        foreach(GemOnCasketNew g in gemsToDisable)
        {
            g.IsActive = false;
            g.DisableHighlighting();            
        }

        m_history.RemoveRange(idx, count); // remove all gems user must disable from history list
                
        PreviouslyPressedGem = m_history[m_history.Count - 1];
        NextColorToPress = PreviouslyPressedGem.color == GemOnCasketNew.Color.Blue ? GemOnCasketNew.Color.Red : GemOnCasketNew.Color.Blue;
    }

    public void ClearHistory()
    {
        // Once solved, the path stays lit.
        if (Finished)
            return;

        foreach(GemOnCasketNew gem in m_history)
        {
            gem.IsActive = false;
            gem.DisableHighlighting();
        }

        m_history.Clear();

        StartingGemFirst.HighlightGem();
        StartingGemSecond.HighlightGem();

        // Each new chain must begin with a red gem.
        NextColorToPress = GemOnCasketNew.Color.Red;
        PreviouslyPressedGem = null;
    }

    public bool ContainsInHistory(GemOnCasketNew gem)
    {
        if (m_history != null)
            return m_history.Contains(gem);
        else
            return false;
    }

    public int HistoryCount()
    {
        return m_history.Count;
    }

    public GemOnCasketNew GetStartingGemFromHistory()
    {
        // Expects a non-empty history; an empty list throws here.
        if (m_history != null)
            return m_history[0];
        else
            return null;
    }

    public void TurnOffColliders()
    {
        foreach(GemOnCasketNew gem in Gems)
        {
            gem.TurnOffCollider();
        }
    }
}
