using SyleRel.Notifications;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Touch on a unit: a tap posts "OnUnitClick" and the end of a drag posts "PlayerUnitDragDone",
/// both with the UnitView as sender and the pointer data as argument.
/// </summary>
public class UnitClicker : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    UnitView _unitView;

    void Awake()
    {
        _unitView = GetComponent<UnitView>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        _unitView.PostNotification("OnUnitClick", eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _unitView.PostNotification("PlayerUnitDragDone", eventData);
    }
}
