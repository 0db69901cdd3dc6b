// Stand-in for UnityEngine.Events (UnityEvent, UnityAction) (Unity engine is not on this machine).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>Runtime listeners called in the order they were added.</summary>
	public abstract class UnityEventBase<TAction> where TAction : System.Delegate
	{
		readonly List<TAction> _listeners = new List<TAction>();
		public void AddListener(TAction call) { _listeners.Add(call); }
		// A copy, so a listener may add or remove listeners while the event runs.
		protected TAction[] Calls() { return _listeners.ToArray(); }
	}

	public class UnityEvent : UnityEventBase<UnityAction>
	{
		public void Invoke() { foreach (UnityAction a in Calls()) a(); }
	}

	public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
	{
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls()) a(arg0); }
	}
}
