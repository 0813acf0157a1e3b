/*
 * Owns a set of particles. On each update it advances every particle with one shared gravity
 * vector and removes those whose update reports expiry. Rendering draws the particles that remain.
 * By default, particle positions are relative to the emitter, and the emitter position is passed
 * to each particle when it is drawn. With leaveParticleInAir, the emitter position is added into
 * each particle when it is added, and particles are drawn with a zero offset.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace GameEngine.Racer.ParticleEngine
{
    class ParticleEmitter
    {
        private Vector3 m_gravity;
        private Vector3 m_position;
        private List<BasicParticle> m_particles = new List<BasicParticle>();
        /// <summary>
        /// Expired particles are collected here during the update loop and removed afterwards,
        /// because removing from m_particles while enumerating it would throw.
        /// </summary>
        private List<BasicParticle> m_disposeList = new List<BasicParticle>();

        /// <summary>
        /// Fixed at construction; it decides whether the emitter position is added into particles
        /// when they are added or passed in at draw time.
        /// </summary>
        private bool m_leaveParticleInAir;

        public ParticleEmitter(bool leaveParticleInAir = false)
        {
            m_leaveParticleInAir = leaveParticleInAir;
        }

        public void KillAllParticles()
        {
            m_particles.Clear();
        }

        public void OnUpdate(float dt)
        {
            foreach (BasicParticle p in m_particles)
            {
                // BasicParticle.OnUpdate returns -1 only when the particle has expired; a return
                // of 0 keeps it for one more frame.
                if (p.OnUpdate(dt, m_gravity) < 0f)
                {
                    m_disposeList.Add(p);
                }
            }

            //clean
            foreach (BasicParticle p in m_disposeList)
            {
                m_particles.Remove(p);
            }
            m_disposeList.Clear();
        }

        public void OnRender(float scale = 1.0f)
        {
            if (m_leaveParticleInAir)
            {
                var position = new Vector3();
                foreach (BasicParticle p in m_particles)
                {
                    p.OnRender(position, scale);
                }
            }
            else
            {
                foreach (BasicParticle p in m_particles)
                {
                    p.OnRender(m_position, scale);
                }
            }
        }

        public void AddParticle(BasicParticle particle)
        {
            if(m_leaveParticleInAir)
            {
                // The emitter's current position is added to the particle now, so later
                // SetPosition(Vector3) calls do not move it.
                particle.AddPositionOffset(m_position);
                m_particles.Add(particle);
                return;
            }
            m_particles.Add(particle);
        }

        public Vector3 GetPosition()
        {
            return m_position;
        }

        public void SetPosition(float xPos, float yPos, float zPos = 0f)
        {
            // In this mode, every existing particle is shifted by the same delta as the emitter.
            // For example, moving from (10,0,0) to (15,2,0) adds (5,2,0) to each particle.
            if(m_leaveParticleInAir)
            {
                float offsetX = xPos - m_position.X;
                float offsetY = yPos - m_position.Y;
                float offsetZ = zPos - m_position.Z;
                foreach(var particle in m_particles)
                {
                    particle.AddPositionOffset(offsetX, offsetY, offsetZ);
                }
            }
            m_position.X = xPos;
            m_position.Y = yPos;
            m_position.Z = zPos;
        }

        /// <summary>
        /// This overload assigns the position directly and never shifts existing particles, unlike
        /// the float overload in leave-in-air mode.
        /// </summary>
        public void SetPosition(Vector3 position)
        {
            m_position = position;
        }

        public Vector3 GetGravity()
        {
            return m_gravity;
        }

        public void SetGravity(Vector3 gravity)
        {
            m_gravity = gravity;
        }

        public int GetNumberOfParticles()
        {
            return m_particles.Count;
        }
    }
}
