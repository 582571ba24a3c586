/*
 * Runs the start menu as a singleton. Init hides the confirm box and binds both buttons,
 * OpenHintPanel shows the box with text and stores a callback, and a click hides the box and
 * passes true for confirm or false for cancel to that callback. StartEnd fades the background out,
 * then hides it, the box and the prompt text.
 */
using UnityEngine;
using Common;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 开始面板菜单
/// </summary>
public class StartPanel : MonoSingleton<StartPanel>
{
    /// <summary>
    /// 背景
    /// </summary>
    public Image startBG;
    /// <summary>
    /// 提示框
    /// </summary>
    public GameObject hintObj;
    /// <summary>
    /// 取消按钮
    /// </summary>
    public Button cancel_btn;
    /// <summary>
    /// 确定按钮
    /// </summary>
    public Button affirm_btn;
    /// <summary>
    /// 提示内容
    /// </summary>
    public Text hintContent_txt;
    /// <summary>
    /// 提示文字
    /// </summary>
    public Text prompt_txt;

    /// <summary>
    /// Only the latest callback is kept; each OpenHintPanel call replaces it.
    /// </summary>
    Hint hintDelegate;
    public delegate bool Hint(bool isTrue);   //定义一个委托  参数为是否确定  返回值为bool


    //开始调用初始化方法
    public override void Init()
    {
        base.Init();
        Debug.Log("开始面板初始化");
        SetHintObjActive(false);
        // Listeners are added here because MonoSingleton runs Init once for the stored instance,
        // so clicks are bound once.
        AddListener();
    }

    public void SetHintObjActive(bool isShow)
    {
        hintObj.gameObject.SetActive(isShow);
    }

    void AddListener()
    {
        cancel_btn.onClick.AddListener(() => { OnClick(false); });
        affirm_btn.onClick.AddListener(() => { OnClick(true); });
    }

    void OnClick(bool isTrue)
    {
        SetHintObjActive(false);
        hintDelegate(isTrue);
    }

    /// <summary>
    /// 打开提示面板
    /// </summary>
    /// <param name="content">内容</param>
    /// <param name="hintDelegate">点击过后的 返回值</param>
    /// <param name="hasCancel">是否有取消按钮</param>
    public void OpenHintPanel(string content, Hint hintDelegate, bool hasCancel = true)
    {
        SetHintObjActive(true);
        HasCancel(hasCancel);
        this.hintDelegate = hintDelegate;
        hintContent_txt.text = content;
    }
    void HasCancel(bool hasCancel)
    {
        if (hasCancel)
        {
            cancel_btn.gameObject.SetActive(true);
            affirm_btn.gameObject.SetActive(true);
            // With cancel shown, confirm sits 125 units right; alone it is centred at zero.
            affirm_btn.gameObject.transform.localPosition = new Vector3(125, 0, 0);
        }
        else
        {
            cancel_btn.gameObject.SetActive(false);
            affirm_btn.gameObject.SetActive(true);
            affirm_btn.gameObject.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// 显示提示文字
    /// </summary>
    /// <param name="content"></param>
    public void ShowPrompText(string content)
    {
        prompt_txt.text = content;
    }

    /// <summary>
    /// 开始界面结束 形成渐变效果
    /// </summary>
    public void StartEnd(float time)
    {
        // SetActive runs only after the fade of time seconds has finished.
        startBG.DOFade(0, time).OnComplete(SetActive);
    }

    void SetActive()
    {
        startBG.gameObject.SetActive(false);
        hintObj.SetActive(false);
        prompt_txt.gameObject.SetActive(false);
    }
}
