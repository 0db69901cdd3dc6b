// Stand-in for DOTween's shortcut extensions (DOMove, DOScale, DOColor...) on Unity components.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	/// <summary>
	/// Shortcuts that build a tween on a component: the start value is read when the tween starts,
	/// the end value is fixed here.
	/// </summary>
	public static class ShortcutExtensions
	{
		static float L(float a, float b, float e) { return e == 1 ? b : a + (b - a) * e; }
		static Vector3 L(Vector3 a, Vector3 b, float e) { return new Vector3(L(a.x, b.x, e), L(a.y, b.y, e), L(a.z, b.z, e)); }
		static Color L(Color a, Color b, float e) { return new Color(L(a.r, b.r, e), L(a.g, b.g, e), L(a.b, b.b, e), L(a.a, b.a, e)); }

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = Vector3.zero;
			return new Tweener(target, duration, () => from = target.position, e => target.position = L(from, endValue, e));
		}

		/// <summary>Moves x only; y and z stay whatever they are each frame.</summary>
		public static Tweener DOMoveX(this Transform target, float endValue, float duration)
		{
			float from = 0;
			return new Tweener(target, duration, () => from = target.position.x, e => {
				Vector3 p = target.position;
				target.position = new Vector3(L(from, endValue, e), p.y, p.z);
			});
		}

		/// <summary>Jumps numJumps times (each rising jumpPower above the straight line) while moving to endValue.</summary>
		public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
		{
			Vector3 from = Vector3.zero;
			return new Tweener(target, duration, () => from = target.position, e => {
				Vector3 p = L(from, endValue, e);
				float f = e * numJumps - (float)System.Math.Floor(e * numJumps);
				if (e >= 1) f = 0;
				target.position = new Vector3(p.x, p.y + jumpPower * 4 * f * (1 - f), p.z);
			});
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = Vector3.zero;
			return new Tweener(target, duration, () => from = target.localScale, e => target.localScale = L(from, endValue, e));
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		/// <summary>Kills the tweens whose target (or id) is this component.</summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}

		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			Color from = endValue;
			return new Tweener(target, duration, () => from = target.color, e => target.color = L(from, endValue, e));
		}

		public static Tweener DOColor(this Image target, Color endValue, float duration)
		{
			Color from = endValue;
			return new Tweener(target, duration, () => from = target.color, e => target.color = L(from, endValue, e));
		}

		/// <summary>Tweens alpha only; r, g and b stay whatever they are each frame.</summary>
		public static Tweener DOFade(this Image target, float endValue, float duration)
		{
			float from = 0;
			return new Tweener(target, duration, () => from = target.color.a, e => {
				Color c = target.color;
				target.color = new Color(c.r, c.g, c.b, L(from, endValue, e));
			});
		}

		public static Tweener DOValue(this Slider target, float endValue, float duration)
		{
			float from = 0;
			return new Tweener(target, duration, () => from = target.value, e => target.value = L(from, endValue, e));
		}
	}
}
