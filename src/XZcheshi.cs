/*
 * Lets a UI element be dragged under the pointer. On press it stores the gap between the element
 * and the pointer's world point on its rectangle, and each drag adds that gap back so the element
 * does not jump to the pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class XZcheshi : MonoBehaviour, IPointerDownHandler, IDragHandler
{
    private Vector3 offSet;


    public void OnDrag(PointerEventData eventData)
    {
        Vector3 worldPos;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(this.transform as RectTransform, eventData.position,
            eventData.pressEventCamera, out worldPos);
        this.transform.position = worldPos + offSet;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        print("C# 中的点击UI");

        Vector3 worldPos;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(this.transform as RectTransform, eventData.position,
            eventData.enterEventCamera, out worldPos);
        offSet = this.transform.position - worldPos;
    }
}
