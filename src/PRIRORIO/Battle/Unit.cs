/*
 * Base unit type holding identity, team, position, status, move speeds, weapon and health data for
 * heroes and soldiers. Load sets identity, model, speeds and scale from hero tables; Hero
 * overrides it and calls it first. Soldier sets the same kinds of fields in its own Init instead.
 * CurHp is virtual, and Hero overrides it to clamp at MaxHp. FillBulletCompleted refills the
 * magazine.
 */
using SyleRel.AspectContainer;
using UnityEngine;
using UnityEngine.AI;
using SyleRel.Extensions;
using PRIRORIO.Battle;
using CoreSystem;
using MiniJSON;

namespace PRIRORIO.Battle
{
    public class Unit : Container, IDestructable
    {
        /// <summary>
        /// 资源编号
        /// </summary>
        public string resource = "Battle/Units/gouBing";
        /// <summary>
        /// 名称
        /// </summary>
        public string name;


        /// <summary>
        /// Set by Load from hero data or by the Soldier constructor, and exposed read-only through
        /// Id.
        /// </summary>
        protected int id;
        /// <summary>
        /// Load sets this to 1; units that never run Load keep 0.
        /// </summary>
        public int scale;

        public int teamID;
        /// <summary>
        /// PlayerIdleState treats mode 0 units as the ones the player selects and moves.
        /// </summary>
        public ControlModes mode;

        public Vector3 position;
        public Vector3 eulerAngles;

        public UnitStatus UnitStatus
        {
            get;
            set;
        }
        public bool IsCombat
        {
            get;
            set;
        }

        public UnitAgent UnitAgent { get; set; }

        public bool IsToHelp
        {
            get;
            set;
        }

        /*UnitView相关*/
        public bool IsUsingSkill
        {
            get; set;
        }
        /// <summary>
        /// Default move speeds, replaced by Load or by Soldier.Init from table data.
        /// </summary>
        public float msp = 3;
        public float wsp = 2;
        protected UnitView _unitView;
        public UnitView UnitView
        {
            get { return _unitView; }
            set
            {
                _unitView = value;
            }
        }
 
        public int Id
        {
            get
            {
                return id;
            }
        }

        #region 武器相关
        /// <summary>
        /// 武器的prefab位置
        /// </summary>
        public string WeaponPath
        {
            get; set;
        }
        /// <summary>
        /// 武器的挂接点
        /// </summary>
        public string WeaponPoint
        {
            get; set;
        }
        /// <summary>
        /// 弹匣容纳的子弹数量
        /// </summary>
        public int BulletMaximum
        {
            get; set;
        }
        /// <summary>
        /// 弹匣剩余的子弹数量
        /// </summary>
        public int LeftBullet
        {
            get; set;
        }
        /// <summary>
        /// 射击的子弹速度
        /// </summary>
        public float BulletFlySpeed
        {
            get; set;
        }
        /// <summary>
        /// 射击的子弹的飞行时间
        /// </summary>
        public float BulletFlyTime
        {
            get; set;
        }
        /// <summary>
        /// 弹匣的填装时间
        /// </summary>
        public float FillBulletTime
        {
            get; set;
        }

        #endregion

        #region UnitData
        #region IDestructable

        public bool IsDead
        {
            get; set;
        }

        public int MaxHp
        {
            get; set;
        }

        public virtual int CurHp
        {
            get { return curHp; }
            set { curHp = value; }
        }

        /// <summary>
        /// Backing field for CurHp; code that writes it directly skips any clamp an override adds.
        /// </summary>
        protected int curHp;
        #endregion
        #endregion

        public Unit()
        {
        }

        /// <summary>
        /// Sets LeftBullet back to BulletMaximum; Hero.Load and Soldier.Init also start it there.
        /// </summary>
        public void FillBulletCompleted()
        {
            this.LeftBullet = BulletMaximum;
        }
        /// <summary>
        /// Fills only the fields shared by every hero type, and scale is fixed at 1; the Hero
        /// override loads combat and weapon values after this returns.
        /// </summary>
        public virtual void Load(CoreSystem.HeroUpgradeData data, CoreSystem.HeroData heroData)
        {
            this.id = heroData.id;
            this.name = heroData.Name;
            this.resource = heroData.Model3d;
            this.msp = MixControl.GetMix(data.Msp);
            this.wsp = MixControl.GetMix(data.Wsp);
            scale = 1;

            Debug.Log(string.Format("<color=yellow> hero## msp:{0} wsp  {1}</color>",msp,wsp));
        }
    }
}
