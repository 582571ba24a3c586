/*
 * Stuns a unit for a span of real time. Init switches off its sight, navigation and agent
 * components, hides its sight sector and starts a faint animation. Once the span that
 * MixControl.GetMix derives from limitTime has passed, LateUpdate calls OnRemove to switch them
 * back. If the target is dead, its components stay off and the stun just destroys itself.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Buffs
{
	internal class Faint : MonoBehaviour
	{
		private float limitTime;

		private UnitView _target;

		private float lastTime;

		protected Animator _animator;

		protected NavMeshAgent _navAgent;

		protected UnitAgent _unitAgent;

		protected UnitEyeExer unitEyeExer;

		public void Init(float time, UnitView target)
		{
			limitTime = time;
			_target = target;
			lastTime = Time.realtimeSinceStartup;
			_navAgent = GetComponent<NavMeshAgent>();
			_unitAgent = GetComponent<UnitAgent>();
			_animator = GetComponent<Animator>();
			unitEyeExer = GetComponent<UnitEyeExer>();
			DrawHelper.It.RemoveSector(_target.sector);
			if (null != unitEyeExer)
			{
				unitEyeExer.enabled = false;
			}
			if (null != _navAgent)
			{
				_navAgent.enabled = false;
			}
			if (null != _unitAgent)
			{
				_unitAgent.enabled = false;
			}
			if (null != _animator)
			{
				_animator.SetBool("IsFaint", value: true);
			}
		}

		/// <summary>
		/// Like the first overload, but fires animName as a trigger instead of setting IsFaint;
		/// OnRemove still clears IsFaint.
		/// </summary>
		public void Init(float time, UnitView target, string animName)
		{
			limitTime = time;
			_target = target;
			DrawHelper.It.RemoveSector(_target.sector);
			lastTime = Time.realtimeSinceStartup;
			_navAgent = GetComponent<NavMeshAgent>();
			_unitAgent = GetComponent<UnitAgent>();
			_animator = GetComponent<Animator>();
			unitEyeExer = GetComponent<UnitEyeExer>();
			if (null != unitEyeExer)
			{
				unitEyeExer.enabled = false;
			}
			if (null != _navAgent)
			{
				_navAgent.enabled = false;
			}
			if (null != _unitAgent)
			{
				_unitAgent.enabled = false;
			}
			if (null != _animator)
			{
				_animator.SetTrigger(animName);
			}
		}

		private void OnRemove()
		{
			// A dead unit is left disabled and this component is not destroyed here; LateUpdate
			// does that.
			if (_target.Unit.IsDead)
			{
				return;
			}
			if (null != unitEyeExer)
			{
				unitEyeExer.enabled = true;
			}
			if (null != _navAgent)
			{
				_navAgent.enabled = true;
			}
			if (null != _unitAgent)
			{
				_unitAgent.enabled = true;
			}
			if (null != _animator)
			{
				_animator.SetBool("IsFaint", value: false);
			}
			Object.Destroy(this);
		}

		private void LateUpdate()
		{
			if (_target.Unit.IsDead)
			{
				Object.Destroy(this);
			}
			// Not an else: in the frame the target dies, the timer is still checked, and OnRemove
			// then returns early.
			if (Time.realtimeSinceStartup - lastTime >= MixControl.GetMix(limitTime))
			{
				OnRemove();
			}
		}
	}
}
