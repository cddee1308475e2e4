using UnityEngine;

/// <summary>
/// A ground line for a falling piece (casing, dropped gun or item): reaching it, the piece bounces
/// back with m_bounce of its speed and stops once the bounce is slow. loadShadow puts a shadow on
/// that line under the piece.
/// </summary>
public class SimGroundScript : MonoBehaviour
{
	float m_groundY;
	float m_bounce;
	bool m_landed;
	Rigidbody2D m_body;
	GameObject m_shadow;
	static Sprite m_shadowSprite;

	// The ground c_len below the current position.
	public void setLen (float c_len, float c_bounce)
	{
		setHeight (transform.position.y - c_len, c_bounce);
	}

	public void setHeight (float c_y, float c_bounce)
	{
		m_groundY = c_y;
		m_bounce = c_bounce;
	}

	public void loadShadow ()
	{
		if (m_shadowSprite == null) {
			Texture2D tex = new Texture2D (40, 8);
			for (int ix = 0; ix < 40; ix++) {
				for (int iy = 0; iy < 8; iy++) {
					tex.SetPixel (ix, iy, new Color (0, 0, 0, 0.4f));
				}
			}
			tex.Apply ();
			m_shadowSprite = Sprite.Create (tex, new Rect (0, 0, 40, 8), new Vector2 (0.5f, 0.5f));
		}
		m_shadow = new GameObject ();
		m_shadow.name = "shadow";
		m_shadow.AddComponent<SpriteRenderer> ().sprite = m_shadowSprite;
		updateShadow ();
	}

	void updateShadow ()
	{
		if (m_shadow) {
			// Drawn just behind the piece.
			m_shadow.transform.position = new Vector3 (transform.position.x, m_groundY, transform.position.z + 0.01f);
		}
	}

	void FixedUpdate ()
	{
		updateShadow ();
		if (m_body == null) {
			m_body = GetComponent<Rigidbody2D> ();
		}
		if (m_landed || m_body == null) {
			return;
		}
		Vector2 v = m_body.velocity;
		if (transform.position.y > m_groundY || v.y > 0) {
			return;
		}
		transform.position = new Vector3 (transform.position.x, m_groundY, transform.position.z);
		v = new Vector2 (v.x * m_bounce, -v.y * m_bounce);
		if (v.y < 1f) {
			v = new Vector2 (0, 0);
			m_body.isKinematic = true;
			m_landed = true;
		}
		m_body.velocity = v;
	}

	void OnDestroy ()
	{
		if (m_shadow) {
			Destroy (m_shadow);
		}
	}
}
