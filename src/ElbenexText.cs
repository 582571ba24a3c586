using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 重构UI面板
/// </summary>
public class ElbenexText : MonoBehaviour,IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    Scrollbar scro;
    /// <summary>
    /// 坐下按钮
    /// </summary>
    GameObject sitDownObj;
    /// <summary>
    /// 托管按钮
    /// </summary>
    GameObject autoPlayObj;
    // Use this for initialization
    void Start()
    {
        // Needs a Scrollbar on the same object, and the sit-down button SitDown in the scene.
        scro = GetComponent<Scrollbar>();
        print(scro.transform.name);
        print(scro.value + "Value 值");
        sitDownObj = GameObject.Find("SitDown");
        autoPlayObj = sitDownObj.transform.GetChild(0).gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        // Each left click adds 0.1 to the scrollbar. Scrollbar clamps its value to 0..1, so clicks
        // past the end change nothing.
        if (Input.GetMouseButtonDown(0))
        {
            scro.value += 0.1f;
        }
    }
}
