using UnityEngine;
namespace PRIRORIO.Battle
{
	/// <summary>
	/// 噪音动作
	/// </summary>
    public class NoiseAction : GameAction
    {
		/// <summary>
		/// 噪音单位
		/// </summary>
        public Unit source;

		/// <summary>
		/// 噪音位置
		/// </summary>
        public Vector3 position;

		/// <summary>
		/// 噪音大小
		/// </summary>
        public float amount;

        /// <summary>
        /// position is stored apart from source, so noise can come from elsewhere; amount is kept
        /// as given.
        /// </summary>
        public NoiseAction(Unit source, Vector3 position, float amount)
        {
            this.source = source;
            this.position = position;
            this.amount = amount;
        }      
    }
}
