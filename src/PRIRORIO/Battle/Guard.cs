/*
 * Moves a unit between random points around guardPoint. On its first call UpdateDestination picks
 * a point within radius. Whenever the NavMesh agent has nearly arrived, it counts down interval
 * seconds of GameTime and then picks a new random point.
 */
using SyleRel.AspectContainer;
using UnityEngine;
using UnityEngine.AI;

namespace PRIRORIO.Battle
{
    public class Guard : Aspect, IMoving, IUnitBehavior
    {
        public Vector3 guardPoint = new Vector3(0, 0, 9);
        public float radius = 6;
        public float interval = 2;
        public int frameInterval=1;
        Vector3 m_curPoint;
        bool m_inited;
        float m_time;

        #region IUnitBehavior implementation
        public bool Disabled
        {
            get;
            set;
        }
        #endregion


        #region IBehavior implementation

        public Vector3 UpdateDestination(NavMeshAgent agent)
        {
            if (!m_inited)
            {
                m_curPoint = CommonTool.GetRandomPos(guardPoint, radius);
                m_inited = true;
            }

            // Both sides are squared, so this holds when the remaining distance is at most 0.35;
            // the wait timer only runs while this holds.
            if (agent.remainingDistance * agent.remainingDistance <= 0.35f*0.35f)
            {
                if (m_time <= 0)
                {
                    m_curPoint = CommonTool.GetRandomPos(guardPoint, radius);
                    m_time = interval;
                }
                else
                {
                    // Each call subtracts the last frame delta times frameInterval, so with
                    // interval 2 and frameInterval 2 the wait ends after half as many calls.
                    m_time -= GameTime.instance.deltaTime*frameInterval;
                }
            }
            return m_curPoint;
        }

        #endregion
    }
}
