using SyleRel.AspectContainer;
using SyleRel.Notifications;

namespace PRIRORIO.Battle
{
	/// <summary>
	/// 游戏动作: the ActionSystem runs its prepare and perform phases, or only cancel once the
	/// action is cancelled. Each phase posts its notification with the container as sender and the
	/// action as argument.
	/// </summary>
	public class GameAction
	{
		/// <summary>
		/// Set by the ActionSystem; a reaction takes its root's id.
		/// </summary>
		public uint UniqueID { get; set; }

		/// <summary>
		/// Reactions with a higher priority run first.
		/// </summary>
		public int priority;

		/// <summary>
		/// Among equal priorities, reactions run from low to high orderOfPlay.
		/// </summary>
		public int orderOfPlay;

		public bool isCanceled { get; private set; }

		public readonly Phase prepare;
		public readonly Phase perform;
		public readonly Phase cancel;

		public GameAction()
		{
			prepare = new Phase(this, OnPrepareKeyFrame);
			perform = new Phase(this, OnPerformKeyFrame);
			cancel = new Phase(this, OnCancelKeyFrame);
		}

		public void Cancel()
		{
			isCanceled = true;
		}

		void OnPrepareKeyFrame(IContainer game)
		{
			game.PostNotification(GetType().PrepareNotification(), this);
		}

		void OnPerformKeyFrame(IContainer game)
		{
			game.PostNotification(GetType().PerformNotification(), this);
		}

		void OnCancelKeyFrame(IContainer game)
		{
			game.PostNotification(GetType().CancelNotification(), this);
		}
	}
}
