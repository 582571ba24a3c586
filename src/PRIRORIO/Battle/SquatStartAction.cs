using UnityEngine;

namespace PRIRORIO.Battle
{
	/// <summary>
	/// 开始下蹲动作
	/// </summary>
    public class SquatStartAction : GameAction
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
        /// Same fields as SquatAction; only the type tells the two apart.
        /// </summary>
        public SquatStartAction(Unit source, Vector3 des)
        {
            this.source = source;
            this.des = des;
        }      
    }
}
