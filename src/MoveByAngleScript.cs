using UnityEngine;

/// <summary>
/// Slides the object out along m_moveAngle (degrees, 0 is right), slowing to a stop about 2 units
/// away: dropped coin bags scatter in a ring.
/// </summary>
public class MoveByAngleScript : MonoBehaviour
{
	public float m_moveAngle;
	float m_len = 0.2f;

	void FixedUpdate ()
	{
		if (m_len < 0.01f) {
			return;
		}
		Vector2 pos = GDataClassScript.Instance.getLinePosByAngle (m_len, m_moveAngle);
		transform.position += new Vector3 (pos.x, pos.y, 0);
		m_len *= 0.9f;
	}
}
