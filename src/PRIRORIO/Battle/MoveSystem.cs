/*
 * Tracks moving units each frame. Starting and stopping are applied in the validators of
 * MoveStartAction and MoveStopAction, and Update copies each moving unit's transform position into
 * its Unit. Every sixth frame it performs a MoveAction so listeners can react, and once a unit is
 * within the stop radius of its destination it performs a MoveStopAction.
 */
using SyleRel.AspectContainer;
using SyleRel.Notifications;
using SyleRel.Extensions;
using UnityEngine;
using System.Collections.Generic;

namespace PRIRORIO.Battle
{
	public class MoveSystem : Aspect, IObserve, IUpdate, IAwake, IDestroy 
	{
		/// <summary>
		/// Squared stop radius: 0.49 / 4 = 0.1225, so a unit stops within 0.35 of its destination;
		/// comparing squared distances avoids a square root.
		/// </summary>
		public const float SQR_STOP_DISTANCE = 0.7f * 0.7f / 4;
		public const int NOISE_INTERVAL = 5;
		
		private int m_noiseCounter = 0;

        public MoveSystem() 
		{
		}
		
		public void Awake() 
		{
			this.AddObserver(OnValidateStartMove, ActionHelper.ValidateNotification<MoveStartAction>());
			this.AddObserver(OnValidateStopMove, ActionHelper.ValidateNotification<MoveStopAction>());
		}

		public void Destroy() 
		{	
			this.RemoveObserver(OnValidateStartMove, ActionHelper.ValidateNotification<MoveStartAction>());
			this.RemoveObserver(OnValidateStopMove, ActionHelper.ValidateNotification<MoveStopAction>());			
		}
		
		public void Update() 
		{
			// The counter starts at 0, drops to -1 and resets to 5 on the first frame, then counts
			// 4 down to 0 and -1 before resetting, so a MoveAction is sent once every six frames.
			m_noiseCounter--;
			if (m_noiseCounter < 0)
				m_noiseCounter = NOISE_INTERVAL;
			
			List<UnitView> allViews = BattleManager.Instance.GetAllUnitView();

			foreach (UnitView view in allViews)
			{
				if (view != null && view.Unit != null)
				{
					IMovable movable = view.Unit as IMovable;
					if (movable.IsMoving)
					{
						view.Unit.position = view.transform.position;
						
						if (m_noiseCounter == NOISE_INTERVAL)
							Container.Perform(new MoveAction(view.Unit, view.Unit.position));
						
						var sqrDistance = (view.Unit.position - movable.DesPos).sqrMagnitude;
						if (sqrDistance <= SQR_STOP_DISTANCE)
							Container.Perform(new MoveStopAction(view.Unit));
					}
				}
            }
		}
		
		protected void OnValidateStartMove(object sender, object msg) 
		{
			MoveStartAction action = sender as MoveStartAction;
			ICombatable source = action.source as ICombatable;

			var movable = action.source as IMovable;
			movable.IsMoving = true;
			movable.DesPos = action.des;
		}

		protected void OnValidateStopMove(object sender, object msg) 
		{
			MoveStopAction action = sender as MoveStopAction;
			IMovable source = action.source as IMovable;

            if (source == null)
				return;
            
			source.IsMoving = false;
		}
	}
}
