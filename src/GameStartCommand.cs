/*
 * Two commands hand work to Lua. GameStartCommand loads and runs the init script. SocketCommand
 * forwards each received packet, an id paired with its byte buffer, to the Lua network dispatch
 * function.
 */
using System.Collections.Generic;
using UnityEngine;
using LuaFramework;

public class GameStartCommand : ControllerCommand {
    public GameStartCommand() {
    }

    public override void Execute(IMessage message) {
        LuaManager lua = AppFacade.Instance.GetManager<LuaManager>(ManagerName.Lua);
        // The first value returned by loadfile is taken as the loaded chunk, and calling it runs
        // the script.
        LuaInterface.LuaFunction main = lua.CallFunction("loadfile", "init")[0] as LuaInterface.LuaFunction;
        main.Call();
    }
}

public class SocketCommand : ControllerCommand {
    private static LuaInterface.LuaFunction dispatch_;

    public SocketCommand() {
    }
    
    public override void Execute(IMessage message) {
        object data = message.Body;
        if(data == null) {
            return;
        }

        // The body must be an int and ByteBuffer pair, or this cast throws.
        KeyValuePair<int, ByteBuffer> iter = (KeyValuePair<int, ByteBuffer>)data;
        // The dispatch function is looked up once and cached in a static field that all
        // SocketCommand instances share.
        if(dispatch_ == null) {
            LuaManager lua = AppFacade.Instance.GetManager<LuaManager>(ManagerName.Lua);
            LuaInterface.LuaTable network = lua.CallFunction("require", "wrap.network.network")[0] as LuaInterface.LuaTable;
            dispatch_ = network["dispatch"] as LuaInterface.LuaFunction;
        }
        dispatch_.Call(iter.Key, iter.Value);
    }
}
