using LuaFramework;

/// <summary>
/// Sent once by AppFacade.StartUp: registers the game's commands and adds the managers.
/// GameManager goes last, because its Awake starts the upgrade flow that uses the others.
/// </summary>
public class StartUpCommand : ControllerCommand {
    public override void Execute(IMessage message) {
        AppFacade.Instance.RegisterCommand(NotiConst.DISPATCH_MESSAGE, typeof(SocketCommand));
        AppFacade.Instance.RegisterCommand(NotiConst.GAME_START, typeof(GameStartCommand));

        AppFacade.Instance.AddManager<LuaManager>(ManagerName.Lua);
        AppFacade.Instance.AddManager<ResourceManager>(ManagerName.Resource);
        AppFacade.Instance.AddManager<PanelManager>(ManagerName.Panel);
        AppFacade.Instance.AddManager<AtlasManager>(ManagerName.Atlas);
        AppFacade.Instance.AddManager<SoundManager>(ManagerName.Sound);
        AppFacade.Instance.AddManager<ObjectPoolManager>(ManagerName.ObjectPool);
        AppFacade.Instance.AddManager<NetworkManager>(ManagerName.Network);
        AppFacade.Instance.AddManager<SceneManager>(ManagerName.Scene);
        AppFacade.Instance.AddManager<GameManager>(ManagerName.Game);
    }
}
