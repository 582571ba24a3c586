// Stand-in for ToLua's LuaDLL (LuaInterface): the raw lua_*/luaL_*/toluaL_* calls the game's wrap files make, on KeraLua.
using System;
using KeraLua;

namespace LuaInterface
{
    public static class LuaDLL
    {
        public static double lua_tonumber(IntPtr L, int idx)
        {
            return Lua.FromIntPtr(L).ToNumber(idx);
        }

        /// <summary>
        /// A non-number argument throws LuaException, which reaches Lua as an error.
        /// </summary>
        public static double luaL_checknumber(IntPtr L, int stackPos)
        {
            Lua lua = Lua.FromIntPtr(L);
            double? n = lua.ToNumberX(stackPos);
            if (n == null)
            {
                throw new LuaException(string.Format("bad argument #{0} (number expected, got {1})", stackPos, lua.TypeName(stackPos)));
            }
            return n.Value;
        }

        /// <summary>
        /// Turns the exception into a Lua error: pushes the error mark and the message and returns
        /// their count; the Lua wrapper of the calling function raises the error.
        /// </summary>
        public static int toluaL_exception(IntPtr L, Exception e, string msg)
        {
            Lua lua = Lua.FromIntPtr(L);
            LuaState state = LuaState.Get(L);
            if (msg == null)
            {
                msg = e is LuaException ? e.Message : e.ToString();
            }
            lua.RawGetInteger(LuaRegistry.Index, state.errorMarkRef);
            lua.PushString(msg);
            return 2;
        }
    }
}
