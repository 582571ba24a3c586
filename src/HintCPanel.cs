/*
 * A dialog view that shows a message with confirm and cancel buttons. ShowHint sets the text and
 * stores the optional callbacks. Start wires both buttons and picks their labels from the player's
 * language. Either click runs its stored callback, if one was given, and then closes this panel
 * through the Lua panel manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintCPanel : View
{
    [Tooltip("提示框")]
    public Text hintContent_txt;
    [Tooltip("确定按钮")]
    public Button confirm_btn;
    [Tooltip("确定文本")]
    public Text confirm_txt;
    [Tooltip("取消按钮")]
    public Button cancel_btn;
    [Tooltip("取消文本")]
    public Text cancel_txt;
    private HintConfirm hintConfirm;
    private HintCancel hintCancel;     
    public delegate void HintConfirm();    
    public delegate void HintCancel();    
    void Start()
    {
        confirm_btn.onClick.AddListener(ClickConfirm);
        cancel_btn.onClick.AddListener(ClickCancel);
        // The labels are Chinese only when Language is exactly "cn"; any other value gives "Y" and
        // "N".
        confirm_txt.text = CoreSystem.PrirorioDic.player.Language == "cn" ? "确定" : "Y";
        cancel_txt.text = CoreSystem.PrirorioDic.player.Language == "cn" ? "取消" : "N";
    }

    void ClickConfirm()
    {
        if (hintConfirm != null)
            hintConfirm.Invoke();
        LuaFramework.LuaHelper.GetPanelManager().CloseView<HintCPanel>();
    }

    void ClickCancel()
    {
        if (hintCancel != null)
            hintCancel.Invoke();
        LuaFramework.LuaHelper.GetPanelManager().CloseView<HintCPanel>();
    }
    public void ShowHint(string hintContent, HintConfirm hintConfirm = null, HintCancel hintCancel = null)
    {
        hintContent_txt.text = hintContent;
        this.hintConfirm = hintConfirm;
        this.hintCancel = hintCancel;
        // With no cancel callback, the cancel button is hidden and confirm moves to the panel's
        // centre, so a caller that wants a visible cancel button must pass a callback, even an
        // empty one.
        if (hintCancel == null)
        {
            cancel_btn.gameObject.SetActive(false);
            confirm_btn.gameObject.transform.localPosition = Vector3.zero;
        }
    }
}
