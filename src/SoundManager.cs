/*
 * Plays the Music clip on a loop through the required AudioSource. The source is fetched in Awake
 * so it exists before Start plays it.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{
    public AudioClip Music;
    AudioSource m_audioSource;

    void Awake()
    {
        m_audioSource = GetComponent<AudioSource>();
    }

	// Use this for initialization
	void Start () 
    {
        m_audioSource.clip = Music;
        m_audioSource.loop = true;
		m_audioSource.Play ();
	}
}
