/*
 * Uses the same wandering logic as Guard. Here radius has no default, so unless it is set every
 * point comes from CommonTool.GetRandomPos with radius 0.
 */
using SyleRel.AspectContainer;
using UnityEngine;
using UnityEngine.AI;

namespace PRIRORIO.Battle
{
    public class PointGuard : Aspect, IMoving, IUnitBehavior
    {
        public Vector3 guardPoint = new Vector3(0, 0, 9);
        /// <summary>
        /// Defaults to 0; set it before the first UpdateDestination call, because the first point
        /// is picked then.
        /// </summary>
        public float radius;
        public float interval = 2;
        public int frameInterval = 1;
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

            // Squared comparison: this holds when the remaining distance is at most 0.35, and only
            // then does the wait run.
            if (agent.remainingDistance * agent.remainingDistance <= 0.35f * 0.35f)
            {
                if (m_time <= 0)
                {
                    m_curPoint = CommonTool.GetRandomPos(guardPoint, radius);
                    m_time = interval;
                }
                else
                {
                    // With interval 2 and frameInterval 1, the unit waits about two seconds of
                    // GameTime before the next point is drawn.
                    m_time -= GameTime.instance.deltaTime * frameInterval;
                }
            }
            return m_curPoint;
        }
        #endregion

    }
}
