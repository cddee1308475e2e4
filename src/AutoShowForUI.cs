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
	/// Moves the alpha of each faded element by c_step, kept within 0..m_dest; returns 1 while any is
	/// still below m_dest. With m_showThis false the root's own graphics are left alone.
	/// </summary>
	int step (float c_step) {
		int left = 0;
		foreach (Image im in gameObject.GetComponentsInChildren<Image> ()) {
			if (m_showThis || im.gameObject != gameObject) {
				im.color = alpha (im.color, c_step, ref left);
			}
		}
		foreach (Text tt in gameObject.GetComponentsInChildren<Text> ()) {
			if (m_showThis || tt.gameObject != gameObject) {
				tt.color = alpha (tt.color, c_step, ref left);
			}
		}
		return left;
	}

	Color alpha (Color c_color, float c_step, ref int c_left) {
		float a = c_color.a + c_step;
		if (a >= m_dest) {
			a = m_dest;
		} else {
			c_left = 1;
		}
		if (a < 0) {
			a = 0;
		}
		return new Color (c_color.r, c_color.g, c_color.b, a);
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
