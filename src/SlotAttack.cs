using PRIRORIO.Battle;
using UnityEngine;

/// <summary>
/// Keeps this attacker's reserved slot around its current target and gives the position to move to.
/// </summary>
public class SlotAttack : MonoBehaviour
{
	private UnitView m_unitView;

	private Unit m_unit;

	private GameObject m_tarView;

	private UnitSlot m_tarSlot;

	private int slot = -1;

	private Vector3 m_lastSlotPos;

	private float pathTime;

	private void Awake()
	{
		m_unitView = GetComponent<UnitView>();
		m_unit = m_unitView.Unit;
	}

	public bool GetSlotPosition(GameObject unitView, out Vector3 pos)
	{
		pos = unitView.transform.position;
		if (m_tarView != unitView)
		{
			// The slot held on the old target is freed there; its index means nothing on the new
			// one (nor on a destroyed old target).
			ReleaseSlot();
			m_tarView = unitView;
			m_tarSlot = unitView.GetComponent<UnitSlot>();
			// A new target resets the countdown so a slot is reserved on this call.
			pathTime = 0f;
		}
		ICombatable combatable = m_unit as ICombatable;
		if (combatable == null)
		{
			return false;
		}
		// Counts calls, not time: a slot is reserved again every 30 calls and the cached position
		// is used in between.
		pathTime -= 1f;
		if (pathTime <= 0f)
		{
			if (m_tarSlot != null)
			{
				pathTime = 30f;
				if (pathTime == 30f)
				{
					if (slot >= 0)
					{
						// The old slot is freed before reserving, so the unit can get the same
						// slot back.
						m_tarSlot.Release(m_unit, slot);
					}
					slot = m_tarSlot.Reserve(m_unitView, base.gameObject);
				}
				if (slot == -1)
				{
					// With no free slot, the unit stands on its own side of the target at
					// AttackRange minus 1.
					pos = pos + (base.transform.position - pos).normalized * (combatable.AttackRange - 1f);
					m_lastSlotPos = pos;
				}
				else if (pathTime % 3f == 0f)
				{
					pos = m_tarSlot.GetSlotPosition(combatable.AttackRange, slot);
					m_lastSlotPos = pos;
				}
				else
				{
					pos = m_lastSlotPos;
				}
				return true;
			}
		}
		else
		{
			pos = m_lastSlotPos;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Forgets the slot index; frees the slot only if one is held, and otherwise keeps the target.
	/// </summary>
	public void ReleaseSlot()
	{
		if (m_tarSlot != null && slot >= 0)
		{
			m_tarSlot.Release(m_unit, slot);
			m_tarView = null;
			m_tarSlot = null;
		}
		slot = -1;
	}
}
