using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The list of things the player can build: one BuyItemScript row (the UIItemListCell prefab) a lid,
/// stacked down from the top of this object.
/// </summary>
public class ItemListScript : MonoBehaviour {
	public GameObject m_ui;
	int m_count = 0;

	public void addItem (string c_lid) {
		GameObject row = GameObject.Instantiate ((GameObject)Resources.Load ("UIItemListCell"));
		row.transform.parent = transform;
		RectTransform rt = row.GetComponent<RectTransform> ();
		rt.localScale = new Vector3 (1f, 1f, 1f);
		rt.anchoredPosition = new Vector2 (0f, -rt.sizeDelta.y * m_count);
		m_count++;
		row.GetComponent<BuyItemScript> ().setLid (c_lid);
	}

	/// <summary>
	/// Lists in c_listView what building c_lid takes (its resList): a RewardReportCell a resource,
	/// with its icon and count, c_size wide, in a row c_gap apart.
	/// </summary>
	public static void showInfo (string c_lid, GameObject c_listView, float c_gap, float c_size) {
		ResManagerScript rm = GameObject.Find ("MapEditor").GetComponent<ResManagerScript> ();
		string resListStr = rm.getString (rm.getIndexByLid (c_lid), "resList");
		if (string.IsNullOrEmpty (resListStr)) {
			return;
		}
		JsonData resList = JsonMapper.ToObject (resListStr);
		for (int k = 0; k < resList.Count; k++) {
			string item = resList[k]["item"].ToString ();
			GameObject cell = GameObject.Instantiate ((GameObject)Resources.Load ("RewardReportCell"));
			cell.transform.parent = c_listView.transform;
			RectTransform rt = cell.GetComponent<RectTransform> ();
			rt.localScale = new Vector3 (1f, 1f, 1f);
			rt.sizeDelta = new Vector2 (c_size, c_size);
			rt.anchoredPosition = new Vector2 (c_gap + k * (c_size + c_gap), 0f);
			Sprite icon = rm.getIconInResUseInfo (item);
			if (icon == null) {
				icon = rm.getIconInRes (item);
			}
			foreach (Image img in cell.GetComponentsInChildren<Image> ()) {
				img.sprite = icon;
			}
			cell.GetComponentInChildren<Text> ().text = resList[k]["count"].ToString ();
		}
	}
}
