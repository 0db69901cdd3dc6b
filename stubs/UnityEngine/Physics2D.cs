// Stand-in for UnityEngine 2D physics queries (Collider2D, BoxCollider2D, Physics2D) (Unity engine is not on this machine).
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		public abstract Bounds bounds { get; }

		/// <summary>Point (x, y) inside the bounds of an active, enabled collider.</summary>
		public bool OverlapPoint(Vector2 point)
		{
			if (!enabled || !gameObject.activeInHierarchy) return false;
			Bounds b = bounds;
			Vector3 a = b.min, c = b.max;
			return point.x >= a.x && point.x <= c.x && point.y >= a.y && point.y <= c.y;
		}
	}

	/// <summary>A size x size box (default 1 x 1) at position + offset, scaled by the lossy scale.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);

		public override Bounds bounds
		{
			get
			{
				Vector3 p = transform.position, s = transform.lossyScale;
				return new Bounds(new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z),
					new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), 0));
			}
		}
	}

	public static class Physics2D
	{
		/// <summary>Active, enabled colliders containing the point, nearest (lowest z) first.</summary>
		public static Collider2D[] OverlapPointAll(Vector2 point)
		{
			var hits = new List<Collider2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
				if (c.OverlapPoint(point)) hits.Add(c);
			// OrderBy is stable, so colliders at the same z keep the order they were found in.
			return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(hits, c => c.transform.position.z));
		}
	}
}
