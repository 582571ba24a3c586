/*
 * Gives a MonoBehaviour lazy, cached access to the application facade and three of its managers,
 * and passes a view's message names to the Controller singleton to register or remove them. Each
 * manager property reads the facade property, so the first read of any of them also fetches the
 * facade.
 */
using System.Collections.Generic;
using UnityEngine;
using LuaFramework;

/// <summary>
/// Base of views and managers: reaches the facade and the managers it holds, and registers views
/// for messages with the Controller.
/// </summary>
public class Base : MonoBehaviour
{
    private AppFacade m_facade;
    private LuaManager m_luaMgr;
    private ResourceManager m_resMgr;
    private PanelManager m_panelMgr;

    protected AppFacade facade
    {
        get
        {
            // While the cached value is null, every read repeats the lookup, so a lookup that once
            // gave null is tried again on the next read.
            if (m_facade == null)
            {
                m_facade = AppFacade.Instance;
            }
            return m_facade;
        }
    }

    protected LuaManager LuaManager
    {
        get
        {
            if (m_luaMgr == null)
            {
                m_luaMgr = facade.GetManager<LuaManager>(ManagerName.Lua);
            }
            return m_luaMgr;
        }
    }

    protected ResourceManager ResManager
    {
        get
        {
            if (m_resMgr == null)
            {
                m_resMgr = facade.GetManager<ResourceManager>(ManagerName.Resource);
            }
            return m_resMgr;
        }
    }

    protected PanelManager PanelManager
    {
        get
        {
            if (m_panelMgr == null)
            {
                m_panelMgr = facade.GetManager<PanelManager>(ManagerName.Panel);
            }
            return m_panelMgr;
        }
    }

    protected void RegisterMessage(IView view, List<string> messages)
    {
        // A null or empty list returns at once and never touches Controller.Instance.
        if (messages == null || messages.Count == 0)
        {
            return;
        }
        Controller.Instance.RegisterViewCommand(view, messages.ToArray());
    }

    protected void RemoveMessage(IView view, List<string> messages)
    {
        if (messages == null || messages.Count == 0)
        {
            return;
        }
        Controller.Instance.RemoveViewCommand(view, messages.ToArray());
    }
}
