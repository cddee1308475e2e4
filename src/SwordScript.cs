using UnityEngine;

/// <summary>
/// A melee weapon held in the gun slot. attackStart plays its swing; the player deals the damage.
/// </summary>
public class SwordScript : MonoBehaviour
{
	public PlayerScript m_playerInfo;
	public float m_face;

	public void attackStart ()
	{
		Animator ani = GetComponent<Animator> ();
		if (ani) {
			ani.SetTrigger ("attack");
		}
		DrawableItemScript info = GetComponent<DrawableItemScript> ();
		if (info) {
			info.setAniStatus (3);
		}
	}
}
