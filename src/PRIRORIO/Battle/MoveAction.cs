using UnityEngine;

namespace PRIRORIO.Battle
{
	/// <summary>
	/// 移动动作
	/// </summary>
    public class MoveAction : GameAction
    {
		/// <summary>
		/// 移动单位
		/// </summary>
        public Unit source;

		/// <summary>
		/// 目标位置
		/// </summary>
        public Vector3 des;

        /// <summary>
        /// des is the target point; the unit's starting position is not stored.
        /// </summary>
        public MoveAction(Unit source, Vector3 des)
        {
            this.source = source;
            this.des = des;
        }
    }
}
