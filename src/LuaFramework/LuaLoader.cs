/*
 * Lua script loader that sets itself as the shared loader instance and reads from zipped bundles.
 * It registers each bundle under a lowercase name with its folder and extension removed, and file
 * reads go to the base loader.
 */
using LuaInterface;
using UnityEngine;

namespace LuaFramework {
    public class LuaLoader : LuaFileUtils {
        private ResourceManager m_resMgr;
        public LuaLoader() {
            instance = this;
            beZip = true;
        }

        /// <summary>
        /// Resolved on first use, so the resource manager only has to be registered by then.
        /// </summary>
        private ResourceManager resMgr {
            get {
                if (m_resMgr == null) {
                    m_resMgr = AppFacade.Instance.GetManager<ResourceManager>(ManagerName.Resource);
                }
                return m_resMgr;
            }
        }

        /// <summary>
        /// 添加打进AB包的Lua文件
        /// </summary>
        public void AddBundle(string bundle_path) {
            // A bundle that fails to load comes back null and is skipped with no message.
            AssetBundle tempBundle = AssetBundle.LoadFromFile(bundle_path);
            if (tempBundle != null) {
                bundle_path = bundle_path.Replace(AppConst.ExtName, string.Empty);
                // Slash is tried first, then backslash. For example, "data/lua/lua_math.unity3d"
                // loses its extension and then everything up to the last slash, which leaves
                // "lua_math".
                int index = bundle_path.LastIndexOf('/');
                if (index < 0) {
                    index = bundle_path.LastIndexOf('\\');
                }

                if (index > 0) {
                    bundle_path = bundle_path.Substring(index + 1);
                }
                AddSearchBundle(bundle_path.ToLower(), tempBundle);
            }
        }

        public override byte[] ReadFile(string fileName) {
            return base.ReadFile(fileName);
        }
    }
}
