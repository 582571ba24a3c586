/*
 * Monster view whose shot damages its target directly, with no bullet.
 */
using UnityEngine;
using PRIRORIO.Battle;

public class CloseMonsterView : MonsterView {
    public override void OnShoot() {
        BattleManager.Instance.Perform(new DamageAction(Soldier, targetView.Unit, Soldier.AttackPoints));
    }
}
