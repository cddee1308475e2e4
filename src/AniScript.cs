using UnityEngine;

/// <summary>
/// An attack clip that DrawableItemScript plays itself on an object without an Animator: its length
/// and the frame that hits, in physics steps.
/// </summary>
public class AniScript : MonoBehaviour
{
	public int m_frameCount = 30;
	public int m_hitFrame = 15;
}
