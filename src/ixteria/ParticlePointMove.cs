/*
 * Pulls the attached ParticleSystem's live particles toward a UI target each frame. Awake sizes a
 * reusable buffer to the system's maximum particle count. Update copies the particles out, moves
 * each one older than startLifeTime by up to speed units toward the target, and writes them back.
 */
using UnityEngine;

namespace ixteria
{
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticlePointMove : MonoBehaviour
    {
        ParticleSystem m_system;
        ParticleSystem.Particle[] m_particleArray;
        int m_particleCount;
        public RectTransform target;
        public float speed = 0.1f;
        public float startLifeTime = 0.1f;

        void Awake()
        {
            m_system = GetComponent<ParticleSystem>();
            m_particleArray = new ParticleSystem.Particle[m_system.maxParticles];
        }

        void Update()
        {

            if (target && m_system && m_system.isPlaying)
            {
                m_particleCount = m_system.GetParticles(m_particleArray);
                Vector3 targetPosition = target.position;

                for (int i = 0; i < m_particleCount; i++)
                {
                    // A particle's age is its start lifetime minus its remaining lifetime, so with
                    // startLifeTime 0.1 it starts moving only after 0.1 seconds.
                    if (m_particleArray[i].startLifetime - m_particleArray[i].remainingLifetime >= startLifeTime)
                    {
                        Vector3 v = m_particleArray[i].position;

                        // The particle keeps its own z, so only x and y approach the target.
                        Vector3 v1 = new Vector3(targetPosition.x,targetPosition.y, v.z);
                        m_particleArray[i].position = Vector3.MoveTowards(v, v1, speed);
                    }
                }
                m_system.SetParticles(m_particleArray, m_particleCount);
            }
        }

        public void Play()
        {
            if (m_system.isStopped)
            {
                m_system.Play(true);
            }
        }
    }
}
