/*
 * Keeps one facade, created on first access. Framework initialization maps the start-up notice to
 * StartUpCommand, and StartUp sends that notice once and then removes its registration.
 */
using UnityEngine;
using LuaFramework;

public class AppFacade : Facade {
    private static AppFacade _instance;

    public AppFacade() {
    }

    public static AppFacade Instance {
        get {
            if (_instance == null) {
                _instance = new AppFacade();
            }
            return _instance;
        }
    }

    protected override void InitFramework() {
        base.InitFramework();
       RegisterCommand(NotiConst.START_UP, typeof(StartUpCommand));
    }

    public void StartUp() {
       // The command runs on this send, before its registration is removed on the next line.
       SendMessageCommand(NotiConst.START_UP, null);           
       RemoveMultiCommand(NotiConst.START_UP);
    }
}
