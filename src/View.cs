/*
 * Base for UI views: holds the view's ID, name, type and depth, and sets its z position and canvas
 * sorting order. The first SortingOrder assignment caches the root Canvas (adding one if missing),
 * the child canvases and the effect points, and adds a GraphicRaycaster. Later assignments shift
 * all of them together. Messages listed in m_messageList are registered through InitMessage and
 * removed through UninitMessage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class View : Base, IView
{
	[HideInInspector]
	public uint ViewID;
	[HideInInspector]
	public string ViewName;
	public LuaFramework.ViewType ViewType;
	public int Deep;

    private Canvas m_canvas = null;
    private List<Canvas> m_childCanvas = null;
    private List<EffectPoint> m_effectPoint = null;
    private bool isAwaked = false;

    public int ZDeep
    {
        get
        {
            // The cast truncates toward zero, so a local z of -3.7 reads as -3.
            return (int)(gameObject.transform.localPosition.z);
        }
        set
        {
            gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, value);
        }
    }

    public int SortingOrder
    {
        get
        {
            // Reads 0 until a SortingOrder assignment has run AwakeView.
            if(m_canvas != null)
            {
                return m_canvas.sortingOrder;
            }
            return 0;
        }
        set
        {
            AwakeView();
            if (m_canvas != null)
            {
                // Each child keeps its offset from the root: with the root at 10 and a child at
                // 12, setting 50 puts the child at 52. The root canvas is in its own child list
                // and lands on value as well.
                int deltaOrder = m_canvas.sortingOrder;
                for (int i = 0; i < m_childCanvas.Count; ++i)
                {
                    m_childCanvas[i].sortingOrder = value + (m_childCanvas[i].sortingOrder - deltaOrder);
                }

                for (int i = 0; i < m_effectPoint.Count; ++i)
                {
                    m_effectPoint[i].sortingOrder = value + (m_effectPoint[i].sortingOrder - deltaOrder);
                }

                m_canvas.sortingOrder = value;
            }
        }
    }
    public LuaFramework.ViewStackIndex ViewStack = LuaFramework.ViewStackIndex.StackNormal;
    protected List<string> m_messageList = new List<string>();


    void AwakeView()
    {
        if (!isAwaked)
        {
            m_canvas = GetComponent<Canvas>();
            if (m_canvas == null)
            {
                m_canvas = gameObject.AddComponent<Canvas>();
            }

            // Snapshots taken once, so canvases or effect points added later are not moved by
            // SortingOrder.
            m_childCanvas = new List<Canvas>(gameObject.GetComponentsInChildren<Canvas>());
            m_effectPoint = new List<EffectPoint>(gameObject.GetComponentsInChildren<EffectPoint>());

            if (gameObject.GetComponent<GraphicRaycaster>() == null)
            {
                gameObject.AddComponent<GraphicRaycaster>();
            }
            isAwaked = true;
        }
    }

	protected virtual void Awake()
    {
        
    }

    protected void OnDestroy()
    {
    }

    protected void InitMessage()
    {
        RemoveMessage(this, m_messageList);
        RegisterMessage(this, m_messageList);
    }

    protected void UninitMessage()
    {
        RemoveMessage(this, m_messageList);
    }
    
    public virtual void OnMessage(object sender, object message)
	{
	}
}
