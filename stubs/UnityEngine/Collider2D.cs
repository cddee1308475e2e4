// Stand-in for Unity's 2D physics colliders, by their bounds (engine not available here).
using System;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		internal Vector2 m_min;
		internal Vector2 m_max;
		internal Rigidbody2D m_body;

		// Centre and size in the object's own units; a zero size means none was set.
		internal virtual void localRect (out Vector2 c_center, out Vector2 c_size)
		{
			c_center = offset;
			c_size = new Vector2 ();
		}

		// World bounds from the object's position, offset and scale.
		internal void place ()
		{
			Vector2 c, s;
			localRect (out c, out s);
			Vector3 ls = transform.lossyScale;
			Vector3 p = transform.position;
			float w = s.x * Math.Abs (ls.x), h = s.y * Math.Abs (ls.y);
			if (s.x == 0 && s.y == 0) {
				// As Unity sizes a new collider: to the sprite, else one unit.
				SpriteRenderer sr = GetComponent<SpriteRenderer> ();
				Vector3 b = sr ? sr.bounds.size : new Vector3 ();
				w = b.x > 0 ? b.x : Math.Abs (ls.x);
				h = b.y > 0 ? b.y : Math.Abs (ls.y);
			}
			float x = p.x + c.x * ls.x, y = p.y + c.y * ls.y;
			m_min = new Vector2 (x - w / 2, y - h / 2);
			m_max = new Vector2 (x + w / 2, y + h / 2);
		}

		// The body that carries this collider: its own or a parent's.
		internal void findBody ()
		{
			m_body = null;
			for (Transform t = transform; t != null && m_body == null; t = t.parent) {
				m_body = t.GetComponent<Rigidbody2D> ();
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size;

		internal override void localRect (out Vector2 c_center, out Vector2 c_size)
		{
			c_center = offset;
			c_size = size;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius;

		internal override void localRect (out Vector2 c_center, out Vector2 c_size)
		{
			c_center = offset;
			c_size = new Vector2 (radius * 2, radius * 2);
		}
	}

	// No points here: sized to its sprite, as a new collider is.
	public class PolygonCollider2D : Collider2D
	{
	}
}
