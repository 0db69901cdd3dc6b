// Stand-in for UnityEngine.GameObject (Unity engine is not on this machine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A scene object: a Transform plus components, kept in a static registry of live objects.</summary>
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool _activeSelf = true, dontDestroy, isAsset, registered;
		Transform _transform;

		public string tag { get; set; } = "Untagged";
		public Transform transform => _transform;
		public GameObject gameObject => this;

		public GameObject(string name)
		{
			this.name = name;
			SetTransform(new Transform());
			Register();
		}

		GameObject(string name, Type transformType, bool raw)
		{
			this.name = name;
			SetTransform((Transform)Activator.CreateInstance(transformType, true));
		}

		/// <summary>An unregistered object whose scripts do not run yet (Instantiate fills it first).</summary>
		internal static GameObject Raw(string name, Type transformType) { return new GameObject(name, transformType, true); }

		void SetTransform(Transform t)
		{
			t._go = this;
			if (components.Count == 0) components.Add(t); else components[0] = t;
			_transform = t;
		}

		// ---- activity ----
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => !destroyed && !isAsset && _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			var states = States();
			_activeSelf = value;
			Fire(states);
		}

		internal List<GameObject> Subtree()
		{
			var list = new List<GameObject> { this };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform c in list[i]._transform.children) list.Add(c.gameObject);
			return list;
		}

		internal List<(GameObject, bool)> States() { return Subtree().ConvertAll(g => (g, g.activeInHierarchy)); }

		/// <summary>Runs Awake/OnEnable or OnDisable for every object whose activeInHierarchy changed.</summary>
		internal static void Fire(List<(GameObject, bool)> before)
		{
			foreach ((GameObject g, bool was) in before)
			{
				if (g.destroyed || !g.registered || g.activeInHierarchy == was) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
					if (!was) mb.WakeUp();
					else
					{
						if (mb.awoken && mb._enabled) mb.Call("OnDisable");
						mb.StopAllCoroutines();
					}
				}
			}
		}

		internal void Register()
		{
			foreach (GameObject g in Subtree())
			{
				if (g.registered) continue;
				g.registered = true;
				all.Add(g);
				foreach (Component c in g.components) if (c is MonoBehaviour mb) MonoBehaviour.all.Add(mb);
			}
		}

		/// <summary>Wakes the scripts of a freshly registered hierarchy that is active.</summary>
		internal void Activate() { Fire(Subtree().ConvertAll(g => (g, false))); }

		/// <summary>Takes the hierarchy out of the world: it becomes an asset (a prefab) whose scripts never run.</summary>
		internal void MakeAsset()
		{
			if (_transform._parent != null) _transform.Attach(null);
			foreach (GameObject g in Subtree())
			{
				foreach (Component c in g.components)
					if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); MonoBehaviour.all.Remove(mb); }
				g.isAsset = true;
				g.registered = false;
				all.Remove(g);
			}
			_activeSelf = true;
		}

		// ---- destruction ----
		internal void DestroyTree()
		{
			List<GameObject> tree = Subtree();
			foreach (GameObject g in tree)
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && mb._enabled && !mb.destroyed) mb.Call("OnDisable");
			foreach (GameObject g in tree)
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) mb.Call("OnDestroy");
			if (_transform._parent != null) _transform.Attach(null);
			foreach (GameObject g in tree) g.Kill();
		}

		internal void Kill()
		{
			destroyed = true;
			all.Remove(this);
			foreach (Component c in components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); MonoBehaviour.all.Remove(mb); }
			}
		}

		internal void RemoveComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.awoken && mb._enabled && activeInHierarchy) mb.Call("OnDisable");
				if (mb.awoken) mb.Call("OnDestroy");
				mb.StopAllCoroutines();
				MonoBehaviour.all.Remove(mb);
			}
			components.Remove(c);
			c.destroyed = true;
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(_transform is RectTransform)) SwapToRect();
				return _transform;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c._go = this;
			components.Add(c);
			if (c is MonoBehaviour mb && registered)
			{
				MonoBehaviour.all.Add(mb);
				if (activeInHierarchy) mb.WakeUp();
			}
			return c;
		}

		// A RectTransform takes the place of the Transform, keeping parent, children and local values.
		void SwapToRect()
		{
			Transform old = _transform;
			var rt = new RectTransform();
			rt.CopyLocal(old);
			rt._parent = old._parent;
			if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = rt;
			rt.children.AddRange(old.children);
			foreach (Transform ch in rt.children) ch._parent = rt;
			SetTransform(rt);
			old.destroyed = true;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components) if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			// As in Unity, the object it is called on is searched even when inactive.
			T own = GetComponent<T>();
			if (own != null) return own;
			// Subtree lists objects level by level, so this search is breadth-first: a match one
			// level down wins over any deeper one. Unity documents a depth-first search here.
			foreach (GameObject g in Subtree())
				if (g.activeInHierarchy && g.GetComponent<T>() is T t) return t;
			return default(T);
		}

		// ---- finding ----
		public static GameObject Find(string name)
		{
			// Only a whole-name match is tried here. Unity also reads a name containing '/' as a
			// path through the hierarchy.
			foreach (GameObject g in all) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			// Any tag string is accepted, and an unknown one gives null. Unity throws for a tag
			// that is not defined in its tag list.
			foreach (GameObject g in all) if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}

		// ---- messages: every MonoBehaviour on the object gets them ----
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Send(new List<GameObject> { this }, methodName, value, options);
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			var list = new List<GameObject>();
			for (Transform t = _transform; t != null; t = t._parent) list.Add(t.gameObject);
			Send(list, methodName, value, options);
		}
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		static void Send(List<GameObject> targets, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject g in targets)
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed && mb.Receive(methodName, value)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
