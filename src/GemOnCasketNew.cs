using UnityEngine;

/// <summary>
/// One gem in the casket chain; a valid tap must be a neighbour of the last gem, with the opposite
/// color.
/// </summary>
public class GemOnCasketNew : MonoBehaviour 
{
    public enum Color { Red, Blue} // set color by int: red = 0, blue = 1
   
    [Range(0, 22)] // set index from 0 to 22; index for this variable you can geting in inspector
    public int Index; // current index
    public Color color; // red or blue
    public bool IsStarting; // if true - tap on this gem starting 
    public bool IsActive; // if true - user tap on this gem
    public GemOnCasketNew[] Neighbours; // list of neighbours; need for check click path for user

    private Material m_material; // material for gems
    private GemsOnCasketControllerNew m_gemsController; // ref to controller
    private System.Collections.Generic.List<GemOnCasketNew> m_availableGems = new System.Collections.Generic.List<GemOnCasketNew>();

    private void Awake()
    {
        m_material = GetComponent<MeshRenderer>().materials[0];        
    }

    private void Start()
    {
        m_gemsController = GemsOnCasketControllerNew.Instance;       
    }

    public void OnTapOnGem()
    {
        // Rebuilt on every tap, so candidates from an earlier tap never carry over.
        m_availableGems.Clear();

        // Taps are ignored after the puzzle is solved.
        if (GemsOnCasketControllerNew.Finished)
            return;

        // user taped on one of gem from green circle
        if(IsStarting && m_gemsController.HistoryCount() == 0)
        {
            //turn off highlighting another gem from green circle
            if (m_gemsController.StartingGemFirst == this)
            {
                // Choosing one starting gem dims the other.
                m_gemsController.StartingGemSecond.DisableHighlighting();
            }
            else
            {
                m_gemsController.StartingGemFirst.DisableHighlighting();
            }

            m_gemsController.AddToHistory(this);
            IsActive = true;
        }
        //gem from green circle, not first interactive
        else if(IsStarting && m_gemsController.HistoryCount() > 0)
        {
            //user taped on another starting gem on green circle; set to first truned on starting
            if (m_gemsController.GetStartingGemFromHistory() == this)
            {
                // Tapping the starting gem the chain began with drops every later gem and resumes
                // from it.
                m_gemsController.GoBackInHistoryToGem(this);

                //turn off highlighting another gem from green circle
                if (m_gemsController.StartingGemFirst == this)
                {
                    m_gemsController.StartingGemSecond.DisableHighlighting();
                }
                else
                {
                    m_gemsController.StartingGemFirst.DisableHighlighting();
                }

            }
            else
            {
                m_availableGems.AddRange(m_gemsController.PreviouslyPressedGem.Neighbours);
                // Only neighbours of the previous gem with the expected color stay valid.
                m_availableGems.RemoveAll(x => x.color != m_gemsController.NextColorToPress);

                if (!m_availableGems.Contains(this))
                {
                    // A wrong tap clears the whole chain instead of ignoring it.
                    m_gemsController.ClearHistory();

                    return;
                }
                else
                {
                    m_gemsController.AddToHistory(this);
                    HighlightGem();
                    IsActive = true;

                    // Reaching the other starting gem through a valid step ends the chain and
                    // solves the puzzle.
                    Debug.Log("Puzzle solved!");
                    m_gemsController.PuzzleComplete();
                }

                
            }
        }
        // user taped on gems different from gems on green circle
        else
        {
            if (!IsActive)
            {

                // check null reference on PreviouslyPressedGem 
                if (m_gemsController.PreviouslyPressedGem == null)
                    return;
                //user can interact only with neighbours gem, and only if they have color compare with NextColorToPress
                m_availableGems.AddRange(m_gemsController.PreviouslyPressedGem.Neighbours);
                m_availableGems.RemoveAll(x => x.color != m_gemsController.NextColorToPress);

                if (!m_availableGems.Contains(this))
                {
                    // user don'n need to interact with this gem, because puzzle dont have him on his path 
                    // or maybe he miss tap on gem, and tap on a gem with wrong color
                    // or maybe a gem already tapped before
                    m_gemsController.ClearHistory();
                    return;
                } else {
                    //user can interact with gem, highliting it
                    m_gemsController.AddToHistory(this);
                    HighlightGem();
                    IsActive = true;
                }
            }
            else
            {
                // Tapping a gem already in the chain restarts the chain.
                if (IsActive && m_gemsController.HistoryCount() > 0 && m_gemsController.ContainsInHistory(this))
                {
                    m_gemsController.ClearHistory();
                }
            }

        }
    }

    public void HighlightGem()
    {
        // user tap on gem, need to highlight it
        if (m_material != null)
            m_material.EnableKeyword("_EMISSION");
    }

    public void DisableHighlighting()
    {
        if (m_material != null)
        {
            m_material.DisableKeyword("_EMISSION");
        }
    }

    public void TurnOffCollider()
    {
        Collider collider = GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = false;
        }
    }
}
