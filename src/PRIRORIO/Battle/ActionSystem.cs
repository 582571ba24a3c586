using System.Collections;
using System.Collections.Generic;
using SyleRel.AspectContainer;
using SyleRel.Notifications;

namespace PRIRORIO.Battle
{
	/// <summary>
	/// Runs each performed action as its own root coroutine, which steps once per Update, and nests
	/// queued reactions inside that root.
	/// </summary>
	public class ActionSystem : Aspect, IUpdate 
	{
		static uint UIDCounter = 0;

		public const string beginSequenceNotification = "ActionSystem.beginSequenceNotification";
		public const string endSequenceNotification = "ActionSystem.endSequenceNotification";
		public const string deathReaperNotification = "ActionSystem.deathReaperNotification";
		public const string completeNotification = "ActionSystem.completeNotification";

		class ActionRoot 
		{
			public bool isAlive;
			public uint rootUid;
			public GameAction rootAction;
			public IEnumerator rootSequence;
			public List<GameAction> openReactions;
			
			public ActionRoot(GameAction action) 
			{
				rootAction = action;
				rootUid = rootAction.UniqueID;
				rootSequence = null;
				openReactions = null;
				isAlive = true;
			}
		}

		private Dictionary<uint, ActionRoot> m_actionRootDict = new Dictionary<uint, ActionRoot>();
		private List<ActionRoot> m_actionRootList = new List<ActionRoot>();

		public void Perform(GameAction action) 
		{
			// Ids come from one static counter shared by every ActionSystem and are never reset.
			action.UniqueID = ++UIDCounter;

			ActionRoot actionRoot = new ActionRoot(action);
			
			// add to back of list for new root actions so that processing order is FIFO
			m_actionRootDict.Add(actionRoot.rootUid, actionRoot);
			m_actionRootList.Add(actionRoot);
			
			// create a new sequence for the action
			actionRoot.rootSequence = Sequence(actionRoot.rootUid, action);
			
			// process the sequence immediately
			actionRoot.rootSequence.MoveNext();
		}

		// adds a response action, stays part of the root if root still alive
		public void AddReaction(uint uid, GameAction action) 
		{
			ActionRoot rootSequenceItem;

			if (m_actionRootDict.TryGetValue(uid, out rootSequenceItem)) 
			{
				// A reaction takes its root's id, so any reactions it adds later land in the same
				// root.
				action.UniqueID = uid;

				// openReactions is null until the root's first phase begins; reactions added
				// before that are dropped.
				if (rootSequenceItem.openReactions != null)
					rootSequenceItem.openReactions.Add(action);
			}
		}

		public void Update() 
		{
			if (m_actionRootList.Count == 0)
				return;

			for (int i = 0; i < m_actionRootList.Count; i++) 
			{
				ActionRoot actionRoot = m_actionRootList[i];

				// Roots with no sequence yet are skipped.
				if (actionRoot.isAlive == false || actionRoot.rootSequence == null)
					continue;

				if (actionRoot.rootSequence.MoveNext() == false) 
				{
					this.PostNotification(completeNotification, actionRoot.rootAction);
					
					actionRoot.isAlive = false;
					m_actionRootDict.Remove(actionRoot.rootUid);
					// Removing in place and stepping i back keeps the next root from being
					// skipped.
					m_actionRootList.RemoveAt(i);
					i--;
				}
			}
		}
		
		IEnumerator Sequence(uint rootUID, GameAction action) 
		{
			this.PostNotification(beginSequenceNotification, action);
			
			// If the action fails validation then cancel it
			if (action.Validate() == false)
				action.Cancel();
			
			// Run the prepare phase
			IEnumerator phase = MainPhase(rootUID, action.prepare);
			while (phase.MoveNext())
				yield return null;
			
			// Run the perform phase
			phase = MainPhase(rootUID, action.perform);
			while (phase.MoveNext())
				yield return null;
			
			// Run the cancel phase
			phase = MainPhase(rootUID, action.cancel);
			while (phase.MoveNext())
				yield return null;
			
			// Only the root action runs the death reaper; nested reactions share the rootUID but
			// are different actions.
			if (m_actionRootDict[rootUID].rootAction == action) 
			{
				// Execute any death actions that are a result of this action 
				phase = EventPhase(rootUID, deathReaperNotification, action, true);
				while (phase.MoveNext())
					yield return null;
			}

			this.PostNotification(endSequenceNotification, action);
		}

		IEnumerator MainPhase(uint rootUID, Phase phase) 
		{
			// Exactly one of perform or cancel runs: perform when not cancelled, cancel only when
			// cancelled. Prepare runs only for actions that are not cancelled.
			var isActionCancelled = phase.owner.isCanceled;
			var isCancelPhase = phase.owner.cancel == phase;
			
			// if action cancelled is not the same as cancel phase then leave without doing anything
			if (isActionCancelled != isCancelPhase)
				yield break;
			
			// execute the action
			var reactions = m_actionRootDict[rootUID].openReactions = new List<GameAction>();
			
			// Each phase gets a new reaction list, so reactions queued during this flow run after
			// it, not during it.
			IEnumerator flow = phase.Flow(Container);
			while (flow.MoveNext())
				yield return null;
			
			// Run the reactions sorted by priority
			flow = ReactPhase(rootUID, reactions);
			while (flow.MoveNext())
				yield return null;
		}
		
		// reaction phase where more action sequences can be generated
		IEnumerator ReactPhase(uint rootUID, List<GameAction> reactions) 
		{
			// perform all the reactions
			reactions.Sort(SortActions);
			for (int i = 0; i < reactions.Count; i++) 
			{
				GameAction reaction = reactions[i];
				IEnumerator subFlow = Sequence(rootUID, reaction);
				while (subFlow.MoveNext())
					yield return null;
			}
		}
		
		IEnumerator EventPhase(uint rootUID, string notification, GameAction action, bool repeats = false) 
		{
			List<GameAction> reactions;
			
			// With repeats, notifying continues until a round queues no reactions, so deaths
			// caused by earlier deaths are also handled.
			do 
			{
				reactions = m_actionRootDict[rootUID].openReactions = new List<GameAction>();
				this.PostNotification(notification, action);
				
				IEnumerator flow = ReactPhase(rootUID, reactions);
				while (flow.MoveNext())
					yield return null;
			}
			while (repeats && reactions.Count > 0);
		}

		/// <summary>
		/// Higher priority runs first; equal priorities keep their orderOfPlay from low to high.
		/// </summary>
		int SortActions(GameAction x, GameAction y) 
		{
			if (x.priority != y.priority)
				return y.priority.CompareTo(x.priority);  // sort descending
			return x.orderOfPlay.CompareTo(y.orderOfPlay); // sort ascending
		}
	}

	public static class ActionSystemExtensions 
	{
		public static void Perform(this SyleRel.AspectContainer.IContainer game, GameAction action) 
		{
			var actionSystem = game.GetAspect<ActionSystem>();
			actionSystem.Perform(action);
		}
		
		public static void AddReaction(this SyleRel.AspectContainer.IContainer game, uint uid, GameAction action) 
		{
			var actionSystem = game.GetAspect<ActionSystem>();
			actionSystem.AddReaction(uid, action);
		}
	}
}
