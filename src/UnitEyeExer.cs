/*
 * Gives a unit sight. Each Update looks straight ahead for Team1, then sweeps one pair of side
 * rays, and keeps any unit found as VisibleUnit. A target that drops out of sight is held for
 * UNIT_LOST_TIME of game time before it is cleared. Notifications report a new target and the loss
 * of all targets, and the vision sector is drawn only while nothing is seen.
 */
using PRIRORIO.Battle;
using SyleRel.Notifications;
using UnityEngine;

public class UnitEyeExer : MonoBehaviour
{
	public const float UNIT_LOST_TIME = 0.5f;

	private UnitView sightView;

	private IEyeable _eyeAble;

	private UnitView _unitView;

	private float m_unitLostTimer;

	private int m_index;

	private Sector sector;

	private UnitView m_visibleUnit;

	public UnitView VisibleUnit
	{
		get
		{
			return m_visibleUnit;
		}
		set
		{
			m_visibleUnit = value;
		}
	}

	private void Start()
	{
		_unitView = GetComponent<UnitView>();
		_eyeAble = _unitView.Unit as IEyeable;
		sector = new Sector(_unitView.hitPoint, (float)_eyeAble.LookDegree, _eyeAble.LookRange);
		// Stored on the view so other components, such as Faint, can remove the drawn sector.
		_unitView.sector = sector;
	}

	private void Update()
	{
		bool flag = m_visibleUnit != null;
		CheckDynamicUnitInSight(_unitView.hitPoint, out sightView);
		if (null == m_visibleUnit && _unitView.isVisible)
		{
			DrawHelper.It.AddSector(sector);
		}
		else
		{
			DrawHelper.It.RemoveSector(sector);
		}
		if (sightView == null)
		{
			if (null != m_visibleUnit)
			{
				m_unitLostTimer -= GameTime.instance.deltaTime;
				if (m_unitLostTimer <= 0f)
				{
					m_visibleUnit = null;
				}
			}
		}
		else
		{
			m_unitLostTimer = 0.5f;
			if (m_visibleUnit != sightView)
			{
				m_visibleUnit = sightView;
				base.gameObject.PostNotification("UnitSeeTargetChage", sightView);
			}
		}
		bool flag2 = m_visibleUnit != null;
		// Posted only on the change from having a target to having none.
		if (flag != flag2 && null == m_visibleUnit)
		{
			base.gameObject.PostNotification("UnitSeeChage", true);
		}
	}

	private bool CheckDynamicUnitInSight(Transform source, out UnitView visibleUnit)
	{
		int num = UnitHelper.GetAllianceLayer(_eyeAble as Unit, _eyeAble.LookAlliance);
		num |= 0x100000;
		if (ExerHelper.CheckDirectSee(_unitView.hitPoint, Layers.Team1.ToInt(), _eyeAble.LookRange, out visibleUnit))
		{
			ForLuaHelper.SendMsgToLua("BeenFound", visibleUnit.Unit);
			return true;
		}
		// Accuracy 0 falls back to 3 steps per side. E.g. LookDegree 90 with 3 steps gives 15
		// degrees, and successive frames try ±15, ±30, ±45 and then wrap, so a full sweep takes as
		// many frames as there are steps.
		int num2 = ((_eyeAble.LookAccuracy == 0) ? 3 : _eyeAble.LookAccuracy);
		float num3 = _eyeAble.LookDegree / 2 / num2;
		if (m_index < num2)
		{
			if (LookAround(source, Quaternion.Euler(0f, (0f - num3) * (float)(m_index + 1), 0f), _eyeAble.LookRange, num, out visibleUnit))
			{
				return true;
			}
			if (LookAround(source, Quaternion.Euler(0f, num3 * (float)(m_index + 1), 0f), _eyeAble.LookRange, num, out visibleUnit))
			{
				return true;
			}
			m_index++;
			if (m_index >= num2)
			{
				m_index = 0;
			}
		}
		visibleUnit = null;
		return false;
	}

	private bool LookAround(Transform source, Quaternion eulerAnger, float lookRange, LayerMask mask, out UnitView visibleUnit)
	{
		Debug.DrawRay(_unitView.hitPoint.position, (eulerAnger * source.forward).normalized * lookRange, Color.green);
		if (Physics.Raycast(_unitView.hitPoint.position, eulerAnger * source.forward, out var hitInfo, lookRange, mask))
		{
			UnitView component = hitInfo.transform.gameObject.GetComponent<UnitView>();
			if (component != null)
			{
				// Corpses never count as seen. A monster viewer passes a dead unit whose id is not
				// yet in sawCorpseIds to FindCorps, and the ray ends here either way.
				if (hitInfo.transform.gameObject.layer == Layers.Corpse.ToInt())
				{
					int id = component.Unit.Id;
					if ((bool)(_unitView as MonsterView) && component.Unit.IsDead && !(_unitView as MonsterView).sawCorpseIds.Contains(id))
					{
						(_unitView as MonsterView).FindCorps(component);
					}
					visibleUnit = null;
					return false;
				}
				ForLuaHelper.SendMsgToLua("BeenFound", component.Unit);
				visibleUnit = component;
				return true;
			}
			// A hit on anything that is not a unit blocks the ray.
			visibleUnit = null;
			return false;
		}
		visibleUnit = null;
		return false;
	}
}
