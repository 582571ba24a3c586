/*
 * A hero kind with no behaviour of its own: Load only calls Hero.Load, so it loads like a plain
 * hero.
 */
using UnityEngine;
using SyleRel.AspectContainer;
using PRIRORIO.Battle;
using CoreSystem;

namespace PRIRORIO.Battle
{
    public class engineer : Hero, IMovable, ICombatable, IDestructable, INoisy
    {
        public engineer()
        {

        }
        public override void Load(CoreSystem.HeroUpgradeData data, CoreSystem.HeroData heroData)
        {
            base.Load(data, heroData);
        }

    }
}
