/*
 * Raycast helpers for sight and ground occupancy. Each sight check fires up to three parallel rays
 * from the eye, shifted along world x by 0, +0.32 and -0.32 rather than across the facing. The
 * rays mask out the looker's own layer plus two fixed layer bits.
 */
using PRIRORIO.Battle;
using SyleRel.Extensions;
using UnityEngine;

public class ExerHelper
{
	private static float[] eyeOffsets;

	static ExerHelper()
	{
		eyeOffsets = new float[3]
		{
			0f,
			0.32f,
			-0.32f
		};
	}

	/// <summary>
	/// Aims from the viewer's hit point toward the target's. It returns true as soon as a ray's
	/// first hit is on the target's layer and is the living target itself, so a different unit in
	/// front blocks that ray.
	/// </summary>
	public static bool CheckDirectSee(UnitView view, UnitView attackTar, float distance)
	{
		Transform hitPoint = attackTar.hitPoint;
		Vector3 normalized = (hitPoint.position - view.hitPoint.position).normalized;
		Vector3 position = view.hitPoint.position;
		float x = position.x;
		float[] array = eyeOffsets;
		foreach (float value in array)
		{
			position.x = x + value;
			if (Physics.Raycast(position, normalized, out var hitInfo, distance, ~((1 << view.gameObject.layer) | 4 | 0x100000)) && hitInfo.transform.gameObject.layer == hitPoint.transform.gameObject.layer)
			{
				UnitView component = hitInfo.transform.GetComponent<UnitView>();
				if (!(null == component) && !component.Unit.IsDead && !(component != attackTar))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Looks along the view's forward; any ray whose first hit is on targetLayer succeeds, whether
	/// or not it is a unit.
	/// </summary>
	public static bool CheckDirectSee(Transform view, int targetLayer, float distance)
	{
		Vector3 forward = view.forward;
		Vector3 position = view.position;
		float x = position.x;
		float[] array = eyeOffsets;
		foreach (float value in array)
		{
			position.x = x + value;
			if (Physics.Raycast(position, forward, out var hitInfo, distance, ~((1 << view.gameObject.layer) | 4 | 0x100000)) && hitInfo.transform.gameObject.layer == targetLayer)
			{
				return true;
			}
		}
		return false;
	}

	public static bool CheckDirectSee(Transform view, int targetLayer, float distance, out UnitView visibleUnit)
	{
		Vector3 forward = view.forward;
		Vector3 position = view.position;
		float x = position.x;
		float[] array = eyeOffsets;
		foreach (float value in array)
		{
			position.x = x + value;
			// The first ray that hits anything decides: a hit that is not a unit on targetLayer
			// returns false without trying the remaining offsets.
			if (Physics.Raycast(position, forward, out var hitInfo, distance, ~((1 << view.gameObject.layer) | 4 | 0x100000)))
			{
				UnitView component = hitInfo.transform.gameObject.GetComponent<UnitView>();
				if (component != null && hitInfo.transform.gameObject.layer == targetLayer)
				{
					visibleUnit = component;
					return true;
				}
				visibleUnit = null;
				return false;
			}
		}
		visibleUnit = null;
		return false;
	}

	public static bool CheckPositionTaken(Transform trans, Vector3 pos, LayerMask layerMask)
	{
		// Casts down from 20 units above the grounded point over 25 units, so it reaches 5 below.
		// Any hit other than trans counts, and with a null trans every hit counts.
		if (Physics.Raycast(pos.Ground() + Vector3.up * 20f, Vector3.down, out var hitInfo, 25f, layerMask) && hitInfo.transform != trans)
		{
			return true;
		}
		return false;
	}

	public static bool CheckPositionTaken(Transform trans, Vector3 pos)
	{
		return CheckPositionTaken(trans, pos, 7680);
	}

	public static bool CheckPositionTaken(Vector3 pos, LayerMask layerMask)
	{
		return CheckPositionTaken(null, pos, layerMask);
	}
}
