/*
 * A temporary speed buff. Init adds the decoded amount to the NavMeshAgent's speed and turns on
 * GhostShadow. LateUpdate counts whole real-time seconds and ends the buff once the count reaches
 * the decoded limit or the target dies. OnDead subtracts the same amount, turns the ghost off and
 * removes the component. The values are stored mixed and decoded with GetMix each time they are
 * used.
 */
using UnityEngine;
using UnityEngine.AI;
using SyleRel.Extensions;

namespace Buffs
{
    internal class AddSpeed : MonoBehaviour
    {
        /// <summary>
        /// 增加的速度
        /// </summary>
        private float addSpeed;

        /// <summary>
        /// 持续时间
        /// </summary>
        private float limitTime;

        NavMeshAgent _navAgent;

        UnitView _target;

        GhostShadow ghost;

        /// <summary>
        /// 已过去的时间
        /// </summary>
        private int sumTimes;
        private float lastTime;

        public void Init(float addSpeed, float time, UnitView target)
        {
            Debug.Log($"<color=yellow>加的速度:{MixControl.GetMix(addSpeed)}  {MixControl.GetMix(time)}</color>");

            this.addSpeed = addSpeed;
            limitTime = time;
            _target = target;

            lastTime = Time.realtimeSinceStartup;

            ghost = transform.GetOrAddComponent<GhostShadow>();

            _navAgent = transform.GetOrAddComponent<NavMeshAgent>();
            _navAgent.speed = _navAgent.speed + MixControl.GetMix(addSpeed);

            ghost.enabled = true;
        }

        private void OnDead()
        {
            _navAgent.speed = _navAgent.speed - MixControl.GetMix(addSpeed);

            ghost.enabled = false;

            Destroy(this);
        }

        void LateUpdate()
        {
            if (_target.Unit.IsDead)
            {
                OnDead();
                return;
            }

            // Uses realtimeSinceStartup, so Time.timeScale does not affect it. With a limit that
            // decodes to 3, the buff ends on the third whole-second tick.
            if (Time.realtimeSinceStartup - lastTime >= 1)
            {
                lastTime = Time.realtimeSinceStartup;
                sumTimes++;

                if (sumTimes >= MixControl.GetMix(limitTime))
                {
                    OnDead();
                }
            }
        }
    }
}
