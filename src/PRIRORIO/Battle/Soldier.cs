/*
 * Describes an enemy unit built from monster table data. Init reads a monster key and a level,
 * takes the next monster index from BattleManager, and fills combat, sight, hearing, weapon and
 * alert values. Damage and health use level-aware MixControl helpers, and the help radii are
 * squared before SetMix stores them. SetLookRange changes the current sight range, while
 * LookRangeMin keeps the starting one.
 */
using System.Collections.Generic;
using SyleRel.AspectContainer;
using UnityEngine;
using UnityEngine.AI;
using CoreSystem;
using PRIRORIO.Battle;
using MiniJSON;

namespace PRIRORIO.Battle
{
    public class Soldier : Unit, IMovable, ICombatable, IEyeable, IHearable
    {
        /// <summary>
        /// A running number from BattleManager.monsterIndex, separate from the id passed to the
        /// constructor.
        /// </summary>
        public int monsterId;
        public string job = string.Empty;
        public string corpsePaht = string.Empty;

        public string effectPath = string.Empty;

        //伙伴关系
        public List<string> alertorNames = new List<string>();

        /// <summary>
        /// Sets the protected id from Unit; Init leaves it unchanged.
        /// </summary>
        public Soldier(int id)
        {
            this.id = id;
        }

        #region IMovable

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

        public float AttackRange
        {
            get; set;
        }

        public float AttackFreq
        {
            get; set;
        }

        public float AttackCD
        {
            get; set;
        }

        public float AttackRecover
        {
            get; set;
        }

        #endregion

        #region IEyeable

        public float LookRange
        {
            get; set;
        }

        /// <summary>
        /// Set once in Init to the starting LookRange.
        /// </summary>
        public float LookRangeMin
        {
            get; set;
        }

        public float LookRangeMax
        {
            get; set;
        }

        public int LookDegree
        {
            get; set;
        }

        public Alliance LookAlliance
        {
            get; set;
        }

        public int LookAccuracy
        {
            get; set;
        }

        #endregion

        #region IHearable

        public float HearRange
        {
            get; set;
        }

        public float HearWaitTime
        {
            get; set;
        }

        #endregion

        #region Alert

        public float EscapeHpLowerRate
        {
            get; set;
        }

        public float EscapeOccurRate
        {
            get; set;
        }

        public float EscapeHelpRSqr
        {
            get; set;
        }

        public float FindCorpsEscapeOccurRate
        {
            get; set;
        }


        public float HurtHelpRSqr
        {
            get; set;
        }


        public float CallMonsterHpLowerRate
        {
            get; set;
        }

        public float CallMonsterGapTime
        {
            get; set;
        }

        public int CallMonsterMaxTimes
        {
            get;
            set;
        }

        public float AssassinateRadii
        {
            get; set;
        }

        public int AssassinateDegree
        {
            get; set;
        }
        #endregion


        /// <summary>
        /// strArr[0] is the monster key and strArr[1] is the level. monsterId and the counter
        /// change before the level is parsed, so a short array or a non-numeric level throws after
        /// the counter has already advanced.
        /// </summary>
        public void Init(string[] strArr)
        {
            monsterId = BattleManager.Instance.monsterIndex;
            BattleManager.Instance.monsterIndex++;
    
            int level = int.Parse(strArr[1]);
            var monsterData = CoreSystem.PrirorioDic.GetInvariantData("monster", strArr[0]) as CoreSystem.MonsterData;

#region CommonProperty
            IsMoving = false;
            UnitStatus = UnitStatus.Idle;
            job = monsterData.Job;
            corpsePaht = monsterData.corpsePaht;
            effectPath = monsterData.effectPath;
            AttackPoints = MixControl.GetMonsterDamageMix(monsterData.Damage, monsterData, level);
            AttackRange = MixControl.GetMix(monsterData.Dis);
            /*射击频率*/
            AttackFreq = MixControl.GetMix(monsterData.Aspd);
            AttackRecover = MixControl.GetMix(monsterData.AtkRecover);
            AttackCD = 0;
            MaxHp = MixControl.GetMonsterHPMix(monsterData.Hp, monsterData, level);
            CurHp = MaxHp;
            IsDead = false;
            LookRange = MixControl.GetMix(monsterData.LookDis);
            // Copying the starting range keeps it available after SetLookRange changes LookRange.
            LookRangeMin = LookRange;
            LookRangeMax = MixControl.GetMix(monsterData.LookRangeMax);
            LookDegree = (int)MixControl.GetMix(monsterData.LookRotation);
            // The table number is cast straight to Alliance, so 2 gives the Alliance member with
            // value 2.
            LookAlliance = (Alliance)((int)MixControl.GetMix(monsterData.LookTeam));
            LookAccuracy = (int)MixControl.GetMix(monsterData.LookFrequency);
            HearRange = MixControl.GetMix(monsterData.HearDis);
            HearWaitTime = MixControl.GetMix(monsterData.HearGapTime);
            name = monsterData.Name;
            resource = monsterData.Model3d;
            msp = MixControl.GetMix(monsterData.Msp);
            wsp = MixControl.GetMix(monsterData.Wsp);

            /*武器相关*/
            WeaponPath =monsterData.WeaponPath;
            WeaponPoint = monsterData.WeaponPoint;
            BulletMaximum = (int)MixControl.GetMix(monsterData.NumberBullets);

            /*射击的的子弹速度*/
            this.BulletFlySpeed = MixControl.GetMix(monsterData.BulletFlySpeed);
            /*射击的子弹的飞行时间*/
            this.BulletFlyTime = MixControl.GetMix(monsterData.BulletFlyTime);
            // The magazine starts full, as FillBulletCompleted also leaves it.
            this.LeftBullet = BulletMaximum;
            this.FillBulletTime = MixControl.GetMix(monsterData.ReboundTime);
#endregion

#region AlertParams


            // These three rates are copied as stored, without GetMix, unlike most other fields.
            EscapeHpLowerRate = monsterData.EscapeHpLowerRate;
            EscapeOccurRate = monsterData.EscapeOccurRate;
            FindCorpsEscapeOccurRate = monsterData.FindCorpsEscapeOccurRate;

            float helpR = MixControl.GetMix(monsterData.EscapeHelpR);
            // The radius is squared first; a help radius of 5 becomes 25 before SetMix.
            EscapeHelpRSqr = MixControl.SetMix(helpR * helpR);

            helpR = MixControl.GetMix(monsterData.HurtHelpR);
            HurtHelpRSqr = MixControl.SetMix(helpR * helpR);

            // The HP rate and gap time are copied directly, while the maximum count goes through
            // GetMix and an int cast.
            CallMonsterHpLowerRate = monsterData.CallMonsterHpLowerRate;
            CallMonsterGapTime = monsterData.CallMonsterGapTime;
            CallMonsterMaxTimes = (int)MixControl.GetMix(monsterData.CallMonsterMaxTimes);

            AssassinateRadii = MixControl.GetMix(monsterData.AssassinateRadii);
            AssassinateDegree = (int)MixControl.GetMix(monsterData.AssassinateDegree);

#endregion

        }

        /// <summary>
        /// Only LookRange changes; LookRangeMin and LookRangeMax keep the values Init gave them.
        /// </summary>
        public void SetLookRange(float R)
        {
            LookRange = R;
        }
    }



}
