/*
 * Game-over panel that pays coins in two steps. The first step comes when a "GameOverAdd"
 * notification arrives. The second comes if the player confirms the hint prompt and a rewarded
 * video reports success. Awake subscribes to the notification and OnDestroy unsubscribes. Add
 * stores the amount in count, and both the prompt text and OnRewarded reuse it.
 */
using System;
using LuaFramework;
using SyleRel.Notifications;
using UnityEngine;
using UnityEngine.UI;
using static HintCPanel;

public class OverPanel : MonoBehaviour
{
    public Button btn;
    public Text txt;

    bool isLook;
    int count;
    static HintCancel hlm;

    void Awake()
    {
        //监听游戏失败事件
        Debug.Log(string.Format("<color=red>监听消息  </color>"));
        NotificationExtensions.AddObserver(this, Add, "GameOverAdd");

        btn.onClick.AddListener(OnClick);
        txt.text = CoreSystem.PrirorioDic.player.Language == "cn" ? "观看翻倍" : "Double Reward";
        isLook = false;
    }

    private void Add(object sender, object args)
    {
        // isLook is cleared in Awake, so only the first notification pays out and sets count;
        // later ones are ignored.
        if (isLook) return;

        // args must print as an integer. For example, "50" sets count to 50. Any other text makes
        // int.Parse throw before any coins are given.
        count = int.Parse(args.ToString());

        //获得金币
        CoreSystem.PrirorioDic.player.ChangePlayerCoin(count);

        isLook = true;
    }

    void OnDestroy()
    {
        NotificationExtensions.RemoveObserver(this, Add, "GameOverAdd");
        Debug.Log(string.Format("<color=yellow>摧毁消息  </color>"));
    }

    void OnClick()
    {
        //打开弹窗面板(提示面板，加载相应的预制体)
        //弹出领取界面，加载对应的预制体

        string cnStr = string.Format(" 是否观看广告 可以额外获得 {0} 狗币", count);
        string enStr = string.Format(" Additional credit is available for viewing ads or not {0} Coin", count);
        string language = CoreSystem.PrirorioDic.player.Language == "cn" ? cnStr : enStr;
        //加载提示面板
        LuaHelper.GetPanelManager()
                 .OpenView<HintCPanel>()
                 .ShowHint(language, new HintConfirm(LookADS),
                 new HintCancel(() => { return; }));

    }

    private void LookADS()
    {
        Debug.Log(string.Format("<color=yellow> 观看广告 </color>"));

        // Each of the three callbacks closes the wait panel that is opened right after this call.
        MonoSingleton<UpltvHelper>.Instance.ShowRewardedVideo(OnRewarded, OnAdClosed, OnAdFailedToLoad);

        //加载等待面板
        LuaHelper.GetPanelManager().OpenView<WaitCPanel>();

    }

    private void OnRewarded()
    {
        //关闭等待面板
        LuaHelper.GetPanelManager().CloseView<WaitCPanel>();
        //获得金币
        CoreSystem.PrirorioDic.player.ChangePlayerCoin(count);
        // Hiding the button removes the way back to the prompt, so this panel pays out for at most
        // one ad.
        btn.gameObject.SetActive(false);
    }
    private void OnAdClosed()
    {
        //关闭等待面板
        LuaHelper.GetPanelManager().CloseView<WaitCPanel>();
    }

    private void OnAdFailedToLoad()
    {
        //关闭等待面板
        LuaHelper.GetPanelManager().CloseView<WaitCPanel>();
    }
}
