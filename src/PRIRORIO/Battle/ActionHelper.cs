using System;

namespace PRIRORIO.Battle
{
	/// <summary>
	/// Notification names of an action type's phases, e.g. "AttackAction.PerformNotification".
	/// The generic and the Type forms give the same string.
	/// </summary>
	public static class ActionHelper
	{
		public static string PrepareNotification<T>()
		{
			return typeof(T).PrepareNotification();
		}

		public static string PerformNotification<T>()
		{
			return typeof(T).PerformNotification();
		}

		public static string ValidateNotification<T>()
		{
			return typeof(T).ValidateNotification();
		}

		public static string PrepareNotification(this Type type)
		{
			return type.Name + ".PrepareNotification";
		}

		public static string PerformNotification(this Type type)
		{
			return type.Name + ".PerformNotification";
		}

		public static string ValidateNotification(this Type type)
		{
			return type.Name + ".ValidateNotification";
		}

		public static string CancelNotification(this Type type)
		{
			return type.Name + ".CancelNotification";
		}
	}
}
