/*
 * Shows two animated figures for a limited time. After StartPreparingWalkingPerson is called,
 * Update checks each frame whether the camera's horizontal heading points nearly opposite
 * WatchRotationHelper's forward. When it does, the next Update activates WalkingPerson, fires its
 * trigger and hides it after its clip length plus one second. ActivateWatchingPerson does the same
 * for WatchingPerson when it is called.
 */
using System.Collections;
using UnityEngine;

public class StrangerBehaviour : MonoBehaviour
{
    public GameObject WatchingPerson; 
    public GameObject WalkingPerson;  
    public Transform WatchRotationHelper;
    [Range(-1, 1)]public float WatcherDirectionThresholdStageOne = .9f;
    [Range(1, -1)]public float WatcherDirectionThresholdStageTwo = -.9f;
    [Range(1, -1)]public float WalkDirectionThreshold = -.9f;

    public AnimationClip WatchingPersonAnimation;
    public AnimationClip WalkingPersonAnimation;

    /// <summary>
    /// Extra wait after a clip before its figure is hidden; a 4 second clip hides 5 seconds after
    /// activation.
    /// </summary>
    const float ANIMATION_END_DELAY = 1f;

    Transform m_mainCameraTransform;

    bool m_canPrepareWatchingPerson;
    bool m_canPrepareWalkingPerson;
    bool m_isWatchingPersonReady;
    bool m_isWalkingPersonReady;

    bool m_isWalkingPersonDone;

    /// <summary>
    /// Both figures use the same trigger name.
    /// </summary>
    string m_watchingPersonTrigger = "walk";
    string m_walkingPersonTrigger = "walk";

    void Start()
    {
        m_mainCameraTransform = Camera.main.transform;
    }

    void Update()
    {
        WalkingBehaviour();
    }

    void WalkingBehaviour()
    {
        if (m_isWalkingPersonDone)
            return;
        
        // Because of the else-if, readiness and activation happen in separate frames.
        if (m_canPrepareWalkingPerson && !m_isWalkingPersonReady)
        {
            PrepareWalkingPerson();
        }
        else if (m_isWalkingPersonReady)
        {
            // Called once: m_isWalkingPersonDone stops further calls while the hide coroutine
            // waits.
            ActivateWalkingPerson();
            m_isWalkingPersonDone = true;
        }
    }

    void PrepareWalkingPerson()
    {
        var helper = WatchRotationHelper.forward.normalized;
        // The camera's y component is dropped, so only its horizontal heading counts toward the
        // facing test.
        var cam = new Vector3(m_mainCameraTransform.forward.x, 0, m_mainCameraTransform.forward.z).normalized; 
        
        // The dot product of two unit vectors is the cosine of their angle, so a value below -0.9
        // means within about 26 degrees of opposite; helper keeps its y component.
        float direction = Vector3.Dot(helper, cam);
        
        if (direction < WalkDirectionThreshold)
        {
            m_isWalkingPersonReady = true;
        }
    }

    void DeactivateWatchingPerson() => WatchingPerson.SetActive(false);
    void DeactivateWalkingPerson()
    {
        WalkingPerson.SetActive(false);
        m_isWalkingPersonDone = true;
    }
    
    public void ActivateWatchingPerson()
    {
        WatchingPerson.SetActive(true);

        var anim = WatchingPerson.GetComponent<Animator>();

        // Without an Animator, the figure is shown but this script never hides it.
        if (anim != null)
        {
            anim.SetTrigger(m_watchingPersonTrigger);
            StartCoroutine(TrackWatchingPersonAnimation());
        }
    }

    public void ActivateWalkingPerson()
    {
        WalkingPerson.SetActive(true);

        var anim = WalkingPerson.GetComponent<Animator>();

        if (anim != null)
        {
            anim.SetTrigger(m_walkingPersonTrigger);
            StartCoroutine(TrackWalkingPersonAnimation());
        }
    }

    public void StartPreparingWalkingPerson()
    {
        m_canPrepareWalkingPerson = true;
    }

    IEnumerator TrackWatchingPersonAnimation()
    {
        // The wait is based on the serialized clip's length, not on the Animator's state.
        yield return new WaitForSeconds(WatchingPersonAnimation.length + ANIMATION_END_DELAY);
        DeactivateWatchingPerson();
    }

    IEnumerator TrackWalkingPersonAnimation()
    {
        yield return new WaitForSeconds(WalkingPersonAnimation.length + ANIMATION_END_DELAY);
        DeactivateWalkingPerson();
    }
}
