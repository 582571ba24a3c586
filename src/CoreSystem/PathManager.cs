using UnityEngine;

namespace CoreSystem
{
	/// <summary>
	/// 获取路径
	/// </summary>
	public static class PathManager
	{
		//资源路径
		private static string sourcePath = "Battle/Data/";

		//加密文件路径
		public static string encryptPath = Application.persistentDataPath + "//encrypt.txt";
		//统计加密文件路径
		public static string statisticsPath = Application.persistentDataPath + "//statistics.txt";

		//不变数据的前缀
		public static string invariantPath = "Battle/Data/Invariant/";
		/// <summary>
		/// 英雄基础数据
		/// </summary>
		public static string heroSourcePath = sourcePath + "hero";
		/// <summary>
		/// 用户数据
		/// </summary>
		public static string playerSourcePath = sourcePath + "player";
		/// <summary>
		/// 章节
		/// </summary>
		public static string chapterSourcePath = sourcePath + "chapter";
		/// <summary>
		/// 节
		/// </summary>
		public static string sectionSourcePath = sourcePath + "section";
		/// <summary>
		/// 装备等级数据
		/// </summary>
		public static string equipLevelSourcePath = sourcePath + "equipLevel";
		/// <summary>
		/// 可使用物品
		/// </summary>
		public static string usableGoodsSourcePath = sourcePath + "usableGoods";

		/// <summary>
		/// 主角的装备
		/// </summary>
		public static string atEquipSourcePath = sourcePath + "atEquip";

		/// <summary>
		/// 商店统计
		/// </summary>
		public static string shopStatisticsSourcePath = invariantPath + "shop";

		/// <summary>
		/// 天赋解锁的数据
		/// </summary>
		public static string talentUnlockSourcePath = invariantPath + "talent";
		/// <summary>
		/// 成就解锁的数据
		/// </summary>
		public static string achievementUnlockSourcePath = invariantPath + "achievement";
		/// <summary>
		/// 解锁技能的数据
		/// </summary>
		public static string skillLevelSourcePath = invariantPath + "skill";
	}
}
