/*
 * Extension methods that run a Hashtable or a string dictionary through MiniJSON encoding, and
 * decode a JSON string into an ArrayList or a Hashtable.
 */
using System.Collections;
using System.Collections.Generic;

namespace PolyXXJSON
{
	public static class MiniJsonExtensions
	{
		public static string toJson(this Hashtable obj)
		{
			return MiniJSON.jsonEncode(obj);
		}

		public static string toJson(this Dictionary<string, string> obj)
		{
			return MiniJSON.jsonEncode(obj);
		}

		public static ArrayList arrayListFromJson(this string json)
		{
			// The as cast returns null whenever the decoded value is not an ArrayList.
			return MiniJSON.jsonDecode(json) as ArrayList;
		}

		public static Hashtable hashtableFromJson(this string json)
		{
			return MiniJSON.jsonDecode(json) as Hashtable;
		}
	}

}
