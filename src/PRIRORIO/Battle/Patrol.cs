/*
 * Moves a unit along patrolPoints. Each UpdateDestination call returns the current target point. A
 * point with a positive stay time is held until that time passes in real time. The index advances
 * once the agent is within stopping distance. With isLoop the index wraps from the last point to
 * the first; otherwise it walks back and forth. Init must set the points first, and pointStayTimes
 * needs an entry for each point.
 */
using SyleRel.AspectContainer;
using UnityEngine;
using UnityEngine.AI;
using SyleRel.Extensions;

namespace PRIRORIO.Battle
{
    public class Patrol : Aspect, IMoving, IUnitBehavior
    {
        public Vector3[] patrolPoints;
        /// <summary>
        /// Indexed in step with patrolPoints; 0 means the unit moves on as soon as it reaches that
        /// point.
        /// </summary>
        public float[] pointStayTimes;
        public bool isLoop=true;
        int m_curIndex;
        float lastRecordTime;
        float nextRunTime;
        bool isStay;
        bool m_isForward = true;

        #region IUnitBehavior implementation

        public bool Disabled
        {
            get;
            set;
        }

        #endregion

        public Patrol()
        {
        }

        public void Init(Vector3[] patrolPoints)
        {
            this.patrolPoints = patrolPoints;
            // Real time is used, so stays are not affected by Time.timeScale.
            lastRecordTime = Time.realtimeSinceStartup;
        }

        #region IBehavior implementation

        public Vector3 UpdateDestination(NavMeshAgent agent)
        {
            if (isStay)
            {
                // During a stay the point is returned until lastRecordTime plus its stay time has
                // passed; after that, control falls through and the toggle below turns the stay
                // off.
                nextRunTime = lastRecordTime + pointStayTimes[m_curIndex];
                if (nextRunTime > Time.realtimeSinceStartup)
                {
                    return patrolPoints[m_curIndex];
                }
            }

            // Distance is measured from the position after Ground(), and the extra 0.1 lets a
            // point count as reached just beyond the stopping distance.
            Vector3 curPos = agent.transform.position.Ground();
            float distance = Vector3.Distance(curPos, patrolPoints[m_curIndex]);
            if (distance <= agent.stoppingDistance+0.1f)
            {
                if (pointStayTimes[m_curIndex] > 0)
                {
                    // A point with a stay time needs two arrival checks: the first starts the stay
                    // and returns the same point, and the second, after the stay ends, falls
                    // through and advances.
                    isStay = !isStay;
                    if (isStay)
                    {
                        lastRecordTime = Time.realtimeSinceStartup;
                        return patrolPoints[m_curIndex];
                    }
                }
                // Looping with 3 points visits indices 0, 1, 2, 0, and so on.
                if(isLoop)
                {
                    m_curIndex++;
                    if (m_curIndex >= patrolPoints.Length)
                    {
                        m_curIndex = 0;
                    }
                }
                else
                {
                    if(m_isForward)
                        m_curIndex++;
                    else
                        m_curIndex--;
                    // Back and forth with 4 points: going past index 3 sets index 2 and reverses,
                    // and going below 0 sets index 1. Max and Min keep a single point at index 0.
                    if (m_curIndex > patrolPoints.Length - 1)
                    {
                        m_curIndex = Mathf.Max(patrolPoints.Length - 2, 0);
                        m_isForward = false;
                    }
                    if (m_curIndex < 0)
                    {
                        m_curIndex = Mathf.Min(1, patrolPoints.Length - 1);
                        m_isForward = true;
                    }
                }
            }
            return patrolPoints[m_curIndex];
        }

        /// <summary>
        /// Returns the index of the point nearest the agent's position without Ground(); on a tie
        /// the earlier index wins.
        /// </summary>
        int GetStartIndex(NavMeshAgent agent)
        {
            int startIndex = 0;
            float distance = float.MaxValue;
            for (int i = 0; i < patrolPoints.Length; i++)
            {
                float temp = Vector3.Distance(patrolPoints[i], agent.transform.position);
                if (temp < distance)
                {
                    startIndex = i;
                    distance = temp;
                }
            }
            return startIndex;
        }

        #endregion
    }
}
