/*
 * Builds the battle from a per-map spawn layout and then drives it frame by frame. Awake registers
 * the singleton and calls StartBattle, which first loads the layout into mapPosData; every Init
 * and Generate method reads that dictionary. The Init methods create heroes, machines and enemy
 * soldiers and add them to their teams. The layout's keys hold a position and a rotation joined by
 * '_', and its values are '_'-separated strings that Soldier.Init consumes. After setup, the idle
 * state is entered and every IUpdate aspect of the container is ticked each frame after GameTime.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using SyleRel.AspectContainer;
using SyleRel.Notifications;

using PRIRORIO.Battle;
using CoreSystem;
using LuaFramework;
using SyleRel.Extensions;
using MiniJSON;

/// <summary>
/// 战斗系统
/// </summary>
public class BattleManager : MonoBehaviour, IAspect
{
    /// <summary>
    /// Next id to hand out to a spawned hero or soldier. Each creation takes the current value and
    /// then increments it, so ids run on in sequence across all Init calls and later Generate
    /// calls.
    /// </summary>
    public int creatureId;//生物ID

    //获取怪物序号
    public int monsterIndex = 0;

    /// <summary>
    /// Filled in Awake with every container aspect that implements IUpdate; Update calls them in
    /// list order.
    /// </summary>
    List<IUpdate> m_updateSystems;

    ActionSystem m_actionSystem;

    BehaviacSystem m_behaviacSystem;

    MoveSystem m_moveSystem;

    /// <summary>
    /// Assigned in Awake, so Instance returns null until that has run.
    /// </summary>
    private static BattleManager _instance;

    private IContainer _container;

    public bool IsOldSection { get; set; }

    public static BattleManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// 战斗用的容器，首次访问时创建
    /// </summary>
    public IContainer Container
    {
        // The container is created lazily and this manager is registered on it as an aspect, so
        // the first access, even from StartBattle inside Awake, yields a container that already
        // holds this BattleManager. The setter swaps in a container without that registration.
        get
        {
            if (_container == null)
            {
                _container = BattleFactory.Create();

                _container.AddAspect<BattleManager>(this);
            }

            return _container;
        }
        set
        {
            _container = value;
        }
    }

    public IState PlayerState
    {
        get
        {
            // Null until the StateMachine's first ChangeState; OnDestroy relies on the
            // null-conditional call for that case.
            return Container.GetAspect<StateMachine>().currentState;
        }

    }

    /// <summary>
    /// Resets IsOldSection, loads the TextAsset at Battle/Data/MapPos followed by the player's
    /// MapId, parses it with MiniJSON into nested dictionaries and unloads the asset, so the
    /// returned dictionary is the only copy kept.
    /// </summary>
    public Dictionary<string, object> GetMapPosCfg()
    {
        IsOldSection = false;

        Debug.Log($"<color=yellow>MapId:{PrirorioDic.player.MapId}  IsOldSection:{IsOldSection}</color>");

        string path = $"Battle/Data/MapPos{PrirorioDic.player.MapId}";
        TextAsset configText = Resources.Load<TextAsset>(path);
        Dictionary<string, object> dic = Json.Deserialize(configText.text) as Dictionary<string, object>;
        Resources.UnloadAsset(configText);

        return dic;
    }

    void Awake()
    {
        Debug.Log($"<color=yellow>当前平台设置帧率Application.targetFrameRate:{Application.targetFrameRate}</color>");
        Application.runInBackground = true;
        _instance = this;
        // StartBattle runs before the container's aspects get their Awake pass, so the teams
        // already hold their units when that pass runs.
        StartBattle();
        AwakeExtensions.Awake(Container);
        GameTime.instance.Init();

        //初始为idol
        Container.GetAspect<StateMachine>().ChangeState<PlayerIdleState>();

        // Collected after ChangeState, which adds PlayerIdleState to the container if it is
        // missing, so that state is ticked too if it implements IUpdate.
        m_updateSystems = new List<IUpdate>();

        foreach (IAspect aspect in Container.Aspects())
        {
            IUpdate system = aspect as IUpdate;

            if (system != null)
            {
                m_updateSystems.Add(system);
            }
        }

        // OnDestroy removes this same handler and name pair.
        gameObject.AddObserver(OnGameWin, "OnGameWin");
    }

    private void CloaseWaitPanel()
    {
        LuaHelper.GetPanelManager().CloseView<WaitCPanel>();
    }

    private void OnGameWin(object sender, object args)
    {
        Debug.Log($"<color=yellow>OnGameWin 发奖励:{args}</color>");
        LuaHelper.GetPanelManager().OpenView<WaitCPanel>();
        // CloaseWaitPanel is passed for both callbacks, so the wait panel is closed whichever of
        // them runs.
        UpltvHelper.Instance.ShowRewardedVideo(null, CloaseWaitPanel, CloaseWaitPanel);
    }

    void Update()
    {
        // Time is advanced before the systems tick, so they all see this frame's time.
        GameTime.instance.UpdateTime();

        foreach (IUpdate system in m_updateSystems)
        {
            system.Update();
        }
    }


    void OnDestroy()
    {
        // The current state (the idle state's input observers) stops listening with the battle.
        PlayerState?.Exit();
        // The current state is exited before the container is torn down.
        DestroyExtensions.Destroy(Container);
        gameObject.RemoveObserver(OnGameWin, "OnGameWin");
    }

    /// <summary>
    /// Pairs the j-th entry of GointoHeroes with the j-th key of the "heroes" layout and with
    /// upgrade data j+1. A "null" slot is skipped but still uses up its index. For example,
    /// ["a","null","b"] gives a keys[0] and GetHeroData(1), and b keys[2] and GetHeroData(3).
    /// </summary>
    void InitHeros(Team team, DataSystem dataSystem)
    {
        Dictionary<string, object> herosDic = mapPosData["heroes"] as Dictionary<string, object>;
        string[] keys = herosDic.Keys.ToArray();

        //获取进场英雄数据
        var heroIds = PrirorioDic.player.GointoHeroes;

        for (int j = 0; j < heroIds.Count; j++)
        {
            if (heroIds[j] == "null")
            {
                continue;
            }

            CoreSystem.HeroData d = PrirorioDic.GetData("hero", heroIds[j]) as CoreSystem.HeroData;

            var heroUpgradeData = PrirorioDic.GetHeroData(j + 1);

            // The hero data's id is overwritten with the running creature id.
            d.id = creatureId;
            creatureId = creatureId + 1;

            Unit unit = UnitFactory.CreateUnit(heroUpgradeData, d, team.teamID);

            unit.mode = team.mode;

            string pos = keys[j].ToString();

            string[] result = pos.Split('_');

            unit.eulerAngles = CommonTool.Vec3Parse(result[1]);
            unit.position = CommonTool.Vec3Parse(result[0]);

            team.units.Add(unit);
        }
    }

    /// <summary>
    /// Spawns one soldier per "machines" entry, with teamID set to 1 whatever the team's own id.
    /// Value parts from index 2 onward become alertor names unless the third part is "~". For
    /// example, "x_y_A_B" adds A and B, while "x_y_~" adds none.
    /// </summary>
    void InitMachine(Team team, DataSystem dataSystem)
    {
        object machineDics = null;

        mapPosData.TryGetValue("machines", out machineDics);

        if (machineDics == null) { return; }

        Dictionary<string, object> machineDic = machineDics as Dictionary<string, object>;

        foreach (var key in machineDic.Keys)
        {
            string configStr = machineDic[key] as string;

            Debug.Log($"<color=green>machines[key]:{machineDic[key].ToString()}</color>");

            string[] infoes = configStr.Split('_');

            Soldier soldier = new Soldier(creatureId);

            creatureId = creatureId + 1;

            soldier.Init(infoes);
            soldier.teamID = 1;

            Debug.Log($"<color=yellow>InitMachine.teamID :{soldier.teamID}  {soldier.Id}</color>");

            soldier.mode = team.mode;

            //这一段的后面是朝向只要朝向
            string[] posDIrInfo = key.Split('_');

            soldier.eulerAngles = CommonTool.Vec3Parse(posDIrInfo[1]);

            Vector3 pos = CommonTool.Vec3Parse(posDIrInfo[0]);
            soldier.position = pos;

            if (infoes.Length > 2 && infoes[2] != "~")
            {
                for (int i = 2; i < infoes.Length; i++)
                {
                    soldier.alertorNames.Add(infoes[i]);
                }
            }

            team.units.Add(soldier);
        }
    }
    /// <summary>
    /// Set at the start of StartBattle; the spawn methods below, including the later Generate
    /// calls, read it.
    /// </summary>
    Dictionary<string, object> mapPosData;

    /// <summary>
    /// 名字对应的警戒者
    /// </summary>
    public Dictionary<string, Alertor> alertorDic;

    /// <summary>
    /// Creates an "alertors" parent under this object and, for each entry, instantiates the alertor
    /// prefab at the local position taken from the key, names it after the value and indexes its
    /// Alertor by that name. A repeated name overwrites the earlier entry, and alertorDic stays
    /// null when the layout has no "alertors".
    /// </summary>
    void InitAlertor()
    {
        object alertorDics = null;

        mapPosData.TryGetValue("alertors", out alertorDics);

        if (alertorDics == null) { return; }

        Transform alertorsTs = new GameObject("alertors").transform;
        alertorsTs.ResetParent(this.transform);
        this.alertorDic = new Dictionary<string, Alertor>();

        Dictionary<string, object> alertorDic = alertorDics as Dictionary<string, object>;

        foreach (var key in alertorDic.Keys)
        {
            GameObject obj = Instantiate(Resources.Load("Prefabs/p_alertor")) as GameObject;
            obj.transform.ResetParent(alertorsTs);
            string configStr = key;

            string[] position = configStr.Split('_');

            obj.transform.localPosition = CommonTool.Vec3Parse(position[0]);

            string name = alertorDic[key].ToString();

            obj.gameObject.name = name;

            Alertor alertor = obj.transform.GetOrAddComponent<Alertor>();

            this.alertorDic[name] = alertor;
        }
    }

    /// <summary>
    /// Like InitGuards, but adds a Plant aspect whose plantPoint is the spawn position.
    /// </summary>
    void InitPlants(Team team, DataSystem dataSystem)
    {
        object plantDics = null;

        mapPosData.TryGetValue("plants", out plantDics);

        if (plantDics == null) { return; }

        Dictionary<string, object> plantDic = plantDics as Dictionary<string, object>;

        foreach (var key in plantDic.Keys)
        {
            string configStr = plantDic[key] as string;

            Debug.Log($"<color=green>plants[key]:{plantDic[key].ToString()}</color>");

            string[] infoes = configStr.Split('_');

            Soldier soldier = new Soldier(creatureId);
            creatureId = creatureId + 1;

            soldier.Init(infoes);
            soldier.teamID = team.teamID;

            soldier.mode = team.mode;

            string[] posDIrInfo = key.Split('_');

            soldier.eulerAngles = CommonTool.Vec3Parse(posDIrInfo[1]);

            Vector3 pos = CommonTool.Vec3Parse(posDIrInfo[0]);
            soldier.position = pos;
            var plant = soldier.AddAspect<Plant>();

            plant.plantPoint = pos;


            team.units.Add(soldier);
        }
    }

    /// <summary>
    /// Like InitGuards, but the aspect added is PointGuard, anchored at the spawn position.
    /// </summary>
    void InitPointGuards(Team team, DataSystem dataSystem)
    {
        object pointGuardsDics = null;

        mapPosData.TryGetValue("pointGuards", out pointGuardsDics);

        if (pointGuardsDics == null) { return; }

        Dictionary<string, object> pointGuardsDic = pointGuardsDics as Dictionary<string, object>;

        foreach (var key in pointGuardsDic.Keys)
        {
            string configStr = pointGuardsDic[key] as string;

            
            string[] infoes = configStr.Split('_');

            Soldier soldier = new Soldier(creatureId);
            creatureId = creatureId + 1;

            soldier.Init(infoes);
            soldier.teamID = team.teamID;

            soldier.mode = team.mode;

            //这一段的后面是朝向只要朝向
            string[] posDIrInfo = key.Split('_');

            soldier.eulerAngles = CommonTool.Vec3Parse(posDIrInfo[1]);

            Vector3 pos = CommonTool.Vec3Parse(posDIrInfo[0]);
            soldier.position = pos;

            var pointGuard = soldier.AddAspect<PointGuard>();

            pointGuard.guardPoint = pos;

            team.units.Add(soldier);
        }
    }

    /// <summary>
    /// Spawns one soldier per "guards" entry, anchored by a Guard aspect to the position it spawned
    /// at.
    /// </summary>
    void InitGuards(Team team, DataSystem dataSystem)
    {
        object guardDics = null;

        mapPosData.TryGetValue("guards", out guardDics);

        if (guardDics == null) { return; }

        Dictionary<string, object> guardDic = guardDics as Dictionary<string, object>;

        foreach (var key in guardDic.Keys)
        {
            string configStr = guardDic[key] as string;

            string[] infoes = configStr.Split('_');

            Soldier soldier = new Soldier(creatureId);

            soldier.Init(infoes);
            soldier.teamID = team.teamID;

            creatureId = creatureId + 1;

            soldier.mode = team.mode;

            string[] posDIrInfo = key.Split('_');

            soldier.eulerAngles = CommonTool.Vec3Parse(posDIrInfo[1]);

            Vector3 pos = CommonTool.Vec3Parse(posDIrInfo[0]);
            soldier.position = pos;

            var ward = soldier.AddAspect<Guard>();

            ward.guardPoint = pos;

            team.units.Add(soldier);
        }
    }


    /// <summary>
    /// The "patrols" object is read as pairs named "patrolPoints (i)" and "patrol (i)", so the
    /// route count is half its size. Each route's waypoints come from its point keys, and its stay
    /// times from the second '_' part of each value, left at 0 when that part is absent. Every
    /// patroller of the route then gets those arrays.
    /// </summary>
    void InitPatrols(Team team, DataSystem dataSystem)
    {
        object patrolDics = null;

        mapPosData.TryGetValue("patrols", out patrolDics);

        if (patrolDics == null) { return; }

        Dictionary<string, object> patrolDic = patrolDics as Dictionary<string, object>;

        //一共有多少条路线
        int patrolRouteCount = patrolDic.Count / 2;

        //生成每条路线的巡逻点
        for (int i = 0; i < patrolRouteCount; i++)
        {
            Dictionary<string, object> routeDics = patrolDic[$"patrolPoints ({i})"] as Dictionary<string, object>;

            var keys = routeDics.Keys;
            var routePoints = new Vector3[routeDics.Count];
            var routePointsStayTime = new float[routeDics.Count];

            int j = 0;

            foreach (var key in keys)
            {
                string[] result = key.Split('_');
                Vector3 pos = CommonTool.Vec3Parse(result[0]);

                routePoints[j] = pos;

                string configStr = routeDics[key] as string;

                string[] infoes = configStr.Split('_');
                if (infoes.Length > 1)
                {
                    // TryParse writes 0 when the text does not parse.
                    float.TryParse(infoes[1], out routePointsStayTime[j]);
                }

                j = j + 1;
            }

            //生成对应路线的巡逻者

            Dictionary<string, object> routeGroupDics = patrolDic[$"patrol ({i})"] as Dictionary<string, object>;

            keys = routeGroupDics.Keys;

            foreach (var key in keys)
            {
                string configStr = routeGroupDics[key] as string;

                string[] infoes = configStr.Split('_');

                Soldier soldier = new Soldier(creatureId);

                soldier.Init(infoes);
                creatureId = creatureId + 1;

                soldier.teamID = team.teamID;

                soldier.mode = team.mode;

                string[] posDIrInfo = key.Split('_');

                soldier.eulerAngles = CommonTool.Vec3Parse(posDIrInfo[1]);

                Vector3 pos = CommonTool.Vec3Parse(posDIrInfo[0]);
                soldier.position = pos;

                team.units.Add(soldier);

                var patroller = soldier.AddAspect<Patrol>();

                // Every patroller of one route holds the same array instances.
                patroller.patrolPoints = routePoints;
                patroller.pointStayTimes = routePointsStayTime;

                // With 6 entries there are 3 routes and Count/4 is 1, so routes 0 and 1 loop and
                // route 2 does not.
                if (i <= (patrolDic.Count / 4))
                {
                    patroller.isLoop = true;
                }
            }
        }
    }

    /// <summary>
    /// Holds the units made by GenerateMachinePatrols. CallMachinePatrols redirects these units
    /// while any remain, and TryRemoveMachinePatrol takes them out.
    /// </summary>
    public List<Unit> machinePatrolsList = new List<Unit>();

 

    /// <summary>
    /// If earlier machine patrols are still listed, each one's MonsterView runs SetNoisePosDirectly
    /// toward checkPos; otherwise a new set is spawned.
    /// </summary>
    public void CallMachinePatrols(Vector3 checkPos)
    {
        if (machinePatrolsList.Count > 0)
        {
            foreach (var unit in machinePatrolsList)
            {
                MonsterView monsterView = unit.UnitView as MonsterView;
                StartCoroutine(monsterView.SetNoisePosDirectly(checkPos));
            }
        }
        else
        {

            GenerateMachinePatrols(checkPos);
        }
    }

    /// <summary>
    /// Spawns the "machinePatrols" entries into the team at index 1. Their shared route is built
    /// from the "machines" positions and stay times, and every one is recorded in
    /// machinePatrolsList before the whole list is passed to BattleGroundView.
    /// </summary>
    public void GenerateMachinePatrols(Vector3 checkPos)
    {
       

        object machinePatrolDics = null;

        mapPosData.TryGetValue("machinePatrols", out machinePatrolDics);

        if (machinePatrolDics == null) { return; }

        Team team = DataExtensions.GetBattle(Container).teams[1];


        Dictionary<string, object> machineDic = mapPosData["machines"] as Dictionary<string, object>;

        var keys = machineDic.Keys;

        Vector3[] routePoints = new Vector3[machineDic.Count];

        int j = 0;

        float[] pointStayTimes = new float[machineDic.Count];

        foreach (var key in keys)
        {
            string[] result = key.Split('_');

            Vector3 pos = CommonTool.Vec3Parse(result[0]);
            // As in InitPatrols, the stay time is the second '_' part of the value.
            string[] infoes = (machineDic[key] as string).Split('_');
            if (infoes.Length > 1)
            {
                float.TryParse(infoes[1], out pointStayTimes[j]);
            }

            // The route is flattened to height 0.
            pos.y = 0;
            routePoints[j] = pos;

            j = j + 1;
        }

        Dictionary<string, object> machinePatrolDic = machinePatrolDics as Dictionary<string, object>;

        keys = machinePatrolDic.Keys;

        foreach (var key in keys)
        {
            string configStr = machinePatrolDic[key] as string;

            string[] infoes = configStr.Split('_');

            Soldier soldier = new Soldier(creatureId);

            soldier.Init(infoes);
            soldier.teamID = team.teamID;

            creatureId = creatureId + 1;

            soldier.mode = team.mode;

            string[] posDIrInfo = key.Split('_');

            soldier.eulerAngles = CommonTool.Vec3Parse(posDIrInfo[1]);

            Vector3 pos = CommonTool.Vec3Parse(posDIrInfo[0]);
            soldier.position = pos;

            var patroller = soldier.AddAspect<Patrol>();

            patroller.Init(routePoints);

            patroller.pointStayTimes = pointStayTimes;

            team.units.Add(soldier);

            machinePatrolsList.Add(soldier);
            
        }

        BattleGroundView.Instance.CallMachinePatrols(machinePatrolsList, checkPos);
    }

    /// <summary>
    /// Spawns the same "machinePatrols" entries, but as Guards anchored on checkPos rather than on
    /// a route. They are not put in machinePatrolsList, so each call makes a new set that
    /// CallMachinePatrols will not redirect.
    /// </summary>
    public void GenerateHateMonster(Vector3 checkPos)
    {
        object machinePatrolDics = null;

        mapPosData.TryGetValue("machinePatrols", out machinePatrolDics);

        if (machinePatrolDics == null) { return; }

        Team team = DataExtensions.GetBattle(Container).teams[1];

        Dictionary<string, object> machinePatrolDic = machinePatrolDics as Dictionary<string, object>;

        var keys = machinePatrolDic.Keys;

        List<Unit> creatLst = new List<Unit>();

        foreach (var key in keys)
        {
            string configStr = machinePatrolDic[key] as string;

            string[] infoes = configStr.Split('_');

            Soldier soldier = new Soldier(creatureId);

            soldier.Init(infoes);
            soldier.teamID = team.teamID;

            soldier.mode = team.mode;

            creatureId = creatureId + 1;

            string[] posDIrInfo = key.Split('_');

            soldier.eulerAngles = CommonTool.Vec3Parse(posDIrInfo[1]);

            Vector3 pos = CommonTool.Vec3Parse(posDIrInfo[0]);
            soldier.position = pos;

            var patroller = soldier.AddAspect<Guard>();

            patroller.guardPoint = checkPos;

            team.units.Add(soldier);

            creatLst.Add(soldier);
        }

        BattleGroundView.Instance.CallMachinePatrols(creatLst, checkPos);
    }

    /// <summary>
    /// Once the list is empty, the next CallMachinePatrols spawns a fresh set.
    /// </summary>
    public void TryRemoveMachinePatrol(Unit unit)
    {
        if (machinePatrolsList.Contains(unit))
        {
            machinePatrolsList.Remove(unit);
        }
    }

    /// <summary>
    /// The call order fixes the id order: guards, then patrols, plants and point guards.
    /// </summary>
    void InitEnemies(Team team, DataSystem dataSystem)
    {
        InitGuards(team, dataSystem);
        InitPatrols(team, dataSystem);
        InitPlants(team, dataSystem);
        InitPointGuards(team, dataSystem);
    }

    /// <summary>
    /// The layout is loaded before any spawning. Alertors come before the teams, and the teams are
    /// walked from last to first, so the last team gets the lowest creature ids. A team whose mode
    /// is not Local, Machine or Computer gets no units.
    /// </summary>
    void StartBattle()
    {
        mapPosData = GetMapPosCfg();


        DataSystem dataSystem = Container.GetAspect<DataSystem>();

        InitAlertor();

        List<Team> teams = DataExtensions.GetBattle(Container).teams;

        for (int i = teams.Count - 1; i >= 0; i--)
        {
            if (teams[i].mode == ControlModes.Local) //英雄
            {
                InitHeros(teams[i], dataSystem);
                continue;
            }
            else if (teams[i].mode == ControlModes.Machine) //机关
            {
                InitMachine(teams[i], dataSystem);
                continue;
            }
            else if (teams[i].mode == ControlModes.Computer) //敌人
            {
                InitEnemies(teams[i], dataSystem);
            }
		}
    }
}
