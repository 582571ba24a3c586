/*
 * Serializable PrirorioData row holding an equipment level's intensify and unlock ints. ToString
 * writes name, intensify and unlock as a JSON object, the same shape that EquipLevel.ReadNewAcount
 * parses from each save entry.
 */
using System;
using System.Collections.Generic;

using MiniJSON;


namespace CoreSystem
{
	[Serializable]
	public class EquipLevelData : PrirorioData
	{
		public EquipLevelData()
		{ }

		private int intensify;
		private int unlock;
		
		public int Intensify
		{
			get { return this.intensify; }
			set { this.intensify = value; }
		}
		public int Unlock
		{
			get { return this.unlock; }
			set { this.unlock = value; }
		}
			
		public override string ToString()
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add("name", this.Name);
			dic.Add("intensify", this.Intensify);
			dic.Add("unlock", this.Unlock);
			return Json.Serialize(dic);
		}
	}
}
