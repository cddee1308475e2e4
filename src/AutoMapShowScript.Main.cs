using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using LeanCloud;

// The main part of AutoMapShowScript: loads the map that the scene config names, shows it and keeps its tiles.
public partial class AutoMapShowScript : MonoBehaviour
{
	public GameObject m_player;
	public PlayerScript m_playerInfo;
	public ResManagerScript m_resManager;
	public string m_mapTheme="";
	public string m_mapColor="";
	public List<int> m_curResList=new List<int>();
	public List<GameObject> m_resList=new List<GameObject>();
	// 1: platformer with gravity (PlayerScript.Start), 2: top-down with the "Shadow" mask
	public int m_gameMode=1;
	public GameObject m_RPGGameUI;
	public GameObject m_gameMode1UI;
	public GameObject m_gameUI;
	public GameObject m_resUI;
	public GameObject m_searchUI;
	public GameObject m_itemMenuUI;
	public GameObject m_editModeSysMenuUI;
	public GameObject m_gameModeSysMenuUI;
	public bool m_saveWhenEnter;
	public GameObject m_conButton;
	public GameObject m_commonDlg;
	public AVObject m_infoObj;
	public AVUser m_userObj;
	public bool m_userObjGeted;
	public string m_userid;
	public string m_mapid;
	public int m_mode;
	public float m_tiledWdith=1.0f;
	public float m_tiledHeight=1.0f;
	public int m_width;
	public int m_height;
	public GameObject m_testModeEndUI;
	public GameObject m_testModeSucceedUI;
	public GameObject m_waitIconUI;

	SceneLoadConfigScript m_sceneConfig;
	// the items on each tile, [x,y], the last put on top
	List<DrawableItemScript>[,] m_tiled=new List<DrawableItemScript>[0,0];

	void Start()
	{
		m_resManager=GetComponent<ResManagerScript>();
		GameObject sceneInfo=GameObject.Find("SceneInfo");
		if(sceneInfo==null)
		{
			sceneInfo=GameObject.Find("DefSceneInfo");
		}
		if(sceneInfo)
		{
			m_sceneConfig=sceneInfo.GetComponent<SceneLoadConfigScript>();
		}
		if(m_sceneConfig)
		{
			string path=Path.Combine(Application.dataPath,"Resources","maps",m_sceneConfig.m_mapName+".json");
			StartCoroutine(DoLoad(new WWW("file://"+path),path,false));
		}
	}

	void Update()
	{
		// onButtonOutToShip sets m_player only
		if(m_player)
		{
			m_playerInfo=m_player.GetComponent<PlayerScript>();
		}
	}

	// screen

	public float getScreenWidthInGame()
	{
		return GDataClassScript.Instance.getScreenWidthInGame();
	}

	public float screenXtoGame(float c_x)
	{
		return Camera.main.transform.position.x+(c_x/Screen.width-0.5f)*getScreenWidthInGame();
	}

	public float screenYtoGame(float c_y)
	{
		return Camera.main.transform.position.y+(c_y/Screen.height-0.5f)*Camera.main.orthographicSize*2.0f;
	}

	public float gameYtoScreen(float c_y)
	{
		return ((c_y-Camera.main.transform.position.y)/(Camera.main.orthographicSize*2.0f)+0.5f)*Screen.height;
	}

	// map

	public void onFileDownloaded(string c_filePath)
	{
		// DoLoad deletes a file it could not read: the map stays empty
		if(!File.Exists(c_filePath))return;
		LitJson.JsonData map=LitJson.JsonMapper.ToObject(File.ReadAllText(c_filePath));
		m_width=(int)map["width"];
		m_height=(int)map["height"];
		m_tiledWdith=map["tiledWidth"].IsDouble?(float)(double)map["tiledWidth"]:(int)map["tiledWidth"];
		m_tiledHeight=map["tiledHeight"].IsDouble?(float)(double)map["tiledHeight"]:(int)map["tiledHeight"];
		m_mapTheme=(string)map["theme"];
		m_mapColor=(string)map["color"];
		// what event 108 reports: the map's name, its first and its last tile
		GDataClassScript.Instance.m_curMap=Path.GetFileNameWithoutExtension(c_filePath);
		GDataClassScript.Instance.m_mapStartX=0;
		GDataClassScript.Instance.m_mapStartY=0;
		GDataClassScript.Instance.m_mapEndX=m_width-1;
		GDataClassScript.Instance.m_mapEndY=m_height-1;
		m_tiled=new List<DrawableItemScript>[m_width,m_height];
		for(int x=0;x<m_width;x++)
		{
			for(int y=0;y<m_height;y++)
			{
				m_tiled[x,y]=new List<DrawableItemScript>();
			}
		}
		LitJson.JsonData items=map["items"];
		for(int i=0;i<items.Count;i++)
		{
			int x=(int)items[i]["x"];
			int y=(int)items[i]["y"];
			GameObject obj=putObjectToScene((string)items[i]["lid"],new Vector3(x*m_tiledWdith,y*m_tiledHeight,0.0f));
			if(obj)
			{
				moveItemOnTiled(obj,x,y);
			}
		}
		StartCoroutine(loadMapRecord(GDataClassScript.Instance.m_curMap));
		// set by the scene that sent the player here (PlayerScript.onUseReward)
		if(m_sceneConfig && m_sceneConfig.m_command=="gameMode")
		{
			gotoGameMode();
		}
	}

	// What the search screen finds of another player's map: its record in Maps, whose owner is the player to tell
	// and to take coins from, and the coins that MapItems keeps on it (saveMapItems), each tied to its record.
	IEnumerator loadMapRecord(string c_mapid)
	{
		Task<IEnumerable<AVObject>> maps=new AVQuery<AVObject>("Maps").WhereEqualTo("mapid",c_mapid).FindAsync();
		while(!maps.IsCompleted)yield return null;
		if(maps.IsFaulted)yield break;
		foreach(AVObject info in maps.Result)
		{
			m_infoObj=info;
			m_userid=(string)info["playername"];
			m_mapid=c_mapid;
			break;
		}
		if(m_infoObj==null)yield break;
		Task<IEnumerable<AVObject>> items=new AVQuery<AVObject>("MapItems").WhereEqualTo("userid",m_userid).WhereEqualTo("mapid",m_mapid).FindAsync();
		while(!items.IsCompleted)yield return null;
		if(items.IsFaulted)yield break;
		foreach(AVObject item in items.Result)
		{
			int x=item.Get<int>("x");
			int y=item.Get<int>("y");
			GameObject coins=putObjectToScene("lgrsomeCoins",new Vector3(x*m_tiledWdith,y*m_tiledHeight,0.0f));
			moveItemOnTiled(coins,x,y);
			RewardCommonScript rcs=coins.GetComponent<RewardCommonScript>();
			rcs.m_serverItemID=item.ObjectId;
			// a "coinsBag" keeps the count of the coins dropped
			rcs.m_count=int.Parse((string)item["value"]);
		}
	}

	public GameObject putObjectToScene(string c_lid,Vector3 c_pos)
	{
		GameObject obj=m_resManager.makeObjectByLid(c_lid);
		if(obj==null)return null;
		// named by its lid, so the map's "Ship" is found by onButtonOutToShip
		obj.name=c_lid;
		obj.transform.position=c_pos;
		obj.SetActive(true);
		DrawableItemScript dis=obj.GetComponent<DrawableItemScript>();
		if(dis)
		{
			dis.m_map=this;
			dis.m_resManager=m_resManager;
			dis.m_lid=c_lid;
			dis.m_startTiledX=(int)(c_pos.x/m_tiledWdith);
			dis.m_startTiledY=(int)(c_pos.y/m_tiledHeight);
			// in the scene, not in an editor: enemies may wake up
			dis.m_sceneMode=2;
		}
		obj.SendMessage("startRun",SendMessageOptions.DontRequireReceiver);
		return obj;
	}

	public void putAndMoveItemToScene(string c_lid)
	{
		Vector2 tpos=getPlayerTiledPos();
		int y=(int)tpos.y;
		// the nearest free tile on the player's row, the right side first
		for(int i=1;i<m_width;i++)
		{
			for(int f=1;f>=-1;f-=2)
			{
				int x=(int)tpos.x+i*f;
				if(x>=0 && x<m_width && y<m_height && getTiledInfo(x,y)==null)
				{
					GameObject obj=putObjectToScene(c_lid,new Vector3(x*m_tiledWdith,y*m_tiledHeight,0.0f));
					if(obj)
					{
						moveItemOnTiled(obj,x,y);
					}
					return;
				}
			}
		}
	}

	public Vector2 getPlayerTiledPos()
	{
		if(m_player==null)
		{
			return new Vector2(-1.0f,-1.0f);
		}
		return new Vector2((int)(m_player.transform.position.x/m_tiledWdith),(int)(m_player.transform.position.y/m_tiledHeight));
	}

	public DrawableItemScript getTiledInfo(int c_x,int c_y)
	{
		if(c_x<0 || c_y<0 || c_x>=m_tiled.GetLength(0) || c_y>=m_tiled.GetLength(1))return null;
		List<DrawableItemScript> items=m_tiled[c_x,c_y];
		for(int i=items.Count-1;i>=0;i--)
		{
			// a destroyed item no longer counts
			if(items[i])return items[i];
		}
		return null;
	}

	public void moveItemOnTiled(GameObject c_obj,int c_x,int c_y)
	{
		DrawableItemScript dis=c_obj.GetComponent<DrawableItemScript>();
		if(dis==null)return;
		foreach(List<DrawableItemScript> items in m_tiled)
		{
			items.Remove(dis);
		}
		if(c_x<0 || c_y<0 || c_x>=m_tiled.GetLength(0) || c_y>=m_tiled.GetLength(1))return;
		m_tiled[c_x,c_y].Add(dis);
	}

	// game

	public void setPlayerToNextScene(int c_mode)
	{
		// the player goes on to the next scene, as PlayerScript.OnBecameInvisible takes it
		if(m_player==null)return;
		m_player.name="FixedPlayer";
		m_player.GetComponent<PlayerScript>().enableRigidbody2D(false);
		DontDestroyOnLoad(m_player);
	}

	public void gotoGameMode()
	{
		// the HUD, and the player at the ship
		onButtonOutToShip(null);
	}

	public void sendMsgToThisPlayer(string c_text,string c_type,string c_command,bool c_flag)
	{
		onPushMsg(c_text,m_userid);
	}

	public void relinkUI()
	{
		m_itemMenuUI=GameObject.Find("UIItemMenu");
		// the rebuilt ConMode1 is the only game UI: the dialogs of mode 1 go under it too
		m_RPGGameUI=m_gameUI;
		GDataClassScript.Instance.m_mainUI=m_gameUI;
		// one system menu for both modes, hidden by updateGameModeUI until asked for
		m_gameModeSysMenuUI=GameObject.Find("UISysMenu");
		m_editModeSysMenuUI=m_gameModeSysMenuUI;
		// the new HUD shows the wallet as it is (loaded on the first run)
		GDataClassScript.Instance.updateUI();
	}

	public void updateGameModeUI()
	{
		// in the game the menus and the end panels show only when asked for (showThisUI)
		GameObject[] panels={m_editModeSysMenuUI,m_gameModeSysMenuUI,m_testModeEndUI,m_testModeSucceedUI,m_waitIconUI};
		foreach(GameObject p in panels)
		{
			if(p)
			{
				p.SetActive(false);
			}
		}
	}
}
