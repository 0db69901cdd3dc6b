// Stand-in for UnityEngine.Transform and UnityEngine.RectTransform, without rotation (Unity engine is not on this machine).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Position and scale in a parent chain: world position = parent position + parent lossyScale * localPosition.</summary>
	public class Transform : Component
	{
		internal Vector3 _localPosition;
		internal Vector3 _localScale = Vector3.one;
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, _localPosition); }
			set { _localPosition = _parent == null ? value : Div(value - _parent.position, _parent.lossyScale); }
		}

		public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

		public Transform parent { get { return _parent; } set { SetParent(value); } }

		public int childCount => children.Count;
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>A descendant by path of child names separated by '/'.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			var states = gameObject.States();
			Vector3 pos = position, scale = lossyScale;
			Attach(p);
			if (worldPositionStays)
			{
				position = pos;
				_localScale = p == null ? scale : Div(scale, p.lossyScale);
			}
			GameObject.Fire(states);
		}

		internal void Attach(Transform p)
		{
			if (ReferenceEquals(p, _parent)) return;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
		}

		internal void CopyLocal(Transform src) { _localPosition = src._localPosition; _localScale = src._localScale; }

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}

	/// <summary>The Transform of UI objects; sizeDelta is the size, the pivot is the centre.</summary>
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
	}
}
