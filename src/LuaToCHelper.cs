/*
 * Static helper methods grouped by area. Scene loading is additive, and activation is held back
 * until StartScene. Other areas cover a camera path tween over child transforms and hero and
 * monster queries over the static HeroView.heroViews and MonsterView.monsterViews lists. The rest
 * are damage and stun helpers and wrappers for ads, day stamps, device id and code redemption,
 * world-to-UI mapping and purchases. The scene methods share one static async operation, so the
 * expected order is LoadScene, then polling IsLoadEnd, then StartScene. Most other methods keep no
 * state and forward to singletons or notifications.
 */
using DG.Tweening;
using LuaFramework;
using PRIRORIO.Battle;
using System;
using System.Collections;
using System.Collections.Generic;
using ixteria;
using SyleRel.Extensions;
using SyleRel.Notifications;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class LuaToCHelper
{
    /// <summary>
    /// Holds only the latest LoadScene operation; a second LoadScene before StartScene replaces it,
    /// and the earlier scene can no longer be activated through this class.
    /// </summary>
    static AsyncOperation async;

    public static void LoadScene(string sceneName)
    {
        async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

        // With activation disabled Unity halts the load at progress 0.9 and keeps the scene
        // inactive until allowSceneActivation is set true.
        async.allowSceneActivation = false;
    }

    public static void UnloadScene(string sceneName)
    {
        UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(sceneName);
    }

    public static void StartScene()
    {
        if (async != null)
        {
            // Clearing the field after allowing activation makes IsLoadEnd return false and a
            // repeated StartScene only log.
            async.allowSceneActivation = true;
            async = null; 
        }
        else
        {
            Debug.Log("当前无加载场景");
        }
    }

    public static bool IsLoadEnd()
    {
        // 0.9 is where a load stops while activation is held back, so this is the readiness test
        // rather than 1.0.
        if (async != null && async.progress >= 0.9f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// /运镜 寻路
    /// </summary>
    public static void TsfDoPath(Transform fatherTsf, Transform moveTsf, float moveTime)
    {
        
        UnityEngine.Debug.Log("C#开始移动");
        // Waypoints are the direct children of fatherTsf in sibling order; grandchildren are not
        // used.
        int pathCount = fatherTsf.childCount;
        if (pathCount <= 0)
        {
            UnityEngine.Debug.Log("C#没有配备路径点");
            return;
        }
        Vector3[] path = new Vector3[pathCount];
        for (int i = 0; i < pathCount; i++)
        {
            path[i] = fatherTsf.GetChild(i).position;
            UnityEngine.Debug.Log("C#开始移动位置  "+path[i] );
        }
        // CatmullRom curves through every waypoint over moveTime seconds; SetOptions leaves the
        // path open and locks rotation on X, and SetLookAt(0.001f) faces a point slightly ahead
        // along the path.
        moveTsf.DOPath(path, moveTime, PathType.CatmullRom).
            SetEase(Ease.OutSine).SetOptions(false, AxisConstraint.None, AxisConstraint.X).SetLookAt(0.001f);
    }


    #region 英雄相关
    /// <summary>
    /// 获取到全部 英雄数量
    /// </summary>
    /// <returns></returns>
    public static int GetAllMonsterCount()
    {
        var allList = MonsterView.monsterViews;
        return allList.Count;
    }

    /// <summary>
    /// 筛选到 必须走到的位置 英雄走到指定位置
    /// </summary>
    /// <param name="id"></param>
    public static void HeroViewMoveToPos(int id, Vector3 worldPosition)
    {
        var allHeroUnitView = HeroView.heroViews;
        // id is a list index, not a unit id; indexes past the end are ignored, while a negative id
        // reaches the indexer and throws.
        if (id <= allHeroUnitView.Count - 1)
        {
            // Movement is requested through the UnitSetMoveDes notification on the hero's
            // GameObject rather than by moving the transform here.
            allHeroUnitView[id].gameObject.PostNotification("UnitSetMoveDes", worldPosition);
        }
    }

    /// <summary>
    /// 英雄指定位置
    /// </summary>
    public static void HeroMovePos(Transform heroTsf, Vector3 worldPosition)
    {
        // A transform without a HeroView is ignored without logging.
        var heroView = heroTsf.gameObject.GetComponent<HeroView>();
        if (heroView == null)
        {
            return;
        }
        heroView.gameObject.PostNotification("UnitSetMoveDes", worldPosition);
    }


    /// <summary>
    /// 目标点击 单位
    /// </summary>
    public static void ClickTarget(Transform target, PointerEventData eventData)
    {
        var unit = target.gameObject.GetComponent<UnitView>();
        // The click is forwarded as an OnUnitClick notification posted from the UnitView, carrying
        // the pointer data.
        unit.PostNotification("OnUnitClick", eventData);
    }

    /// <summary>
    /// 展示关闭全部英雄
    /// </summary>
    /// <param name="isShow"></param>
    public static void SetAllHeroActive(bool isShow)
    {
        var allHeroUnitView = HeroView.heroViews;
        foreach (var item in allHeroUnitView)
        {
            item.transform.gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// 获取到 这个职业的 uniView
    /// </summary>
    public static HeroView GetTypeHeroView(string job)
    {
        var allHeroUnitView = HeroView.heroViews;
        foreach (var item in allHeroUnitView)
        {
            // The first hero whose job matches wins; with several of one job the earliest in
            // heroViews is returned, and no match logs an error and returns null.
            if (item.Hero.job == job)
            {
                return item;
            }
        }
        Debug.LogError("没有这个英雄" + job);
        return null;
    }

    /// <summary>
    /// 展示关闭全部英雄
    /// </summary>
    /// <param name="isShow"></param>
    public static void SetAllHeroDelayActive(bool isShow, float time)
    {
        var allHeroUnitView = HeroView.heroViews;
        // A static class cannot run coroutines, so the game manager's component hosts this one.
        LuaFramework.LuaHelper.GetGameManager().StartCoroutine(DelayActive(allHeroUnitView, isShow, time));

    }

    static IEnumerator DelayActive(List<HeroView> allHeroUnitView,bool isShow, float time)
    {
        // One WaitForSeconds is reused for every step; e.g. 3 heroes with time 0.5 toggle at 0,
        // 0.5 and 1.0 seconds, and the coroutine ends at 1.5.
        var wait = new WaitForSeconds(time);
        foreach (var item in allHeroUnitView)
        {
            item.transform.gameObject.SetActive(isShow);
            yield return wait;
        }
    }

    public static LifeBarView GetMonsterLifeBar(int monsterId)
    {
        var allList = MonsterView.monsterViews;
        for (int i = 0; i < allList.Count; i++)
        {
            // Each monster's unit is cast to Soldier and matched on monsterId; the first match's
            // life bar is returned, or null when none matches.
            var heroUnit = allList[i].Unit as Soldier;
            if (heroUnit.monsterId == monsterId)
            {
                return allList[i].LifeBarView;
            }
        }
        return null;
    }



    #endregion


    #region 技能相关
    #endregion

    #region // 技能是否生效相关

    /// <summary>
    /// 判断 当前 is 范围内存在怪物
    /// </summary>
    /// <returns></returns>
    public static bool ScopeExistMonster(float scope)
    {
        var monster = MonsterView.monsterViews;
        var myPos = BattleGroundView.Instance.curHeroView.gameObject.transform.position;

        for (int i = 0; i < monster.Count; i++)
        {
            // Only jobs "soldier" and "Boss" count, compared case-sensitively.
            if (monster[i].Soldier.job == "soldier"|| monster[i].Soldier.job == "Boss")
            {
                var monsterPos = monster[i].gameObject.transform.position;
                // Squared distance in 3D, height included, avoids a square root; e.g. scope 5
                // accepts sqrMagnitude below 25, so a monster exactly 5 away is outside.
                if ((myPos - monsterPos).sqrMagnitude < scope * scope)
                {
                    Debug.Log("<color=yellow> 当前英雄 范围内  有怪物 </color>  " + scope);
                    return true;
                }
            }
        }
        Debug.Log("<color=yellow> 当前英雄 范围内  没有 存在怪物 </color>  " + scope);
        return false;
    }

    /// <summary>
    /// 眩晕状态
    /// </summary>
    /// <param name="unitView"></param>
    /// <param name="time"></param>
    public static void AddFaint(UnitView unitView,float time)
    {
        // The Faint component is fetched or added, then initialised with the duration and the
        // stunned unit.
        var state = unitView.gameObject.transform.GetOrAddComponent<Buffs.Faint>();
        state.Init(time, unitView);
    }

    /// <summary>
    /// 获取到 单位view 通过m对象
    /// </summary>
    /// <param name="monsterId"></param>
    /// <returns></returns>
    public static MonsterView GetMonsterView(int monsterId)
    {
        var allList = MonsterView.monsterViews;
        for (int i = 0; i < allList.Count; i++)
        {
            // Same lookup as GetMonsterLifeBar, returning the view itself.
            var heroUnit =  allList[i].Unit as Soldier;
            if (heroUnit.monsterId == monsterId)
            {
                return allList[i];
            }
        }
        return null;
    }

    #endregion

    /// <summary>
    /// 伤害表现
    /// </summary>
    public static void DamageAction(Unit source,Unit target,int amount, string atkType = null)
    {
        // A null attack type becomes "noneAttacker" before the action is built;
        // BattleManager.Perform carries out the damage.
        if (atkType == null)
        {
            atkType = "noneAttacker";
        }
        BattleManager.Instance.Perform(new PRIRORIO.Battle.DamageAction(source, target, amount, atkType));
    }


    #region  广告相关测试
    /// <summary>
    /// 播放广告
    /// </summary>
    public static void ShowAd(Action onRewarded, Action onAdClosed, Action onAdFailedToLoad)
    {
        // The three callbacks pass unchanged to the ad helper, which decides when each fires.
        MonoSingleton<UpltvHelper>.Instance.ShowRewardedVideo(onRewarded, onAdClosed, onAdFailedToLoad);
    }



    /// <summary>
    /// 显示广告 这个国家是否支持
    /// </summary>
    /// <returns></returns>
    public static bool IsSupportedUnityAds()
    {
        return MonoSingleton<UpltvHelper>.Instance.CanShowAd;
    }

    #endregion



    #region 奖励相关

    /// <summary>
    /// 获取到 时间上的一天
    /// </summary>
    /// <returns></returns>
    public static int GetDay()
    {
        // Local days since 1970-01-01, so the same day of another month gives another number.
        return (DateTime.Now.Date - new DateTime(1970, 1, 1)).Days;
    }

    /// <summary>
    /// 判断 上次时间是否是今天
    /// </summary>
    /// <param name="day"></param>
    /// <returns></returns>
    public static bool IsTodayTimeBySpan(int day)
    {
        // E.g. a day saved by GetDay yesterday is one less than today's and gives false.
        if (GetDay() == day)
        {
            return true;
        }
        return false;
    }

    #endregion


    #region CDk兑换
    /// <summary>
    /// 获取到 MD5过后的设备唯一id
    /// </summary>
    /// <returns></returns>
    public static string GetDeviceID()
    {
        // The raw deviceUniqueIdentifier is hashed before it leaves this method.
        return Util.md5(SystemInfo.deviceUniqueIdentifier);
    }

    public static bool CDKStart(string deviceId, string key)
    {
        // Verification starts only with the network available; the return value reports that
        // availability, not the verification result.
        if (Util.NetAvailable)
        {
            var cdkVerify = LuaHelper.GetGameManager().gameObject.GetComponent<CDKStartCoroutine>();
            cdkVerify.CdkVerifyStart(deviceId, key);
        }
        return Util.NetAvailable;
    }
    #endregion

    /// <summary>
    /// 3d对象映射到uiCanvas上
    /// </summary>
    /// <param name="target"></param>
    /// <param name="pos"></param>
    /// <param name="camera"></param>
    /// <returns></returns>
    public static Vector3 TransformPosition(Transform target, Vector3 pos, Camera camera = null)
    {
        // The world point is always projected with Camera.main; the camera argument only drives
        // the screen-to-canvas step, falling back to the panel manager's ViewCamera.
        var posit = Camera.main.WorldToScreenPoint(pos);
        var pos2d = new Vector2(posit.x, posit.y);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(target as RectTransform, pos2d, camera ?? LuaFramework.LuaHelper.GetPanelManager().ViewCamera, out pos2d);

        // The Vector2 local point converts implicitly to a Vector3 with z 0.
        return pos2d;
    }

    #region 充值相关

    /// <summary>
    /// 每次进入游戏请用这个 初始化商城
    /// </summary>
    public static void IsInitializePurchasing()
    {
        // The purchase methods below forward to the MyIAP and PlayVerification singletons without
        // checks of their own.
        MonoSingleton<MyIAP>.Instance.IsInitializePurchasing();
    }

    /// <summary>
    /// 判断是否初始化商城
    /// </summary>
    public static bool IsInitialized()
    {
       return MonoSingleton<MyIAP>.Instance.IsInitialized();
    }



    /// <summary>
    /// 下单
    /// </summary>
    /// <param name="id"></param>
    public static void IssueOrder(string id)
    {
        MonoSingleton<PlayVerification>.Instance.IssueOrder(id);
    }


    /// <summary>
    /// 发货
    /// </summary>
    public static void Shipments()
    {
        MonoSingleton<PlayVerification>.Instance.Shipments();
    }

    /// <summary>
    /// 获取到 本地化货币类型
    /// </summary>
    /// <param name="shopId"></param>
    public static string GetCurrencyType(string shopId)
    {
        return MonoSingleton<MyIAP>.Instance.GetCurrencyType(shopId);
    }

    /// <summary>
    /// 获取到 本地化货币数量
    /// </summary>
    /// <param name="shopId"></param>
    public static string GetCurrencyNum(string shopId)
    {
        return MonoSingleton<MyIAP>.Instance.GetCurrencyNum(shopId);
    }

    /// <summary>
    /// 获取到 本地化货币格式的 字符串 价格
    /// </summary>
    /// <param name="shopId"></param>
    public static string GetPriceById(string shopId)
    {
        return MonoSingleton<MyIAP>.Instance.GetPriceById(shopId);
    }

    #endregion
}
