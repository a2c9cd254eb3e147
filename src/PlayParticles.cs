/*
 * Plays the required particle system and stops it after time seconds (two by default), unless it
 * has already stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class PlayParticles : MonoBehaviour
{
    private ParticleSystem m_particles;
	
	void Awake ()
    {
        m_particles = GetComponent<ParticleSystem>();	
	}
	
    public void StartParticles(float time = 2f)
    {
        m_particles.Play();
        StartCoroutine(StopParticles(time));
    }

    private IEnumerator StopParticles(float time)
    {
        yield return new WaitForSeconds(time);
        if (m_particles.isPlaying)
        {
            m_particles.Stop();
        }
    }
}
