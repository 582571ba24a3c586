using System;
using System.Collections.Generic;
using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// Loads prefabs by bundle and asset name: from Resources ("bundle/asset") when
    /// AppConst.ResourcesMode is on, otherwise from the asset bundle files in the data folder.
    /// </summary>
    public class ResourceManager : Manager {
        private Dictionary<string, AssetBundleInfo> m_loadedBundles = new Dictionary<string, AssetBundleInfo>();

        /// <summary>
        /// In bundle mode the manifest bundle is loaded first; initOK runs once setup is done.
        /// </summary>
        public void Initialize(string manifestName, Action initOK) {
            if (!AppConst.ResourcesMode) {
                LoadAssetBundle(manifestName);
            }
            if (initOK != null) {
                initOK();
            }
        }

        public GameObject LoadPrefabSync(string abName, string assetName) {
            if (AppConst.ResourcesMode) {
                string path = string.IsNullOrEmpty(abName) ? assetName : abName + "/" + assetName;
                return Resources.Load<GameObject>(path);
            }
            AssetBundle bundle = LoadAssetBundle(abName);
            if (bundle == null) {
                return null;
            }
            return bundle.LoadAsset<GameObject>(assetName);
        }

        public GameObject AllocObject(string abName, string assetName) {
            GameObject prefab = LoadPrefabSync(abName, assetName);
            if (prefab == null) {
                Debug.LogError("AllocObject: no prefab " + abName + "/" + assetName);
                return null;
            }
            return GameObject.Instantiate(prefab);
        }

        public GameObject AllocObject(string path) {
            GameObject prefab = LoadPrefabByPath(path);
            return prefab == null ? null : GameObject.Instantiate(prefab);
        }

        public GameObject AllocObject(string path, Transform parent) {
            GameObject prefab = LoadPrefabByPath(path);
            return prefab == null ? null : GameObject.Instantiate(prefab, parent);
        }

        public GameObject AllocObject(string path, Vector3 position, Quaternion rotation) {
            GameObject prefab = LoadPrefabByPath(path);
            return prefab == null ? null : GameObject.Instantiate(prefab, position, rotation);
        }

        public void UnloadAssetBundle(string abName, bool unloadAllLoadedObjects) {
            AssetBundleInfo info;
            if (m_loadedBundles.TryGetValue(abName, out info)) {
                info.m_AssetBundle.Unload(unloadAllLoadedObjects);
                m_loadedBundles.Remove(abName);
            }
        }

        /// <summary>
        /// "Effects/e_boom" is the asset "e_boom" of the bundle "Effects".
        /// </summary>
        private GameObject LoadPrefabByPath(string path) {
            int index = path.LastIndexOf('/');
            string abName = index < 0 ? string.Empty : path.Substring(0, index);
            GameObject prefab = LoadPrefabSync(abName, path.Substring(index + 1));
            if (prefab == null) {
                Debug.LogError("AllocObject: no prefab " + path);
            }
            return prefab;
        }

        /// <summary>
        /// Bundle files are in the data folder, named in lower case with AppConst.ExtName, e.g.
        /// "panels.unity3d"; the manifest bundle (AppConst.AssetDir) has its plain name.
        /// </summary>
        private AssetBundle LoadAssetBundle(string abName) {
            AssetBundleInfo info;
            if (m_loadedBundles.TryGetValue(abName, out info)) {
                return info.m_AssetBundle;
            }
            string file = abName == AppConst.AssetDir ? Util.DataPath + abName : Util.DataPath + abName.ToLower() + AppConst.ExtName;
            AssetBundle bundle = AssetBundle.LoadFromFile(file);
            if (bundle == null) {
                Debug.LogError("LoadAssetBundle: no bundle " + file);
                return null;
            }
            m_loadedBundles.Add(abName, new AssetBundleInfo(bundle));
            return bundle;
        }
    }
}
