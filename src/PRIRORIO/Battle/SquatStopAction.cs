namespace PRIRORIO.Battle
{
	/// <summary>
	/// 停止下蹲动作
	/// </summary>
    public class SquatStopAction : GameAction
    {
		/// <summary>
		/// 下蹲单位
		/// </summary>
        public Unit source;

        /// <summary>
        /// Carries no point, only which unit stops squatting.
        /// </summary>
        public SquatStopAction(Unit source)
        {
            this.source = source;
        }      
    }
}
