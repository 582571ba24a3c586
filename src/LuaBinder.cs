using LuaInterface;

namespace LuaFramework {
    /// <summary>
    /// Registers the wrapped C# classes with Lua: ButtonPressed as a global library and
    /// PRIRORIO.Battle.UnitStatus under its namespace tables.
    /// </summary>
    public static class LuaBinder {
        public static void Bind(LuaState L) {
            L.BeginModule(null);
            ButtonPressedWrap.Register(L);
            L.BeginModule("PRIRORIO");
            L.BeginModule("Battle");
            PRIRORIO_Battle_UnitStatusWrap.Register(L);
            L.EndModule();
            L.EndModule();
            L.EndModule();
        }
    }
}
