// Stand-in for UnityEngine (Unity engine core): MonoBehaviour, coroutines, Invoke and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_GameObject == null || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return World.StartCoroutine(this, routine, null);
		}
		public void StopCoroutine(Coroutine routine) { World.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(IEnumerator routine) { World.StopCoroutines(this, c => c.m_Root == routine); }
		public void StopAllCoroutines() { World.StopCoroutines(this, c => true); }

		// ---- invoke ----
		public void Invoke(string methodName, float time) { World.AddInvoke(this, methodName, time, -1f); }
		public void CancelInvoke(string methodName) { World.CancelInvoke(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		[NonSerialized] internal MonoBehaviour m_Owner;
		[NonSerialized] internal IEnumerator m_Root;
		[NonSerialized] internal string m_MethodName;
		[NonSerialized] internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		[NonSerialized] internal object m_Wait;
		[NonSerialized] internal int m_WaitFrame;
		[NonSerialized] internal float m_WaitUntil;
		[NonSerialized] internal bool m_Done;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;
		bool m_AllowSceneActivation = true;
		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_IsDone ? 1f : m_Progress; } }
		public bool allowSceneActivation { get { return m_AllowSceneActivation; } set { m_AllowSceneActivation = value; } }
		internal void Finish()
		{
			if (m_IsDone) return;
			m_IsDone = true; m_Progress = 1f;
		}
	}
}
