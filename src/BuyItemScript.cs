/*
 * Lets the player craft the item named by m_lid: setLid fills the icon and info list, and
 * onButtonBuy checks and spends the recipe's resources, then places the result beside the player
 * or in the inventory. Both methods read shared game state through the ResManagerScript and
 * AutoMapShowScript on the "MapEditor" object and the GDataClassScript singleton, so setLid should
 * run before the buy button is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyItemScript : MonoBehaviour {
	public string m_lid;
	public GameObject m_iconImage;
	public GameObject m_listView;
	public OnDeleteThisScript m_delScript;

	public BuyItemScript(){
	}

	// Update is called once per frame
	void Update () {}

	/// <summary>
	/// The icon from getIconInResUseInfo is preferred, and getIconInRes is used only when that
	/// returns null.
	/// </summary>
	public void setLid(string c_lid){
		m_lid=c_lid;
		ResManagerScript script=GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
		Image img = m_iconImage.GetComponent<Image>();
		img.sprite=script.getIconInResUseInfo(c_lid);
		if(img.sprite==null){
			img.sprite=script.getIconInRes(c_lid); //물건 아이콘
		}
		ItemListScript.showInfo(m_lid,m_listView,10f,30f);
	}

	public void onButtonBuy(){
		Debug.Log("onButtonBuy "+m_lid);
		AutoMapShowScript autoMapShowScript=GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
		if (autoMapShowScript) {

			ResManagerScript resManager=autoMapShowScript.GetComponent<ResManagerScript>();
			// The recipe is a JSON array of entries, each with an "item" id and an integer
			// "count"; a null or empty array ends the purchase with no message.
			int itemPos=resManager.getIndexByLid(m_lid);
			string resListStr= resManager.getString(itemPos,"resList");
			LitJson.JsonData resList=LitJson.JsonMapper.ToObject(resListStr);
			if(resList==null){
				return;
			}
			if(resList.Count<=0){
				return;
			}
			// Every requirement is checked before anything is removed, so a shortage or a full bag
			// leaves the inventory unchanged.
			for (int k=0; k<resList.Count; k++)
			{
				LitJson.JsonData jd = resList [k];
				if (GDataClassScript.Instance.getItemCount(jd["item"].ToString(),true) < (int)jd ["count"]) {		//총 필요한것이 없으면
					GDataClassScript.Instance.showNote("Not enough resources");
					return;
				}
			}
			// A non-null result from isCanAddItem means the item cannot be added.
			if(null!=GDataClassScript.Instance.isCanAddItem(m_lid)){
				GDataClassScript.Instance.showNote(GDataClassScript.Instance.m_lng.getStr("Your bag is full"));
				return;
			}

			string category=string.Empty;
			LitJson.JsonData rewardInfo=resManager.getJson(itemPos,"rewardInfo");

			if(rewardInfo!=null){
				category=rewardInfo["category"].ToString();
			}else{																	//desc가 잘못생성되있는 경우
				RewardCommonScript rewardScript=resManager.getRewardInfo(m_lid);
				if (rewardScript) {
					category=rewardScript.m_category;
				}
			}

			//res제거
			for (int k=0; k<resList.Count; k++)
			{
				LitJson.JsonData jd = resList [k];
				GDataClassScript.Instance.removeItem(jd["item"].ToString(),(int)jd ["count"],true);
			}
			//미션카운트
			MissionScript.runMisson("make",m_lid,1);

			//획득
			if (category=="item") {
				//얻을땐 맵을봐서 놔둠.
				Vector2 playerpos=autoMapShowScript.getPlayerTiledPos();
				// A negative tile coordinate means no player position; the item then goes to the
				// inventory below, as the resources are already spent.
				if(playerpos.x>=0 && playerpos.y>=0){
					// Both the nearest OnDeleteThisScript on this object or a parent and the
					// optional m_delScript are told to delete, closing the crafting UI.
					autoMapShowScript.putAndMoveItemToScene(m_lid);

					gameObject.GetComponentInParent<OnDeleteThisScript>().onDeleteThis();
					if (m_delScript) {
						m_delScript.onDeleteThis();
					}
					return;
				}
			}
			//그 외는 인벤에 보관
			string invenkey=GDataClassScript.Instance.addItem(m_lid);
			UIToolBarScript uiItemScript=null;
			if(uiItemScript==null){
				GameObject uiItemObj=GameObject.Find("UIItemMenu");
				if(uiItemObj){
					uiItemScript=uiItemObj.GetComponent<UIToolBarScript>();
				}
			}
			if (uiItemScript) {
				uiItemScript.tryAdd(invenkey);
				uiItemScript.Relist();
			}
			gameObject.GetComponentInParent<OnDeleteThisScript>().onDeleteThis();
		}
	}
}
