// Stand-in for ToLua's LuaCSFunction and Lua_Debug (LuaInterface): the C function signature Lua calls, and the hook record the game's LuaHook names.
using System;

namespace LuaInterface
{
    /// <summary>
    /// Matches Lua's C function signature: it takes the state pointer and returns how many results
    /// it pushed.
    /// </summary>
    public delegate int LuaCSFunction(IntPtr luaState);

    /// <summary>
    /// Named only by the LuaHook delegate; nothing reads its fields, so it has none.
    /// </summary>
    public struct Lua_Debug
    {
    }
}
