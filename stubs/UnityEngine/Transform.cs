// Stand-in for Unity's Transform and RectTransform (engine not available here): 2D, rotation about z (x and y angles are only kept).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal List<Transform> m_children = new List<Transform> ();
		internal Vector3 m_localPos;
		internal Vector3 m_localScale = new Vector3 (1, 1, 1);
		internal Vector3 m_localEuler;

		internal static Vector3 normAngles (Vector3 c_e)
		{
			return new Vector3 (norm (c_e.x), norm (c_e.y), norm (c_e.z));
		}

		static float norm (float c_a)
		{
			c_a %= 360f;
			return c_a < 0 ? c_a + 360f : c_a;
		}

		static Vector3 rotate (Vector3 c_v, float c_deg)
		{
			double r = c_deg * Math.PI / 180.0;
			float c = (float)Math.Cos (r), s = (float)Math.Sin (r);
			return new Vector3 (c_v.x * c - c_v.y * s, c_v.x * s + c_v.y * c, c_v.z);
		}

		// A point in this transform's local space, in world space.
		Vector3 toWorld (Vector3 c_p)
		{
			Vector3 v = rotate (new Vector3 (c_p.x * m_localScale.x, c_p.y * m_localScale.y, c_p.z * m_localScale.z), m_localEuler.z) + m_localPos;
			return m_parent == null ? v : m_parent.toWorld (v);
		}

		Vector3 toLocal (Vector3 c_w)
		{
			Vector3 v = rotate ((m_parent == null ? c_w : m_parent.toLocal (c_w)) - m_localPos, -m_localEuler.z);
			return new Vector3 (div (v.x, m_localScale.x), div (v.y, m_localScale.y), div (v.z, m_localScale.z));
		}

		static float div (float a, float b)
		{
			return b == 0 ? 0 : a / b;
		}

		public Vector3 position {
			get { return m_parent == null ? m_localPos : m_parent.toWorld (m_localPos); }
			set { m_localPos = m_parent == null ? value : m_parent.toLocal (value); }
		}

		public Vector3 localPosition {
			get { return m_localPos; }
			set { m_localPos = value; }
		}

		public Vector3 localScale {
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 lossyScale {
			get {
				Vector3 p = m_parent == null ? new Vector3 (1, 1, 1) : m_parent.lossyScale;
				return new Vector3 (p.x * m_localScale.x, p.y * m_localScale.y, p.z * m_localScale.z);
			}
		}

		Vector3 worldEuler {
			get { return m_parent == null ? m_localEuler : m_parent.worldEuler + m_localEuler; }
		}

		public Vector3 eulerAngles {
			get { return normAngles (worldEuler); }
			set { m_localEuler = m_parent == null ? value : value - m_parent.worldEuler; }
		}

		public Quaternion rotation {
			get {
				Quaternion q = new Quaternion ();
				q.eulerAngles = worldEuler;
				return q;
			}
			set { eulerAngles = value.eulerAngles; }
		}

		// Setting the parent keeps the world position, rotation and scale, as in Unity.
		public Transform parent {
			get { return m_parent; }
			set {
				Vector3 pos = position, euler = worldEuler, scale = lossyScale;
				if (m_parent != null) {
					m_parent.m_children.Remove (this);
				}
				m_parent = value;
				if (value != null) {
					value.m_children.Add (this);
				}
				Vector3 ps = value == null ? new Vector3 (1, 1, 1) : value.lossyScale;
				m_localScale = new Vector3 (div (scale.x, ps.x), div (scale.y, ps.y), div (scale.z, ps.z));
				eulerAngles = euler;
				position = pos;
			}
		}

		internal void setParentLocal (Transform c_parent)
		{
			m_parent = c_parent;
			c_parent.m_children.Add (this);
		}

		public void Rotate (Vector3 eulers)
		{
			m_localEuler = m_localEuler + eulers;
		}

		public void Translate (Vector3 translation)
		{
			position = position + rotate (translation, worldEuler.z);
		}
	}

	public class RectTransform : Transform
	{
		internal Vector2 m_sizeDelta = new Vector2 (100, 100);

		/// <summary>
		/// In this stub anchoredPosition is just the local x and y. Unity measures it from the
		/// rect's anchors, so there it can differ from localPosition.
		/// </summary>
		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3 (value.x, value.y, localPosition.z); }
		}

		public Vector2 sizeDelta {
			get { return m_sizeDelta; }
			set { m_sizeDelta = value; }
		}
	}
}
