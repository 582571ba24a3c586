/*
 * A state machine kept as a container aspect. ChangeState fetches the state of type T from the
 * container or adds it, so the container holds one instance per state type. The change is refused
 * when that state is already current or CanTransition rejects it; otherwise the old state exits,
 * the current and previous states are updated, and the new state enters.
 */
namespace SyleRel.AspectContainer
{
    public class StateMachine : Aspect
    {
        public IState currentState { get; private set; }

        public IState previousState { get; private set; }

        /// <summary>
        /// Requests a change to another state - the current state stays when it
        /// is the requested one or refuses the transition
        /// </summary>
        public void ChangeState<T>() where T : class, IState, new()
        {
            IState current = currentState;
            T newState = Container.GetAspect<T>();

            if (newState == null)
            {
                // The state is added even when the transition is then refused.
                newState = Container.AddAspect<T>();
            }

            if (current != null)
            {
                if (current == newState || !current.CanTransition(newState))
                {
                    return;
                }

                current.Exit();
            }

            currentState = newState;
            // Stays null after the first change, since there was no state before it.
            previousState = current;

            newState.Enter();

            return;
        }
    }

    public static class StateMachineExtensions
    {
        public static void ChangeState<T>(this IContainer game) where T : class, IState, new()
        {
            StateMachine stateMachine = game.GetAspect<StateMachine>();
            stateMachine.ChangeState<T>();
        }
    }
}
