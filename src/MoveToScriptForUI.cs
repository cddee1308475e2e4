using UnityEngine;

/// <summary>
/// Slides this UI object's anchoredPosition to m_dest, then removes itself; with m_followObj set it
/// instead keeps the object over m_followObj's world position plus m_followAddr.
/// </summary>
public class MoveToScriptForUI : MonoBehaviour {
	public Vector2 m_dest;
	public GameObject m_followObj;
	public Vector2 m_followAddr;

	void Update () {
		RectTransform rt = gameObject.GetComponent<RectTransform> ();
		// A follower whose target is already destroyed stays where it is rather than sliding to m_dest.
		if (!ReferenceEquals (m_followObj, null)) {
			if (m_followObj) {
				Vector3 pos = m_followObj.transform.position;
				rt.anchoredPosition = new Vector2 (GDataClassScript.Instance.gameXtoScreen1080 (pos.x + m_followAddr.x),
					GDataClassScript.Instance.gameYtoScreen1080 (pos.y + m_followAddr.y));
			}
			return;
		}
		// Each frame covers a fifth of the distance left; within a unit it snaps to m_dest.
		Vector2 cur = rt.anchoredPosition;
		if (Vector2.Distance (cur, m_dest) < 1.0f) {
			rt.anchoredPosition = m_dest;
			GameObject.Destroy (this);
			return;
		}
		rt.anchoredPosition = new Vector2 (cur.x + (m_dest.x - cur.x) / 5.0f, cur.y + (m_dest.y - cur.y) / 5.0f);
	}
}
