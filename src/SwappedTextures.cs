using UnityEngine;

/// <summary>
/// Shows the same sprite rectangle, with the same pivot, cut from another texture.
/// </summary>
public class SwappedTextures : MonoBehaviour
{
	public void SwapTexture (Texture2D c_tex)
	{
		SpriteRenderer r = GetComponent<SpriteRenderer> ();
		Sprite old = r.sprite;
		Rect rect = old.textureRect;
		r.sprite = Sprite.Create (c_tex, rect, new Vector2 (old.pivot.x / rect.width, old.pivot.y / rect.height));
	}
}
