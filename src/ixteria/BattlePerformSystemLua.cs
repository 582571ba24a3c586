/*
 * Battle performance runner driven from Lua. DoCastLua turns a Lua context table into a
 * PerformContext, reads the performance by name from XML and creates pools for its effect and
 * bullet units the first time that name is cast. Effect objects are then taken from and returned
 * to those pools instead of being loaded and destroyed, and ReleasePool removes the pools. Each
 * Update advances the base contexts and then calls the Lua function set by BindUpdate. Start must
 * run first so the pool and resource managers exist.
 */
using System.Collections.Generic;
using LuaFramework;
using LuaInterface;
using UnityEngine;

namespace ixteria
{
	public class BattlePerformSystemLua : BattlePerformSystem
	{
		private const string EFFECT_POOL_PRE = "ef_";

		/// <summary>
		/// These fields are static, so every instance shares one bound Lua update, which is
		/// disposed when any instance is destroyed.
		/// </summary>
		private static LuaTable m_luaTable;
		private static LuaFunction m_luaUpdate;

		private bool m_isPaused = false;
		private float m_pauseTime;
		private float m_pauseDuration;

		private ObjectPoolManager m_objPoolMgr;
		private ResourceManager	m_resourceMgr;

		/// <summary>
		/// 缓存技能特效对象池
		/// </summary>
		private Dictionary<string, List<string>> m_cachedPerform = new Dictionary<string, List<string>>();

		public void BindUpdate(LuaTable table, LuaFunction function)
		{
			m_luaTable = table;
			m_luaUpdate = function;
		}

		public void DoCastLua(LuaTable luaContext, string performName)
		{
			LuaTable tar = luaContext["tars"] as LuaTable;
			GameObject src = luaContext["src"] as GameObject;
			GameObject[] tars = new GameObject[tar.Length];
			// Lua tables are 1-based: for three targets, tar[1] to tar[3] fill tars[0] to tars[2].
			for (int i = 1; i <= tar.Length; i++)
			{
				tars[i - 1] = tar[i] as GameObject;
			}
			LuaFunction hitFunc = luaContext["hitFunc"] as LuaFunction;
			PerformData data = new PerformData();
			data.ReadFromXML(performName);

			InsertPerformDataCache(data);

			var context = new PerformContext(this);
			context.InitData(src, tars, data);
			// The hit callback runs at most once, because after its first call hitFunc is disposed
			// and set to null.
			context.SetHitAction(() =>
			{
				if (hitFunc != null)
				{
					hitFunc.Call();
					hitFunc.Dispose();
					hitFunc = null;
				}
			});

			DoCast(context);

			// The Lua tables are released once src, the targets and hitFunc have been read out;
			// hitFunc itself stays alive inside the closure.
			tar.Dispose();
			tar = null;
			luaContext.Dispose();
			luaContext = null;
		}

		/// <summary>
		/// 战斗结束时释放缓存的对象池
		/// </summary>
		public void ReleasePool(bool unloadAsset)
		{
			// The cache map is cleared with the pools, so a later cast creates its pools again.
			foreach (var pools in m_cachedPerform.Keys)
			{
				var perform = m_cachedPerform[pools];
				foreach (var item in perform)
				{
					m_objPoolMgr.DestroyPool(item);
					if (unloadAsset)
					{
						m_resourceMgr.UnloadAssetBundle(item, false);
					}
				}
			}
			m_cachedPerform.Clear();
		}

        protected override void Start()
        {
			m_cachedPerform.Clear();

			m_objPoolMgr = LuaHelper.GetObjectPoolManager();
			m_resourceMgr = LuaHelper.GetResManager();
        }

        protected override void Update()
		{
            base.Update();
			if (m_luaTable != null && m_luaUpdate != null)
			{
				m_luaUpdate.Call(Time.deltaTime);
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (m_luaTable != null)
			{
				m_luaTable.Dispose();
				m_luaTable = null;
			}

			if (m_luaUpdate != null)
			{
				m_luaUpdate.Dispose();
				m_luaUpdate = null;
			}
		}

		/// <summary>
		/// 缓存技能的对象池
		/// </summary>
		private void InsertPerformDataCache(PerformData performData)
		{
			// Pools are created once per performance name, so a later cast with the same name
			// reuses them even if its units differ. Only effect and bullet units get pools, under
			// the "ef_" prefix.
			if (!m_cachedPerform.ContainsKey(performData.name))
			{
				List<string> cachedPools = new List<string>();
				for (int i = 0; i < performData.unitList.Count; i++)
				{
					BaseUnit unit = performData.unitList[i];
					// eff
                    if (unit is EffectUnit)
                    {
                        cachedPools.Add(m_objPoolMgr.CreatePoolByPath(
                            EFFECT_POOL_PRE, ((EffectUnit)unit).effectPath));
					}
                    // bullet
                    else if (unit is BulletUnit)
                    {
                        cachedPools.Add(
							m_objPoolMgr.CreatePoolByPath(EFFECT_POOL_PRE, ((BulletUnit)unit).BulletPath));
					}	
				}
				m_cachedPerform.Add(performData.name, cachedPools);
			}
		}

        /// <summary>
        /// Objects come from the pool manager by name instead of from Resources, which matches
        /// ReleaseGameObject returning them to the pool.
        /// </summary>
        public override GameObject InstantiateGameObjcet(string name)
        {
			var obj = m_objPoolMgr.Get(name);
			return obj;
		}


		public override void ReleaseGameObject(string name, GameObject obj)
        {
			m_objPoolMgr.Release(name, obj);
        }
	}
}
