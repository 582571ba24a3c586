/*
 * Routes framework messages to Lua. Each message name maps to at most one callback with an
 * optional table passed as its first argument, and OnMessage calls that callback with the message
 * name and table.
 */
using System.Collections.Generic;
using LuaInterface;
using System;
using UnityEngine;

namespace LuaFramework
{
    public class LuaMessageHandler : IView
    {
        //key是监听的消息名，value是消息处理函数
        Dictionary<string, LuaCallBack> handlerDict = new Dictionary<string, LuaCallBack>();

        public LuaMessageHandler()
        { }

        public void AddListener(String name, LuaTable table, LuaFunction func)
        {
            // Registering a name that is already taken disposes the old callback first, so the
            // last registration wins.
            if (handlerDict.ContainsKey(name))
            {
                Debug.Log("监听器" + name + "已被注册，暂时不支持多监听器，旧的监听器将被替换");
                RemoveListener(name);
            }
            LuaCallBack cb = new LuaCallBack();
            cb.table = table;
            cb.func = func;
            handlerDict.Add(name, cb);
        }

        public void RemoveListener(String name)
        {
            LuaCallBack cb;
            if (handlerDict.TryGetValue(name, out cb))
            {
                // Disposes the function and table held by the entry and then drops the entry;
                // names that are not registered are ignored.
                if (cb.func != null)
                {
                    cb.func.Dispose();
                    cb.func = null;
                }
                if (cb.table != null)
                {
                    cb.table.Dispose();
                    cb.table = null;
                }
                handlerDict.Remove(name);
            }
        }

        public void OnMessage(object sender, object message)
        {
            // The message must implement IMessage or this cast throws. Names with no handler, or
            // whose function is null, are ignored.
            IMessage iMessage = (IMessage)message;
            LuaCallBack callBack;
            if (handlerDict.TryGetValue(iMessage.Name, out callBack) && callBack.func != null)
            {
                if (callBack.table == null)
                {//普通方法回调
                    callBack.func.Call(iMessage.Name, iMessage.Table);
                }
                else
                {//带table的方法回调
                    callBack.func.Call(callBack.table, iMessage.Name, iMessage.Table);
                }
            }
        }
    }
}
