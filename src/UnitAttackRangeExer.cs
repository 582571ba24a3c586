/*
 * Finds the nearest monster this unit can attack. Each entry in MonsterView.monsterViews is tested
 * with ExerHelper's line-of-sight check over the attack range. The closest by squared hit-point
 * distance wins, and null is returned when none passes.
 */
using PRIRORIO.Battle;
using UnityEngine;

public class UnitAttackRangeExer : MonoBehaviour
{
	private ICombatable m_combatable;

	private UnitView _view;

	private void Awake()
	{
		_view = GetComponent<UnitView>();
		m_combatable = _view.Unit as ICombatable;
	}

	public Unit GetEnemyInRange()
	{
		float num = float.MaxValue;
		UnitView unitView = null;
		foreach (MonsterView monsterView in MonsterView.monsterViews)
		{
			Vector3 vector = monsterView.hitPoint.position - _view.hitPoint.position;
			if (ExerHelper.CheckDirectSee(_view, monsterView, m_combatable.AttackRange))
			{
				float sqrMagnitude = vector.sqrMagnitude;
				if (num > sqrMagnitude)
				{
					num = sqrMagnitude;
					unitView = monsterView;
				}
			}
		}
		if (null == unitView)
		{
			return null;
		}
		return unitView.Unit;
	}
}
