// Stand-in for ToLua's LuaFunction (LuaInterface): a Lua function called from C#; a Lua error comes back as LuaException.
using System;
using KeraLua;

namespace LuaInterface
{
    public class LuaFunction : LuaBaseRef
    {
        const int MultipleResults = -1;

        public LuaFunction(int reference, LuaState state) : base(reference, state)
        {
        }

        /// <summary>
        /// Calls the function with the arguments; returns its results, or null when it returns
        /// none.
        /// </summary>
        public object[] Call(params object[] args)
        {
            Lua l = luaState.L;
            int top = l.GetTop();
            int count = args == null ? 0 : args.Length;
            l.CheckStack(count + 2);
            l.RawGetInteger(LuaRegistry.Index, luaState.tracebackRef);
            Push(l);
            for (int i = 0; i < count; i++)
            {
                luaState.PushVar(l, args[i]);
            }
            if (l.PCall(count, MultipleResults, top + 1) != LuaStatus.OK)
            {
                string msg = l.ToString(-1, false);
                l.SetTop(top);
                throw new LuaException(msg);
            }
            int n = l.GetTop() - top - 1;
            object[] results = null;
            if (n > 0)
            {
                results = new object[n];
                for (int i = 0; i < n; i++)
                {
                    results[i] = luaState.ToVar(l, top + 2 + i);
                }
            }
            l.SetTop(top);
            return results;
        }
    }
}
