// Stand-in for ToLua's LuaBaseRef (LuaInterface): a C# handle on a Lua value, held in the Lua registry until disposed.
using System;
using KeraLua;

namespace LuaInterface
{
    public abstract class LuaBaseRef : IDisposable
    {
        protected int reference;
        protected LuaState luaState;

        protected LuaBaseRef(int reference, LuaState state)
        {
            this.reference = reference;
            luaState = state;
        }

        internal void Push(Lua lua)
        {
            if (reference <= 0)
            {
                throw new LuaException(GetType().Name + " is disposed");
            }
            lua.RawGetInteger(LuaRegistry.Index, reference);
        }

        public void Dispose()
        {
            if (reference > 0 && luaState.IsAlive)
            {
                luaState.L.Unref(LuaRegistry.Index, reference);
            }
            reference = 0;
        }

        public void Dispose(bool disposeManagedResources)
        {
            Dispose();
        }
    }
}
