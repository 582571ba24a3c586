// Stand-in for DOTween (DG.Tweening UI module): only the members the game's scripts call.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class DOTweenModuleUI
	{
		public static Tweener DOFade(this Image target, float endValue, float duration)
		{
			return new Tweener(target, duration, tw =>
			{
				float start = target.color.a;
				return p => { Color c = target.color; c.a = start + (endValue - start) * p; target.color = c; };
			});
		}

	}
}
