/*
 * Turns movement and attacks into noise. A performed MoveAction from a noisy unit queues a
 * NoiseAction at the move destination with MoveVolume, and an AttackAction in its prepare phase
 * queues one at the attacker's position with AttackVolume. Both are added as reactions under the
 * triggering action's UID, so ActionSystem runs them after that phase, sorted by priority.
 */
using SyleRel.AspectContainer;
using SyleRel.Extensions;
using SyleRel.Notifications;

namespace PRIRORIO.Battle
{
    public class NoiseSystem : Aspect, IObserve, IAwake, IDestroy
    {
        public NoiseSystem()
        {
        }

        public void Awake()
        {
            this.AddObserver(OnPerformMove, ActionHelper.PerformNotification<MoveAction>(), this.Container);
            this.AddObserver(OnPrepareAttack, ActionHelper.PrepareNotification<AttackAction>(), this.Container);
        }

        public void Destroy()
        {
            this.RemoveObserver(OnPerformMove, ActionHelper.PerformNotification<MoveAction>(), this.Container);
            this.RemoveObserver(OnPrepareAttack, ActionHelper.PrepareNotification<AttackAction>(), this.Container);
        }

        protected void OnPerformMove(object sender, object msg)
        {
            MoveAction action = msg as MoveAction;
            INoisy noisy = action.source as INoisy;
            if (noisy != null && noisy.MoveVolume > 0)
            {
                //if this is hero,should read hero status quiet,before perform move
                Hero hero = action.source as Hero;
                // A hero silenced through BuffSystem's quietness notifications makes no movement
                // noise.
                if (hero != null && hero.IsQuiet)
                    return;
                
                Container.AddReaction(action.UniqueID, new NoiseAction(action.source, action.des, noisy.MoveVolume));
            }
        }

        protected void OnPrepareAttack(object sender, object msg)
        {
			AttackAction action = msg as AttackAction;
            INoisy noisy = action.source as INoisy;

            // Unlike movement, attack noise is queued whatever AttackVolume is, including zero.
            if (noisy != null)
            {
                Container.AddReaction(action.UniqueID, new NoiseAction(action.source, action.source.position, noisy.AttackVolume));
            }
        }
    }
}
