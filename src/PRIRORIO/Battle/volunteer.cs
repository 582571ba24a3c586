/*
 * A Hero type that adds no behaviour of its own; Load only passes through to Hero's loading.
 */
using UnityEngine;
using SyleRel.Extensions;
using SyleRel.Notifications;

namespace PRIRORIO.Battle
{
    public class volunteer : Hero, IMovable, ICombatable, IDestructable, INoisy
    {
        public volunteer() { }
	    public override void Load(CoreSystem.HeroUpgradeData data, CoreSystem.HeroData heroData)
        {
            base.Load(data, heroData);
        }
    }
}
