/*
 * Static path and debug settings for the Lua framework: Lua source folders under the project data
 * path, plus a hot-update Lua folder under persistent storage.
 */
using UnityEngine;

public static class LuaConst {
    public static string luaDir   = Application.dataPath + "/LuaFramework/Lua";           //lua逻辑代码目录  
    public static string toluaDir = Application.dataPath + "/LuaFramework/ToLua/Lua";    //tolua lua文件目录

    /// <summary>
    /// osDir is read only while luaResDir is initialized, so assigning it later leaves luaResDir
    /// and zbsDir unchanged.
    /// </summary>
    public static string osDir = "Android";

    //热更新资源
    public static string luaResDir = string.Format("{0}/{1}/Lua", Application.persistentDataPath, osDir);
    public static string zbsDir   = luaResDir + "/mobdebug/";

    public static bool openLuaSocket = true;    //是不开启Lua Socket连接功能（真机调试Lua。不需要连线调试的时候关闭p，能够增加运行效率）
    public static bool openZbsDebugger = false;         //如果使用ZeroBraneStudio则设置为true
}
