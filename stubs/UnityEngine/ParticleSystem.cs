// Stand-in for Unity's ParticleSystem: it keeps its play state, its emission switch and the particles set on it; nothing is simulated or drawn.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool m_emissionEnabled = true;
        Particle[] m_particles = new Particle[0];

        public struct Particle
        {
            public Color color { get; set; }
            public Color GetCurrentColor(ParticleSystem system) { return color; }
        }

        /// <summary>A view on the system's emission settings; writes go to the system.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem m_system;
            internal EmissionModule(ParticleSystem system) { m_system = system; }
            public bool enabled { get { return m_system.m_emissionEnabled; } set { m_system.m_emissionEnabled = value; } }
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public bool isPlaying { get; private set; }
        public int particleCount { get { return m_particles.Length; } }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, m_particles.Length);
            Array.Copy(m_particles, particles, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            m_particles = new Particle[Math.Min(size, particles.Length)];
            Array.Copy(particles, m_particles, m_particles.Length);
        }
    }
}
