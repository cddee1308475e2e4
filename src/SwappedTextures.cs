using UnityEngine;

/// <summary>
/// Shows the same sprite rectangle cut from another texture (centre pivot, as the game's sprites).
/// </summary>
public class SwappedTextures : MonoBehaviour
{
	public void SwapTexture (Texture2D c_tex)
	{
		SpriteRenderer r = GetComponent<SpriteRenderer> ();
		r.sprite = Sprite.Create (c_tex, r.sprite.textureRect, new Vector2 (0.5f, 0.5f));
	}
}
