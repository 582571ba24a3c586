/*
 * Exposes the battle unit status enum to Lua. Register opens an enum table, binds each status name
 * to a getter that pushes that value, adds an IntToEnum conversion, then closes the table. Every
 * callback returns 1, the count of values it leaves on the Lua stack.
 */
using System;
using LuaInterface;

public class PRIRORIO_Battle_UnitStatusWrap
{
	public static void Register(LuaState L)
	{
		L.BeginEnum(typeof(PRIRORIO.Battle.UnitStatus));
		// The null setter leaves each name read-only from Lua.
		L.RegVar("Idle", getIdle_s, null);
		L.RegVar("Move", getMove_s, null);
		L.RegVar("Shoot", getShoot_s, null);
		L.RegVar("Ass", getAss_s, null);
		L.RegVar("Die", getDie_s, null);
		L.RegVar("Escape", getEscape_s, null);
		L.RegFunction("IntToEnum", IntToEnum);
		L.EndEnum();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int getIdle_s(System.IntPtr L)
	{
		ToLua.Push(L, PRIRORIO.Battle.UnitStatus.Idle);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int getMove_s(System.IntPtr L)
	{
		ToLua.Push(L, PRIRORIO.Battle.UnitStatus.Move);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int getShoot_s(System.IntPtr L)
	{
		ToLua.Push(L, PRIRORIO.Battle.UnitStatus.Shoot);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int getAss_s(System.IntPtr L)
	{
		ToLua.Push(L, PRIRORIO.Battle.UnitStatus.Ass);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int getDie_s(System.IntPtr L)
	{
		ToLua.Push(L, PRIRORIO.Battle.UnitStatus.Die);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int getEscape_s(System.IntPtr L)
	{
		ToLua.Push(L, PRIRORIO.Battle.UnitStatus.Escape);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int IntToEnum(System.IntPtr L)
	{
		// lua_tonumber reads argument 1 as a double, and the int cast truncates toward zero, so
		// 2.9 becomes 2.
		int arg0 = (int)LuaDLL.lua_tonumber(L, 1);
		// The enum cast does no range check, so an undefined number such as 99 is still pushed as
		// a status value.
		PRIRORIO.Battle.UnitStatus o = (PRIRORIO.Battle.UnitStatus)arg0;
		ToLua.Push(L, o);
		return 1;
	}
}
