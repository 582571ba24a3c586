using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The backdrop behind a modal panel. It blocks touches to what lies below; for a TypeModel panel
/// a tap on it also closes the panel.
/// </summary>
public class ViewModelBG : MonoBehaviour, IPointerClickHandler
{
    private string m_viewName;
    private bool m_closeOnClick;

    public void InitBG(string viewName, bool closeOnClick)
    {
        m_viewName = viewName;
        m_closeOnClick = closeOnClick;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (m_closeOnClick)
        {
            LuaFramework.LuaHelper.GetPanelManager().CloseView(m_viewName);
        }
    }
}
