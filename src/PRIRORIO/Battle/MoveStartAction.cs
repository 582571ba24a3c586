using UnityEngine;

namespace PRIRORIO.Battle
{
	/// <summary>
	/// 开始移动动作
	/// </summary>
    public class MoveStartAction : GameAction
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
        /// Same fields as MoveAction; only the type tells the two apart.
        /// </summary>
        public MoveStartAction(Unit source, Vector3 des)
        {
            this.source = source;
            this.des = des;
        }      
    }
}
