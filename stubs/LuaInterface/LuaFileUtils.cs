// Stand-in for ToLua's LuaFileUtils (LuaInterface): finds and reads Lua scripts for loadfile/require in the Lua bundles (when beZip) and the search directories the framework sets.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace LuaInterface
{
    public class LuaFileUtils
    {
        protected static LuaFileUtils instance = null;

        public static LuaFileUtils Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LuaFileUtils();
                }
                return instance;
            }
            set { instance = value; }
        }

        public bool beZip = false;

        protected List<string> searchPaths = new List<string>();
        protected Dictionary<string, AssetBundle> zipMap = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// Directories are searched in the order they were added.
        /// </summary>
        public void AddSearchPath(string path)
        {
            if (!searchPaths.Contains(path))
            {
                searchPaths.Add(path);
            }
        }

        /// <summary>
        /// A Lua bundle: "lua" holds the top-level scripts, "lua_util" those of util/, and so on.
        /// </summary>
        public void AddSearchBundle(string name, AssetBundle bundle)
        {
            zipMap[name] = bundle;
        }

        static string ModulePath(string fileName)
        {
            if (fileName.EndsWith(".lua"))
            {
                fileName = fileName.Substring(0, fileName.Length - 4);
            }
            return fileName.Replace('.', '/');
        }

        /// <summary>
        /// "util.LuaStringBinder", "util/LuaStringBinder" and "util/LuaStringBinder.lua" all name
        /// util/LuaStringBinder.lua; returns its full path in the first search directory that has
        /// it, or null.
        /// </summary>
        public string FindFile(string fileName)
        {
            fileName = ModulePath(fileName) + ".lua";
            for (int i = 0; i < searchPaths.Count; i++)
            {
                string path = Path.Combine(searchPaths[i], fileName);
                if (File.Exists(path))
                {
                    return path;
                }
            }
            return null;
        }

        /// <summary>
        /// util/LuaStringBinder is the asset "LuaStringBinder.lua" (stored as LuaStringBinder.lua.bytes)
        /// of the bundle "lua_util"; null when that bundle or asset is missing.
        /// </summary>
        public byte[] ReadZipFile(string fileName)
        {
            string path = ModulePath(fileName);
            int slash = path.LastIndexOf('/');
            string bundleName = slash < 0 ? "lua" : ("lua_" + path.Substring(0, slash).Replace('/', '_')).ToLower();
            AssetBundle bundle;
            if (!zipMap.TryGetValue(bundleName, out bundle) || bundle == null)
            {
                return null;
            }
            TextAsset text = bundle.LoadAsset<TextAsset>(path.Substring(slash + 1) + ".lua");
            return text != null ? text.bytes : null;
        }

        /// <summary>
        /// With beZip the bundles are looked in first, then the search directories.
        /// </summary>
        public virtual byte[] ReadFile(string fileName)
        {
            if (beZip)
            {
                byte[] bytes = ReadZipFile(fileName);
                if (bytes != null)
                {
                    return bytes;
                }
            }
            string path = FindFile(fileName);
            return path != null ? File.ReadAllBytes(path) : null;
        }
    }
}
