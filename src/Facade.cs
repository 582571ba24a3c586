using System;
using System.Collections.Generic;
using UnityEngine;
using LuaFramework;

/// <summary>
/// Front of the framework: commands and messages go through the Controller, and the managers are
/// components on the "GameManager" object, kept by ManagerName.
/// </summary>
public class Facade
{
    private GameObject m_gameManager;
    private Dictionary<string, object> m_managers = new Dictionary<string, object>();

    protected Facade()
    {
        InitFramework();
    }

    protected virtual void InitFramework()
    {
    }

    private GameObject AppGameManager
    {
        get
        {
            if (m_gameManager == null)
            {
                m_gameManager = GameObject.Find("GameManager");
                if (m_gameManager == null)
                {
                    m_gameManager = new GameObject("GameManager");
                }
            }
            return m_gameManager;
        }
    }

    public void RegisterCommand(string commandName, Type commandType)
    {
        Controller.Instance.RegisterCommand(commandName, commandType);
    }

    public void RemoveCommand(string commandName)
    {
        Controller.Instance.RemoveCommand(commandName);
    }

    public void RemoveMultiCommand(params string[] commandNames)
    {
        for (int i = 0; i < commandNames.Length; i++)
        {
            RemoveCommand(commandNames[i]);
        }
    }

    /// <summary>
    /// A body that is already a message (from LuaMessageHelper) is sent as it is, so its Table
    /// reaches the views.
    /// </summary>
    public void SendMessageCommand(string message, object body = null)
    {
        IMessage msg = body as IMessage;
        if (msg == null)
        {
            msg = new Message(message, body);
        }
        Controller.Instance.ExecuteCommand(msg);
    }

    /// <summary>
    /// A manager already added is returned as it is; one that was destroyed is added again.
    /// </summary>
    public T AddManager<T>(string typeName) where T : Component
    {
        object result;
        if (m_managers.TryGetValue(typeName, out result) && (result as Component) != null)
        {
            return (T)result;
        }
        T manager = AppGameManager.AddComponent<T>();
        m_managers[typeName] = manager;
        return manager;
    }

    public T GetManager<T>(string typeName) where T : class
    {
        object result;
        if (!m_managers.TryGetValue(typeName, out result))
        {
            return null;
        }
        return result as T;
    }
}
