// Stand-in for UnityEngine animation (Animator, Animation, AnimationState, AnimationEvent) (Unity engine is not on this machine).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Plays no clips; remembers the state last asked for.</summary>
	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;
		/// <summary>Host-readable (not Unity): the state name last passed to Play.</summary>
		public string currentState { get; private set; }
		public void Play(string stateName) { currentState = stateName; }
	}

	/// <summary>
	/// One clip's playback (clips last 1 s), advanced from Time.time when read. Plays once: past its
	/// end (or before its start when the speed is negative) it stops and rewinds to 0.
	/// </summary>
	public class AnimationState
	{
		float _norm, _since;
		bool _on;
		float _speed = 1f;
		internal AnimationState(string name) { this.name = name; }
		public string name { get; }

		void Advance()
		{
			float dt = Time.time - _since;
			if (!_on || dt <= 0f) return;
			_since = Time.time;
			_norm += _speed * dt;
			if (_speed > 0f ? _norm >= 1f : _speed < 0f && _norm <= 0f) { _on = false; _norm = 0f; }
		}

		public float speed { get { return _speed; } set { Advance(); _speed = value; } }
		public float normalizedTime { get { Advance(); return _norm; } set { Advance(); _norm = value; } }
		public bool enabled { get { Advance(); return _on; } set { Advance(); _on = value; _since = Time.time; } }
	}

	/// <summary>Legacy animation: states made on first use by name; Play() plays the first one made.</summary>
	public class Animation : Behaviour
	{
		readonly List<AnimationState> _states = new List<AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = _states.Find(x => x.name == name);
				if (s == null) _states.Add(s = new AnimationState(name));
				return s;
			}
		}

		public bool Play() { return _states.Count > 0 && Play(_states[0].name); }

		/// <summary>Plays from the state's current time; the others stop.</summary>
		public bool Play(string animation)
		{
			AnimationState target = this[animation];
			foreach (AnimationState s in _states) if (s != target) s.enabled = false;
			target.enabled = true;
			return true;
		}
	}

	/// <summary>Data of an event a clip raises; the host sends it to the object as the engine would.</summary>
	public class AnimationEvent
	{
		public string stringParameter { get; set; }
		public int intParameter { get; set; }
		public float floatParameter { get; set; }
	}
}
