/*
 * Singleton switch for a group of particle systems: setting Emit to true enables emission on each
 * and plays it, false disables emission and stops it, and setting the same value again does
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Quadanor.Core;

namespace Quadanor.Riddlord
{
    public class InteractionIndication : Singleton<InteractionIndication>
    {
        public List<ParticleSystem> ParticleSystems;

        [SerializeField]
        private bool m_emit = false;

        public bool Emit
        {
            get
            {
                return m_emit;
            }
            set
            {
                if (m_emit != value)
                {
                    foreach (ParticleSystem p in ParticleSystems)
                    {
                        // EmissionModule is a struct, but its setters write through to the
                        // particle system, so the copy need not be assigned back.
                        ParticleSystem.EmissionModule e = p.emission;
                        e.enabled = value;

                        if (e.enabled)
                        {
                            p.Play();
                        }
                        else
                        {
                            p.Stop();
                        }
                    }
                    m_emit = value;
                }
            }
        }
    }
}
