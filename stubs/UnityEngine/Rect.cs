// Stand-in for Unity's Rect and Bounds (engine not available here).
namespace UnityEngine
{
	public struct Rect
	{
		float m_x, m_y, m_w, m_h;

		public Rect (float x, float y, float width, float height)
		{
			m_x = x;
			m_y = y;
			m_w = width;
			m_h = height;
		}

		/// <summary>
		/// Read-only here, whereas Unity's Rect properties are settable.
		/// </summary>
		public float x { get { return m_x; } }
		public float y { get { return m_y; } }
		public float width { get { return m_w; } }
		public float height { get { return m_h; } }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds (Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}
	}
}
