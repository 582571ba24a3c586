using LuaInterface;

namespace LuaFramework {
    /// <summary>
    /// Registers the C# classes Lua calls: ButtonPressed as a global library and
    /// PRIRORIO.Battle.UnitStatus under its namespace tables from their wraps, the others by
    /// reflection under their namespaces (global-namespace classes as globals).
    /// </summary>
    public static class LuaBinder {
        public static void Bind(LuaState L) {
            L.BeginModule(null);
            ButtonPressedWrap.Register(L);
            L.RegType(typeof(LuaToCHelper));
            L.RegType(typeof(ForLuaHelper));
            L.RegType(typeof(AlterWheel));
            L.BeginModule("PRIRORIO");
            L.BeginModule("Battle");
            PRIRORIO_Battle_UnitStatusWrap.Register(L);
            L.EndModule();
            L.EndModule();
            L.BeginModule("LuaFramework");
            L.RegType(typeof(LuaHelper));
            L.RegType(typeof(LuaMessageHelper));
            L.RegType(typeof(SceneManager));
            L.RegType(typeof(Util));
            L.RegType(typeof(AppConst));
            L.RegType(typeof(NetworkManager));
            L.EndModule();
            L.BeginModule("ixteria");
            L.RegType(typeof(ixteria.MyIAP));
            L.EndModule();
            L.BeginModule("CoreSystem");
            L.RegType(typeof(CoreSystem.PrirorioDic));
            L.EndModule();
            L.BeginModule("UnityEngine");
            L.RegType(typeof(UnityEngine.GameObject));
            L.RegType(typeof(UnityEngine.Resources));
            L.EndModule();
            L.EndModule();
        }
    }
}
