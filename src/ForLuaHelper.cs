/*
 * Static bridge between Lua and the C# battle code. Lua registers callbacks by name with
 * AddLuaFuncForC into luaFuncList. SendMsgToLua and OnViewRenderChange fetch "SendMsgToLua" and
 * "RefreshMap" lazily and cache them in static fields, and every new registration clears that
 * cache. The other methods are calls Lua makes into C#: forwarding notifications to BattleManager,
 * pausing through Time.timeScale or BattleGroundView, and querying or changing unit views.
 */
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;
using PRIRORIO.Battle;
using SyleRel.Notifications;

public static class ForLuaHelper
{
	// 记录Lua中的回调方法
	private static LuaFunction sendMsgToLua = null;
	private static LuaFunction refreshMap = null;
	public static Dictionary<string, LuaFunction> luaFuncList = new Dictionary<string, LuaFunction>();

	// 发送消息给Lua
	public static void SendMsgToLua(string msg, object args)
	{
		// The lookup runs on the first call after each registration. If the name is still absent,
		// the message is dropped with an error log.
		if (null == sendMsgToLua)
		{
			luaFuncList.TryGetValue("SendMsgToLua", out sendMsgToLua);
			if (null == sendMsgToLua)
			{
				Debug.LogError("sendMsgToLua未注册");
				return;
			}
		}
		sendMsgToLua.Call(msg, args);
	}

	// 模型初始化完毕回调
	public static void OnViewRenderChange(UnitView view)
	{
		if (null == refreshMap)
		{
			luaFuncList.TryGetValue("RefreshMap", out refreshMap);
			if (null == refreshMap)
			{
				// Unlike SendMsgToLua, a missing RefreshMap is ignored without logging.
				return;
			}
		}
		refreshMap.Call(view);
	}

	// 将Lua中的方法添加到字典中
	public static bool AddLuaFuncForC(LuaFunction luaFunc, string funcName)
	{
		// Indexer assignment, so registering the same name again replaces the earlier function
		// instead of throwing.
		luaFuncList[funcName] = luaFunc;
		// A new registration (as Lua's start makes again on a restart) replaces the cached callbacks.
		sendMsgToLua = null;
		refreshMap = null;
		return true;
	}

	// 传递消息给C#部分
	public static bool SendMessageToC(string msg, object arg)
	{
		BattleManager.Instance.PostNotification(msg, arg);
		return true;
	}

	// 暂停逻辑
	public static bool PauseGameLogic(bool isPause)
	{
		Debug.Log(string.Format("<color=yellow>PauseGameLogic完全暂停游戏:{0}</color>", isPause));
		// Time.timeScale 0 stops all scaled time in Unity, not only the battle; false restores
		// normal speed 1.
		if (isPause)
			Time.timeScale = 0.0f;
		else
			Time.timeScale = 1.0f;
		return true;
	}

	public static bool JustPauseGameLogic(bool isPause)
	{
		if (null == BattleGroundView.Instance)
		{
			return false;
		}
		// Restores normal time before delegating, so a freeze from PauseGameLogic(true) is lifted
		// and pausing is left to BattleGroundView.OnPause.
		Time.timeScale = 1;
		BattleGroundView.Instance.OnPause(isPause);
		return true;
	}

	// 获取半径r范围的所有敌人
	public static bool GetNearEnemies(int heroId, float r, LuaTable tbl)
	{
		// heroId is an index into HeroView.heroViews; one outside it gives false.
		HeroView heroView = heroId >= 0 && heroId < HeroView.heroViews.Count ? HeroView.heroViews[heroId] : null;
		if (null == heroView)
		{
			return false;
		}

		Vector3 heroPos = heroView.transform.position;
		// Squared distances avoid a square root; with r = 3, enemies with sqrMagnitude up to 9 are
		// kept.
		float rSqr = r * r;
		foreach (var enemyView in MonsterView.monsterViews)
		{
			if ((enemyView.transform.position - heroPos).sqrMagnitude <= rSqr)
			{
				// Each enemy in range is appended to the table by its unit id.
				tbl[tbl.Length + 1] = enemyView.Unit.Id;
			}
		}

		return true;
	}

	// 根据id获取UnitView
	public static UnitView GetUnitView(int id)
	{
		var allUnitViews = BattleGroundView.Instance.GetAllUnitViews();
		foreach (var unitView in allUnitViews)
		{
			// Returns the first view with a matching unit id, or null when none matches.
			if (unitView.Unit.Id == id)
			{
				return unitView;
			}
		}

		return null;
	}

	// 检测是否有敌人被激怒  即进入战斗
	public static bool IsEnemyOnWarnning()
	{
		var allUnitViews = BattleGroundView.Instance.GetAllUnitViews();
		foreach (var unitView in allUnitViews)
		{
			if (unitView.Unit.IsCombat)
			{
				return true;
			}
		}

		return false;
	}

	// 策反函数
	public static void InciteDefection(int id)
	{
		// The as cast gives null for non-monster views and unknown ids, so those calls do nothing.
		MonsterView monsterView = GetUnitView(id) as MonsterView;
		if (null == monsterView)
		{
			return;
		}

		CommonTool.SetLayers(monsterView.transform, Layers.Team1.ToInt());

		Soldier soldier = monsterView.Unit as Soldier;
		Debug.Log(string.Format("<color=yellow>策反前的阵营:{0}</color>", soldier.LookAlliance));
		soldier.LookAlliance = Alliance.Ally;
		// Removing it from monsterViews also drops it from later GetNearEnemies results.
		MonsterView.monsterViews.Remove(monsterView);

		UnitHearExer heaer = monsterView.GetComponent<UnitHearExer>();

		// GetComponent returns null when the component is absent, so it is disabled only if
		// present.
		if (null != heaer)
		{
			heaer.enabled = false;
		}
	}
}
