/*
 * Keeps four pools of prebuilt, inactive GameObjects (min, mid, big and smoke), each filled by its
 * init method and handed out by its get method. Each init instantiates c_size copies of a prefab,
 * names them after this object plus their index and deactivates them. Each get scans forward from
 * a saved position for a copy that is inactive and returns it, or null when none is found. A get
 * called before its init sees a size of zero and returns null.
 */
using UnityEngine;

public class CacheScript : MonoBehaviour {
	private GameObject[] m_listMin;
	private int m_listMinSize;
	private int m_listMinLastPos;

	private GameObject[] m_listMid;
	private int m_listMidSize;
	private int m_listMidLastPos;

	private GameObject[] m_listBig;
	private int m_listBigSize;
	private int m_listBigLastPos;

	private GameObject[] m_listSmoke;
	private int m_listSmokeSize;
	private int m_listSmokeLastPos;

	public CacheScript(){
	}

	// Update is called once per frame
	void Update () {}


	//min
	public void initMinCache(GameObject c_obj,int c_size){
		m_listMin=new GameObject[c_size];
		m_listMinSize=c_size;
		for (int i = 0; i < c_size; i++) {
			m_listMin[i]=(GameObject)Instantiate(c_obj);
			m_listMin[i].name=base.gameObject.name+"_"+i.ToString();
			m_listMin[i].SetActive (false);
		}
	}

	public GameObject getMinObj(){
		// The saved position wraps to 0 once it reaches four fifths of the size, using integer
		// division: size 10 wraps at 8, while any size below 5 gives 0, so every scan starts at
		// the front.
		if (m_listMinLastPos >= (m_listMinSize/5*4)) {
			m_listMinLastPos=0;
		}
		//리스트의 후반을 담당한다.
		for (int i = m_listMinLastPos; i < m_listMinSize; i++) {
			if(m_listMin[i]!=null && !m_listMin[i].activeSelf){
				// The next scan starts after the returned copy.
				m_listMinLastPos=i+1;
				return m_listMin[i];
			}
		}
		return null;
	}

	//mid
	public void initMidCache(GameObject c_obj,int c_size){
		m_listMid=new GameObject[c_size];
		m_listMidSize=c_size;
		for (int i = 0; i < c_size; i++) {
			m_listMid[i]=(GameObject)Instantiate(c_obj);
			m_listMid[i].name=base.gameObject.name+"_"+i.ToString();
			m_listMid[i].SetActive (false);
		}
	}
	
	public GameObject getMidObj(){
		if (m_listMidLastPos >= (m_listMidSize/5*4)) {
			m_listMidLastPos=0;
		}
		//리스트의 후반을 담당한다.
		for (int i = m_listMidLastPos; i < m_listMidSize; i++) {
			if(m_listMid[i]!=null && !m_listMid[i].activeSelf){
				// Unlike the min pool, the saved position stays on the returned copy, so the next
				// scan checks it first and skips it only if it has been activated.
				m_listMidLastPos=i;
				return m_listMid[i];
			}
		}
		return null;
	}

	//big
	public void initBigCache(GameObject c_obj,int c_size){
		m_listBig=new GameObject[c_size];
		m_listBigSize=c_size;
		for (int i = 0; i < c_size; i++) {
			m_listBig[i]=(GameObject)Instantiate(c_obj);
			m_listBig[i].name=base.gameObject.name+"_"+i.ToString();
			m_listBig[i].SetActive (false);
		}
	}
	
	public GameObject getBigObj(){
		if (m_listBigLastPos >= (m_listBigSize/5*4)) {
			m_listBigLastPos=0;
		}
		//리스트의 후반을 담당한다.
		for (int i = m_listBigLastPos; i < m_listBigSize; i++) {
			if(m_listBig[i]!=null && !m_listBig[i].activeSelf){
				m_listBigLastPos=i;
				return m_listBig[i];
			}
		}
		return null;
	}

	//smoke
	public void initSmokeCache(GameObject c_obj,int c_size){
		m_listSmoke=new GameObject[c_size];
		m_listSmokeSize=c_size;
		for (int i = 0; i < c_size; i++) {
			m_listSmoke[i]=(GameObject)Instantiate(c_obj);
			m_listSmoke[i].name=base.gameObject.name+"_"+i.ToString();
			// Smoke copies have m_useCache set on their OnDeleteThisScript, when they have one,
			// before being deactivated.
			OnDeleteThisScript script=m_listSmoke[i].GetComponent<OnDeleteThisScript>();
			if (script) {
				script.m_useCache=true;
			}
			m_listSmoke[i].SetActive (false);
		}
	}
	
	public GameObject getSmokeObj(){
		if (m_listSmokeLastPos >= (m_listSmokeSize/5*4)) {
			m_listSmokeLastPos=0;
		}
		for (int i = m_listSmokeLastPos; i < m_listSmokeSize; i++) {
			if(m_listSmoke[i]!=null && !m_listSmoke[i].activeSelf){
				m_listSmokeLastPos=i;
				return m_listSmoke[i];
			}
		}
		return null;
	}
}
