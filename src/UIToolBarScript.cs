using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The item bar over the bag (GDataClassScript.m_itemList): a button (the UIToolBarButton prefab) an
/// entry, in a row. m_curLid, an entry's sceneLid, is the selected entry, the one the X button uses.
/// </summary>
public class UIToolBarScript : MonoBehaviour {
	public string m_curLid = string.Empty;
	List<GameObject> m_objList = new List<GameObject> ();

	/// <summary>
	/// A new bag entry becomes the selection when nothing in the bag is selected.
	/// </summary>
	public void tryAdd (string c_lid) {
		if (GDataClassScript.Instance.getItemInfoBySceneLid (m_curLid) == null) {
			m_curLid = c_lid;
		}
	}

	/// <summary>
	/// Rebuilds the buttons from the bag; the selected one is shown full, the others dimmed.
	/// c_flag changes nothing here.
	/// </summary>
	public void Relist (bool c_flag = true) {
		foreach (GameObject o in m_objList) {
			GameObject.Destroy (o);
		}
		m_objList.Clear ();
		ResManagerScript rm = GameObject.Find ("MapEditor").GetComponent<ResManagerScript> ();
		List<Dictionary<string, string>> items = GDataClassScript.Instance.m_itemList;
		for (int i = 0; i < items.Count; i++) {
			GameObject go = GameObject.Instantiate ((GameObject)Resources.Load ("UIToolBarButton"));
			m_objList.Add (go);
			go.transform.parent = transform;
			RectTransform u = go.GetComponent<RectTransform> ();
			u.localScale = new Vector3 (1f, 1f, 1f);
			u.anchoredPosition = new Vector2 (u.sizeDelta.x * i, 0f);
			ButtonInfoScript bis = go.GetComponent<ButtonInfoScript> ();
			bis.m_buttonID = items[i]["sceneLid"];
			bis.m_buttonIndex = i;
			Image img = bis.m_image.GetComponent<Image> ();
			img.sprite = rm.getIconInResUseInfo (items[i]["itemid"]);
			if (img.sprite == null) {
				img.sprite = rm.getIconInRes (items[i]["itemid"]);
			}
			go.GetComponent<Image> ().color = new Color (1, 1, 1, bis.m_buttonID == m_curLid ? 1.0f : 0.5f);
			go.AddComponent<TableViewCellClickScript> ().m_msgReceiver = gameObject;
		}
	}

	// Sent by a button's TableViewCellClickScript: selects its entry.
	void onButtonClick (GameObject c_obj) {
		m_curLid = c_obj.GetComponent<ButtonInfoScript> ().m_buttonID;
		Relist ();
	}

	/// <summary>
	/// Puts the entry c_lid on the player, unless it is worn already. c_flag1 and c_flag2 are false at
	/// the only caller and change nothing here.
	/// </summary>
	public void useLid (string c_lid, bool c_flag1, bool c_flag2) {
		Dictionary<string, string> item = GDataClassScript.Instance.getItemInfoBySceneLid (c_lid);
		PlayerScript player = PlayerScript.getPlayerInfo ();
		// Stacked ("m") entries are materials and money, nothing to wear.
		if (item == null || item["mt"] == "m" || player == null || player.isEquip (c_lid)) {
			return;
		}
		player.setupItem (null, c_lid);
	}
}
