/*
 * Lets a unit hear NoiseAction performs, which it observes from Awake to OnDestroy. A noise within
 * its amount plus HearRange marks the grounded noise position as heard for one second of game
 * time. A later noise overwrites the position and restarts the second; while the component is
 * disabled, noises are ignored.
 */
using PRIRORIO.Battle;
using SyleRel.Extensions;
using SyleRel.Notifications;
using UnityEngine;

public class UnitHearExer : MonoBehaviour
{
	private const int NOISY_STAY_FRAME = 1;

	private IHearable m_unit;

	private float m_timer;

	private Vector3 m_noisyPos;

	private bool m_hasNoise;

	public Vector3 NoisyPos => m_noisyPos;

	public bool HasNoise => m_hasNoise;

	private void Awake()
	{
		m_unit = GetComponent<UnitView>().Unit as IHearable;
		this.AddObserver(OnPerformNoise, ActionHelper.PerformNotification<NoiseAction>());
	}

	private void OnDestroy()
	{
		this.RemoveObserver(OnPerformNoise, ActionHelper.PerformNotification<NoiseAction>());
	}

	private void OnPerformNoise(object sender, object msg)
	{
		if (base.enabled)
		{
			NoiseAction noiseAction = msg as NoiseAction;
			// Distance is measured from this object's position, not from the ground point.
			if ((base.transform.position - noiseAction.position).magnitude <= noiseAction.amount + m_unit.HearRange)
			{
				SetNoisePos(noiseAction.position.Ground());
			}
		}
	}

	public void SetNoisePos(Vector3 pos)
	{
		if (base.enabled)
		{
			m_hasNoise = true;
			m_timer = 1f;
			m_noisyPos = pos;
		}
	}

	private void Update()
	{
		if (base.enabled && m_timer > 0f)
		{
			m_timer -= GameTime.instance.deltaTime;
			if (m_timer <= 0f)
			{
				m_hasNoise = false;
			}
		}
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(base.transform.position, m_unit.HearRange);
	}
}
