/*
 * Exposes the static ButtonPressed helpers to Lua through ToLua. Register builds a Lua table named
 * "ButtonPressed" that holds three functions and two readable and writable properties, each bound
 * to a callback in this class. Every callback reads its arguments from the Lua stack by position,
 * passes them to ButtonPressed, and returns how many values it pushed back to Lua. Exceptions go
 * to toluaL_exception, so they surface as Lua errors instead of escaping the native callback.
 * Register must run on a LuaState before any Lua code uses the ButtonPressed table.
 */
using System;

public class ButtonPressedWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		// Every RegFunction and RegVar between BeginStaticLibs and EndStaticLibs lands in the
		// ButtonPressed table, so new bindings belong before the EndStaticLibs call.
		L.BeginStaticLibs("ButtonPressed");
		L.RegFunction("SetButtonPressed", new LuaInterface.LuaCSFunction(ButtonPressedWrap.SetButtonPressed));
		L.RegFunction("SetTextColor", new LuaInterface.LuaCSFunction(ButtonPressedWrap.SetTextColor));
		L.RegFunction("SetOutLineColor", new LuaInterface.LuaCSFunction(ButtonPressedWrap.SetOutLineColor));
		// RegVar pairs a getter with a setter, so Lua can read and assign
		// ButtonPressed.spriteState as if it were a field.
		L.RegVar("spriteState", new LuaInterface.LuaCSFunction(ButtonPressedWrap.get_spriteState), new LuaInterface.LuaCSFunction(ButtonPressedWrap.set_spriteState));
		L.RegVar("color", new LuaInterface.LuaCSFunction(ButtonPressedWrap.get_color), new LuaInterface.LuaCSFunction(ButtonPressedWrap.set_color));
		L.EndStaticLibs();
	}

	/// <summary>
	/// The attribute marks the method as a native Lua callback. The returned int is the number of
	/// results left on the Lua stack.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SetButtonPressed(IntPtr L)
	{
		int result;
		try
		{
			// Exactly two arguments are accepted: the Button at index 1 and the Sprite at index 2.
			// A wrong count or type ends up in the catch block.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UnityEngine.UI.Button button = (UnityEngine.UI.Button)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(UnityEngine.UI.Button));
			UnityEngine.Sprite source = (UnityEngine.Sprite)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.Sprite));
			ButtonPressed.SetButtonPressed(button, source);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SetTextColor(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 5);
			UnityEngine.UI.Text self = (UnityEngine.UI.Text)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(UnityEngine.UI.Text));
			// luaL_checknumber yields a double, and the cast truncates toward zero, so 127.9
			// becomes 127. No range check on the channels happens here.
			int r = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			int g = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 3);
			int b = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 4);
			int a = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 5);
			ButtonPressed.SetTextColor(self, r, g, b, a);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SetOutLineColor(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 5);
			// Unlike SetTextColor, the target here is a GameObject rather than a Text component.
			UnityEngine.GameObject self = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(UnityEngine.GameObject));
			int r = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			int g = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 3);
			int b = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 4);
			int a = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 5);
			ButtonPressed.SetOutLineColor(self, r, g, b, a);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_spriteState(IntPtr L)
	{
		int result;
		try
		{
			// The getter pushes one value, so it returns 1, while the setters push nothing and
			// return 0.
			LuaInterface.ToLua.PushValue(L, ButtonPressed.spriteState);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_color(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.PushValue(L, ButtonPressed.color);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_spriteState(IntPtr L)
	{
		int result;
		try
		{
			// The assigned value is read from index 2. Index 1 is not read.
			UnityEngine.UI.SpriteState spriteState = (UnityEngine.UI.SpriteState)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.UI.SpriteState));
			ButtonPressed.spriteState = spriteState;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_color(IntPtr L)
	{
		int result;
		try
		{
			// The value must check as a Color32, or an error is raised and nothing is assigned.
			UnityEngine.Color32 color = (UnityEngine.Color32)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.Color32));
			ButtonPressed.color = color;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
}
