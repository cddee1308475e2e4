using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On the main camera: it follows targetObj, shows the panels it is handed, and changes the scene
/// when m_act is 5 (the callers have already covered the screen with the "UIMask").
/// </summary>
public class CameraConMainScript : MonoBehaviour {
	public GameObject targetObj;
	public int m_act = 0;
	public string m_nextScene = string.Empty;
	public GameObject m_ui;
	public GameObject m_UINeedtoShow;

	void Update() {
		if (m_act == 5) {
			m_act = 0;
			Application.LoadLevel(m_nextScene);
			return;
		}
		if (m_act == 2 && targetObj) {
			// the player was placed at the ship kinematic: physics takes it over once the camera is on it
			m_act = 0;
			PlayerScript ps = targetObj.GetComponent<PlayerScript>();
			if (ps) {
				ps.enableRigidbody2D(true);
			}
		}
		if (targetObj) {
			transform.position = new Vector3(targetObj.transform.position.x, targetObj.transform.position.y, transform.position.z);
		}
	}

	public void showThisUI(GameObject c_ui, GameObject c_mask = null) {
		if (c_mask) {
			c_mask.SetActive(true);
		}
		if (c_ui) {
			c_ui.SetActive(true);
		}
	}

	// The player is dead: back to the title, at normal speed again (death slows time to 0.3).
	public void onButtonGameOver(BaseEventData c_arg) {
		Time.timeScale = 1;
		m_nextScene = "TilteScene";
		m_act = 5;
	}
}
