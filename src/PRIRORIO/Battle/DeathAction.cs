namespace PRIRORIO.Battle
{
	/// <summary>
	/// 死亡动作
	/// </summary>
    public class DeathAction : GameAction
    {
		/// <summary>
		/// 死亡单位
		/// </summary>
        public Unit target;

		/// <summary>
		/// 导致死亡的伤害动作
		/// </summary>
        public DamageAction damageAction;

        /// <summary>
        /// Keeps the fatal DamageAction so its source and amount stay reachable.
        /// </summary>
        public DeathAction(Unit target, DamageAction action)
        {
            this.target = target;
            this.damageAction = action;
        }
    }
}
