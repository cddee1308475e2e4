// Stand-in for Unity's 2D physics: Collision2D, ContactPoint2D and RaycastHit2D (engine not available here).
namespace UnityEngine
{
	public class Collision2D
	{
		public GameObject gameObject;
		public Collider2D collider;
		public Vector2 relativeVelocity;
		public ContactPoint2D[] contacts;
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;

		public static implicit operator bool (RaycastHit2D c_hit)
		{
			return c_hit.collider != null;
		}
	}
}
