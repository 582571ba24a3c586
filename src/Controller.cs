/*
 * Keeps two tables keyed by message name: one maps a name to a command type, the other to the
 * views that listen for it. ExecuteCommand first creates and runs a fresh command of the
 * registered type, then calls OnMessage on every registered view in the order they registered.
 * Registering a command again under the same name replaces its type, and a view is listed only
 * once per name. The singleton is created on first access, with no locking.
 */
using System;
using System.Collections.Generic;

namespace LuaFramework
{
    /// <summary>
    /// Routes a message by name: a registered command type is created and executed, and every view
    /// registered for the name gets OnMessage with the message.
    /// </summary>
    public class Controller
    {
        private static Controller instance;
        private Dictionary<string, Type> m_commandMap = new Dictionary<string, Type>();
        private Dictionary<string, List<IView>> m_viewCmdMap = new Dictionary<string, List<IView>>();

        public static Controller Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Controller();
                }
                return instance;
            }
        }

        public void RegisterCommand(string commandName, Type commandType)
        {
            // The indexer overwrites an earlier type for the same name instead of throwing.
            m_commandMap[commandName] = commandType;
        }

        public void RemoveCommand(string commandName)
        {
            m_commandMap.Remove(commandName);
        }

        public void RegisterViewCommand(IView view, string[] commandNames)
        {
            for (int i = 0; i < commandNames.Length; i++)
            {
                List<IView> views;
                if (!m_viewCmdMap.TryGetValue(commandNames[i], out views))
                {
                    views = new List<IView>();
                    m_viewCmdMap.Add(commandNames[i], views);
                }
                // A repeated registration is ignored, so the view still gets one OnMessage per
                // message.
                if (!views.Contains(view))
                {
                    views.Add(view);
                }
            }
        }

        public void RemoveViewCommand(IView view, string[] commandNames)
        {
            for (int i = 0; i < commandNames.Length; i++)
            {
                List<IView> views;
                if (m_viewCmdMap.TryGetValue(commandNames[i], out views))
                {
                    views.Remove(view);
                    // A list that becomes empty is removed, so the map keeps only names that have
                    // at least one view.
                    if (views.Count == 0)
                    {
                        m_viewCmdMap.Remove(commandNames[i]);
                    }
                }
            }
        }

        public void ExecuteCommand(IMessage message)
        {
            Type commandType;
            if (m_commandMap.TryGetValue(message.Name, out commandType))
            {
                // Each message gets a new command object. A type that does not implement ICommand
                // comes back null from the as cast and is skipped.
                ICommand command = Activator.CreateInstance(commandType) as ICommand;
                if (command != null)
                {
                    command.Execute(message);
                }
            }
            List<IView> views;
            if (m_viewCmdMap.TryGetValue(message.Name, out views))
            {
                // A copy, so a view may register or remove itself while handling the message.
                IView[] targets = views.ToArray();
                for (int i = 0; i < targets.Length; i++)
                {
                    targets[i].OnMessage(this, message);
                }
            }
        }
    }
}
