using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The button row of a menu dialog.
/// </summary>
public class CommonMenusScript : MonoBehaviour {

	/// <summary>
	/// Spreads the shown buttons (the active child Buttons) evenly across this object's width, each
	/// keeping its height. RewardReportScript calls it once the rewards are shown, so it only places
	/// them.
	/// </summary>
	public void setButtons () {
		List<RectTransform> list = new List<RectTransform> ();
		foreach (Button btn in gameObject.GetComponentsInChildren<Button> ()) {
			if (btn.gameObject != gameObject) {
				list.Add (btn.gameObject.GetComponent<RectTransform> ());
			}
		}
		float w = gameObject.GetComponent<RectTransform> ().sizeDelta.x;
		for (int i = 0; i < list.Count; i++) {
			list[i].anchoredPosition = new Vector2 (w * (i + 1) / (list.Count + 1) - w / 2, list[i].anchoredPosition.y);
		}
	}
}
