// Stand-in for Unity's Renderer, SpriteRenderer and Material (engine not available here): they keep what is set, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_enabled = true;
		Material m_material;
		// As in Unity, reading material gives this renderer its own copy of an assigned (shared) one.
		[NonSerialized] bool m_ownMaterial;
		[NonSerialized] internal bool m_visible;

		public bool enabled {
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public Material material {
			get {
				if (!m_ownMaterial) {
					m_material = m_material == null ? new Material () : m_material.copy ();
					m_ownMaterial = true;
				}
				return m_material;
			}
			set {
				m_material = value;
				m_ownMaterial = false;
			}
		}

		internal virtual Vector3 localSize { get { return new Vector3 (); } }

		// Axis-aligned size: the local size times the world scale.
		public Bounds bounds {
			get {
				Vector3 s = localSize, l = transform.lossyScale;
				return new Bounds (transform.position, new Vector3 (Math.Abs (s.x * l.x), Math.Abs (s.y * l.y), Math.Abs (s.z * l.z)));
			}
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		internal override Vector3 localSize {
			get { return sprite == null ? new Vector3 () : new Vector3 (sprite.m_rect.width / sprite.m_pixelsPerUnit, sprite.m_rect.height / sprite.m_pixelsPerUnit, 0); }
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		internal Dictionary<string, float> m_floats = new Dictionary<string, float> ();

		public void SetFloat (string name, float value)
		{
			m_floats [name] = value;
		}

		internal Material copy ()
		{
			Material m = new Material { color = color, m_floats = new Dictionary<string, float> (m_floats) };
			m.name = name;
			return m;
		}
	}
}
