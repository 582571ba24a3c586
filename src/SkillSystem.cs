/*
 * Applies player skills and props. Each notification handler looks up release data by the message
 * text in the "goods" or "skill" table and passes it to DealSkill. When MixControl.GetMix of UseR
 * is above 0, DealSkill hands the data to the current hero's PrepareReleaseSkill. Otherwise it
 * runs the effect matching the name and tells Lua. Temporary attack bonuses are undone later:
 * Focus through a DOTween timer stored on the sniper, and the power agentia through a coroutine on
 * BattleManager with per-hero amounts in addPowers.
 */
using SyleRel.AspectContainer;
using PRIRORIO.Battle;
using SyleRel.Extensions;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using SyleRel.Notifications;
using LuaFramework;

class SkillSystem : Aspect, IObserve, IAwake, IDestroy
{
    /// <summary>
    /// Amount added by the last Focus. It is shared by every Focus and RecoverFocus call, whichever
    /// sniper they touch.
    /// </summary>
    private int atkAddValue;
    private Coroutine addPowerCo;
    /// <summary>
    /// Non-null exactly while a power agentia bonus is active. Keys are hero Ids; values are the
    /// int added to each hero.
    /// </summary>
    private Hashtable addPowers;
    public void Awake()
    {
        this.AddObserver(OnPlayerUseGoods, "OnPlayerUseProp");
        this.AddObserver(OnPlayerUseSkill, "OnPlayerUseSkill");
    }

    public void Destroy()
    {
        this.RemoveObserver(OnPlayerUseGoods, "OnPlayerUseProp");
        this.RemoveObserver(OnPlayerUseSkill, "OnPlayerUseSkill");
    }

    private void OnPlayerUseGoods(object sender, object msg)
    {
        // A lookup that is not an IRelease yields null, and DealSkill then throws on
        // releaseData.Name.
        IRelease releaseData = CoreSystem.PrirorioDic.GetInvariantData("goods", msg.ToString()) as IRelease;
        DealSkill(releaseData);
    }

    private void OnPlayerUseSkill(object sender, object msg)
    {
        IRelease releaseData = CoreSystem.PrirorioDic.GetInvariantData("skill", msg.ToString()) as IRelease;
        DealSkill(releaseData);
    }

    private void DealSkill(IRelease releaseData)
    {
        Debug.Log(string.Format("<color=yellow>DealSkill Name:{0}</color>", releaseData.Name));
        // A positive UseR skips both the switch and the Lua notice below.
        if (MixControl.GetMix(releaseData.UseR) > 0)
        {
            BattleGroundView.Instance.curHeroView.PrepareReleaseSkill(releaseData);
            return;
        }
        switch (releaseData.Name)
        {
            case "skill6":
                AddSpeed(releaseData);
                break;
            case "skill13":
                UseUAV(releaseData);
                break;
            case "agentia1":
                AddAllHeroesHp(releaseData);
                break;
            case "agentia4":
                AddAllHeroesPower(releaseData);
                break;
            case "skill14":
                SwtichSniperMode();
                break;
            case "skill15":
                Focus(releaseData);
                break;
            case "skill19":
                FireSuppression(releaseData);
                break;
        }

        ForLuaHelper.SendMsgToLua("ReleasedSkill", releaseData.Name);
    }

    /// <summary>
    /// 技能：火力压制
    /// </summary>
    public bool FireSuppression(IRelease releaseData)
    {
        this.PostNotification("FireSuppression",7);
        BattleGroundView.Instance.curHeroView.AnimatorSetTrigger(releaseData.Name);
        return true;
    }

    /// <summary>
    /// 技能：专注
    /// </summary>
    public bool Focus(IRelease releaseData)
    {
        // The current hero must be a SniperView; otherwise these casts give null and the method
        // throws.
        SniperView sniperView = BattleGroundView.Instance.curHeroView as SniperView;
        sniper hero = sniperView.Hero as sniper;
        // Re-casting kills the pending timer and takes the old bonus off before the new one is
        // added, so only one bonus is ever on.
        if (null != hero.focusSq)
        {
            hero.focusSq.Kill();
            hero.AttackPoints -= atkAddValue;
        }
        hero.isFocuse = true;
        // The bonus is proportional to current attack. Attack 100 with a multiplier of 0.5 gives
        // atkAddValue 50 and attack 150.
        atkAddValue = (int)(hero.AttackPoints * MixControl.GetMix(releaseData.Values[0]));
        hero.AttackPoints += atkAddValue;
        Sequence sequence = DOTween.Sequence();
        // The bonus lasts the number of seconds read from AdditionalValues[0], then RecoverFocus
        // runs.
        sequence.AppendInterval(MixControl.GetMix(releaseData.AdditionalValues[0]));
        sequence.AppendCallback(() => RecoverFocus(sniperView));
        hero.focusSq = sequence;
        sniperView.OnFocus(releaseData);
        return true;
    }

    /// <summary>
    /// Subtracts the last stored atkAddValue from the sniper that Focus raised, whichever hero is
    /// current.
    /// </summary>
    private void RecoverFocus(SniperView sniperView)
    {
        sniper hero = sniperView.Hero as sniper;
        hero.AttackPoints -= atkAddValue;
        hero.isFocuse = false;
        hero.focusSq.Kill();
        // Clearing focusSq is what Focus and SwtichSniperMode test to see whether a bonus is still
        // applied.
        hero.focusSq = null;
    }

    /// <summary>
    /// 转换狙击方式
    /// </summary>
    public bool SwtichSniperMode()
    {
        SniperView sniperView = BattleGroundView.Instance.curHeroView as SniperView;
        if (null == sniperView)
        {
            // Falls back to any sniper in play. With several, the last one in heroViews wins.
            foreach (var heroView in HeroView.heroViews)
            {
                if (heroView is SniperView)
                    sniperView = heroView as SniperView;
            }
        }
        sniper hero = null == sniperView ? null : sniperView.Hero as sniper;
        if (null == hero)
        {
            return false;
        }
        if (hero.focusSq != null)
        {
            // Focus is undone first because the weapon data below overwrites AttackPoints.
            // Subtracting the bonus afterwards would lower the new value.
            RecoverFocus(sniperView);
        }
        hero.isSniping = !hero.isSniping;
        BattleGroundView.Instance.SetCameraFov(hero.isSniping ? 8 : 0);
        sniperView.SwtichSniperMode();
        CoreSystem.EquipInfo info = CoreSystem.AtEquip.GetSniperWeaponData(hero.isSniping);
        hero.AttackPoints = MixControl.GetMix(info.Damage);
        hero.AttackRange = MixControl.GetMix(info.Dis);
        hero.AttackFreq = MixControl.GetMix(info.Aspd);
        return true;
    }

    /// <summary>
    /// 使用无人机
    /// </summary>
    private void UseUAV(IRelease releaseData)
    {
        Transform uavTran = LuaHelper.GetResManager().AllocObject(releaseData.ModelPath).transform;
        uavTran.localScale = Vector3.one;
        uavTran.rotation = BattleGroundView.Instance.curHeroView.topPointWorld.rotation;
        uavTran.position = BattleGroundView.Instance.curHeroView.topPointWorld.position;
        // Rises 4 units over 3 s, then flies over 4 s, easing in, to a point 10 units higher and
        // 20 units along its forward. Starting from y 1, it climbs to 5, heads for y 15 and is
        // destroyed on arrival.
        uavTran.DOMoveY(uavTran.position.y + 4, 3).onComplete = () => {
            Vector3 target = uavTran.position;
            target.y += 10;
            uavTran.DOMove(20 * uavTran.forward+ target, 4).SetEase(Ease.InQuart).onComplete = () =>
             {
                 GameObject.Destroy(uavTran.gameObject);
             };
        };
    }

    /// <summary>
    /// 技能效果：为全体英雄加血
    /// </summary>
    public bool AddAllHeroesHp(IRelease releaseData)
    {
        // Healing is a DamageAction with a negative amount from each hero to itself, tagged
        // "agentia1". A value of 30 sends -30.
        int addHp = (int)(MixControl.GetMix(releaseData.Values[0]));
        foreach (var heroView in HeroView.heroViews)
        {
            GameObject go = LuaHelper.GetResManager().AllocObject(releaseData.EffectPath, heroView.transform);
            go.transform.localPosition = Vector3.zero;
            Object.Destroy(go, 2);
            BattleManager.Instance.Perform(new PRIRORIO.Battle.DamageAction(heroView.Unit, heroView.Unit, -addHp, "agentia1"));
        }

        return true;
    }

    /// <summary>
    /// 技能：增加战斗力
    /// </summary>
    public bool AddAllHeroesPower(IRelease releaseData)
    {
        var paras = releaseData.Values;
        float showTime = MixControl.GetMix(paras[1]);
        // The first use applies the bonus and starts the timer. A use while the bonus is active
        // only restarts the timer, adding no extra attack and no new effect.
        if (null == addPowers)
        {
            addPowers = new Hashtable();
            foreach (var heroView in HeroView.heroViews)
            {
                GameObject go = LuaHelper.GetResManager().AllocObject(releaseData.EffectPath, heroView.transform);
                go.transform.localPosition = Vector3.zero;
                Object.Destroy(go, showTime);
                // Attack 80 with a multiplier of 0.25 adds 20, recorded under the hero's Id for
                // the later subtraction.
                int addAttack = (int)(MixControl.GetMix(paras[0]) * heroView.Hero.AttackPoints);
                heroView.Hero.AttackPoints += addAttack;
                addPowers[heroView.Hero.Id] = addAttack;
            }
            addPowerCo = BattleManager.Instance.StartCoroutine(RecoverAddAllHeroesPower(showTime, addPowers));
        }
        else
        {
            // The coroutine runs on BattleManager.Instance, so it has to be stopped on that same
            // object.
            BattleManager.Instance.StopCoroutine(addPowerCo);
            addPowerCo = BattleManager.Instance.StartCoroutine(RecoverAddAllHeroesPower(showTime, addPowers));
        }
        return true;
    }

    /// <summary>
    /// 还原添加的攻击力
    /// </summary>
    private IEnumerator RecoverAddAllHeroesPower(float delayTime, Hashtable addPowers)
    {
        yield return new WaitForSeconds(delayTime);
        foreach (var heroView in HeroView.heroViews)
        {
            // Subtracts the recorded amount from every hero now in heroViews, looked up by Id;
            // resetting addPowers afterwards lets the next use apply a fresh bonus.
            heroView.Hero.AttackPoints -= (int)addPowers[heroView.Hero.Id];
        }
        ForLuaHelper.SendMsgToLua("ShowUITips", "RecoverAddAllHeroesPower");
        this.addPowers = null;
    }

    public void AddSpeed(IRelease releaseData)
    {
        HeroView hero = BattleGroundView.Instance.curHeroView;
        // GetOrAddComponent reuses an existing AddSpeed buff, so a repeat use calls Init on it
        // again instead of adding a second component.
        Buffs.AddSpeed addSpeed = hero.transform.GetOrAddComponent<Buffs.AddSpeed>();
        addSpeed.Init(releaseData.Values[0], releaseData.AdditionalValues[0], hero);
    }
}

/// <summary>
/// String keys for skills and props. DealSkill compares the values, not the field names; for
/// example, FireSuppression holds "skill19".
/// </summary>
public class SkillNameEnum
{
    public const string Skill1 = "skill1";
    public const string Skill2 = "skill2";
    public const string Skill3 = "skill3";
    public const string Skill4 = "skill4";
    public const string Skill5 = "skill5";
    public const string Skill6 = "skill6";
    public const string Skill7 = "skill7";
    public const string Skill9 = "skill9";
    public const string Skill11 = "skill11";
    public const string Skill13 = "skill13";
    public const string Skill14 = "skill14";
    public const string Skill15 = "skill15";
    public const string Skill16 = "skill16";
    public const string FireSuppression = "skill19";//火力压制
    public const string Ass = "暗杀";
    public const string Agentia1 = "agentia1";
    public const string PowerAgentia = "agentia4";
    public const string Prop1 = "prop1";
    public const string Prop2 = "prop2";
    public const string UAV = "UAV";
    public const string NoneAttacker = "noneAttacker";
    public const string OilDrum = "oilDrum";
    public const string Bonfire = "bonfire";
}
