/*
 * Both buttons open the hint panel and offer 300 coins for watching an ad. Confirming requests a
 * rewarded video and shows a wait panel. The reward, close and load-failure outcomes each close
 * that panel, and only the reward adds 300 coins and tells Lua "UpdateCoin".
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LookAd : MonoBehaviour
{
    public Button btn;
    public Button ad_btn;
 
    private static HintCPanel.HintCancel em;
    private void Awake()
    {
        btn.onClick.AddListener(OnClick);
        ad_btn.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        string hintContent = string.Empty;
        if (CoreSystem.PrirorioDic.player.Language == "cn")
        {
            hintContent = "是否观看广告 可获得300狗币";
        }
        else
        {
            hintContent = "If you watch the advertisement, you can get 300 dog COINS";
        }
        // The empty lambda is passed as the cancel callback so that ShowHint keeps the cancel
        // button visible.
        LuaFramework.LuaHelper.GetPanelManager().OpenView<HintCPanel>().ShowHint(hintContent, LookADS, () => { });
    }
    void LookADS()
    {
        Debug.Log(string.Format("<color=yellow> 观看广告 </color>"));
        MonoSingleton<UpltvHelper>.Instance.ShowRewardedVideo(OnRewarded, OnAdClosed, OnAdFailedToLoad);
        LuaFramework.LuaHelper.GetPanelManager().OpenView<WaitCPanel>();
    }

    void OnRewarded()
    {
        LuaFramework.LuaHelper.GetPanelManager().CloseView<WaitCPanel>();
        // The 300 added here matches the amount promised in the prompt text and has to be changed
        // together with it.
        CoreSystem.PrirorioDic.player.ChangePlayerCoin(300);
        ForLuaHelper.SendMsgToLua("UpdateCoin", string.Empty);
    }
    void OnAdClosed()
    {
        LuaFramework.LuaHelper.GetPanelManager().CloseView<WaitCPanel>();
    }

    void OnAdFailedToLoad()
    {
        LuaFramework.LuaHelper.GetPanelManager().CloseView<WaitCPanel>();
    }
}
