/*
 * Shortcuts on BattleManager: Perform hands an action to the container's ActionSystem, and
 * GetAllUnitView reads from the BattleGroundView on the same object.
 */
using System.Collections.Generic;
using SyleRel.AspectContainer;

using PRIRORIO.Battle;

public static class BattleManagerExtensions
{
    public static void Perform(this BattleManager battleManager, GameAction action)
    {
        battleManager.Container.GetAspect<ActionSystem>().Perform(action);
    }

    public static List<UnitView> GetAllUnitView(this BattleManager battleManager)
    {
        BattleGroundView battleGroundView = battleManager.GetComponent<BattleGroundView>();

        return battleGroundView.GetAllUnitViews();
    }
}
