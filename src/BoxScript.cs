using UnityEngine;

/// <summary>
/// A box with HP (m_hp). It breaks when that runs out: its item (DrawableItemScript.m_itemLid)
/// drops, m_smoke puffs out and the box goes. A dontUseHP box cannot be broken.
/// </summary>
public class BoxScript : ItemCommonScript
{
	public bool dontUseHP;

	public override float onUnattack (GameObject c_other, float c_atk, ItemCommonScript c_slugInfo = null, string c_type = "")
	{
		// A box already broken this frame (Destroy waits for the frame's end) drops nothing more.
		if (dontUseHP || m_hp <= 0) {
			return m_hp;
		}
		base.onUnattack (c_other, c_atk, c_slugInfo, c_type);
		if (m_hp <= 0) {
			m_hp = 0;
			onPutReward ();
			showDust ();
			deleteThis ();
		}
		return m_hp;
	}
}
