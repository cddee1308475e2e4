using UnityEngine;

/// <summary>
/// What every placed object carries: its resource (lid, type, class), its place on the map (map,
/// start tile, direction, scene mode), its pictures, and its animation status.
/// </summary>
public class DrawableItemScript : MonoBehaviour {
	public string m_lid = string.Empty;
	// The lid of the item this object holds: what a store sells, what a foe or box drops.
	public string m_itemLid = string.Empty;
	public string m_resType = string.Empty;
	public string m_type = string.Empty;
	public string m_resSceneIndex = string.Empty;
	public AutoMapShowScript m_map;
	public ResManagerScript m_resManager;
	public int m_sceneMode = 0;
	public int m_startTiledX = 0;
	public int m_startTiledY = 0;
	// 0 faces left, anything else right.
	public int m_direction = 1;
	public int m_canSpeedScale = 0;
	public float m_speedScale = 1f;
	public Vector2 m_curSpeed;
	public Sprite m_iconImage;
	public Texture2D m_tex;
	public AniScript m_attackAniInfo;
	int m_status;
	int m_frame;

	// 0 idle, 1 walk, 2 in the air, 3 attack, 4 hurt, 5 dying, 6 fire or work, 7 spell, 8 dig.
	public void setAniStatus(int c_status) {
		Animator ani = GetComponent<Animator>();
		if (ani) {
			ani.SetInteger("status", c_status);
		}
		if (c_status != m_status) {
			m_status = c_status;
			m_frame = 0;
		}
	}

	// Without an Animator the attack clip sends its own events, the ones its AniScript names.
	void FixedUpdate() {
		if (m_status != 3 || m_attackAniInfo == null || GetComponent<Animator>()) {
			return;
		}
		m_frame++;
		if (m_frame == 1 && m_attackAniInfo.m_startEvent != string.Empty) {
			gameObject.SendMessage(m_attackAniInfo.m_startEvent, SendMessageOptions.DontRequireReceiver);
		}
		if (m_frame == m_attackAniInfo.m_hitFrame) {
			gameObject.SendMessage(m_attackAniInfo.m_hitEvent, SendMessageOptions.DontRequireReceiver);
		}
		if (m_frame == m_attackAniInfo.m_frameCount) {
			gameObject.SendMessage(m_attackAniInfo.m_endEvent, SendMessageOptions.DontRequireReceiver);
		}
	}
}
