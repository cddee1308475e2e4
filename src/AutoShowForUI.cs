using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades every Image and Text in this object and its children up toward alpha m_dest, then removes
/// itself: the fade-in twin of AutoHideUIScript.
/// </summary>
public class AutoShowForUI : MonoBehaviour {
	public float m_speed = 0.01f;
	public float m_dest = 1.0f;
	public bool m_showThis = true;

	void Update () {
		if (step (m_speed) == 0) {
			GameObject.Destroy (this);
		}
	}

	/// <summary>
	/// Moves the alpha of each faded Image and Text by c_step, kept within 0..m_dest; returns 1 while
	/// any is still below m_dest. With m_showThis false the root's own graphics are left alone.
	/// </summary>
	int step (float c_step) {
		int left = 0;
		foreach (Graphic g in gameObject.GetComponentsInChildren<Graphic> ()) {
			if (!m_showThis && g.gameObject == gameObject) {
				continue;
			}
			Color c = g.color;
			float a = c.a + c_step;
			if (a >= m_dest) {
				a = m_dest;
			} else {
				left = 1;
			}
			g.color = new Color (c.r, c.g, c.b, a < 0 ? 0 : a);
		}
		return left;
	}

	/// <summary>
	/// With c_fromZero the faded elements start from alpha 0, as freshly shown ones should.
	/// </summary>
	public void setTime (float c_speed, float c_dest, bool c_fromZero) {
		m_speed = c_speed;
		m_dest = c_dest;
		if (c_fromZero) {
			step (-1.0f);
		}
	}
}
