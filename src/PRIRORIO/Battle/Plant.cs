/*
 * Gives a unit a fixed destination: UpdateDestination ignores the agent and returns plantPoint,
 * which is (15, 0, 9) unless it is set.
 */
using SyleRel.AspectContainer;
using UnityEngine;
using UnityEngine.AI;

namespace PRIRORIO.Battle
{
    public class Plant : Aspect, IMoving, IUnitBehavior
    {
        public Vector3 plantPoint = new Vector3(15, 0, 9);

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
            return plantPoint;
        }
        #endregion
    }
}
