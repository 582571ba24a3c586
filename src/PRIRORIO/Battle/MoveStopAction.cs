namespace PRIRORIO.Battle
{
	/// <summary>
	/// 移动停止动作
	/// </summary>
    public class MoveStopAction : GameAction
    {
		/// <summary>
		/// 移动单位
		/// </summary>
        public Unit source;

        /// <summary>
        /// Carries no point, only which unit stops.
        /// </summary>
        public MoveStopAction(Unit source)
        {
            this.source = source;
        }      
    }
}
