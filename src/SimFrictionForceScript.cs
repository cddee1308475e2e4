using UnityEngine;

/// <summary>
/// Pushes against the body's velocity every physics step, so a thrown puff slows down.
/// </summary>
public class SimFrictionForceScript : MonoBehaviour
{
	float m_force;
	Rigidbody2D m_body;

	public void setForce (float c_force)
	{
		m_force = c_force;
	}

	void FixedUpdate ()
	{
		if (m_body == null) {
			m_body = GetComponent<Rigidbody2D> ();
		}
		if (m_body) {
			m_body.AddForce (m_body.velocity * -m_force);
		}
	}
}
