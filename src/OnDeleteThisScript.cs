using UnityEngine;

/// <summary>
/// Closes its object: a pooled one (m_useCache) is deactivated for reuse, any other is destroyed.
/// </summary>
public class OnDeleteThisScript : MonoBehaviour {
	public bool m_useCache = false;
	public bool m_dontPlay = false;

	public void onDeleteThis () {
		if (m_useCache) {
			gameObject.SetActive (false);
			return;
		}
		// Dialogs pause the game when they open (timeScale 0), so closing one gives the time back;
		// world objects such as smoke leave the time scale alone.
		if (gameObject.GetComponent<RectTransform> ()) {
			Time.timeScale = 1;
		}
		GameObject.Destroy (gameObject);
	}
}
