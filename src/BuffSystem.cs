// 各种buff、特效action实现、控制系统
using PRIRORIO.Battle;
using System.Collections.Generic;
using SyleRel.AspectContainer;
using SyleRel.Notifications;
using UnityEngine;

/// <summary>
/// Switches hero silence on and off in response to two named notifications, and maps an item's
/// listed effects to actions.
/// </summary>
class BuffSystem : Aspect, IObserve, IAwake, IDestroy
{

    public BuffSystem()
    {
    }

    public void Awake()
    {
        // Each subscription must be matched by a RemoveObserver in Destroy with the same handler
        // and name.
        this.AddObserver(SetCurHeroQuietness,"SetCurHeroQuietness");
        this.AddObserver(SetAllHeroQuietness,"SetAllHeroQuietness");
    }

    public void Destroy()
    {
        this.RemoveObserver(SetCurHeroQuietness,"SetCurHeroQuietness");
        this.RemoveObserver(SetAllHeroQuietness,"SetAllHeroQuietness");
    }

    /// <summary>
    /// The message must be a boxed bool, and the current hero view's Unit must be a Hero.
    /// </summary>
    private void SetCurHeroQuietness(object sender, object msg)
    {
        Hero hero = BattleGroundView.Instance.curHeroView.Unit as Hero;
        Debug.Log("当前英雄静默状态:  " + (bool)msg);

        hero.IsQuiet = (bool)msg;
        HeroView heroView = BattleGroundView.Instance.curHeroView;
        heroView.OnPerformSquatStart((bool)msg);
    }

    private void SetAllHeroQuietness(object sender,object msg)
    {

        Debug.Log("全部英雄静默状态:  " + (bool)msg);
        // Applies the same flag and squat animation to every hero view in the static list, not
        // only the current one.
        foreach (HeroView heroView in HeroView.heroViews)
        {
            Hero hero = heroView.Unit as Hero;
            hero.IsQuiet = (bool)msg;
            heroView.OnPerformSquatStart((bool)msg);
        }
    }

    private void OnPlayerUseProp(object sender, object msg)
    {
        Debug.Log(string.Format("<color=yellow>OnPlayerUseProp:{0}</color>",msg));

        // Looks up the item's row in the goods table by the message text; Effects and Values are
        // read by the same index, so Values needs at least as many entries as Effects.
        IRelease data = CoreSystem.PrirorioDic.GetInvariantData("goods",msg.ToString()) as IRelease;
        //read effect type from table
        List<string> Effects = data.Effects;
        for (int i = 0; i < Effects.Count; ++i)
        {
            string key = Effects[i];
            float mixControlCfg = data.Values[i];

            switch (key)
            {
                case BuffEffectEnum.AddAllHeroesHp:
                    break;
                case BuffEffectEnum.SpiderMine:
                    HeroView heroView = BattleGroundView.Instance.curHeroView;
                    heroView.PrepareReleaseSkill(data);
                    break;
                default: break;
            }
        }


    }
}
