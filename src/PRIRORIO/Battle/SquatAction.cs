using UnityEngine;

namespace PRIRORIO.Battle
{
	/// <summary>
	/// 下蹲动作
	/// </summary>
    public class SquatAction : GameAction
    {
		/// <summary>
		/// 下蹲单位
		/// </summary>
        public Unit source;

		/// <summary>
		/// 下蹲目标
		/// </summary>
        public Vector3 des;

        /// <summary>
        /// Same shape as MoveAction, with des as the squat target point.
        /// </summary>
        public SquatAction(Unit source, Vector3 des)
        {
            this.source = source;
            this.des = des;
        }      
    }
}
