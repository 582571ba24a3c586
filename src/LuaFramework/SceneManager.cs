/*
 * Wraps Unity scene loading for Lua callers and drives a Lua update callback every frame. A bound
 * Lua table and function are kept in static fields, called each frame with the frame's delta time,
 * and disposed when this component is destroyed.
 */
using System;
using System.Collections;
using LuaInterface;
using UnityEngine;

namespace LuaFramework {
    public class SceneManager : Manager {
        public SceneManager() {
        }

        /// <summary>
        /// Static, so one binding is shared by all instances; a later BindUpdate call replaces the
        /// earlier one.
        /// </summary>
        static LuaTable m_luaTable;
        static LuaFunction m_luaUpdate;

        /// <summary>
        /// 载入游戏场景
        /// </summary>
        /// <param name="sceneName">场景名字</param>
        public static void LoadScene(string sceneName) {
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
        }

        /// <summary>
        /// 载入游戏场景(异步)
        /// </summary>
        /// <param name="sceneName">场景名字</param>
        public static void LoadSceneAsync(string sceneName, Action<float> sceneProgress) {
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
        }

        /// <summary>
        /// 载入游戏场景(异步)
        /// </summary>
        /// <param name="sceneName">场景名字</param>
        public void LoadSceneAsync(string sceneName, LuaFunction func) {
            StartCoroutine(LoadAsyncScene(sceneName, func));
        }

        /// <summary>
        /// 异步加载场景
        /// </summary>
        public static IEnumerator LoadAsyncScene(string sceneName, LuaFunction func) {
            AsyncOperation asyncLoad = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
            // Progress is reported once per frame while loading, then once more after completion
            // with the final value.
            while (!asyncLoad.isDone) {
                if (func != null) { func.Call(asyncLoad.progress); }
                yield return null;
            }
            if (func != null) { func.Call(asyncLoad.progress); }
        }

        public void BindUpdate(LuaTable table, LuaFunction function)
        {
            m_luaTable = table;
            m_luaUpdate = function;
        }

        void Update()
        {
            // Both must be bound; the table is passed as the first argument, like self in a Lua
            // method call.
            if (m_luaTable != null && m_luaUpdate != null)
            {
                m_luaUpdate.Call(m_luaTable, Time.deltaTime);
            }
        }

        void OnDestroy()
        {
            // Nulling after Dispose keeps Update from calling released Lua references.
            if (m_luaTable != null)
            {
                m_luaTable.Dispose();
                m_luaTable = null;
            }
            if(m_luaUpdate != null)
            {
                m_luaUpdate.Dispose();
                m_luaUpdate = null;
            }
        }
    }
}
