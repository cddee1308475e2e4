using UnityEngine;

/// <summary>
/// Flies the object to m_dest, a fifth of the way left each step. Within m_len of it the object is
/// destroyed (m_autoDel) or left there.
/// </summary>
public class moveToObjScript : MonoBehaviour
{
	public GameObject m_dest;
	public float m_len;
	public bool m_autoDel;

	void FixedUpdate ()
	{
		if (m_dest == null) {
			return;
		}
		Vector3 pos = transform.position;
		Vector3 dest = m_dest.transform.position;
		if (Vector2.Distance (pos, dest) <= m_len) {
			if (m_autoDel) {
				Destroy (gameObject);
			} else {
				Destroy (this);
			}
			return;
		}
		transform.position = new Vector3 (pos.x + (dest.x - pos.x) / 5.0f, pos.y + (dest.y - pos.y) / 5.0f, pos.z);
	}
}
