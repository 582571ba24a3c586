/*
 * Names that managers are registered and fetched under, for example
 * GetManager<LuaManager>(ManagerName.Lua). The Timer key's string is "TimeManager", which differs
 * from the constant's name.
 */
using UnityEngine;

namespace LuaFramework {
    public class ManagerName {
        public const string Lua = "LuaManager";
        public const string Game = "GameManager";
        public const string Timer = "TimeManager";
        public const string Sound = "SoundManager";
        public const string Scene = "SceneManager";
        public const string Atlas = "AtlasManager";
        public const string Panel = "PanelManager";
        public const string Network = "NetworkManager";
        public const string Resource = "ResourceManager";
        public const string Thread = "ThreadManager";
        public const string ObjectPool = "ObjectPoolManager";
    }
}
