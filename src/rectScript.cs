using UnityEngine;

/// <summary>
/// One more atlas rectangle (pixels) that a body part copies from the equipment texture.
/// </summary>
public class rectScript : MonoBehaviour
{
	public int x;
	public int y;
	public int w;
	public int h;
}
