/*
 * A trigger volume that puts a Bleed on any collider carrying a UnitView. On entry the Bleed deals
 * damage each interval for a length of 9999. On exit the same component, reused through
 * GetOrAddComponent, is initialised again with limitDamage for limitTime. All amounts are wrapped
 * with MixControl.SetMix before they are passed.
 */
using Buffs;
using PRIRORIO.Battle;
using UnityEngine;
using SyleRel.Extensions;

public class Bonfire : MonoBehaviour
{
    [Tooltip("站在火堆上每次造成伤害")]
    public int damage = 10;

    [Tooltip("离开火堆每次持续掉血伤害")]
    public int limitDamage = 5;
    [Tooltip("持续掉血时间")]
    public float limitTime = 5;

    [Tooltip("间隔时间")]
    public float intervalTime = 1;

    [Tooltip("特效路径")]
    public string effectsPath = "Effects/e_flames";

    [Tooltip("特效挂载点")]
    public string effectsPos = "Bip001 Spine";

    private void OnTriggerExit(Collider other)
    {
        UnitView targetUnitView = other.gameObject.GetComponent<UnitView>();
        if (targetUnitView == null) { return; }

        //持续掉血
        Bleed addSpeed = other.gameObject.transform.GetOrAddComponent<Bleed>();

        addSpeed.Init(MixControl.SetMix(limitDamage), MixControl.SetMix(limitTime), targetUnitView, intervalTime);

        // The flame effect is attached only when both the effect path and the mount name are
        // non-empty.
        if (effectsPath != string.Empty && effectsPos != string.Empty)
        {
            //找到特效挂载点
            addSpeed.InitEffects(effectsPath, targetUnitView.transform.FindChildByName(effectsPos));
        }

        addSpeed.atkType = "bonfire";
    }

    /// <summary>
    /// The atkType tag is set after Init on both paths, so the Bleed carries "bonfire" whichever
    /// call came last.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        UnitView targetUnitView = other.gameObject.GetComponent<UnitView>();
        if (targetUnitView == null) { return; }

        //持续掉血
        Bleed addSpeed = other.gameObject.transform.GetOrAddComponent<Bleed>();

        addSpeed.Init(MixControl.SetMix(damage), MixControl.SetMix(9999), targetUnitView, intervalTime);

        if (effectsPath != string.Empty && effectsPos != string.Empty)
        {
            //找到特效挂载点
            addSpeed.InitEffects(effectsPath, targetUnitView.transform.FindChildByName(effectsPos));
        }

        addSpeed.atkType = "bonfire";
    }
}
