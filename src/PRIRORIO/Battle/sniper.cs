/*
 * A hero kind with sniping state. PlayerIdleState reads isSniping and, outside the old section,
 * blocks moves and new targets for a sniper that is sniping. Load only calls Hero.Load.
 */
using SyleRel.AspectContainer;
using UnityEngine;
using UnityEngine.AI;
using PRIRORIO.Battle;
using CoreSystem;

namespace PRIRORIO.Battle
{
    public class sniper : Hero, IMovable, ICombatable, IDestructable, INoisy
    {
        public bool isSniping;
        public bool isFocuse = false;
        public DG.Tweening.Sequence focusSq;

        public bool isUsingElectricBullet = false;

        //Constructor
        public sniper()
        {

        }
        public override void Load(CoreSystem.HeroUpgradeData data, CoreSystem.HeroData heroData)
        {
            base.Load(data, heroData);
        }
    }
}
