// Stand-in for Unity's Quaternion (engine not available here): kept as Euler angles, so a zero (default) value is the identity.
namespace UnityEngine
{
	public struct Quaternion
	{
		Vector3 m_euler;

		public Vector3 eulerAngles {
			get { return Transform.normAngles (m_euler); }
			set { m_euler = value; }
		}
	}
}
