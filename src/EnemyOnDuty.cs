/*
 * Holds one on-duty flag for a unit, true until other code clears it.
 */
using UnityEngine;

public class EnemyOnDuty : MonoBehaviour
{
	private bool m_isOnDuty = true;

	public bool IsOnDuty
	{
		get
		{
			return m_isOnDuty;
		}
		set
		{
			m_isOnDuty = value;
		}
	}
}
