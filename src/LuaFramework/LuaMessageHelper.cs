using LuaFramework;
using LuaInterface;

namespace LuaFramework
{
    /// <summary>
    /// This class is created for easy dispatch message between lua and csharp
    /// </summary>
    public static class LuaMessageHelper {
        
        /// <summary>
        /// Dispatch a message from C# to lua
        /// </summary>
        /// <param name="message"></param>
        /// <param name="arg"></param>
        /// <param name="table"></param>
        public static void SendMessage(string message, int arg, LuaTable table)
        {
            // The table is disposed once dispatch returns, so listeners must not keep it after
            // handling the message.
            Message msg = new Message(message, arg, table);
            AppFacade.Instance.SendMessageCommand(message, msg);
            msg = null;
            if (table != null) table.Dispose();
        }

        /// <summary>
        /// Dispatch a message from C# to lua
        /// </summary>
        /// <param name="message"></param>
        /// <param name="obj"></param>
        public static void SendMessage(string message, object obj)
        {
            Message msg = new Message(message, obj);
            AppFacade.Instance.SendMessageCommand(message, msg);
            msg = null;
        }

        /// <summary>
        /// Dispatch a message from lua 2 C#
        /// </summary>
        /// <param name="message"></param>
        /// <param name="table"></param>
        /// <param name="func"></param>
        static LuaMessageHandler handler = new LuaMessageHandler();
        /// <summary>
        /// Every registration goes through one shared handler, so the controller sees a single view
        /// for all registered names.
        /// </summary>
        public static void RegisterMessage(string message, LuaTable table, LuaFunction func)
        {
            handler.AddListener(message, table, func);
            LuaFramework.Controller.Instance.RegisterViewCommand(handler, new string[] { message });
        }

        /// <summary>
        /// Unregister message
        /// </summary>
        /// <param name="message"></param>
        public static void UnregisterMessage(string message)
        {
            // The listener and the controller entry are both removed, so the name stops being
            // dispatched to the handler.
            handler.RemoveListener(message);
            LuaFramework.Controller.Instance.RemoveViewCommand(handler, new string[] { message });
        }
    }
}
