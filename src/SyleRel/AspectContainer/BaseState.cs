namespace SyleRel.AspectContainer
{
	/// <summary>
	/// Base of the states a StateMachine switches between. Enter and Exit do nothing, and any
	/// transition is allowed.
	/// </summary>
	public class BaseState : Aspect, IState
	{
		public virtual void Enter()
		{
		}

		public virtual bool CanTransition(IState other)
		{
			return true;
		}

		public virtual void Exit()
		{
		}
	}
}
