// Stand-in for DOTween (DG.Tweening): a small tween engine covering the calls the game's scripts make.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>Easing curves the game uses; OutQuad is DOTween's default.</summary>
	public enum Ease { Linear, OutQuad, InOutBack, InOutExpo }

	public delegate void TweenCallback();

	/// <summary>
	/// Entry point: creates sequences, kills tweens and advances every live tween from a hidden
	/// DontDestroyOnLoad component's Update, as DOTween does.
	/// </summary>
	public static class DOTween
	{
		static readonly List<Tween> active = new List<Tween>();
		static DOTweenComponent driver;
		static bool hooked;

		public static Sequence Sequence() { return new Sequence(); }

		/// <summary>Kills the running tweens whose target or id equals targetOrId; complete jumps them to their end first.</summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			if (targetOrId == null) return 0;
			int n = 0;
			foreach (Tween t in active.ToArray())
			{
				if (t.killed || !(Equals(targetOrId, t.target) || Equals(targetOrId, t.id))) continue;
				if (complete && t.loops >= 0) { t.Goto(t.duration); t.killed = true; t.onComplete?.Invoke(); }
				t.killed = true;
				active.Remove(t);
				n++;
			}
			return n;
		}

		internal static void Add(Tween t)
		{
			if (!hooked) { hooked = true; Player.onReset += Clear; }
			if (driver == null)
			{
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				driver = go.AddComponent<DOTweenComponent>();
			}
			active.Add(t);
		}

		internal static void Remove(Tween t) { active.Remove(t); }

		static void Clear()
		{
			foreach (Tween t in active) t.killed = true;
			active.Clear();
			driver = null;
		}

		internal static void Update(float dt)
		{
			foreach (Tween t in active.ToArray())
			{
				if (t.killed) continue;
				if (t.TargetGone()) { t.killed = true; active.Remove(t); continue; }
				if (t.Step(dt)) active.Remove(t);
			}
		}

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InOutBack:
					const float s = 1.70158f * 1.525f;
					if (t < 0.5f) { float u = 2 * t; return 0.5f * u * u * ((s + 1) * u - s); }
					else { float u = 2 * t - 2; return 0.5f * (u * u * ((s + 1) * u + s) + 2); }
				case Ease.InOutExpo:
					if (t <= 0) return 0;
					if (t >= 1) return 1;
					return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1 - 0.5f * (float)Math.Pow(2, -20 * t + 10);
				default: return t * (2 - t);
			}
		}
	}

	/// <summary>The hidden component whose Update drives all tweens.</summary>
	internal class DOTweenComponent : MonoBehaviour
	{
		void Update() { DOTween.Update(Time.deltaTime); }
	}

	/// <summary>
	/// A tween or sequence: runs `loops` cycles of `duration` seconds (-1 = forever, restarting from
	/// the start values), then fires OnComplete once. A killed tween never completes.
	/// </summary>
	public abstract class Tween
	{
		const float Epsilon = 1e-4f;
		internal object target, id;
		internal int loops = 1, loopsDone;
		internal float duration, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal bool killed, started;

		protected Tween() { DOTween.Add(this); }

		/// <summary>Reads the start values (the first time the tween is reached).</summary>
		internal virtual void Startup() { }
		/// <summary>Puts the tween at time p (0..duration) of its current cycle.</summary>
		internal abstract void Goto(float p);
		internal virtual void NewCycle() { }
		internal abstract bool TargetGone();

		/// <summary>Advances by dt; true once the tween has completed or been killed.</summary>
		internal bool Step(float dt)
		{
			elapsed += dt;
			while (true)
			{
				if (!started) { started = true; Startup(); }
				bool cycleDone = elapsed >= duration - Epsilon;
				Goto(cycleDone ? duration : elapsed);
				if (killed) return true;
				if (!cycleDone) return false;
				loopsDone++;
				if (loops >= 0 && loopsDone >= Math.Max(loops, 1))
				{
					killed = true;
					onComplete?.Invoke();
					return true;
				}
				elapsed = Math.Max(0, elapsed - duration);
				NewCycle();
				if (duration <= Epsilon) return false;
			}
		}
	}

	/// <summary>A tween of one value on one target, built from a start-value reader and an applier.</summary>
	public class Tweener : Tween
	{
		readonly Action start;
		readonly Action<float> apply;

		internal Tweener(object target, float duration, Action start, Action<float> apply)
		{
			this.target = target;
			this.duration = duration;
			this.start = start;
			this.apply = apply;
		}

		internal override void Startup() { start(); }
		internal override void Goto(float p) { apply(DOTween.Evaluate(ease, duration > 0 ? p / duration : 1)); }
		internal override bool TargetGone() { return target is UnityEngine.Object o && o == null; }
	}

	/// <summary>Tweens, callbacks and intervals played one after another in linear time; a nested tween reads its start value when the sequence reaches it.</summary>
	public class Sequence : Tween
	{
		class Entry { public float at; public Tween tween; public TweenCallback callback; public bool done; }
		readonly List<Entry> entries = new List<Entry>();

		public Sequence Append(Tween t)
		{
			DOTween.Remove(t);
			entries.Add(new Entry { at = duration, tween = t });
			duration += t.duration;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			entries.Add(new Entry { at = duration, callback = callback });
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			duration += interval;
			return this;
		}

		internal override void Goto(float p)
		{
			foreach (Entry e in entries)
			{
				if (killed) return;
				if (e.done || e.at > p) continue;
				if (e.callback != null) { e.done = true; e.callback(); continue; }
				Tween t = e.tween;
				if (!t.started) { t.started = true; t.Startup(); }
				bool tweenDone = p - e.at >= t.duration - 1e-4f;
				t.Goto(tweenDone ? t.duration : p - e.at);
				if (tweenDone) { e.done = true; t.onComplete?.Invoke(); }
			}
		}

		internal override void NewCycle() { foreach (Entry e in entries) e.done = false; }

		internal override bool TargetGone()
		{
			foreach (Entry e in entries) if (e.tween != null && e.tween.TargetGone()) return true;
			return false;
		}
	}

	/// <summary>Settings shared by tweens and sequences (chainable, as in DOTween).</summary>
	public static class TweenSettingsExtensions
	{
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
		/// <summary>-1 loops forever (restarting from the start values); an infinite tween never completes.</summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
	}
}
