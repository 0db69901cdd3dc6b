// Stand-in for UnityEngine.MonoBehaviour, its coroutines and Invoke (Unity engine is not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// A script. Awake/OnEnable/Start/Update/OnDisable/OnDestroy are found by name on the
	/// most derived type (private or not) and called by the engine as Unity does.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
		internal bool awoken, started;

		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>The parameterless method of that name, looked up from the most derived type down.</summary>
		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
					if (m.Name == name && m.GetParameters().Length == 0) { found = m; break; }
			return methods[(type, name)] = found;
		}

		static object Run(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal object Call(string name)
		{
			MethodInfo m = FindMethod(GetType(), name);
			return m == null ? null : Run(m, this, null);
		}

		internal void WakeUp()
		{
			if (!awoken) { awoken = true; Call("Awake"); }
			if (_enabled && !destroyed && _go.activeInHierarchy) Call("OnEnable");
		}

		internal void CallStart()
		{
			started = true;
			if (Call("Start") is IEnumerator routine) StartCoroutine(routine);
		}

		/// <summary>SendMessage delivery: a one-parameter method takes value, a parameterless one ignores it.</summary>
		internal bool Receive(string name, object value)
		{
			for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo noArg = null;
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
					{ Run(m, this, new[] { value }); return true; }
					if (ps.Length == 0) noArg = m;
				}
				if (noArg != null) { Run(noArg, this, null); return true; }
			}
			return false;
		}

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (_go == null || !_go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			Coroutine.running.Add(c);
			c.Step();
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Coroutine.running) if (ReferenceEquals(c.owner, this)) c.done = true;
		}

		// ---- Invoke ----
		internal sealed class Invocation { public MonoBehaviour owner; public string method; public double at; public int frame; }
		internal static readonly List<Invocation> invokes = new List<Invocation>();

		public void Invoke(string methodName, float time)
		{
			invokes.Add(new Invocation { owner = this, method = methodName, at = Time.timeD + time, frame = Time.frameCount });
		}

		internal static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (Time.frameCount <= i.frame || Time.timeD + 1e-6 < i.at || !invokes.Remove(i)) continue;
				if (i.owner.destroyed) continue;
				MethodInfo m = FindMethod(i.owner.GetType(), i.method);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else Run(m, i.owner, null);
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A yield that keeps the coroutine waiting while keepWaiting is true.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	/// <summary>A running coroutine: a stack of enumerators resumed by the frame loop.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, atEndOfFrame;
		int resumeFrame;
		double resumeTime;
		Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

		bool Ready => !done && !atEndOfFrame && Time.frameCount >= resumeFrame && Time.timeD + 1e-6 >= resumeTime && (waitFor == null || waitFor.done);

		/// <summary>Runs the coroutine until its next yield and records what it waits for.</summary>
		internal void Step()
		{
			waitFor = null;
			resumeTime = 0;
			while (!done)
			{
				if (owner.destroyed) { done = true; break; }
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); done = true; break; }
				if (!more) { stack.Pop(); done = stack.Count == 0; continue; }
				object y = e.Current;
				resumeFrame = Time.frameCount + 1;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				if (y is WaitForSeconds w) resumeTime = Time.timeD + w.seconds;
				else if (y is WaitForEndOfFrame) atEndOfFrame = true;
				else if (y is Coroutine co) waitFor = co;
				// Any other yielded value resumes the next frame. Unity waits on some of them,
				// such as an AsyncOperation, until they finish.
				break;
			}
		}

		internal static void ResumeAll()
		{
			foreach (Coroutine c in running.ToArray()) if (c.Ready) c.Step();
			running.RemoveAll(c => c.done);
		}

		internal static void EndOfFrame()
		{
			foreach (Coroutine c in running.ToArray())
				if (c.atEndOfFrame && !c.done) { c.atEndOfFrame = false; c.Step(); }
			running.RemoveAll(c => c.done);
		}
	}
}
