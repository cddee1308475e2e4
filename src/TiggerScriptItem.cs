using UnityEngine;

/// <summary>
/// On a child trigger ("active", "attack", ...): hands what enters or leaves it to the parent's
/// recvTriggerEnter2D / recvTriggerExit2D, with m_obj telling which child it was.
/// </summary>
public class TiggerScriptItem : MonoBehaviour
{
	public Collider2D m_other;
	public GameObject m_obj;

	void OnTriggerEnter2D (Collider2D other)
	{
		send ("recvTriggerEnter2D", other);
	}

	void OnTriggerExit2D (Collider2D other)
	{
		send ("recvTriggerExit2D", other);
	}

	void send (string c_msg, Collider2D c_other)
	{
		m_other = c_other;
		m_obj = gameObject;
		if (transform.parent) {
			transform.parent.gameObject.SendMessage (c_msg, this);
		}
	}
}
