/*
 * Builds and opens the game's on-screen controls and dialogs, grants debug rewards, sends push and
 * Photon messages, and finishes cached file loads. Most dialog openers follow one path: load a
 * prefab from Resources, instantiate it, parent it under m_RPGGameUI when m_gameMode is 1 and
 * under m_gameMode1UI otherwise, pass it to GDataClassScript.Instance.handleUI, then reset its
 * anchored position and scale. Several openers set Time.timeScale to 0, which stops scaled time
 * until something restores it; onButtonSeachBack sets it back to 1. Shared state lives on
 * GDataClassScript.Instance and on fields such as m_player, m_gameMode and the UI roots, which
 * onButtonOutToShip reassigns when it rebuilds the play UI.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using LeanCloud;

public partial class AutoMapShowScript : MonoBehaviour
{
	/// <summary>
	/// Builds a world-space toolbar under a "mainMenu" object parented to the main camera, and
	/// returns at once if "mainMenu" already exists, so the build runs only once per scene. Button
	/// size is the game-space screen width divided by 18, and the gap is 16% of that. For example,
	/// a width of 36 units gives size 2 and gap 0.32. The first button's centre then sits
	/// size/2+gap = 1.32 units in from the game position of screen coordinate 0 on each axis.
	/// </summary>
	void showMenuBak()
	{
		GameObject menus=GameObject.Find("mainMenu");
		if (menus) {
			return;
		}

		float size=getScreenWidthInGame()/18.0f;
		float gap=size*0.16f;
		float x=screenXtoGame(0.0f)+size/2.0f+gap;
		float y=screenYtoGame(0.0f)+size/2.0f+gap;

		AutoFillRectScript taf=null;
		if(menus==null)
		{
			menus=new GameObject();
			taf=menus.AddComponent<AutoFillRectScript>();
			taf.m_tex=(Texture2D)Resources.Load("UIMainMenuBackground");
			taf.m_pixcelScale=1.0f;
			taf.m_border=13;
			menus.name="mainMenu";
			menus.transform.parent=Camera.main.transform;
			menus.transform.position=new Vector3(0.0f,0.0f,-5.0f);
		}
		else
		{
			taf=menus.GetComponent<AutoFillRectScript>();
		}
		// The background spans the full screen width. Its height is one button plus a gap above
		// and below, in pixels, found by converting both game heights back to screen Y and
		// subtracting.
		taf.drawTo(0.0f,0.0f,Screen.width,gameYtoScreen(size+gap*2)-gameYtoScreen(0.0f));

		GameObject buttonsObj=GameObject.Find("UIButton");
		if(buttonsObj==null)
		{
			buttonsObj=new GameObject();
			buttonsObj.name="UIButton";
			buttonsObj.transform.parent=menus.transform;

		}

		// Tool button 0 sits at the left start position and carries id "tool" and index 0 on its
		// ButtonInfoScript. Backgrounds use z -6 and icons z -6.18, giving each icon a depth
		// distinct from its button and from the menu's -5.
		GameObject s0=new GameObject();
		SpriteRenderer sr=s0.AddComponent<SpriteRenderer>();
		Sprite sp=null;
		Texture2D tex=(Texture2D)Resources.Load("buttonBackground");
		sp=Sprite.Create(tex,new Rect(0.0f,0.0f,tex.width,tex.height),new Vector2(0.5f, 0.5f));
		sr.sprite =sp;
		ButtonInfoScript bis=s0.AddComponent<ButtonInfoScript>();
		bis.m_buttonID="tool";
		bis.m_buttonIndex=0;
		// resize
		s0.transform.localScale=new Vector3(size/sr.bounds.size.x,size/sr.bounds.size.y,1.0f);
		s0.transform.position=new Vector3(x,y,-6.0f);
		// Setting transform.parent keeps the world position by default, so the position assigned
		// just above survives the reparenting.
		s0.transform.parent=buttonsObj.transform;
		// sub
		GameObject sub=new GameObject();
		sr=sub.AddComponent<SpriteRenderer>();
		tex=(Texture2D)Resources.Load("ButtonIconEraser");
		sp=null;
		sp=Sprite.Create(tex,new Rect(0.0f,0.0f,tex.width,tex.height),new Vector2(0.5f, 0.5f));
		sr.sprite =sp;
		// Scale divides the target size by the sprite's world bounds, which are measured at scale
		// 1 on a fresh object. A 0.5-unit sprite with size 2 gets scale 4 for the background, or
		// 2.4 for the icon at 60%.
		sub.transform.localScale=new Vector3(size*0.6f/sr.bounds.size.x,size*0.6f/sr.bounds.size.y,1.0f);;
		sub.transform.position=new Vector3(x,y,-6.18f);
		sub.transform.parent=s0.transform;

		// new icon
		x+=size*2.0f+gap*2.0f;
		// x has just advanced by two sizes and two gaps, so the tiled buttons start one slot past
		// the first one and leave a slot empty. This button ignores x and is right-aligned by its
		// own formula.
		s0=new GameObject();
		sr=s0.AddComponent<SpriteRenderer>();
		sp=null;
		tex=(Texture2D)Resources.Load("buttonBackground");
		sp=Sprite.Create(tex,new Rect(0.0f,0.0f,tex.width,tex.height),new Vector2(0.5f, 0.5f));
		sr.sprite =sp;
		bis=s0.AddComponent<ButtonInfoScript>();
		bis.m_buttonID="tool";
		bis.m_buttonIndex=1;
		// resize
		s0.transform.localScale=new Vector3(size/sr.bounds.size.x,size/sr.bounds.size.y,1.0f);
		// The centre is one gap and one size in from the right edge plus size/2, offset by the
		// game X of screen 0. With width 36, size 2 and gap 0.32, that is 36-0.32-2+1 = 34.68
		// units from the left edge.
		s0.transform.position=new Vector3(getScreenWidthInGame()-gap-size+size/2.0f+screenXtoGame(0.0f),y,-6.0f);
		s0.transform.parent=buttonsObj.transform;
		// sub
		sub=new GameObject();
		sr=sub.AddComponent<SpriteRenderer>();
		tex=(Texture2D)Resources.Load("ButtonIconPlay");
		sp=null;
		sp=Sprite.Create(tex,new Rect(0.0f,0.0f,tex.width,tex.height),new Vector2(0.5f, 0.5f));
		sr.sprite =sp;
		sub.transform.localScale=new Vector3(size*0.6f/sr.bounds.size.x,size*0.6f/sr.bounds.size.y,1.0f);;
		sub.transform.position=new Vector3(getScreenWidthInGame()-gap-size+size/2.0f+screenXtoGame(0.0f),y,-6.18f);
		sub.transform.parent=s0.transform;

		// new icon
		s0=new GameObject();
		sr=s0.AddComponent<SpriteRenderer>();
		sp=null;
		tex=(Texture2D)Resources.Load("buttonBackground");
		sp=Sprite.Create(tex,new Rect(0.0f,0.0f,tex.width,tex.height),new Vector2(0.5f, 0.5f));
		sr.sprite =sp;
		bis=s0.AddComponent<ButtonInfoScript>();
		bis.m_buttonID="tool";
		bis.m_buttonIndex=2;
		// resize
		s0.transform.localScale=new Vector3(size/sr.bounds.size.x,size/sr.bounds.size.y,1.0f);
		// Sits one slot left of button 1, with two gaps and two sizes in from the right edge:
		// 36-0.64-4+1 = 32.36 with the numbers above.
		s0.transform.position=new Vector3(getScreenWidthInGame()-gap*2.0f-size*2.0f+size/2.0f+screenXtoGame(0.0f),y,-6.0f);
		s0.transform.parent=buttonsObj.transform;
		// sub
		sub=new GameObject();
		sr=sub.AddComponent<SpriteRenderer>();
		tex=(Texture2D)Resources.Load("ButtonIconPlay");
		sp=null;
		sp=Sprite.Create(tex,new Rect(0.0f,0.0f,tex.width,tex.height),new Vector2(0.5f, 0.5f));
		sr.sprite =sp;
		sub.transform.localScale=new Vector3(size*0.6f/sr.bounds.size.x,size*0.6f/sr.bounds.size.y,1.0f);;
		sub.transform.position=new Vector3(getScreenWidthInGame()-gap*2.0f-size*2.0f+size/2.0f+screenXtoGame(0.0f),y,-6.18f);
		sub.transform.parent=s0.transform;

		// Makes one "tiled" button per entry of m_curResList, whose values index m_resList. The
		// ButtonInfoScript index is that resource index, not the loop position. Missing objects
		// are skipped without advancing x, so the drawn buttons stay packed.
		for(int i=0;i<m_curResList.Count;i++)
		{
			GameObject gg_obj=m_resList[m_curResList[i]];
			if(gg_obj)
			{
				GameObject s=new GameObject();
				sr=s.AddComponent<SpriteRenderer>();
				sp=null;
				tex=(Texture2D)Resources.Load("buttonBackground");
				sp=Sprite.Create(tex,new Rect(0.0f,0.0f,tex.width,tex.height),new Vector2(0.5f, 0.5f));
				sr.sprite =sp;
				bis=s.AddComponent<ButtonInfoScript>();
				bis.m_buttonID="tiled";
				bis.m_buttonIndex=m_curResList[i];
				// resize
				s.transform.localScale=new Vector3(size/sr.bounds.size.x,size/sr.bounds.size.y,1.0f);
				s.transform.position=new Vector3(x,y,-6.0f);
				s.transform.parent=buttonsObj.transform;
				// sub
				sub=new GameObject();
				sr=sub.AddComponent<SpriteRenderer>();
				// Each listed object must carry a DrawableItemScript. The icon prefers its
				// m_iconImage and falls back to the object's own SpriteRenderer sprite.
				if(gg_obj.GetComponent<DrawableItemScript>().m_iconImage)
				{
					sr.sprite=gg_obj.GetComponent<DrawableItemScript>().m_iconImage;
				}
				else
				{
					SpriteRenderer gg_obj_sr=gg_obj.GetComponent<SpriteRenderer>();
					if(gg_obj_sr)
					{
						sr.sprite=gg_obj_sr.sprite;
					}
				}
				sub.transform.localScale=new Vector3(size*0.6f/sr.bounds.size.x,size*0.6f/sr.bounds.size.y,1.0f);
				sub.transform.position=new Vector3(x,y,-6.18f);
				sub.transform.parent=s.transform;
				// Only buttons that were drawn move x on, by one size plus one gap.
				x+=size+gap;
			}
		}
	}

	public void onPutRewardOnDebueMode(){
		// Runs only when the PlayerPrefs string "cfdebug" equals "yes"; any other value returns
		// before anything is spawned or changed.
		string cfdebug = PlayerPrefs.GetString ("cfdebug");
		Debug.Log ("onPutRewardOnDebueMode: "+cfdebug);
		if(cfdebug==null) return;
		if(cfdebug!="yes")return;

		// First drop is a random "sceneReward" for the current theme and colour, placed 8 units to
		// the right of the player.
		GameObject bb = putObjectToScene (m_resManager.getLidByThemeRandom(m_mapTheme,"sceneReward",m_mapColor), m_player.transform.position + new Vector3 (8.0f, 0.0f, 0.0f));
		RewardCommonScript rcs = bb.GetComponent<RewardCommonScript>();
		// Without a RewardCommonScript the method ends here, skipping the second drop, the
		// currency grant and the refill.
		if(rcs==null)return;
		// Gun rewards get a ShowTextDlgScript carrying the localized "Pick up" text.
		if(rcs.m_type=="gun"){
			ShowTextDlgScript stds= bb.AddComponent<ShowTextDlgScript>();
			stds.m_mode="";
			stds.m_text=GDataClassScript.Instance.getStr("Pick up"); 
		}

		bb.tag="reward";
		bb.layer=LayerMask.NameToLayer("reward");
		BoxCollider2D bc2d = bb.GetComponent<BoxCollider2D>();
		// An existing BoxCollider2D is left as it is; only a newly added one is made a trigger.
		if (bc2d == null) {
			bc2d = bb.AddComponent<BoxCollider2D> ();
			bc2d.isTrigger = true;
		}
		// Schedules removal after 6 seconds, whatever happens to the object meanwhile.
		Destroy (bb, 6.0f);
		// Second drop is a random "sceneGun", 5 units to the right of the player, prepared the
		// same way.
		bb= putObjectToScene (m_resManager.getLidByThemeRandom(m_mapTheme,"sceneGun", m_mapColor), m_player.transform.position + new Vector3 (5.0f, 0.0f, 0.0f));
		rcs = bb.GetComponent<RewardCommonScript>();
		if(rcs==null)return;
		if(rcs.m_type=="gun"){
			ShowTextDlgScript stds= bb.AddComponent<ShowTextDlgScript>();
			stds.m_mode="";
			stds.m_text=GDataClassScript.Instance.getStr("Pick up"); 
		}
		bb.tag="reward";
		bb.layer=LayerMask.NameToLayer("reward");
		bc2d = bb.GetComponent<BoxCollider2D>();
		if (bc2d == null) {
			bc2d = bb.AddComponent<BoxCollider2D> ();
			bc2d.isTrigger = true;
		}
		Destroy (bb, 6.0f);

		GDataClassScript.Instance.m_gemsCount += 100;
		GDataClassScript.Instance.m_coinsCount += 100;

		// Refills HP and MP to their maxima. updateInfo and updateUI then refresh the displays so
		// the new values and the +100 currencies show.
		m_playerInfo.m_hp = m_playerInfo.m_hpMax;
		m_playerInfo.m_mp = m_playerInfo.m_mpMax;
		m_playerInfo.updateInfo ();
		GDataClassScript.Instance.updateUI ();

		GDataClassScript.Instance.saveLog ("system", "onPutRewardOnDebueMode", null);
	}

	// message

	public void onPushMsg(string c_msg,string c_userid)
	{
		// Sends c_msg as a LeanCloud push alert to installations whose "mobileUser" equals
		// c_userid. SendAsync is not awaited, so the method returns before delivery, and the
		// continuation only logs success or the exception message.
		AVPush push = new AVPush();
		push.Alert = c_msg;
		// 构建对象
		push.Query = AVInstallation.Query
			.WhereEqualTo("mobileUser", c_userid);

		Task task = push.SendAsync().ContinueWith(t1 => {
			if (!t1.IsFaulted) {
				Debug.Log ("pushed");
			} else {
				Debug.Log ("push error: "+t1.Exception.Message);
			}
		});
	}


	public void onButtonSystemMenus()
	{
		// Opens the edit-mode system menu through the camera's CameraConMainScript, passing
		// UIEditModeMask; GameObject.Find yields null if no such active object exists.
		Camera.main.GetComponent<CameraConMainScript>().showThisUI(m_editModeSysMenuUI,GameObject.Find("UIEditModeMask"));
	}

	// for iphone xcode invoke

	public void onxcodeCommand(string c_com)
	{
		// Ignores c_com, adds 100 gems and refreshes the UI.
		GDataClassScript.Instance.m_gemsCount+=100;
		GDataClassScript.Instance.updateUI();
	}

	// network

	public void savePlayerPos()
	{
		// Packs user, map, map bounds, player tile position, hp and mp under byte keys 1 to 10,
		// then sends them as custom event 108. A receiver must read the same keys and code.
		Dictionary<byte,object> dict=new Dictionary<byte, object>();
		dict.Add(1,GDataClassScript.Instance.m_curUserID);
		dict.Add(2,GDataClassScript.Instance.m_curMap);
		dict.Add(3,GDataClassScript.Instance.m_mapStartX);
		dict.Add(4,GDataClassScript.Instance.m_mapStartY);
		dict.Add(5,GDataClassScript.Instance.m_mapEndX);
		dict.Add(6,GDataClassScript.Instance.m_mapEndY);
		Vector2 tpos=getPlayerTiledPos();

		// The int cast truncates toward zero, so a tile x of 3.7 becomes 3 and -0.5 becomes 0.
		dict.Add(7,(int)tpos.x);
		dict.Add(8,(int)tpos.y);

		dict.Add(9,m_player.GetComponent<PlayerScript>().m_hp);
		dict.Add(10,m_player.GetComponent<PlayerScript>().m_mp);
		PhotonNetwork.sendCustomDict(108,dict);
		// for self
		m_player.GetComponent<PlayerScript>().save();
		Debug.Log("save: "+GDataClassScript.Instance.m_curUserID);
	}

	// store
	public void onShowStore(GameObject c_obj)
	{
		// Pauses scaled time, then opens the store for the clicked object, passing its item lid
		// and the object itself. c_obj must carry a DrawableItemScript.
		Time.timeScale=0.0f;
		GameObject buyDlg=(GameObject)Resources.Load("UIStoreDlg");
		if(buyDlg)
		{
			buyDlg=GameObject.Instantiate(buyDlg) as GameObject;
			buyDlg.GetComponentInChildren<UIStoreScript>().m_storeLid=c_obj.GetComponent<DrawableItemScript>().m_itemLid;
			buyDlg.GetComponentInChildren<UIStoreScript>().m_objInGame=c_obj;
			if(m_gameMode==1){
				buyDlg.transform.parent=m_RPGGameUI.transform;	
			}else{
				buyDlg.transform.parent=m_gameMode1UI.transform;
			}

			GDataClassScript.Instance.handleUI (buyDlg);

			buyDlg.GetComponent<RectTransform>().anchoredPosition=new Vector2(0.0f,0.0f);
			// A height/width ratio below 1.7333333 shrinks the dialog to 80%: 1280x1920 gives 1.5.
			// Taller screens keep full scale: 1080x1920 gives about 1.78.
			if (((float)Screen.height / (float)Screen.width) < 1.7333333f) {
				buyDlg.GetComponent<RectTransform>().localScale=new Vector3(0.8f,0.8f,1.0f);	
			} else {
				buyDlg.GetComponent<RectTransform>().localScale=new Vector3(1.0f,1.0f,1.0f);	
			}
		}
	}


	public void onButtonItemBuild()
	{
		// Opens the item list with four fixed entries and, unlike the store, leaves timeScale
		// unchanged.
		GameObject buyDlg=(GameObject)Resources.Load("UIItemListDlg");
		if(buyDlg)
		{
			buyDlg=GameObject.Instantiate(buyDlg) as GameObject;
			if(m_gameMode==1){
				buyDlg.transform.parent=m_RPGGameUI.transform;	
			}else{
				buyDlg.transform.parent=m_gameMode1UI.transform;
			}

			GDataClassScript.Instance.handleUI (buyDlg);

			buyDlg.GetComponent<RectTransform>().anchoredPosition=new Vector2(0.0f,0.0f);
			buyDlg.GetComponent<RectTransform>().localScale=new Vector3(1.0f,1.0f,1.0f);
			buyDlg.GetComponentInChildren<ItemListScript>().m_ui=m_gameMode1UI;
			buyDlg.GetComponentInChildren<ItemListScript>().addItem("lgrswordTorchA");
			buyDlg.GetComponentInChildren<ItemListScript>().addItem("lgrbonfires");
			buyDlg.GetComponentInChildren<ItemListScript>().addItem("lgrswordAxeA");
			buyDlg.GetComponentInChildren<ItemListScript>().addItem("lgrcrystalWorker");
		}
	}

	public void onButtonItemBag()
	{
		// Outside "sfGame" the gun shop opens instead and the next line returns; only "sfGame"
		// goes on to the bag.
		if (GDataClassScript.Instance.m_curGame != "sfGame") {
			this.onShowGunShop ();
		}
		if (GDataClassScript.Instance.m_curGame != "sfGame")return;

		GameObject buyDlg=null;
		//load ui
		if (Screen.width > Screen.height) {
			buyDlg=(GameObject)Resources.Load("UIBagDlgH");
		} else {
			buyDlg=(GameObject)Resources.Load("UIBagDlg");
		}

		//instantialize

		if(buyDlg)
		{
			buyDlg=GameObject.Instantiate(buyDlg) as GameObject;
			if(m_gameMode==1){
				buyDlg.transform.parent=m_RPGGameUI.transform;	
			}else{
				buyDlg.transform.parent=m_gameMode1UI.transform;
			}
			GDataClassScript.Instance.handleUI (buyDlg);
			buyDlg.GetComponent<RectTransform>().anchoredPosition=new Vector2(0.0f,0.0f);
			// The 80% shrink applies only in portrait, using the same 1.7333333 threshold as the
			// store; landscape always uses full scale.
			if (Screen.width < Screen.height) {
				if (((float)Screen.height / (float)Screen.width) < 1.7333333f) {
					buyDlg.GetComponent<RectTransform>().localScale=new Vector3(0.8f,0.8f,1.0f);	
				} else{
					buyDlg.GetComponent<RectTransform>().localScale=new Vector3(1.0f,1.0f,1.0f);	
				}
			} else {
				buyDlg.GetComponent<RectTransform>().localScale=new Vector3(1.0f,1.0f,1.0f);	
			}

			GameObject outpre=(GameObject)Resources.Load("ui/rtCameraPre");
			outpre=GameObject.Instantiate(outpre) as GameObject;
			// Instantiate names the copy with a "(Clone)" suffix, so the name is reset to the
			// plain prefab name.
			outpre.name="rtCameraPre";
		}
	}

	public void onButtonItemBag(UnityEngine.EventSystems.BaseEventData arg0)
	{
		// Event-system entry point; arg0 is ignored.
		onButtonItemBag ();
	}

	public void onButtonPause(UnityEngine.EventSystems.BaseEventData arg0)
	{
		// The pause menu stays closed while hp is zero or below.
		if (m_playerInfo.m_hp <= 0.0f)return;
		Camera.main.GetComponent<CameraConMainScript>().showThisUI(m_gameModeSysMenuUI,null);
	}


	public void onButtonOutToShip(UnityEngine.EventSystems.BaseEventData arg0)
	{
		// Replaces the current UI with a fresh ConMode1 and spawns the player at "Ship". The old
		// UI is renamed and deactivated before Destroy because Destroy waits until the frame ends,
		// and the GameObject.Find calls below skip inactive objects.
		if(m_gameUI)
		{
			m_gameUI.name="UIOLD";
			m_gameUI.SetActive(false);
			Destroy(m_gameUI);
			m_gameUI=null;
		}
		m_resUI=null;m_searchUI=null;m_itemMenuUI=null;
		// On first run the item lists are cleared and reloaded from local storage. On later runs,
		// state is saved instead when m_saveWhenEnter is set. Clearing m_firstRun afterwards makes
		// the reload happen only once.
		if (GDataClassScript.Instance.m_firstRun) {
			GDataClassScript.Instance.m_itemList.Clear ();
			GDataClassScript.Instance.m_sceneItemList.Clear ();
			GDataClassScript.Instance.loadFromLoc (PlayerScript.getPlayerInfo());
		} else if(m_saveWhenEnter) {
			GDataClassScript.Instance.saveToLoc(null);
		}
		GDataClassScript.Instance.m_firstRun = false;

		GameObject gg=null;
		gg=(GameObject)Resources.Load("ui/ConMode1");
		if(gg)
		{
			gg=GameObject.Instantiate(gg) as GameObject;
			GDataClassScript.Instance.handleUI(gg);
			if(gg.GetComponent<RectTransform>())
				gg.GetComponent<RectTransform>().anchoredPosition=new Vector2(0.0f,0.0f);
			gg.name="NewUIAndButton";
			m_gameMode1UI=gg;
			m_gameUI=gg;
			// UINoteLabel must exist in the new UI, since SetActive is called on the result with
			// no null check.
			GDataClassScript.Instance.m_noteLabel=GameObject.Find("UINoteLabel");
			GDataClassScript.Instance.m_noteLabel.SetActive(false);

			m_conButton=GameObject.Find("UIButtonCon");
			relinkUI();
			updateGameModeUI();
			// Nothing about the player is created or reset unless an active object named "Ship"
			// exists.
			GameObject shipObj=GameObject.Find("Ship");
			if(shipObj)
			{
				m_player=m_resManager.makeObjectByLid(m_resManager.getLidByTheme(m_mapTheme,"player",m_mapColor));
				if(m_player)
				{
					m_player.transform.position=shipObj.transform.position;
					m_player.SetActive(true);
					m_player.name="Player";
					m_player.GetComponent<PlayerScript>().m_gameMode=m_gameMode;
					// Mode 2 adds a Shadow instance as a child, so it follows the player.
					if(m_gameMode==2)
					{
						// add a mask room

						GameObject sm=(GameObject)Resources.Load("Shadow");
						sm=GameObject.Instantiate(sm) as GameObject;
						sm.transform.position=m_player.transform.position;
						sm.transform.parent=m_player.transform;
					}
					Rigidbody2D rb2d=m_player.GetComponent<Rigidbody2D>();
					if(rb2d)
					{
						// A kinematic body ignores forces and gravity, so the player stays at the
						// ship position.
						rb2d.isKinematic=true;
					}
					Camera.main.gameObject.GetComponent<CameraConMainScript>().targetObj=m_player;	
					Camera.main.gameObject.GetComponent<CameraConMainScript>().m_act=2;
					// Snaps the camera to the player's x and y and keeps its own z.
					Camera.main.gameObject.transform.position=new Vector3(m_player.transform.position.x,m_player.transform.position.y,Camera.main.gameObject.transform.position.z);
					// DontRequireReceiver avoids an error when no component handles startRun.
					m_player.SendMessage("startRun",SendMessageOptions.DontRequireReceiver);
				}

				if(m_player)
				{
					Debug.Log("find player");
					m_player.GetComponent<PlayerScript>().enabled=true;
					m_player.GetComponent<PlayerScript>().relinkUI();
					m_player.GetComponent<PlayerScript>().updateInfo();
				}

				if(m_player)
				{
					PlayerScript ps=m_player.GetComponent<PlayerScript>();
					if(ps)
					{
						// Resets the attack, left-gun attack and jump counters for the new run.
						ps.m_attackCount=0;
						ps.m_leftGunAttackCount=0;
						ps.m_jumpCount=0;
					}
				}
			}
		}
	}

	public void showBuyGems()
	{
		GameObject mmobj=(GameObject)Resources.Load("commonDlgCanClosePre");
		if(mmobj)
		{
			mmobj=GameObject.Instantiate(mmobj) as GameObject;
			if(m_gameMode==1){
				mmobj.transform.parent=m_RPGGameUI.transform;	
			}else{
				mmobj.transform.parent=m_gameMode1UI.transform;
			}
			GDataClassScript.Instance.handleUI(mmobj);
			// Starts at y 400 in its parent, and the added MoveToScriptForUI is given destination
			// (0,0).
			mmobj.GetComponent<RectTransform>().anchoredPosition=new Vector2(0.0f,400.0f);
			mmobj.GetComponent<RectTransform>().localScale=new Vector3(1.0f,1.0f,1.0f);	
			m_commonDlg=mmobj;

			mmobj.GetComponent<OnDeleteThisScript>().m_dontPlay=true;

			MoveToScriptForUI mtui=mmobj.AddComponent<MoveToScriptForUI>();
			mtui.m_dest=new Vector2(0.0f,0.0f);
			CommonDlgScript cds=mmobj.GetComponent<CommonDlgScript>();
			if(cds)
			{
				// Tagged "buygems"; title and button text are localized through getStr.
				cds.m_tag="buygems";
				cds.m_title.text=GDataClassScript.Instance.getStr("You do not have enough gems, do you want to buy same gems?");
				cds.m_buttonText.text=GDataClassScript.Instance.getStr("Ok");
			}
		}
	}

	public void buyGems()
	{
		// Pauses time and picks the portrait or landscape shop, then fills it with two "iap"
		// entries.
		Time.timeScale=0.0f;
		GameObject buyDlg=null;
		if(Screen.height>Screen.width)
		{
			buyDlg=(GameObject)Resources.Load("ShopDlgP");
		}else{
			buyDlg=(GameObject)Resources.Load("ShopDlg");
		}

		if(buyDlg)
		{
			buyDlg=GameObject.Instantiate(buyDlg) as GameObject;
			if(m_gameMode==1){
				buyDlg.transform.parent=m_RPGGameUI.transform;	
			}else{
				buyDlg.transform.parent=m_gameMode1UI.transform;
			}
			GDataClassScript.Instance.handleUI(buyDlg);
			buyDlg.GetComponent<RectTransform>().anchoredPosition=new Vector2(0.0f,0.0f);
			buyDlg.GetComponent<RectTransform>().localScale=new Vector3(1.0f,1.0f,1.0f);
			buyDlg.GetComponent<OnDeleteThisScript>().m_dontPlay=true;
			ShopScript ss=buyDlg.GetComponentInChildren<ShopScript>();
			if(ss)
			{

				ss.addItem("com.fenvato.sfgame.400gems","iap",0.99f,400,"item/reward/gemsIcon",GDataClassScript.Instance.getStr("400 Gems"),GDataClassScript.Instance.getStr("400 Gems"));
				ss.addItem("com.fenvato.sfgame.1800gems","iap",2.99f,1800,"item/reward/gemsIcon",GDataClassScript.Instance.getStr("1800 Gems"),GDataClassScript.Instance.getStr("1800 Gems"));
				// Relist runs only after every entry has been added.
				ss.Relist();
			}
		}
	}

	public void onShowGunShop()
	{
		// Same shop path as buyGems, but OnDeleteThisScript is left untouched. The entries are
		// typed "gems", "coins", "ad" or "iap".
		Time.timeScale=0.0f;
		GameObject buyDlg=null;
		if(Screen.height>Screen.width)
		{
			buyDlg=(GameObject)Resources.Load("ShopDlgP");
		}else{
			buyDlg=(GameObject)Resources.Load("ShopDlg");
		}

		if(buyDlg)
		{
			buyDlg=GameObject.Instantiate(buyDlg) as GameObject;
			if(m_gameMode==1){
				buyDlg.transform.parent=m_RPGGameUI.transform;	
			}else{
				buyDlg.transform.parent=m_gameMode1UI.transform;
			}
			GDataClassScript.Instance.handleUI(buyDlg);
			buyDlg.GetComponent<RectTransform>().anchoredPosition=new Vector2(0.0f,0.0f);
			buyDlg.GetComponent<RectTransform>().localScale=new Vector3(1.0f,1.0f,1.0f);
			ShopScript ss=buyDlg.GetComponentInChildren<ShopScript>();
			if(ss)
			{
				ss.addItem("lgrGun_e","gems",1,1,"","","");
				ss.addItem("lgrGun_g","coins",1,1,"","","");
				ss.addItem("GunD","coins",1,1,"","","");
				ss.addItem("GunF","coins",1,1,"","","");
				ss.addItem("lgr18x0","ad",1,1,"","","");
				ss.addItem("lgr19x0","coins",1,1,"","","");
				ss.addItem("lgrHelperGun","coins",1,1,"","","");
				ss.addItem("com.fenvato.dungeongame.5gems","ad",1,5,"item/reward/gemsIcon","5个宝石","5个宝石");
				ss.addItem("100gems","iap",0.99f,100,"item/reward/gemsIcon","100个宝石","100个宝石");
				ss.Relist();
			}
		}
	}

	public void onButtonSeachBack()
	{
		// timeScale persists across scene loads, so it is restored to 1 before the title scene
		// loads.
		Time.timeScale = 1;
		Application.LoadLevel ("TilteScene");
	}

	public void onButtonSeachPlay()
	{
        // Increments the remote "trycount" and saves without waiting; skipped when m_infoObj is
        // null.
        if (m_infoObj != null) {
            m_infoObj ["trycount"] = m_infoObj.Get<int> ("trycount") + 1;
		    m_infoObj.SaveAsync ();
        }

		gotoGameMode();
		// The flag is cleared before the query and set, with m_userObj, on the first user whose
		// playername matches m_userid. The break ignores later matches. A ContinueWith without a
		// scheduler runs on a thread-pool thread.
		m_userObjGeted = false;
		AVUser.Query.WhereEqualTo ("playername", m_userid).FindAsync().ContinueWith(t => {
			if(!t.IsFaulted)
			{
				foreach (var obj in t.Result) {
					m_userObj = obj;
					m_userObjGeted = true;
					Debug.Log ("user info geted");
					break;
				}
			}
		});
		// notify player
		sendMsgToThisPlayer(GDataClassScript.Instance.m_username+" has entered your dungeon","msg","enter",false);
	}

	/// <summary>
	/// Coroutine that waits for www to finish. On error, a cache load deletes the local file that
	/// failed, while a web load only logs. On success, a web load writes the bytes to filePath and
	/// a cache load just logs. onFileDownloaded(filePath) is called in every case, errors included.
	/// </summary>
	IEnumerator DoLoad(WWW www, string filePath, bool web)
	{
		yield return www;
		// check for errors
		if (www.error != null) {
			if (!web) {
				File.Delete (filePath);
			}
			Debug.Log ("WWW ERROR " + www.error);
		}
		else
		{
			if(web)
			{
				Debug.Log ("SAVING DOWNLOAD  " + www.url + " to " + filePath);
				File.WriteAllBytes (filePath, www.bytes);
				Debug.Log ("SAVING DONE  " + www.url + " to " + filePath);
			}
			else
			{
				Debug.Log ("SUCCESS CACHE LOAD OF " + www.url);
			}
		}
		onFileDownloaded(filePath);
	}
}
