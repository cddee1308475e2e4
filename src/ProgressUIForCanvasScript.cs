using System;
using UnityEngine;

/// <summary>
/// A bar's fill: this object (the fill, pivoted at its left end) is scaled in x to the progress 0..1.
/// </summary>
public class ProgressUIForCanvasScript : MonoBehaviour {
	float m_cur = 1.0f;
	float m_dest = 1.0f;
	int m_timer = 0;

	void Update () {
		if (m_timer <= 0) {
			return;
		}
		m_cur += (m_dest - m_cur) / m_timer;
		m_timer--;
		show ();
	}

	void show () {
		Vector3 s = transform.localScale;
		transform.localScale = new Vector3 (m_cur, s.y, s.z);
	}

	/// <summary>
	/// c_time is the number of frames the bar takes to reach c_val; -1 sets it at once.
	/// c_type is always 0 at the callers and changes nothing.
	/// </summary>
	public void setProgress (float c_val, int c_time, int c_type = 0) {
		// Values past the ends (exp over 100, hp below 0) leave the bar full or empty.
		m_dest = Math.Max (0.0f, Math.Min (1.0f, c_val));
		m_timer = c_time;
		if (m_timer <= 0) {
			m_cur = m_dest;
			show ();
		}
	}
}
