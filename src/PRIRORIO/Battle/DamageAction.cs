/*
 * A GameAction that records who deals damage to whom, how much, and optionally what kind of attack
 * it was.
 */
namespace PRIRORIO.Battle
{
	/// <summary>
	/// 伤害动作
	/// </summary>
    public class DamageAction : GameAction
    {
		/// <summary>
		/// 伤害源
		/// </summary>
        public Unit source;

		/// <summary>
		/// 伤害目标
		/// </summary>
        public Unit target;

		/// <summary>
		/// 伤害值
		/// </summary>
        public int amount;

		/// <summary>
		/// 攻击类型
		/// </summary>
        public string atkType;

        /// <summary>
        /// With this constructor atkType stays null.
        /// </summary>
        public DamageAction(Unit source, Unit target, int amount)
        {
            this.source = source;
            this.target = target;
            this.amount = amount;
        }

        public DamageAction(Unit source, Unit target, int amount, string atkType)
        {
            this.source = source;
            this.target = target;
            this.amount = amount;
            this.atkType = atkType;
        }
    }
}
