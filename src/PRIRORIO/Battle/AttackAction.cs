/*
 * A GameAction that carries an attacking unit and its target.
 */
namespace PRIRORIO.Battle
{
    public class AttackAction : GameAction
    {
        public Unit source;
        public Unit target;

        public AttackAction(Unit source, Unit target)
        {
            this.source = source;
            this.target = target;
        }
    }
}
