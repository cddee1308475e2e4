using UnityEngine;

/// <summary>
/// A switch (tag "switch") that a player holding an m_keyLid item turns on by touching it. Turning
/// on shows m_target if it is hidden or hides it if it is shown (a bridge appears, a gate opens).
/// </summary>
public class SwitchScript : MonoBehaviour
{
	public string m_keyLid;
	public GameObject m_target;
	bool m_on;

	public void trunOn ()
	{
		if (m_on) {
			return;
		}
		m_on = true;
		if (m_target) {
			m_target.SetActive (!m_target.activeSelf);
		}
	}
}
