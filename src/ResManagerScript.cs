using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The resource catalog (Resources/resCatalog.json): one entry a lid, with its prefab, theme, kind,
/// colour, icons and info. The catalog is static, so getGameObjectByLid works without an instance.
/// </summary>
public class ResManagerScript : MonoBehaviour
{
	static JsonData m_resList;
	static Dictionary<string, int> m_indexs;

	public void loadRes(){
		loadCatalog();
	}

	static void loadCatalog(){
		if (m_resList != null) {
			return;
		}
		m_resList = JsonMapper.ToObject(((TextAsset)Resources.Load("resCatalog")).text);
		m_indexs = new Dictionary<string, int>();
		for (int i=0; i<m_resList.Count; i++) {
			m_indexs[(string)m_resList[i]["lid"]] = i;
		}
	}

	static int indexOf(string c_lid){
		loadCatalog();
		int index;
		if (c_lid != null && m_indexs.TryGetValue(c_lid, out index)) {
			return index;
		}
		return -1;
	}

	static JsonData getEntry(string c_lid){
		int index = indexOf(c_lid);
		return index < 0 ? null : m_resList[index];
	}

	static GameObject getPrefab(string c_lid){
		JsonData entry = getEntry(c_lid);
		if (entry == null) {
			return null;
		}
		return (GameObject)Resources.Load((string)entry["prefab"]);
	}

	// A new instance, inactive: callers activate what they put in the scene.
	static GameObject makeObject(string c_lid){
		GameObject pre = getPrefab(c_lid);
		if (pre == null) {
			return null;
		}
		GameObject obj = Instantiate(pre);
		obj.SetActive(false);
		return obj;
	}

	// The prefab itself for a "pre" resource (not to be destroyed), else a new instance.
	public static GameObject getGameObjectByLid(string c_lid){
		GameObject pre = getPrefab(c_lid);
		if (pre) {
			DrawableItemScript dis = pre.GetComponent<DrawableItemScript>();
			if (dis && dis.m_resType == "pre") {
				return pre;
			}
		}
		return makeObject(c_lid);
	}

	public GameObject makeObjectByLid(string c_lid){
		return makeObject(c_lid);
	}

	List<string> getLidsByTheme(string c_theme, string c_kind, string c_color){
		loadCatalog();
		List<string> lids = new List<string>();
		foreach (JsonData entry in m_resList) {
			string theme = (string)entry["theme"];
			string color = (string)entry["color"];
			if ((string)entry["kind"] == c_kind && (theme == "" || theme == c_theme) && (color == "" || color == c_color)) {
				lids.Add((string)entry["lid"]);
			}
		}
		return lids;
	}

	public string getLidByTheme(string c_theme, string c_kind, string c_color){
		List<string> lids = getLidsByTheme(c_theme, c_kind, c_color);
		return lids.Count > 0 ? lids[0] : null;
	}

	public string getLidByThemeRandom(string c_theme, string c_kind, string c_color){
		List<string> lids = getLidsByTheme(c_theme, c_kind, c_color);
		return lids.Count > 0 ? lids[Random.Range(0, lids.Count)] : null;
	}

	public int getIndexByLid(string c_lid){
		return indexOf(c_lid);
	}

	// A key of the entry's info, or null.
	public JsonData getJson(int c_index, string c_key){
		loadCatalog();
		if (c_index < 0 || c_index >= m_resList.Count) {
			return null;
		}
		JsonData info = m_resList[c_index]["info"];
		return info.ContainsKey(c_key) ? info[c_key] : null;
	}

	// The info value as text: a string as it is, anything else as its JSON.
	public string getString(int c_index, string c_key){
		JsonData value = getJson(c_index, c_key);
		if (value == null) {
			return null;
		}
		return value.IsString ? (string)value : value.ToJson();
	}

	public RewardCommonScript getRewardInfo(string c_lid){
		GameObject pre = getPrefab(c_lid);
		return pre ? pre.GetComponent<RewardCommonScript>() : null;
	}

	Sprite getIcon(string c_lid, string c_key){
		JsonData entry = getEntry(c_lid);
		if (entry == null || ((string)entry[c_key]).Length == 0) {
			return null;
		}
		return Resources.Load<Sprite>((string)entry[c_key]);
	}

	public Sprite getIconInResUseInfo(string c_lid){
		return getIcon(c_lid, "useInfoIcon");
	}

	public Sprite getIconInRes(string c_lid){
		return getIcon(c_lid, "icon");
	}

	// The item's own texture, kept on its prefab's DrawableItemScript.
	public Texture2D getTexInRes(string c_lid){
		GameObject pre = getPrefab(c_lid);
		if (pre == null) {
			return null;
		}
		DrawableItemScript dis = pre.GetComponent<DrawableItemScript>();
		return dis ? dis.m_tex : null;
	}
}
