/*
 * Static shortcuts that fetch each framework manager from the AppFacade singleton by its
 * ManagerName key. Each returns null when nothing was registered under that key or the stored
 * object is of another type, as Facade.GetManager uses TryGetValue and "as".
 */
namespace LuaFramework {
    /// <summary>
    /// Shortcuts to the managers registered on the facade.
    /// </summary>
    public static class LuaHelper {
        public static PanelManager GetPanelManager() {
            return AppFacade.Instance.GetManager<PanelManager>(ManagerName.Panel);
        }

        public static ResourceManager GetResManager() {
            return AppFacade.Instance.GetManager<ResourceManager>(ManagerName.Resource);
        }

        public static GameManager GetGameManager() {
            return AppFacade.Instance.GetManager<GameManager>(ManagerName.Game);
        }

        public static AtlasManager GetAtlasManager() {
            return AppFacade.Instance.GetManager<AtlasManager>(ManagerName.Atlas);
        }

        public static ObjectPoolManager GetObjectPoolManager() {
            // Null until a manager has been added under ManagerName.ObjectPool, so a caller must
            // check the result before using its pools.
            return AppFacade.Instance.GetManager<ObjectPoolManager>(ManagerName.ObjectPool);
        }

        public static SoundManager GetSoundManager() {
            return AppFacade.Instance.GetManager<SoundManager>(ManagerName.Sound);
        }
    }
}
