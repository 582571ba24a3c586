/*
 * Defines the hero unit the player commands, with movement, combat and noise properties. Load
 * first runs Unit.Load, then fills combat, health, noise and weapon values from upgrade data, hero
 * data and the equipment for the hero's type. Equipment adds to damage, range, attack speed and
 * health. CurHp clamps health at MaxHp.
 */
using SyleRel.AspectContainer;
using UnityEngine;
using UnityEngine.AI;
using PRIRORIO.Battle;
using CoreSystem;

namespace PRIRORIO.Battle
{
    public class Hero : Unit, IMovable, ICombatable, INoisy
    {
        public bool isInvisibility = false;
        public string curTrapNmae = string.Empty;

        public Hero()
        {

        }

        #region IMovable

        /// <summary>
        /// PlayerIdleState checks this before giving the hero a target; when false it sends
        /// ForbiddenATK to Lua instead.
        /// </summary>
        public bool CanAttack
        {
            get; set;
        }

        /// <summary>
        /// Heroes with this set are left out of the double-click group move in PlayerIdleState.
        /// </summary>
        public bool IsQuiet
        {
            get; set;
        }

        public bool IsMoving
        {
            get; set;
        }

        public Vector3 DesPos
        {
            get; set;
        }
        #endregion



        #region ICombatable

        public int AttackPoints
        {
            get; set;
        }

        /// <summary>
        /// 攻击射程
        /// </summary>
        public float AttackRange
        {
            get; set;
        }

        public float AttackFreq
        {
            get; set;
        }
        /// <summary>
        /// 后摇
        /// </summary>
        public float AttackCD
        {
            get; set;
        }

        /// <summary>
        /// 攻击回复
        /// </summary>
        public float AttackRecover
        {
            get; set;
        }

        public float MissRate
        {
            get; set;
        }

        /// <summary>
        /// Holds a squared radius once Load runs; the 8 here applies only until then.
        /// </summary>
        public float showEnemyViewRSqr = 8f;
        #endregion

        /// <summary>
        /// Only the upper bound is clamped: with MaxHp 100, setting 150 stores 100, while negative
        /// values are stored unchanged.
        /// </summary>
        public override int CurHp
        {
            get
            {
                return curHp;
            }
            set
            {
                if (value > MaxHp)
                {
                    value = MaxHp;
                }
                curHp = value;
            }
        }

        #region INoisy

        public float MoveVolume
        {
            get; set;
        }

        public float AttackVolume
        {
            get; set;
        }

        #endregion

        public string job = string.Empty;
        public string guidepostPath = "Prefabs/p_guidepost_commando";
        //Constructor               
        public override void Load(CoreSystem.HeroUpgradeData data, CoreSystem.HeroData heroData)
        {
            // Runs first so id, name, model, move speeds and scale are set before the combat
            // fields below.
            base.Load(data,heroData);
            IsMoving = false;
            CanAttack = true;
            IsDead = false;
            IsCombat = false;
            job = heroData.Type;
            this.guidepostPath = heroData.GuidepostPath;
            // The view radius is squared in place, so a radius of 4 is stored as 16 and must be
            // compared with squared distances.
            this.showEnemyViewRSqr = MixControl.GetMix(heroData.ShowEnemyViewR);
            this.showEnemyViewRSqr *= this.showEnemyViewRSqr;
            this.MissRate = heroData.MissRate;
            //获取装备信息
            CoreSystem.EquipInfo equipInfo = CoreSystem.AtEquip.GetAllEquipInfo(job);
            // Each stat is the upgrade value plus the equipment value for this job; upgrade damage
            // 10 with equipment damage 5 gives 15.
            AttackPoints = MixControl.GetMix(data.Damage) + MixControl.GetMix(equipInfo.Damage);
            AttackRange = MixControl.GetMix(data.Dis) + MixControl.GetMix(equipInfo.Dis);
            AttackFreq = MixControl.GetMix(data.Aspd) + MixControl.GetMix(equipInfo.Aspd);
            // Recovery takes no equipment bonus, and the cooldown always starts at 0.
            AttackRecover = MixControl.GetMix(data.AtkRecover);
            AttackCD = 0;
            MaxHp = MixControl.GetMix(data.Hp) + MixControl.GetMix(equipInfo.Hp);
            // Set after MaxHp so the clamp sees the final maximum and the hero starts at full
            // health.
            this.CurHp = MaxHp;
            this.UnitStatus = UnitStatus.Idle;
            this.MoveVolume = MixControl.GetMix(data.MoveNoise);
            this.AttackVolume = MixControl.GetMix(data.AtkNoise);
            CoreSystem.EquipData equipData = CoreSystem.AtEquip.WeaponPath(job);
            /*武器相关*/
            this.BulletFlySpeed = MixControl.GetMix(equipData.BulletFlySpeed);
            this.BulletFlyTime = MixControl.GetMix(equipData.BulletFlyTime);
            this.WeaponPath = equipData.WeaponPath;
            this.WeaponPoint = heroData.WeaponPoint;
            this.BulletMaximum = MixControl.GetMix(equipData.NumberBullets);
            // The magazine starts full, the same state FillBulletCompleted restores.
            this.LeftBullet = BulletMaximum;
            this.FillBulletTime = MixControl.GetMix(equipData.ReboundTime);
        }
    }

}
