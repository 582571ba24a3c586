/*
 * Holds one chapter row as a serializable PrirorioData subclass with plain get/set properties and
 * no checks. Name and Id come from the base class. ToString is the only member with logic: it
 * builds a MiniJSON dictionary by hand so that unlock, normal, difficult and expert stay ints and
 * the condition lists stay lists.
 */
namespace CoreSystem
{
	using MiniJSON;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Configuration row for one chapter, built by Chapter.Init and stored in PrirorioDic. ToString
	/// writes it back out as a JSON object with the same keys.
	/// </summary>
	[Serializable]
	public class ChapterData : PrirorioData
	{
		private string chapterName;
		private string profile;
		private string unlockProfile;
		/// <summary>
		/// Stored and serialized as an int with no conversion in this class.
		/// </summary>
		private int unlock;
		private List<string> unlockCondType;
		private List<string> unlockCondName;
		private List<int> unlockCondValue;
		/// <summary>
		/// normal, difficult and expert are written to JSON under keys of the same names.
		/// </summary>
		private int normal;
		private int difficult;
		private int expert;

		public ChapterData()
		{
		}

		public string ChapterName
		{
			get { return this.chapterName; }
			set { this.chapterName = value; }
		}

		public string Profile
		{
			get { return this.profile; }
			set { this.profile = value; }
		}

		public string UnlockProfile
		{
			get { return this.unlockProfile; }
			set { this.unlockProfile = value; }
		}

		public int Unlock
		{
			get { return this.unlock; }
			set { this.unlock = value; }
		}

		public int Normal
		{
			get { return this.normal; }
			set { this.normal = value; }
		}

		public int Difficult
		{
			get { return this.difficult; }
			set { this.difficult = value; }
		}

		public int Expert
		{
			get { return this.expert; }
			set { this.expert = value; }
		}

		public List<string> UnlockCondType
		{
			get { return this.unlockCondType; }
			set { this.unlockCondType = value; }
		}

		public List<string> UnlockCondName
		{
			get { return this.unlockCondName; }
			set { this.unlockCondName = value; }
		}

		public List<int> UnlockCondValue
		{
			get { return this.unlockCondValue; }
			set { this.unlockCondValue = value; }
		}

		public override string ToString()
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			// name and id are read from the inherited PrirorioData members.
			dic.Add("name", this.Name);
			dic.Add("id", this.Id);
			dic.Add("chapterName", ChapterName);
			dic.Add("profile", Profile);
			dic.Add("unlockProfile", UnlockProfile);
			dic.Add("unlock", Unlock);
			// The list objects themselves are added, so MiniJSON writes them as JSON arrays; a
			// null list is written as null.
			dic.Add("unlockCondType", UnlockCondType);
			dic.Add("unlockCondName", UnlockCondName);
			dic.Add("unlockCondValue", UnlockCondValue);
			dic.Add("normal", Normal);
			dic.Add("difficult", Difficult);
			dic.Add("expert", Expert);
			return Json.Serialize(dic);
		}
	}

}
