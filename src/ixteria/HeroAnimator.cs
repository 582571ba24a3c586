/*
 * Drives every Animator under the object as one unit. Each Set call passes its parameter to all
 * Animators found in Awake. PauseAll and ResumeAll freeze and restart those animators, the child
 * particle systems and the DOTween tweens on the transform together. The isPaused flag makes
 * repeated pause or resume calls do nothing.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 动画播放
/// </summary>
namespace ixteria
{
	public class HeroAnimator : MonoBehaviour
	{
		public Renderer[] Renderers
		{
			get
			{
				return m_renderers;
			}
		}

		private Animator[] m_animators;
		private ParticleSystem[] m_particles;
		private Renderer[] m_renderers;

		private bool isPaused = false;

		private void Awake()
		{
			// Children are collected once, so Animators, particle systems or renderers added later
			// are not affected.
			m_animators = GetComponentsInChildren<Animator>();
			m_particles = GetComponentsInChildren<ParticleSystem>();
			m_renderers = GetComponentsInChildren<Renderer>();
		}

		public void SetFloat(string name, float value)
		{
			for (int i = 0; i < m_animators.Length; i++)
			{
				m_animators[i].SetFloat(name, value);
			}
		}

		public void SetTrigger(string name)
		{
			for (int i = 0; i < m_animators.Length; i++)
			{
				m_animators[i].SetTrigger(name);
			}
		}

		public void SetBool(string name, bool value)
		{
			for (int i = 0; i < m_animators.Length; i++)
			{
				m_animators[i].SetBool(name, value);
			}
		}

		public void SetInteger(string name, int value)
		{
			for (int i = 0; i < m_animators.Length; i++)
			{
				m_animators[i].SetInteger(name, value);
			}
		}

		public void PauseAll()
		{
			if (!isPaused)
			{
				for (int i = 0; i < m_animators.Length; i++)
				{
					m_animators[i].speed = 0;
				}
				for (int i = 0; i < m_particles.Length; i++)
				{
					m_particles[i].Pause();
				}
				transform.DOPause();
				isPaused = true;
			}
		}

		public void ResumeAll()
		{
			if (isPaused)
			{
				for (int i = 0; i < m_animators.Length; i++)
				{
					// Speed is set to 1, not to whatever it was before PauseAll.
					m_animators[i].speed = 1;
				}
				for (int i = 0; i < m_particles.Length; i++)
				{
					m_particles[i].Play();
				}
				// The transform's tweens go on from where they were paused.
				transform.DOPlay();
				isPaused = false;
			}
		}
	}
}
