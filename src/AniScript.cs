using UnityEngine;

/// <summary>
/// An attack clip that DrawableItemScript plays itself on an object without an Animator: its length
/// and the frame that hits, in physics steps, and the events it sends at its start (none when empty),
/// at the hit frame and at its end.
/// </summary>
public class AniScript : MonoBehaviour
{
	public int m_frameCount = 30;
	public int m_hitFrame = 15;
	public string m_startEvent = string.Empty;
	public string m_hitEvent = "onAttack";
	public string m_endEvent = "onAttackEnd";
}
