using System.Collections.Generic;
using PRIRORIO.Battle;
using UnityEngine;

/// <summary>
/// Attack positions on a circle around this unit; slots are grouped by the floor of the attacker's
/// range.
/// </summary>
public class UnitSlot : MonoBehaviour
{
	public const float INTERVAL = 1.5f;

	private Dictionary<int, List<Unit>> slots;

	private void Start()
	{
		slots = new Dictionary<int, List<Unit>>();
	}

	public Vector3 GetSlotPosition(float distance, int index)
	{
		distance -= 1f;
		// Slots sit INTERVAL apart on a circle of radius distance minus 1; e.g. distance 4 gives
		// (int)(2π·3/1.5) = 12 slots, 30 degrees apart.
		// At least one slot, so a melee range of 1 to about 1.24 gives a position, not NaN.
		int num = Mathf.Max(1, (int)((float)Mathf.PI * distance * 2f / 1.5f));
		float num2 = 360f / (float)num;
		Vector3 position = base.transform.position;
		Vector3 b = new Vector3(0f, 0f, distance);
		return position + Quaternion.Euler(new Vector3(0f, num2 * (float)index, 0f)) * b;
	}

	public int Reserve(UnitView unitView, GameObject unitObj)
	{
		ICombatable combatable = unitView.Unit as ICombatable;
		int slotGroupByDistance = GetSlotGroupByDistance(combatable.AttackRange);
		if (!slots.ContainsKey(slotGroupByDistance))
		{
			slots[slotGroupByDistance] = new List<Unit>();
			// One entry per slot angle of GetSlotPosition (range minus 1); e.g. range 4 gives 12,
			// and a melee range below about 1.24 none.
			int num = (int)((float)Mathf.PI * (combatable.AttackRange - 1f) * 2f / 1.5f);
			for (int i = 0; i < num; i++)
			{
				slots[slotGroupByDistance].Add(null);
			}
		}
		List<Unit> list = slots[slotGroupByDistance];
		Vector3 position = base.transform.position;
		// The best slot is the one nearest the point on the range circle facing the attacker.
		Vector3 b = (unitObj.transform.position - position).normalized * combatable.AttackRange;
		position += b;
		int result = -1;
		float num2 = float.MaxValue;
		Transform hitPoint = GetComponent<UnitView>().hitPoint;
		for (int j = 0; j < list.Count; j++)
		{
			if (list[j] == null)
			{
				Vector3 slotPosition = GetSlotPosition(combatable.AttackRange, j);
				float sqrMagnitude = (slotPosition - position).sqrMagnitude;
				if (!(num2 > sqrMagnitude))
				{
					continue;
				}
				Vector3 pos = slotPosition;
				Vector3 pos2 = new Vector3(pos.x, unitView.hitPoint.position.y, pos.z);
				// Skips slots held by another body or lacking a clear line to this unit, unless the
				// blocker is Team1.
				if (ExerHelper.CheckPositionTaken(unitView.transform, slotPosition))
				{
					continue;
				}
				if (Physics.Raycast(pos2, hitPoint.position - pos2, out var hitInfo, combatable.AttackRange, ~2048) && hitInfo.transform.gameObject.layer != Layers.Team1.ToInt())
				{
					continue;
				}
				result = j;
				num2 = sqrMagnitude;
			}
		}
		// -1 means no usable slot was free; nothing is stored then.
		if (result != -1)
		{
			list[result] = unitView.Unit;
		}
		return result;
	}

	public void Release(Unit unit, int slot)
	{
		ICombatable combatable = unit as ICombatable;
		int slotGroupByDistance = GetSlotGroupByDistance(combatable.AttackRange);
		if (slots.ContainsKey(slotGroupByDistance))
		{
			// Relies on AttackRange being unchanged since Reserve, or the wrong group is cleared.
			slots[slotGroupByDistance][slot] = null;
		}
	}

	private int GetSlotGroupByDistance(float distance)
	{
		return (int)Mathf.Floor(distance);
	}

	private void OnDrawGizmosSelected()
	{
		foreach (int key in slots.Keys)
		{
			for (int i = 0; i < slots[key].Count; i++)
			{
				if ((object)slots[key] == null || slots[key].Count <= i || slots[key][i] == null)
				{
					Gizmos.color = Color.black;
				}
				else
				{
					Gizmos.color = Color.red;
				}
				Vector3 pos = GetSlotPosition(key, i);
				if (ExerHelper.CheckPositionTaken(pos, 512))
				{
					Gizmos.color = Color.blue;
				}
				Vector3 vector = pos + new Vector3(0f, 0.5f, 0f);
				if (Physics.Raycast(vector, GetComponent<UnitView>().hitPoint.position - vector, out var hitInfo, key, ~2048) && hitInfo.transform.gameObject.layer != Layers.Team1.ToInt())
				{
					Gizmos.color = Color.blue;
				}
				Gizmos.DrawWireSphere(pos, 0.5f);
			}
		}
	}
}
