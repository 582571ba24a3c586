/// <summary>
/// Notification names used as message keys. AppFacade registers StartUpCommand under START_UP and
/// sends it once at launch. The other names cover dispatch, game start, update stages, loading
/// progress and debug keys F1 to F8. Each value is a plain string, so a sender and a listener must
/// match it exactly.
/// </summary>
public class NotiConst
{
    
    //框架通知
    public const string START_UP = "StartUp";


    //--底层通知
    public const string DISPATCH_MESSAGE = "DispatchMessage";
    //消息分发
    public const string GAME_START = "GameStart";
    public const string UPDATE_MESSAGE = "UpdateMessage";
    public const string UPDATE_FORCE = "UpdateForce";
    public const string UPDATE_EXTRACT = "UpdateExtract";
    public const string UPDATE_DOWNLOAD = "UpdateDownload";
    public const string UPDATE_PROGRESS = "UpdateProgress";
	public const string UPDATE_DONE = "UpdateDone"; 
	
	
	public const string LOADING_PROGRESS = "LoadingProgress";
    public const string LOADING_DONE = "LoadingDone";
	

    //Debug Keys
    public const string DEBUG_PRESS_F1 = "DebugPressF1";
    public const string DEBUG_PRESS_F2 = "DebugPressF2";
    public const string DEBUG_PRESS_F3 = "DebugPressF3";
    public const string DEBUG_PRESS_F4 = "DebugPressF4";
    public const string DEBUG_PRESS_F5 = "DebugPressF5";
    public const string DEBUG_PRESS_F6 = "DebugPressF6";
    public const string DEBUG_PRESS_F7 = "DebugPressF7";
    public const string DEBUG_PRESS_F8 = "DebugPressF8";
}
