// Stand-in for UnityEngine.Object (Unity engine is not on this machine): null semantics, Instantiate, Destroy, finding objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>Base of everything the engine owns; a destroyed object compares equal to null.</summary>
	public class Object
	{
		static int lastId;
		readonly int id = ++lastId;
		string _name = "";
		internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject.name : _name; }
			set { if (this is Component c) c.gameObject.name = value; else _name = value; }
		}

		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }
		static bool IsNull(Object o) { return o is null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// ---- destruction ----
		internal static readonly List<Object> pendingDestroys = new List<Object>();

		/// <summary>Destroys obj at the end of the frame, as Unity does.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) pendingDestroys.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (IsNull(obj)) return;
			// A Transform here brings down its whole GameObject. Unity refuses to destroy a
			// Transform component and logs an error instead.
			if (obj is GameObject g) g.DestroyTree();
			else if (obj is Transform t) t.gameObject.DestroyTree();
			else if (obj is Component c) c.gameObject.RemoveComponent(c);
			else obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			// Any object is marked, whether child or root. Unity applies DontDestroyOnLoad only to
			// root GameObjects or components on them, and warns otherwise.
			if (g != null) g.dontDestroy = true;
		}

		// ---- finding ----
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject g in GameObject.all.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				if (g is T tg) found.Add(tg);
				foreach (Component c in g.components) if (c is T tc) found.Add(tc);
			}
			return found.ToArray();
		}

		// ---- Instantiate: a deep copy whose internal references point into the copy ----
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

		static Object Clone(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = asset;
				CopyFields(original, asset, original.GetType(), map);
				asset.name = original.name + "(Clone)";
				return asset;
			}
			GameObject root = CopyTree(src, map);
			foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
				if (kv.Key is Component c && !(kv.Key is Transform))
				{
					CopyFields(c, kv.Value, c.GetType(), map);
					if (c is Behaviour b) ((Behaviour)kv.Value)._enabled = b._enabled;
				}
			root.name = src.name + "(Clone)";
			root.Register();
			root.Activate();
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			var dst = GameObject.Raw(src.name, src.transform.GetType());
			dst.tag = src.tag;
			dst._activeSelf = src._activeSelf;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.CopyLocal(src.transform);
			CopyFields(src.transform, dst.transform, src.transform.GetType(), map);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy._go = dst;
				dst.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children)
				CopyTree(child.gameObject, map).transform.Attach(dst.transform);
			return dst;
		}

		// Fields declared below the engine's own bases (Object, Component, MonoBehaviour, Transform).
		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Transform); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue; // C# events are not copied
					// Every instance field is copied here, including private fields not marked for
					// serialization. Unity's Instantiate copies only serialized fields, so other
					// fields of a clone keep their initial values.
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			// A listener bound to an object of the copied hierarchy is bound to that object's copy.
			if (v is Delegate d && d.Target is Object target && map.TryGetValue(target, out object bound))
				return Delegate.CreateDelegate(t, bound, d.Method);
			if (t.IsValueType || v is string || v is Delegate || v is Type) return v;
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Array a)
			{
				Array b = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = b;
				for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map), i);
				return b;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				map[v] = l;
				foreach (object e in (IList)v) l.Add(CopyValue(e, map));
				return l;
			}
			string ns = t.Namespace ?? "";
#pragma warning disable SYSLIB0050 // [Serializable] marks the classes Unity would copy by value
			if ((t.IsSerializable && !ns.StartsWith("System")) || ns.StartsWith("UnityEngine"))
#pragma warning restore SYSLIB0050
			{
				object c = RuntimeHelpers.GetUninitializedObject(t);
				map[v] = c;
				CopyFields(v, c, t, map);
				return c;
			}
			return v;
		}
	}
}
