using System.IO;
using LuaInterface;

namespace LuaFramework {
    /// <summary>
    /// Owns the Lua state: InitStart creates it, binds the wraps, sets the script paths and starts
    /// it; scripts run when callers ask (GameStartCommand loads "init").
    /// </summary>
    public class LuaManager : Manager {
        private LuaState lua;
        private LuaLoader loader;

        public void InitStart() {
            loader = new LuaLoader();
            lua = new LuaState();
            LuaBinder.Bind(lua);
            InitLuaPath();
            InitLuaBundle();
            lua.Start();
        }

        /// <summary>
        /// Hot-updated scripts under the persistent data path come before the shipped ones.
        /// </summary>
        void InitLuaPath() {
            lua.AddSearchPath(LuaConst.luaResDir);
            lua.AddSearchPath(LuaConst.luaDir);
        }

        /// <summary>
        /// With beZip, every Lua bundle in the data path's lua folder is added; scripts are looked
        /// for in the bundles before the search paths.
        /// </summary>
        void InitLuaBundle() {
            string dir = Util.DataPath + "lua";
            if (!loader.beZip || !Directory.Exists(dir)) {
                return;
            }
            foreach (string file in Directory.GetFileSystemEntries(dir, "*" + AppConst.ExtName)) {
                loader.AddBundle(file.Replace('\\', '/'));
            }
        }

        /// <summary>
        /// Calls the global Lua function of that name; null when there is no such function or it
        /// returns nothing.
        /// </summary>
        public object[] CallFunction(string funcName, params object[] args) {
            LuaFunction func = lua.GetFunction(funcName);
            if (func == null) {
                return null;
            }
            object[] result = func.Call(args);
            func.Dispose();
            return result;
        }

        public void Close() {
            if (lua != null) {
                lua.Dispose();
                lua = null;
            }
            loader = null;
        }
    }
}
