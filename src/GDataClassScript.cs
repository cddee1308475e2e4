/*
 * Keeps the game's shared state in a single component: wallet counts, a bag of items held as
 * string dictionaries, mode flags, and helpers for geometry, on-screen texts and saving. The bag
 * methods build entries through makeItem, which fills a missing category, type or mt from the
 * ResManagerScript on "MapEditor", so that object must exist whenever one of them is left null.
 * Notes and floating texts are placed through the 1080-high canvas conversions and hidden by
 * AutoHideUIScript. saveToLoc and loadFromLoc keep the bag, coins, score, gems and player stats in
 * PlayerPrefs as JSON, while online calls write LeanCloud objects.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using LeanCloud;

/// <summary>
/// The game's global data: made on the first use of Instance, on an object "GData" that is kept across
/// scene loads. It holds the wallet, the bag, the flags, the texts and the shared helpers.
/// </summary>
public class GDataClassScript : MonoBehaviour
{
	static GDataClassScript m_instance;

	/// <summary>
	/// Only this getter sets m_instance, so a GDataClassScript added some other way is not seen
	/// here; once the kept object is destroyed, Unity's == reports it as null and a new one is
	/// made.
	/// </summary>
	public static GDataClassScript Instance {
		get {
			if (m_instance == null) {
				GameObject obj = new GameObject();
				obj.name = "GData";
				DontDestroyOnLoad(obj);
				m_instance = obj.AddComponent<GDataClassScript>();
			}
			return m_instance;
		}
	}

	public LanguageScript m_lng = new LanguageScript();
	public GameObject m_noteLabel;
	public GameObject m_mainUI;

	// 0 arcade, 1 RPG/online, 2 top-down
	public int m_gameMode = 0;
	public int m_viewMode = 0;
	public string m_curGame = "sfGame";
	public bool m_userPhotonServer = false;
	public bool m_useLocSave = false;
	public bool m_firstRun = true;
	public bool m_dontPutGunToBag = false;
	public bool m_shopIniting = false;
	public bool m_shopInited = false;
	public int m_sceneDetph = 0;
	public int m_playerLoadPos = 0;
	public int m_playerSavedPosX = 0;
	public int m_playerSavedPosY = 0;
	public string curScene = string.Empty;
	public string m_curUserID = string.Empty;
	public string m_username = string.Empty;
	public string m_curMap = string.Empty;
	public int m_mapStartX = 0;
	public int m_mapStartY = 0;
	public int m_mapEndX = 0;
	public int m_mapEndY = 0;

	public AudioSource m_commonUnAtkSound;
	public AudioSource m_levelUpSound;
	public AudioSource m_levelSuccessSound;
	public AudioSource m_eatCoinsSound;

	public long m_coinsCount = 0;
	public long m_gemsCount = 0;
	public long m_scoreCount = 0;
	/// <summary>
	/// updateUI adds the scene counts to the kept totals, but saveToLoc stores only m_coinsCount
	/// and m_scoreCount.
	/// </summary>
	public long m_sceneCoinsCount = 0;
	public long m_sceneScoreCount = 0;
	public bool m_coinsBagPuted = false;

	// The bag: one entry an item, keyed by its "sceneLid".
	public List<Dictionary<string, string>> m_itemList = new List<Dictionary<string, string>>();
	public List<Dictionary<string, string>> m_sceneItemList = new List<Dictionary<string, string>>();
	/// <summary>
	/// Maps a sceneLid to the inactive object that getItemObjBySceneLid made for it.
	/// </summary>
	Dictionary<string, GameObject> m_itemObjs = new Dictionary<string, GameObject>();

	void Awake(){
		// The scripts play these without a null check.
		m_commonUnAtkSound = gameObject.AddComponent<AudioSource>();
		m_levelUpSound = gameObject.AddComponent<AudioSource>();
		m_levelSuccessSound = gameObject.AddComponent<AudioSource>();
		m_eatCoinsSound = gameObject.AddComponent<AudioSource>();
	}

	// geometry

	// Degrees 0..360, counter-clockwise from +x, from (x1,y1) to (x2,y2).
	public float getLineAngle(float x1, float y1, float x2, float y2){
		// Atan2 gives -180..180, and negatives get 360 added: from (0,0) to (0,-1) gives -90,
		// returned as 270. Two equal points give 0.
		float angle = (float)(System.Math.Atan2(y2 - y1, x2 - x1) * 180.0 / System.Math.PI);
		return angle < 0 ? angle + 360.0f : angle;
	}

	public Vector2 getLinePosByAngle(float c_len, float c_angle){
		// The angle is in degrees, as getLineAngle returns it; angle 90 with length 2 gives (0,2),
		// up to float rounding.
		double a = c_angle * System.Math.PI / 180.0;
		return new Vector2((float)System.Math.Cos(a) * c_len, (float)System.Math.Sin(a) * c_len);
	}

	public float getLineLen(float x1, float y1, float x2, float y2){
		return (float)System.Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
	}

	// An unmirrored offset as it is on obj now: x flips when obj is mirrored.
	public Vector3 GetFixedPos(GameObject c_obj, Vector3 c_pos){
		// lossyScale folds in the whole parent chain, so a mirrored parent flips x too, and
		// negative x on both the object and a parent cancels out.
		if (c_obj.transform.lossyScale.x < 0) {
			c_pos.x = -c_pos.x;
		}
		return c_pos;
	}

	public Vector3 GetUnFixedPos(GameObject c_obj, Vector3 c_pos){
		// Flipping x undoes itself, so the reverse conversion is the same call.
		return GetFixedPos(c_obj, c_pos);
	}

	// screen

	public float getScreenWidthInGame(){
		// The visible height is twice orthographicSize, scaled by the aspect: size 5 on a
		// 1920x1080 screen gives 10*1920/1080 ≈ 17.78.
		return Camera.main.orthographicSize * 2.0f * Screen.width / Screen.height;
	}

	// World x to the anchoredPosition x on a 1080-high canvas, the camera at its centre.
	public float gameXtoScreen1080(float c_x){
		Camera cam = Camera.main;
		// The visible height maps to 1080 on both axes: with the camera at x 0 and size 5, world x
		// 2.5 gives 2.5/10*1080 = 270.
		return (c_x - cam.transform.position.x) / (cam.orthographicSize * 2.0f) * 1080.0f;
	}

	public float gameYtoScreen1080(float c_y){
		Camera cam = Camera.main;
		return (c_y - cam.transform.position.y) / (cam.orthographicSize * 2.0f) * 1080.0f;
	}

	// texts

	public string getStr(string c_key){
		return m_lng.getStr(c_key);
	}

	// Shows the text on the note label, which fades out and hides itself again.
	public void showNote(string c_text){
		if (m_noteLabel == null) {
			return;
		}
		m_noteLabel.SetActive(true);
		// Alpha is set back to 1 on every Graphic, undoing a fade left over from an earlier note.
		foreach (Graphic g in m_noteLabel.GetComponentsInChildren<Graphic>()) {
			g.color = new Color(g.color.r, g.color.g, g.color.b, 1);
		}
		m_noteLabel.GetComponentInChildren<Text>().text = getStr(c_text);
		// An existing AutoHideUIScript is reused, so a new note restarts its timer instead of
		// adding a second one.
		AutoHideUIScript ah = m_noteLabel.GetComponent<AutoHideUIScript>();
		if (ah == null) {
			ah = m_noteLabel.AddComponent<AutoHideUIScript>();
		}
		ah.m_timer = 120;
		ah.setTime(0.02f, 0.0f);
	}

	public void showNote(string c_table, string c_id){
		showNote(m_lng.getStr(c_id, c_table));
	}

	public void showSceneNote(string c_text){
		showNote(c_text);
	}

	// A text over obj that rises, then fades out after c_time frames and is deleted.
	public void showTextToObj(GameObject c_obj, string c_text, Color c_color, float c_height, float c_scale, Vector2 c_offset, int c_time){
		GameObject obj = new GameObject();
		obj.name = "TextToObj";
		Text tt = obj.AddComponent<Text>();
		tt.text = getStr(c_text);
		tt.color = c_color;
		if (m_mainUI) {
			obj.transform.parent = m_mainUI.transform;
		}
		obj.transform.localScale = new Vector3(c_scale, c_scale, 1.0f);
		// The point is c_height plus c_offset above the object in world units, converted to canvas
		// units; MoveToScriptForUI then moves it 100 canvas units higher.
		Vector2 pos = new Vector2(gameXtoScreen1080(c_obj.transform.position.x + c_offset.x), gameYtoScreen1080(c_obj.transform.position.y + c_height + c_offset.y));
		obj.GetComponent<RectTransform>().anchoredPosition = pos;
		obj.AddComponent<MoveToScriptForUI>().m_dest = pos + new Vector2(0.0f, 100.0f);
		AutoHideUIScript ah = obj.AddComponent<AutoHideUIScript>();
		ah.m_timer = c_time;
		ah.m_delWhenHide = true;
		ah.setTime(0.05f, 0.0f);
	}

	// Called on each new UI prefab: its texts are localised.
	public void handleUI(GameObject c_ui){
		foreach (Text tt in c_ui.GetComponentsInChildren<Text>()) {
			// Each Text's current content is used as the key, so the prefab's texts are expected
			// to hold keys.
			tt.text = getStr(tt.text);
		}
	}

	// The HUD counts this scene's coins and score with the kept ones.
	public void updateUI(){
		setText("CoinsText", (m_coinsCount + m_sceneCoinsCount).ToString());
		setText("GemsText", m_gemsCount.ToString());
		setText("ScoreText", (m_scoreCount + m_sceneScoreCount).ToString());
	}

	void setText(string c_name, string c_text){
		GameObject obj = GameObject.Find(c_name);
		if (obj) {
			// A missing object is skipped, but an object of that name without a Text throws here.
			obj.GetComponent<Text>().text = c_text;
		}
	}

	public void showRewardAd(){
		// Only a log line saying whether the ad was shown is written; no reward is given here.
		Ads.AdStandIn.showRewardedAd(c_shown => saveLog("ad", c_shown ? "reward ad shown" : "no reward ad"));
	}

	// the bag

	ResManagerScript getResManager(){
		// Throws when no "MapEditor" object is in the scene.
		return GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
	}

	// A new entry for lid; what the caller leaves null comes from the catalog's rewardInfo, or the prefab's RewardCommonScript.
	Dictionary<string, string> makeItem(string c_lid, string c_category, string c_type, string c_mt){
		// The catalog is read only when one of the three is null; a rewardInfo entry wins over the
		// prefab's RewardCommonScript, and anything still null becomes an empty string.
		if (c_category == null || c_type == null || c_mt == null) {
			ResManagerScript rm = getResManager();
			JsonData info = rm.getJson(rm.getIndexByLid(c_lid), "rewardInfo");
			RewardCommonScript rcs = rm.getRewardInfo(c_lid);
			if (info != null) {
				c_category = c_category ?? info["category"].ToString();
				c_type = c_type ?? info["type"].ToString();
				c_mt = c_mt ?? info["mt"].ToString();
			} else if (rcs) {
				c_category = c_category ?? rcs.m_category;
				c_type = c_type ?? rcs.m_type;
				c_mt = c_mt ?? rcs.m_t;
			}
		}
		Dictionary<string, string> item = new Dictionary<string, string>();
		item["itemid"] = c_lid;
		item["category"] = c_category ?? string.Empty;
		item["type"] = c_type ?? string.Empty;
		item["mt"] = c_mt ?? string.Empty;
		return item;
	}

	Dictionary<string, string> findItem(string c_lid){
		// The first entry for this lid, whatever its sceneLid.
		return m_itemList.Find(d => d["itemid"] == c_lid);
	}

	// null when the item fits: an "m" item stacks on its entry, anything else takes one of c_maxCount places.
	public string isCanAddItem(string c_lid, int c_maxCount = 12, string c_category = null, string c_type = null, string c_mt = null, int c_count = 1, bool c_stack = true, Dictionary<string, string> c_info = null){
		// makeItem is called here only to learn mt: with 12 entries in the bag, an "m" item
		// already present still fits, while any other item does not.
		if (c_stack && makeItem(c_lid, c_category, c_type, c_mt)["mt"] == "m" && findItem(c_lid) != null) {
			return null;
		}
		if (m_itemList.Count < c_maxCount) {
			return null;
		}
		return "Your bag is full";
	}

	// Returns the entry's sceneLid.
	public string addItem(string c_lid, string c_category = null, string c_type = null, string c_mt = null, int c_count = 1, bool c_stack = true, Dictionary<string, string> c_info = null){
		Dictionary<string, string> item = makeItem(c_lid, c_category, c_type, c_mt);
		Dictionary<string, string> old = findItem(c_lid);
		// A stacking "m" item adds c_count to the first entry with the same lid and returns its
		// sceneLid; every other case adds a new entry, even when one for the lid exists.
		if (c_stack && item["mt"] == "m" && old != null) {
			old["count"] = (int.Parse(old["count"]) + c_count).ToString();
			return old["sceneLid"];
		}
		// The lid plus a 32-hex-digit Guid gives each entry of the same item its own sceneLid.
		item["sceneLid"] = c_lid + "_" + System.Guid.NewGuid().ToString("N");
		item["count"] = c_count.ToString();
		item["durability"] = "100";
		if (c_info != null) {
			// c_info is applied last, so its keys override count, durability and the rest.
			foreach (KeyValuePair<string, string> kv in c_info) {
				item[kv.Key] = kv.Value;
			}
		}
		m_itemList.Add(item);
		return item["sceneLid"];
	}

	// c_byItemId: lid is the resource lid (else the entry's sceneLid).
	public int getItemCount(string c_lid, bool c_byItemId){
		int count = 0;
		foreach (Dictionary<string, string> item in m_itemList) {
			if (item[c_byItemId ? "itemid" : "sceneLid"] == c_lid) {
				count += int.Parse(item["count"]);
			}
		}
		return count;
	}

	public void removeItem(string c_lid, int c_count, bool c_byItemId){
		// Walking from the end keeps RemoveAt from shifting the indexes still to visit, and the
		// loop stops once c_count is used up.
		for (int i = m_itemList.Count - 1; i >= 0 && c_count > 0; i--) {
			Dictionary<string, string> item = m_itemList[i];
			if (item[c_byItemId ? "itemid" : "sceneLid"] != c_lid) {
				continue;
			}
			// With entries of 3 and then 5 and c_count 6, the 5 is removed and c_count becomes 1,
			// then the 3 drops to 2; asking for more than the bag holds removes every match.
			int left = int.Parse(item["count"]) - c_count;
			c_count = -left;
			if (left > 0) {
				item["count"] = left.ToString();
			} else {
				m_itemList.RemoveAt(i);
			}
		}
	}

	public int getItemIndexBySceneLid(string c_sceneLid){
		return m_itemList.FindIndex(d => d["sceneLid"] == c_sceneLid);
	}

	public Dictionary<string, string> getItemInfoBySceneLid(string c_sceneLid){
		int index = getItemIndexBySceneLid(c_sceneLid);
		return index < 0 ? null : m_itemList[index];
	}

	// The item's object, made once and kept inactive, to read its stats.
	public GameObject getItemObjBySceneLid(string c_sceneLid){
		Dictionary<string, string> item = getItemInfoBySceneLid(c_sceneLid);
		if (item == null) {
			return null;
		}
		GameObject obj;
		// A cached object that was destroyed compares equal to null, so it is made again.
		if (!m_itemObjs.TryGetValue(c_sceneLid, out obj) || obj == null) {
			obj = getResManager().makeObjectByLid(item["itemid"]);
			m_itemObjs[c_sceneLid] = obj;
		}
		return obj;
	}

	// saving

	// The bag and the wallet; the player's state too when there is a player.
	public void saveToLoc(PlayerScript c_player){
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["items"] = m_itemList;
		data["sceneItems"] = m_sceneItemList;
		data["coins"] = m_coinsCount.ToString();
		data["score"] = m_scoreCount.ToString();
		PlayerPrefs.SetString("locData", JsonMapper.ToJson(data));
		if (c_player) {
			Dictionary<string, string> p = new Dictionary<string, string>();
			p["hp"] = c_player.m_hp.ToString();
			p["mp"] = c_player.m_mp.ToString();
			p["level"] = c_player.m_level.ToString();
			p["exp"] = c_player.m_exp.ToString();
			p["itemH"] = c_player.m_itemH;
			p["itemB"] = c_player.m_itemB;
			p["itemF"] = c_player.m_itemF;
			p["itemHa"] = c_player.m_itemHa;
			p["itemHb"] = c_player.m_itemHb;
			p["itemSword"] = c_player.m_itemSword;
			p["itemShield"] = c_player.m_itemShield;
			p["itemGun"] = c_player.m_itemGun;
			PlayerPrefs.SetString("locPlayer", JsonMapper.ToJson(p));
		}
		// saveGemsToLoc calls PlayerPrefs.Save, which writes the two keys set above as well.
		saveGemsToLoc();
	}

	// As PlayerScript.load, from what saveToLoc kept.
	public void loadFromLoc(PlayerScript c_player){
		string str = PlayerPrefs.GetString("locData");
		// An empty string means nothing was saved, so the bag and wallet keep what they already
		// hold.
		if (str.Length > 0) {
			JsonData data = JsonMapper.ToObject(str);
			m_itemList.Clear();
			m_itemList.AddRange(JsonMapper.ToObject<List<Dictionary<string, string>>>(data["items"].ToJson()));
			m_sceneItemList.Clear();
			m_sceneItemList.AddRange(JsonMapper.ToObject<List<Dictionary<string, string>>>(data["sceneItems"].ToJson()));
			// The counts were stored as strings, so they are cast to string before parsing.
			m_coinsCount = long.Parse((string)data["coins"]);
			m_scoreCount = long.Parse((string)data["score"]);
		}
		str = PlayerPrefs.GetString("locGems");
		if (str.Length > 0) {
			m_gemsCount = long.Parse(str);
		}
		if (c_player == null) {
			return;
		}
		str = PlayerPrefs.GetString("locPlayer");
		Dictionary<string, string> p = str.Length > 0 ? JsonMapper.ToObject<Dictionary<string, string>>(str) : new Dictionary<string, string>();
		// Mode 0 always starts at 3 hp, mode 1 takes the saved hp or 10, and other modes leave
		// m_hp as it is.
		if (m_gameMode == 0) {
			c_player.m_hp = 3;
		}
		if (m_gameMode == 1) {
			c_player.m_hp = float.Parse(getValue(p, "hp", "10"));
		}
		c_player.m_mp = float.Parse(getValue(p, "mp", "10"));
		// A saved level below 1 is raised to 1, and a field missing from the save keeps the
		// player's current value.
		c_player.m_level = System.Math.Max(1, int.Parse(getValue(p, "level", "1")));
		c_player.m_exp = long.Parse(getValue(p, "exp", c_player.m_exp.ToString()));
		c_player.m_itemH = getValue(p, "itemH", c_player.m_itemH);
		c_player.m_itemB = getValue(p, "itemB", c_player.m_itemB);
		c_player.m_itemF = getValue(p, "itemF", c_player.m_itemF);
		c_player.m_itemHa = getValue(p, "itemHa", c_player.m_itemHa);
		c_player.m_itemHb = getValue(p, "itemHb", c_player.m_itemHb);
		c_player.m_itemSword = getValue(p, "itemSword", c_player.m_itemSword);
		c_player.m_itemShield = getValue(p, "itemShield", c_player.m_itemShield);
		c_player.m_itemGun = getValue(p, "itemGun", c_player.m_itemGun);
		// The weapons are rebuilt from the bag in the RPG modes.
		if (m_gameMode >= 1) {
			if (c_player.m_itemSword.Length > 0) {
				c_player.setupItem(null, c_player.m_itemSword);
			}
			// The gun is set up only when the player does not move by tiles.
			if (c_player.m_moveByTiled == false && c_player.m_itemGun.Length > 0) {
				c_player.setupItem(null, c_player.m_itemGun);
			}
		}
	}

	string getValue(Dictionary<string, string> c_dict, string c_key, string c_def){
		string value;
		// A missing, null or empty value gives c_def.
		return c_dict.TryGetValue(c_key, out value) && value != null && value.Length > 0 ? value : c_def;
	}

	public void saveGemsToLoc(){
		PlayerPrefs.SetString("locGems", m_gemsCount.ToString());
		PlayerPrefs.Save();
	}

	public void saveLog(string c_kind, string c_msg, object c_extra = null){
		Debug.Log("log " + c_kind + ": " + c_msg);
	}

	// online

	public void saveMapItems(string c_userid, string c_mapid, int c_x, int c_y, string c_type, string c_value){
		AVObject item = new AVObject("MapItems");
		item["userid"] = c_userid;
		item["mapid"] = c_mapid;
		item["x"] = c_x;
		item["y"] = c_y;
		item["type"] = c_type;
		item["value"] = c_value;
		// The save is started without waiting for its result.
		item.SaveAsync();
	}

	// Takes c_share of the coins of the player named c_userid.
	public void getCoinsFrom(string c_userid, float c_share){
		// Only the first user found is used, and the share rounds toward zero: 105 coins at 0.1
		// gives 10, leaving 95 for that user.
		AVUser.Query.WhereEqualTo("playername", c_userid).FindAsync().ContinueWith(t => {
			// If the query faults, nothing changes and nothing is reported.
			if (!t.IsFaulted) {
				foreach (AVUser user in t.Result) {
					long coins = user.Get<long>("coins");
					long share = (long)(coins * c_share);
					user["coins"] = coins - share;
					user.SaveAsync();
					m_coinsCount += share;
					break;
				}
			}
		});
	}

	public GameObject putObjByLid(string c_lid, Vector3 c_pos){
		GameObject obj = getResManager().makeObjectByLid(c_lid);
		// A null from makeObjectByLid is passed back without being placed.
		if (obj) {
			obj.transform.position = c_pos;
			obj.SetActive(true);
		}
		return obj;
	}
}
