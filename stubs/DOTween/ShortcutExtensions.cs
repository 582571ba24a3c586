// Stand-in for DOTween (DG.Tweening shortcut and settings extensions): only the members the game's scripts call.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public enum PathType
	{
		Linear,
		/// <summary>Plays as straight lines through the points.</summary>
		CatmullRom
	}

	public enum PathMode
	{
		Full3D
	}

	/// <summary>
	/// Only None and X exist in this stub; DOTween also has Y, Z and W.
	/// </summary>
	public enum AxisConstraint
	{
		None,
		X
	}

	public static class ShortcutExtensions
	{
		static readonly System.Random random = new System.Random();

		static Vector3 Lerp(Vector3 a, Vector3 b, float p)
		{
			return a + (b - a) * p;
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, tw =>
			{
				Vector3 start = target.position;
				return p => target.position = Lerp(start, endValue, p);
			});
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, tw =>
			{
				float start = target.position.x;
				return p => { Vector3 v = target.position; v.x = Mathf.Lerp(start, endValue, p); target.position = v; };
			});
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, tw =>
			{
				float start = target.position.y;
				return p => { Vector3 v = target.position; v.y = Mathf.Lerp(start, endValue, p); target.position = v; };
			});
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, tw =>
			{
				Vector3 start = target.localPosition;
				return p => target.localPosition = Lerp(start, endValue, p);
			});
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, tw =>
			{
				float start = target.localPosition.y;
				return p => { Vector3 v = target.localPosition; v.y = Mathf.Lerp(start, endValue, p); target.localPosition = v; };
			});
		}

		public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, tw =>
			{
				float start = target.localPosition.z;
				return p => { Vector3 v = target.localPosition; v.z = Mathf.Lerp(start, endValue, p); target.localPosition = v; };
			});
		}

		/// <summary>
		/// Moves to endValue while hopping numJumps times, each up to jumpPower above the straight line.
		/// </summary>
		public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
		{
			// This stub returns a Tweener, while DOTween's DOLocalJump builds a Sequence.
			return new Tweener(target, duration, tw =>
			{
				Vector3 start = target.localPosition;
				return p =>
				{
					float hop = p * numJumps % 1f;
					if (p >= 1f)
						hop = 0f;
					Vector3 v = Lerp(start, endValue, p);
					v.y += jumpPower * 4f * hop * (1f - hop);
					target.localPosition = v;
				};
			});
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, tw =>
			{
				Vector3 start = target.localScale;
				Vector3 end = new Vector3(endValue, endValue, endValue);
				return p => target.localScale = Lerp(start, end, p);
			});
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, tw =>
			{
				float start = target.localScale.x;
				return p => { Vector3 v = target.localScale; v.x = Mathf.Lerp(start, endValue, p); target.localScale = v; };
			});
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, tw =>
			{
				float start = target.localScale.y;
				return p => { Vector3 v = target.localScale; v.y = Mathf.Lerp(start, endValue, p); target.localScale = v; };
			});
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return new Tweener(target, duration, tw =>
			{
				Vector3 start = target.localEulerAngles;
				Vector3 turn = endValue - start;
				if (mode == RotateMode.Fast)
					turn = new Vector3(ShortTurn(turn.x), ShortTurn(turn.y), ShortTurn(turn.z));
				return p => target.localEulerAngles = start + turn * p;
			});
		}

		static float ShortTurn(float degrees)
		{
			float d = degrees % 360f;
			if (d > 180f)
				d -= 360f;
			else if (d < -180f)
				d += 360f;
			return d;
		}

		/// <summary>
		/// Moves along the points, starting from where the transform is, at an even speed along the
		/// straight lines between them.
		/// </summary>
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
		{
			// pathType, pathMode and resolution are never read in this stub, unlike DOTween, which
			// curves a CatmullRom path through the points.
			return new Tweener(target, duration, tw =>
			{
				int count = path.Length + 1 + (tw.closePath ? 1 : 0);
				Vector3[] points = new Vector3[count];
				points[0] = target.position;
				Array.Copy(path, 0, points, 1, path.Length);
				if (tw.closePath)
					points[count - 1] = points[0];
				float[] lengths = new float[count];
				for (int i = 1; i < count; i++)
					lengths[i] = lengths[i - 1] + (points[i] - points[i - 1]).magnitude;
				return p =>
				{
					Vector3 pos = PointOnPath(points, lengths, p);
					target.position = pos;
					if (tw.lookAhead >= 0)
					{
						Vector3 dir = p < 1f
							? PointOnPath(points, lengths, Math.Min(1f, p + tw.lookAhead)) - pos
							: points[count - 1] - points[Math.Max(0, count - 2)];
						if (tw.lockRotation == AxisConstraint.X)
							dir.y = 0;
						if (dir.sqrMagnitude > 0)
							target.LookAt(pos + dir);
					}
				};
			});
		}

		static Vector3 PointOnPath(Vector3[] points, float[] lengths, float p)
		{
			float total = lengths[lengths.Length - 1];
			if (total <= 0)
				return points[points.Length - 1];
			float at = total * p;
			for (int i = 1; i < points.Length; i++)
			{
				if (at <= lengths[i] || i == points.Length - 1)
				{
					float seg = lengths[i] - lengths[i - 1];
					float f = seg > 0 ? (at - lengths[i - 1]) / seg : 1f;
					return Lerp(points[i - 1], points[i], Math.Min(1f, f));
				}
			}
			return points[points.Length - 1];
		}

		/// <summary>
		/// Shakes the camera's local position by up to strength in random directions, easing the
		/// shake out when fadeOut, and puts it back where it was at the end.
		/// </summary>
		public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true)
		{
			Transform t = target.transform;
			return new Tweener(target, duration, tw =>
			{
				Vector3 start = t.localPosition;
				return p =>
				{
					if (p >= 1f)
					{
						t.localPosition = start;
						return;
					}
					// vibrato and randomness are ignored in this stub, and each update takes a
					// fresh random offset, unlike DOTween, where both arguments shape the shake.
					Vector3 dir = new Vector3((float)random.NextDouble() * 2f - 1f, (float)random.NextDouble() * 2f - 1f, (float)random.NextDouble() * 2f - 1f);
					float amount = strength * (fadeOut ? 1f - p : 1f);
					t.localPosition = start + dir * amount;
				};
			});
		}

		public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
		{
			return new Tweener(target, duration, tw =>
			{
				Color start = target.GetColor(property);
				return p => target.SetColor(property, new Color(Mathf.Lerp(start.r, endValue.r, p), Mathf.Lerp(start.g, endValue.g, p), Mathf.Lerp(start.b, endValue.b, p), Mathf.Lerp(start.a, endValue.a, p)));
			});
		}

		public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
		{
			return new Tweener(target, duration, tw =>
			{
				float start = target.GetFloat(property);
				return p => target.SetFloat(property, Mathf.Lerp(start, endValue, p));
			});
		}

		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}

		public static int DOKill(this Material target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}

		public static int DOPause(this Component target)
		{
			return DOTween.Pause(target);
		}

		/// <summary>
		/// Plays the target's paused tweens on from where they were.
		/// </summary>
		public static int DOPlay(this Component target)
		{
			return DOTween.Play(target);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tweener
		{
			t.ease = ease;
			return t;
		}

		/// <summary>
		/// loops -1 plays forever.
		/// </summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tweener
		{
			t.loops = loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
		{
			t.autoKill = autoKillOnCompletion;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		/// <summary>
		/// Path options: closePath joins the end back to the start; a lockRotation of X keeps the
		/// look-at level.
		/// </summary>
		public static Tweener SetOptions(this Tweener t, bool closePath, AxisConstraint lockPosition = AxisConstraint.None, AxisConstraint lockRotation = AxisConstraint.None)
		{
			// lockPosition is dropped in this stub, so movement is never held on an axis, unlike
			// DOTween.
			t.closePath = closePath;
			t.lockRotation = lockRotation;
			return t;
		}

		/// <summary>
		/// Path option: faces the point lookAhead (a part of the whole path) ahead.
		/// </summary>
		public static Tweener SetLookAt(this Tweener t, float lookAhead)
		{
			t.lookAhead = lookAhead;
			return t;
		}

		public static Sequence Append(this Sequence s, Tween t)
		{
			s.AddAtEnd(t, null, t.delay + t.Duration);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.AddAtEnd(null, null, interval);
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			s.AddAtEnd(null, callback, 0);
			return s;
		}
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween
		{
			t.isPlaying = true;
			return t;
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			t.isPlaying = false;
			return t;
		}

		public static void Kill(this Tween t, bool complete = false)
		{
			t.KillTween(complete);
		}
	}
}
