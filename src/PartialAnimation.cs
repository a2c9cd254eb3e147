using System.Collections;
using UnityEngine;

public class PartialAnimation : MonoBehaviour
{
    private Animation m_animation;
    private string m_animationName;

    /// <summary>
    /// Needs an Animation component with a default clip on the same object.
    /// </summary>
    private void Awake()
    {
        m_animation = GetComponent<Animation>();
        m_animationName = m_animation.clip.name;
    }

    public void PlayAnimationUntilTime(float time = 1)
    {
        // Speed 1 means the clip is not frozen, so it restarts and freezes after the given
        // seconds, dropping a pause still pending. Otherwise a frozen clip just resumes from
        // where it stopped.
        if (m_animation[m_animationName].speed == 1)
        {
            m_animation.Play();
            m_animation[m_animationName].speed = 1;
            StopAllCoroutines();
            StartCoroutine(PauseAnimation(time));
        }
        else m_animation[m_animationName].speed = 1;
    }

    IEnumerator PauseAnimation(float time)
    {
        yield return new WaitForSeconds(time);
        m_animation[m_animationName].speed = 0;
    }
}
