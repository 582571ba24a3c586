/*
 * Editor harness for previewing a skill on scene units. Awake finds the two hero anchor
 * transforms, and the refresh button picks one source under the first anchor and collects targets
 * under the second. The preview button wraps them with the static performData in a PerformContext
 * and passes it to DoCast. The reset button returns every unit to its local origin, unit scale and
 * alive state, and only a label shows while performData is null.
 */
using DG.Tweening;
using ixteria;
using UnityEngine;

public class BattlePerformEditor : BattlePerformSystem
{
	public static PerformData performData;
	public GameObject src;
	public GameObject tar;

	//多目标测试
	private System.Collections.Generic.List<GameObject> m_tars;

	private Transform m_heroPos1;
	private Transform m_heroPos2;

	private void Awake()
	{
		m_tars = new System.Collections.Generic.List<GameObject>();
		if (tar != null)
		{
			m_tars.Add(tar);
		}

		m_heroPos1 = GameObject.Find("hero_pos_1").transform;
		m_heroPos2 = GameObject.Find("hero_pos_2").transform;
	}

	public void OnGUI()
	{
		if (performData == null)
		{
			GUILayout.Label("请先打开技能编辑器面板！！！！");
			return;
		}

		if (GUILayout.Button("刷新单位"))
		{
			// Only the first active child of hero_pos_1 is kept as the source. With children A
			// active, B inactive and C active, src becomes A, C is deactivated and B is left
			// alone. With no child active, src keeps its earlier value.
			bool is1st = false;
			// fighter 1
			for (int i = 0; i < m_heroPos1.childCount; i++)
			{
				var heroboy1 = m_heroPos1.GetChild(i).gameObject;
				if (heroboy1.activeInHierarchy)
				{
					if (is1st)
					{
						heroboy1.SetActive(false);
					}
					else
					{
						src = heroboy1;
						GetHeroAnimator(heroboy1);
						is1st = true;
					}
				}
			}

			// fighter 2
			for (int i = 0; i < m_heroPos2.childCount; i++)
			{
				var heroboy2 = m_heroPos2.GetChild(i).gameObject;
				if (heroboy2.activeInHierarchy)
				{
					// A target already listed (from the inspector or an earlier refresh) is not added again.
					if (!m_tars.Contains(heroboy2)) m_tars.Add(heroboy2);
					GetHeroAnimator(heroboy2);
				}
			}
		}

		if (src != null && m_tars != null && m_tars.Count > 0)
		{
			if (GUILayout.Button("预览技能") && performData != null)
			{
				PerformContext context = new PerformContext(this);
				context.InitData(src, m_tars.ToArray(), performData);
				DoCast(context);
			}

			if (GUILayout.Button("重置场景"))
			{
				src.transform.localPosition = Vector3.zero;
				src.transform.localScale = Vector3.one;
				GetHeroAnimator(src).SetBool("isDead", false);
				GetHeroAnimator(src).SetTrigger("reset");

				for (int i = 0; i < m_tars.Count; i++)
				{
					GetHeroAnimator(m_tars[i]).SetBool("isDead", false);
					GetHeroAnimator(m_tars[i]).SetTrigger("reset");
					m_tars[i].transform.localPosition = Vector3.zero;
					m_tars[i].transform.localScale = Vector3.one;
				}

				DoResume();
			}
		}
	}

	/// <summary>
	/// Adds a HeroAnimator when none exists, so the animator calls in OnGUI always have a component
	/// to work on.
	/// </summary>
	private static HeroAnimator GetHeroAnimator(GameObject obj)
	{
		var animator = obj.GetComponent<HeroAnimator>();
		if (animator == null)
		{
			animator = obj.AddComponent<HeroAnimator>();
		}
		return animator;
	}
}
