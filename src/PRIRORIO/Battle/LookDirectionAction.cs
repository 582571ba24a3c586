namespace PRIRORIO.Battle
{
	/// <summary>
	/// 看见动作
	/// </summary>
    public class LookDirectionAction : GameAction
    {
		/// <summary>
		/// 看见方的视图
		/// </summary>
        public UnitView source;

		/// <summary>
		/// 是否奔跑
		/// </summary>
        public bool isRun;

        /// <summary>
        /// Holds a UnitView rather than a Unit, unlike the move and squat actions.
        /// </summary>
        public LookDirectionAction(UnitView _view,bool isRun)
        {
            source = _view;
            this.isRun = isRun;
        }
    }
}
