using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills a rectangle of the screen with m_tex as a 9-slice: the corners keep their size (m_border
/// texture pixels, m_pixcelScale screen pixels each), the edges and the middle stretch.
/// </summary>
public class AutoFillRectScript : MonoBehaviour {
	public Texture2D m_tex;
	public float m_pixcelScale = 1.0f;
	public int m_border = 0;

	List<GameObject> m_pieces = new List<GameObject> ();

	/// <summary>
	/// c_x, c_y, c_w and c_h are screen pixels, from the bottom left.
	/// </summary>
	public void drawTo (float c_x, float c_y, float c_w, float c_h) {
		foreach (GameObject o in m_pieces) {
			GameObject.Destroy (o);
		}
		m_pieces.Clear ();
		AutoMapShowScript map = GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ();
		float bs = m_border * m_pixcelScale;
		float[] tx = { 0, m_border, m_tex.width - m_border, m_tex.width };
		float[] ty = { 0, m_border, m_tex.height - m_border, m_tex.height };
		float[] sx = { c_x, c_x + bs, c_x + c_w - bs, c_x + c_w };
		float[] sy = { c_y, c_y + bs, c_y + c_h - bs, c_y + c_h };
		for (int i = 0; i < 3; i++) {
			for (int j = 0; j < 3; j++) {
				GameObject piece = new GameObject ();
				SpriteRenderer sr = piece.AddComponent<SpriteRenderer> ();
				sr.sprite = Sprite.Create (m_tex, new Rect (tx[i], ty[j], tx[i + 1] - tx[i], ty[j + 1] - ty[j]), new Vector2 (0.5f, 0.5f));
				float x0 = map.screenXtoGame (sx[i]);
				float x1 = map.screenXtoGame (sx[i + 1]);
				float y0 = map.screenYtoGame (sy[j]);
				float y1 = map.screenYtoGame (sy[j + 1]);
				piece.transform.localScale = new Vector3 ((x1 - x0) / sr.bounds.size.x, (y1 - y0) / sr.bounds.size.y, 1.0f);
				piece.transform.position = new Vector3 ((x0 + x1) / 2, (y0 + y1) / 2, transform.position.z);
				piece.transform.parent = transform;
				m_pieces.Add (piece);
			}
		}
	}
}
