// Stand-in for DOTween (DG.Tweening core: Tween, Tweener, Sequence, DOTween): tweens ticked by the frame loop, easing kept linear.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	/// <summary>
	/// Kept on the tween; every ease plays as linear.
	/// </summary>
	public enum Ease
	{
		Linear,
		OutSine,
		InOutSine,
		InCubic,
		OutCubic,
		InQuart,
		InOutBounce,
		Flash
	}

	public enum LoopType
	{
		Yoyo
	}

	public enum RotateMode
	{
		/// <summary>Shortest turn to the target angles.</summary>
		Fast,
		/// <summary>Turns by the full difference of the angles, beyond 360 if so.</summary>
		FastBeyond360
	}

	public abstract class Tween
	{
		public TweenCallback onComplete;

		internal object target;
		internal float delay;
		internal bool autoKill = true;
		internal bool active = true;
		internal bool isPlaying = true;
		internal bool isComplete;
		internal bool nested;
		/// <summary>Seconds played, the delay included.</summary>
		internal float position;

		/// <summary>Play time after the delay; infinite loops make it infinite.</summary>
		internal abstract float Duration { get; }

		/// <summary>Shows the state at time seconds after the delay (0..Duration).</summary>
		internal abstract void Render(float time);

		/// <summary>Goes back to the start state.</summary>
		internal abstract void Rewind();

		internal bool TargetDestroyed
		{
			get
			{
				UnityEngine.Object o = target as UnityEngine.Object;
				return (object)o != null && o == null;
			}
		}

		internal void Goto(float time)
		{
			if (TargetDestroyed)
			{
				KillTween(false);
				return;
			}
			position = time;
			if (position < delay)
				return;
			float t = position - delay;
			bool complete = t >= Duration;
			if (complete)
				t = Duration;
			Render(t);
			if (complete && !isComplete && active)
			{
				isComplete = true;
				if (onComplete != null)
					onComplete();
				if (autoKill && !nested)
					KillTween(false);
			}
		}

		internal virtual void KillTween(bool complete)
		{
			if (!active)
				return;
			if (complete && !isComplete && !float.IsInfinity(Duration))
				Goto(delay + Duration);
			active = false;
			DOTween.tweens.Remove(this);
		}

		internal void Restart()
		{
			Rewind();
			position = 0;
			isComplete = false;
			isPlaying = true;
		}
	}

	public class Tweener : Tween
	{
		readonly float duration;
		readonly Func<Tweener, Action<float>> startup;
		Action<float> apply;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.Linear;
		// Path options (DOPath).
		internal bool closePath;
		internal AxisConstraint lockRotation;
		internal float lookAhead = -1;

		/// <summary>
		/// startup runs when the tween starts playing (after its delay): it reads the start values and
		/// gives the function that shows a point 0..1 of the way.
		/// </summary>
		internal Tweener(object target, float duration, Func<Tweener, Action<float>> startup)
		{
			this.target = target;
			this.duration = duration;
			this.startup = startup;
			DOTween.Add(this);
		}

		internal override float Duration
		{
			get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
		}

		internal override void Render(float time)
		{
			if (apply == null)
				apply = startup(this);
			float p = 1;
			if (duration > 0)
			{
				int loop = (int)(time / duration);
				float inLoop = time - loop * duration;
				if (loops >= 0 && loop >= loops)
				{
					loop = loops - 1;
					inLoop = duration;
				}
				p = inLoop / duration;
				if (loopType == LoopType.Yoyo && loop % 2 == 1)
					p = 1 - p;
			}
			apply(p);
		}

		internal override void Rewind()
		{
			if (apply != null)
				apply(0);
		}
	}

	public sealed class Sequence : Tween
	{
		class Entry
		{
			public float at;
			public Tween tween;
			public TweenCallback callback;
			public bool fired;
		}

		readonly List<Entry> entries = new List<Entry>();
		float end;

		internal Sequence()
		{
			DOTween.Add(this);
		}

		internal override float Duration
		{
			get { return end; }
		}

		/// <summary>
		/// Adds at the end. A finished sequence that is still alive plays on from where it stopped.
		/// </summary>
		internal void AddAtEnd(Tween tween, TweenCallback callback, float length)
		{
			if (isComplete)
			{
				isComplete = false;
				position = delay + end;
			}
			if (tween != null)
			{
				DOTween.tweens.Remove(tween);
				tween.nested = true;
			}
			entries.Add(new Entry { at = end, tween = tween, callback = callback });
			end += length;
		}

		internal override void Render(float time)
		{
			for (int i = 0; i < entries.Count && active; i++)
			{
				Entry e = entries[i];
				if (time < e.at)
					break;
				if (e.callback != null)
				{
					if (!e.fired)
					{
						e.fired = true;
						e.callback();
					}
				}
				else if (e.tween != null && e.tween.active && !e.tween.isComplete)
				{
					e.tween.Goto(time - e.at);
				}
			}
		}

		internal override void Rewind()
		{
			for (int i = entries.Count - 1; i >= 0; i--)
			{
				entries[i].fired = false;
				if (entries[i].tween != null)
					entries[i].tween.Restart();
			}
		}

		internal override void KillTween(bool complete)
		{
			if (!active)
				return;
			base.KillTween(complete);
			foreach (Entry e in entries)
			{
				if (e.tween != null)
					e.tween.KillTween(false);
			}
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		static bool hooked;

		internal static void Add(Tween tween)
		{
			if (!hooked)
			{
				// Played once a frame by the frame loop, after Update; a cleared world drops its tweens.
				Player.Updated += () => Update(Time.deltaTime);
				Player.Resetting += () => tweens.Clear();
				hooked = true;
			}
			tweens.Add(tween);
		}

		internal static void Update(float deltaTime)
		{
			Tween[] current = tweens.ToArray();
			foreach (Tween t in current)
			{
				if (t.active && t.isPlaying && !t.isComplete)
					t.Goto(t.position + deltaTime);
			}
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new Tweener(null, duration, tw =>
			{
				float start = getter();
				return p => setter(start + (endValue - start) * p);
			});
		}

		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return new Tweener(null, duration, tw => p => setter(startValue + (endValue - startValue) * p));
		}

		/// <summary>
		/// Kills (or completes, then kills) the running tweens whose target is target; gives how many.
		/// </summary>
		internal static int Kill(object target, bool complete)
		{
			int count = 0;
			foreach (Tween t in tweens.ToArray())
			{
				if (t.active && t.target == target)
				{
					t.KillTween(complete);
					count++;
				}
			}
			return count;
		}

		internal static int Pause(object target)
		{
			int count = 0;
			foreach (Tween t in tweens)
			{
				if (t.active && t.target == target && t.isPlaying)
				{
					t.isPlaying = false;
					count++;
				}
			}
			return count;
		}

		internal static int Play(object target)
		{
			int count = 0;
			foreach (Tween t in tweens)
			{
				if (t.active && t.target == target && !t.isPlaying)
				{
					t.isPlaying = true;
					count++;
				}
			}
			return count;
		}
	}
}
