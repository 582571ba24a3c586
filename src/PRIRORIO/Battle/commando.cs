/*
 * A hero kind with no behaviour of its own: Load only calls Hero.Load, so it loads exactly like a
 * plain hero.
 */
using SyleRel.AspectContainer;
using UnityEngine;
using UnityEngine.AI;
using PRIRORIO.Battle;
using CoreSystem;

namespace PRIRORIO.Battle
{
    public class commando : Hero, IMovable, ICombatable, IDestructable, INoisy
    {
        public commando()
        {

        }

        public override void Load(CoreSystem.HeroUpgradeData data, CoreSystem.HeroData heroData)
        {
            base.Load(data, heroData);
        }
    }


}
