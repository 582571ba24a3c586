/*
 * Builds and runs the battle view layer. Awake publishes the instance, saves the virtual camera's
 * default orthographic size and subscribes to hero selection. Start preloads bullet pools and
 * selection markers, then spawns a view per unit, starts the music loop and aims the camera group
 * at the heroes. Selection from the world or the UI ends in ChangeCamera, which records
 * curHeroView and sets the lens size. CallMachinePatrols adds units at runtime, and OnPause
 * forwards a pause flag to every spawned view.
 */
using LuaFramework;
using PRIRORIO.Battle;
using UnityEngine;
using System.Collections.Generic;
using SyleRel.Extensions;
using SyleRel.Notifications;
using Cinemachine;
using System;

public class BattleGroundView : MonoBehaviour
{
    /// <summary>
    /// Filled through LuaHelper when the class is first used, and shared by every BattleGroundView
    /// and by other classes such as BulletView and Alertor.
    /// </summary>
    public static SoundManager soundMgr = LuaHelper.GetSoundManager();
    public static ObjectPoolManager objPoolMgr = LuaHelper.GetObjectPoolManager();
    public CinemachineTargetGroup cameraTargetGroup;
    private float _cameraDefualtFovSize;
    private CinemachineVirtualCamera _cvCamera1;
    private CinemachineVirtualCamera _curCamera;
    private PRIRORIO.Battle.Battle battle;
    /// <summary>
    /// Set in Awake, so Instance returns the most recently awakened BattleGroundView.
    /// </summary>
    private static BattleGroundView _instance;
    public bool isPause;
    public HeroView curHeroView;
    private List<UnitView> m_unitViews = new List<UnitView>();
    public Transform heroSelectedCircleTrans;
    public Transform targetSelectedCircleTrans;

    /// <summary>
    /// 预加载子弹
    /// </summary>
    private string[] bulletsPath = new[] { "ObjPacks/Weapons/Weapon1/o_w_weapon1_bullet", "ObjPacks/Weapons/Weapon2/o_w_weapon2_bullet", "ObjPacks/Weapons/Weapon3/o_w_weapon3_bullet", "ObjPacks/Weapons/Weapon3B/o_w_weapon3B_bullet", "ObjPacks/Weapons/Weapon4/o_w_weapon4_bullet", "ObjPacks/Weapons/Weapon101/o_w_weapon101_bullet", "ObjPacks/Weapons/Weapon102/o_w_weapon102_bullet", "ObjPacks/Weapons/Weapon103/o_w_weapon103_bullet", "ObjPacks/Weapons/Weapon106/o_w_weapon106_bullet", "ObjPacks/Weapons/Weapon107/o_w_weapon107_bullet", "ObjPacks/Weapons/Weapon108/o_w_weapon108_bullet" };

    public static BattleGroundView Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
        _cvCamera1 = GameObject.Find("CMvcam1").GetComponent<CinemachineVirtualCamera>();
        _curCamera = _cvCamera1;
        // Saved so that SetCameraFov can restore it when asked for a size of zero or less.
        _cameraDefualtFovSize = _curCamera.m_Lens.OrthographicSize;
        Debug.Log(string.Format("<color=yellow>_cameraFovSize:{0}</color>", this._cameraDefualtFovSize));

        this.AddObserver(OnPlayerSelected, "PlayerSelected");
        this.AddObserver(OnPlayerSelectedByUI, "OnPlayerSelectedByUI");
    }

    public void InitCamera()
    {
        List<HeroView> heros = HeroView.heroViews;

        // Each hero gets weight 1 and radius 1, so all heroes count equally in the group the
        // camera frames.
        CinemachineTargetGroup.Target[] targets = new CinemachineTargetGroup.Target[heros.Count];
        for (int i = 0; i < heros.Count; i++)
        {
            targets[i] = new CinemachineTargetGroup.Target() { target = heros[i].transform, weight = 1, radius = 1 };
        }
        if (null == cameraTargetGroup)
        {
            cameraTargetGroup = GameObject.Find("cameraCenter").GetComponent<CinemachineTargetGroup>();
        }
        cameraTargetGroup.m_Targets = targets;
    }

    private void PlayBgMusic()
    {
        if (isPause)
        {
            return;
        }
        // Random.Range on ints returns the lower bound when both bounds are equal, so songId is
        // always 1. The track is "Sounds/combatBgm1", and the next call comes 4 seconds after the
        // clip length PlayBacksound returns.
        int songId = UnityEngine.Random.Range(1, 1);
        float duraTime = soundMgr.PlayBacksound("Sounds/combatBgm" + songId);
        float delayTime = 4 * songId + duraTime;
        // Reschedules itself. Once isPause is set, the next call returns before reaching this
        // line, which ends the loop.
        Invoke("PlayBgMusic", delayTime);
    }

    void Start()
    {
        foreach (var item in bulletsPath)
        {
            // One pool per bullet prefab path; BulletView hands bullets back under the same path.
            objPoolMgr.CreatePoolByPath(item, 1, 5);
        }

        heroSelectedCircleTrans = LuaHelper.GetResManager().AllocObject("Prefabs/r_p_heroSelectedTransAnimator").transform;
        targetSelectedCircleTrans = LuaHelper.GetResManager().AllocObject("Prefabs/r_p_targetSelectedTrans").transform;
        Common.MonoSingleton<Common.ObjPool>.Instance.ClearAll();
        // InitViews clears HeroView.heroViews before spawning, and InitCamera reads that list, so
        // InitCamera has to come after InitViews.
        InitViews();
        PlayBgMusic();
        InitCamera();
    }

    public void InitViews()
    {
        // The static lists are emptied so entries from an earlier battle do not carry over.
        if (0 < HeroView.heroViews.Count)
        {
            HeroView.heroViews.Clear();
        }
        if (0 < MonsterView.monsterViews.Count)
        {
            MonsterView.monsterViews.Clear();
        }
        List<Team> teams = this.GetComponentInParent<BattleManager>().Container.GetBattle().teams;
        for (int index = teams.Count - 1; index >= 0; index--)
        {
            foreach (var unit in teams[index].units)
            {
                GameObject go = Instantiate(Resources.Load(unit.resource), transform) as GameObject;
                go.transform.localPosition = unit.position;
                go.transform.eulerAngles = unit.eulerAngles;
                go.gameObject.name = string.Empty + unit.Id;
                UnitView viewTemp = null;
                // Computer units are classed by their own mode, all others by their team's. A
                // computer unit with BulletMaximum above 0 gets MonsterView; one with 0 gets
                // CloseMonsterView, which deals damage directly.
                if (unit.mode == ControlModes.Computer)
                {
                    if (unit.BulletMaximum > 0)
                    {
                        viewTemp = go.transform.GetOrAddComponent<MonsterView>();
                    }
                    else
                    {
                        viewTemp = go.transform.GetOrAddComponent<CloseMonsterView>();
                    }
                }
                else if (teams[index].mode == ControlModes.Machine)
                {
                    // Machine-team units must be Soldier. A job of "Watchtower" gets a WatchTower
                    // view; any other job gets a MachineView.
                    Soldier monster = unit as Soldier;
                    Debug.Log(string.Format("<color=yellow>monster.job:{0}</color>", monster.job));
                    if ("Watchtower" == monster.job)
                    {
                        viewTemp = go.transform.GetOrAddComponent<WatchTower>();
                    }
                    else
                    {
                        viewTemp = go.transform.GetOrAddComponent<MachineView>();
                    }
                }
                else if (teams[index].mode == ControlModes.Local)
                {
                    // Local-team units must be Hero. The job picks the sniper, volunteer or plain
                    // hero view.
                    Hero hero = unit as Hero;
                    if ("sniper" == hero.job)
                    {
                        viewTemp = go.transform.GetOrAddComponent<SniperView>();
                    }
                    else if ("volunteer" == hero.job)
                    {
                        viewTemp = go.transform.GetOrAddComponent<VolunteerView>();
                    }
                    else
                    {
                        viewTemp = go.transform.GetOrAddComponent<HeroView>();
                    }
                }
                // A unit that matches none of the branches leaves viewTemp null, so this call
                // throws.
                viewTemp.Init(unit);
                m_unitViews.Add(viewTemp);
            }
        }
    }

    public void CallMachinePatrols(List<Unit> units, Vector3 checkPos)
    {
        foreach (var unit in units)
        {
            GameObject go = Instantiate(Resources.Load(unit.resource)) as GameObject;
            go.transform.ResetParent(transform);
            go.transform.localPosition = unit.position;
            go.gameObject.name = string.Empty + unit.Id;
            MonsterView viewTemp = null;
            // Only computer-controlled units get a view here. Any other mode leaves viewTemp null,
            // and Init throws.
            if (unit.mode == ControlModes.Computer)
            {
                if (unit.BulletMaximum > 0)
                {
                    viewTemp = go.transform.GetOrAddComponent<MonsterView>();
                }
                else
                {
                    viewTemp = go.transform.GetOrAddComponent<CloseMonsterView>();
                }
            }
            viewTemp.Init(unit);
            m_unitViews.Add(viewTemp);
            // Each new unit starts by heading for checkPos, and Lua is told that it joined.
            StartCoroutine(viewTemp.SetNoisePosDirectly(checkPos));
            ForLuaHelper.SendMsgToLua("NewUnitJoin", viewTemp);
        }
    }

    public List<UnitView> GetAllUnitViews()
    {
        return m_unitViews;
    }

    protected void OnPlayerSelectedByUI(object sender, object args)
    {
        HeroView heroViewTemp = null;
        // args must be the text of an integer. This parse sits outside the try, so other text
        // throws from the handler.
        int selectIndex = int.Parse(args.ToString());
        try
        {
            foreach (HeroView item in HeroView.heroViews)
            {
                if (selectIndex == item.heroUIIndex)
                {
                    heroViewTemp = item;
                    break;
                }
            }

            if (null == heroViewTemp)
            {
                return;
            }
        }
        catch (Exception ex)
        {
            Debug.LogErrorFormat("还没有该英雄{0}{1}", selectIndex, ex);
            return;
        }

        heroViewTemp.PostNotification("OnUnitClick", heroViewTemp);
        ChangeCamera(heroViewTemp);
    }

    protected void OnPlayerSelected(object sender, object args)
    {
        // sender must be a HeroView or this cast throws. Its UI index goes to Lua before the
        // camera changes.
        HeroView heroView = (HeroView)sender;
        ForLuaHelper.SendMsgToLua("PlayerHeroClick", heroView.heroUIIndex);
        ChangeCamera(heroView);
    }

    private void ChangeCamera(UnitView targetUnitView)
    {
        // curHeroView is updated even when the camera already follows this unit. targetUnitView
        // must be a HeroView, or curHeroView is null and the job check below throws.
        curHeroView = targetUnitView as HeroView;
        if (_curCamera.Follow == targetUnitView.transform)
        {
            return;
        }
        if (targetUnitView.isVisible)
        {
            SetCameraPos(targetUnitView.transform, true);
        }
        else
        {
            SetCameraPos(targetUnitView.transform, false);
        }
        // Only a sniper currently in sniping mode gets the close size 8; every other hero gets the
        // default size back.
        if (curHeroView.Hero.job == "sniper")
        {
            sniper sniper = curHeroView.Hero as sniper;
            if (sniper.isSniping)
            {
                SetCameraFov(8);
            }
            else
            {
                SetCameraFov(0);
            }
        }
        else
        {
            SetCameraFov(0);
        }
    }

    public void SetCameraFov(float fovSize)
    {
        // Zero or less means the default saved in Awake. For example, 8 sets the orthographic size
        // to 8 and 0 restores the default.
        if (fovSize <= 0)
        {
            _curCamera.m_Lens.OrthographicSize = this._cameraDefualtFovSize;
        }
        else
        {
            _curCamera.m_Lens.OrthographicSize = fovSize;
        }
    }

    public void SetCameraPos(Transform tarTrans, bool isLerp)
    {
    }

    void OnDestroy()
    {
        SoundManager.StopBacksound();
        this.RemoveObserver(OnPlayerSelected, "PlayerSelected");
        this.RemoveObserver(OnPlayerSelectedByUI, "OnPlayerSelectedByUI");
    }

    public Transform GetCameraFollow()
    {
        return _curCamera.Follow;
    }

    /// <summary>
    /// 区分场景销毁[退出游戏] 和场景暂停的时候调用[进入游戏]
    /// </summary>
    public void OnPause(bool isPause)
    {
        // Stored so that PlayBgMusic stops rescheduling, then passed on to every spawned view.
        this.isPause = isPause;
        foreach (var item in m_unitViews)
        {
            item.OnPause(isPause);
        }
    }
}
