// Stand-in for Unity's 2D physics: Rigidbody2D and ForceMode2D (engine not available here).
namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force
	}

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public float gravityScale = 1;
		public bool fixedAngle;
		internal Vector2 m_moved;

		// A force acts for one fixed step.
		public void AddForce (Vector2 c_force)
		{
			if (!isKinematic) {
				velocity = velocity + c_force * (Physics2D.s_dt / mass);
			}
		}

		public void AddForceAtPosition (Vector2 c_force, Vector2 c_pos, ForceMode2D c_mode = ForceMode2D.Force)
		{
			AddForce (c_force);
		}

		internal void move (float c_x, float c_y)
		{
			Vector3 p = transform.position;
			p.x += c_x;
			p.y += c_y;
			transform.position = p;
		}
	}
}
