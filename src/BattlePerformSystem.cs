/*
 * Keeps a list of running skill performances. DoCast queues a context, and each Update advances
 * the active ones by the frame time. A context that is no longer active gets its Hit call and is
 * then dropped, and IsAllSkillDone is true once the list is empty. Objects are loaded from
 * Resources and destroyed on release, and subclasses can override both.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattlePerformSystem : MonoBehaviour
{
	private List<PerformContext> m_contextList = new List<PerformContext>();

	protected virtual void Start()
    {
            
    }

	public virtual void Close()
	{
	}

    public virtual GameObject InstantiateGameObjcet(string path)
    {
		GameObject obj = null;
		obj = (GameObject)GameObject.Instantiate(Resources.Load(path) as GameObject);

		return obj;
	}

	public virtual void ReleaseGameObject(string path, GameObject obj)
    {
		Destroy(obj);
	}

	public bool IsAllSkillDone()
	{
		return m_contextList.Count == 0;
	}

	public void DoCast(PerformContext context)
	{
		m_contextList.Add(context);
	}

	public void DoPause(float duration)
	{
	}

	public void DoResume()
	{
	}

	protected virtual void Update()
	{
		for (int i = 0; i < m_contextList.Count; i++)
		{
			if (m_contextList[i].IsActive)
			{
				m_contextList[i].Update(Time.deltaTime);
			}
			else
			{
				m_contextList[i].Hit();
				m_contextList.Remove(m_contextList[i]);
				// Stepping the index back keeps the next context from being skipped after the
				// removal, so it is still updated in the same frame.
				i--;
			}
		}
	}

	protected virtual void OnDestroy()
    {
		
	}
}
