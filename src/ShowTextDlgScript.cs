/*
 * Shows a text bubble above this object while the player is inside its trigger, follows the object
 * every physics step, and removes the bubble on exit or destroy. On entry it creates the tiled or
 * plain dialog from Resources under the NewUIAndButton object and fills it with the getStr text.
 * For a shop item it also shows the price with a gem or coin icon. showText opens a plain dialog
 * from code and closeDlg removes it; at most one text dialog is tracked, in m_dlg. onCommand
 * instead opens a shop dialog with four fixed gun entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShowTextDlgScript : MonoBehaviour
{
    public string m_text;
    public string m_command = string.Empty;
    public List<LitJson.JsonData> m_msgList;
    public Vector3 m_posAddr = new Vector3(0.0f, 2.0f, 0.0f);
    /// <summary>
    /// The open text dialog, or null; every path that opens one destroys the previous one first.
    /// </summary>
    private GameObject m_dlg;
    /// <summary>
    /// "tiled" picks the UITextDlgTiled prefab on trigger entry, and any other value uses
    /// UITextDlg.
    /// </summary>
    public string m_mode = "tiled";
    public bool m_onShop;
    public float m_price;
    public string m_currency = "conis";

	// Use this for initialization
	void Start ()
    {
	}

    public void onCommand(string c_command)
    { 
        // The shop dialog is not stored in m_dlg, so OnTriggerExit2D, closeDlg and OnDestroy leave
        // it in place.
        GameObject prefab = (GameObject)Resources.Load("ShopDlg");
        if (prefab) {
            prefab = GameObject.Instantiate(prefab); 
            prefab.transform.parent = GameObject.Find("NewUIAndButton").transform;
            GDataClassScript.Instance.handleUI(prefab);
            // Setting transform.parent keeps the world transform, so position and scale are reset
            // afterward in the parent's space.
            prefab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);;
            prefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);;
            ShopScript ss = prefab.GetComponentInChildren<ShopScript>();
            if (ss) {
                // Four entries are added with identical remaining arguments, then Relist is called
                // once after all of them.
                ss.addItem("GunA", "coins", 1.0f, 1, string.Empty, string.Empty, string.Empty);
                ss.addItem("GunB", "coins", 1.0f, 1, string.Empty, string.Empty, string.Empty);
                ss.addItem("GunC", "coins", 1.0f, 1, string.Empty, string.Empty, string.Empty);
                ss.addItem("GunD", "coins", 1.0f, 1, string.Empty, string.Empty, string.Empty);
                ss.Relist();
            }
        }
    }


	public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            // A dialog still open from an earlier entry is destroyed first, so re-entering never
            // stacks two.
            if (m_dlg)
            {
                GameObject.Destroy(m_dlg);
                m_dlg = null;
            }
            GameObject prefab = (GameObject)Resources.Load("UITextDlg");
            if (m_mode == "tiled")
            {
                prefab = (GameObject)Resources.Load("UITextDlgTiled");
            }
            else
            {
                prefab = (GameObject)Resources.Load("UITextDlg");
            }
            if (prefab)
            {
                prefab = GameObject.Instantiate(prefab); 
                prefab.transform.parent = GameObject.Find("NewUIAndButton").transform;
                GDataClassScript.Instance.handleUI(prefab);
                // The position is this object's world position plus m_posAddr, converted by
                // gameXtoScreen1080 and gameYtoScreen1080. The default offset places the bubble 2
                // units above the object.
                Vector2 pos = new Vector2(GDataClassScript.Instance.gameXtoScreen1080(this.transform.position.x + m_posAddr.x), GDataClassScript.Instance.gameYtoScreen1080(this.transform.position.y + m_posAddr.y));
                prefab.GetComponent<RectTransform>().anchoredPosition = pos;
                prefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                prefab.GetComponent<ObjLinkScript>().m_obj.GetComponent<Text>().text = GDataClassScript.Instance.getStr(m_text);
                    // Only shop items show a price. An m_currency of "gems" gets the gem icon, and
                    // any other value, the default included, gets the coin icon.
                    if (m_onShop)
                    {
                        prefab.GetComponent<ObjLinkScript>().m_text.text = m_price.ToString();

                        if (m_currency == "gems")
                        {
                            Texture2D texture = (Texture2D)Resources.Load("item/reward/gemsIcon");
                            // The sprite covers the whole texture with a centered pivot, and the
                            // color is set to opaque white so the sprite shows unchanged.
                            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                            prefab.GetComponent<ObjLinkScript>().m_image.sprite = sprite;
                            prefab.GetComponent<ObjLinkScript>().m_image.color = new Color(1, 1, 1, 1);
                        }
                        else
                        {
                            Texture2D texture = (Texture2D)Resources.Load("item/reward/coinsIcon");
                            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                            prefab.GetComponent<ObjLinkScript>().m_image.sprite = sprite;
                            prefab.GetComponent<ObjLinkScript>().m_image.color = new Color(1, 1, 1, 1);
                        }
                    }
                m_dlg = prefab;
            }
        }
	}

	public void OnTriggerExit2D(Collider2D other)
    {
        // Only the player leaving closes the dialog; other colliders leaving the trigger do
        // nothing.
        if (other.tag == "Player" &&  m_dlg)
        {
            GameObject.Destroy(m_dlg);
            m_dlg = null;
        }
	}

    /// <summary>
    /// Shows c_text, looked up through getStr, in the plain dialog at the same offset as the
    /// trigger path, in place of any dialog still open.
    /// </summary>
    public void showText(string c_text)
    {
        // Any dialog opened by the trigger is replaced. This path always uses the plain prefab
        // whatever m_mode is, and shows no price.
        closeDlg();
        GameObject prefab = (GameObject)Resources.Load("UITextDlg");
        if (prefab)
        {
            prefab = GameObject.Instantiate(prefab); 
            prefab.transform.parent = GameObject.Find("NewUIAndButton").transform;
            GDataClassScript.Instance.handleUI(prefab);
            Vector2 pos = new Vector2(GDataClassScript.Instance.gameXtoScreen1080(this.transform.position.x + m_posAddr.x), GDataClassScript.Instance.gameYtoScreen1080(this.transform.position.y + m_posAddr.y));
            prefab.GetComponent<RectTransform>().anchoredPosition = pos;
            prefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            prefab.GetComponent<ObjLinkScript>().m_obj.GetComponent<Text>().text = GDataClassScript.Instance.getStr(c_text);
            GunScript gs = this.gameObject.GetComponent<GunScript>();

            m_dlg = prefab;
        }
    }

    public void closeDlg()
    {
        if (m_dlg)
        {
            GameObject.Destroy(m_dlg);
            m_dlg = null;
        }
    }

    /// <summary>
    /// The dialog is parented under the UI root rather than this object, so it is destroyed here to
    /// keep it from outliving its owner.
    /// </summary>
    void OnDestroy()
    {
        if (m_dlg)
        {
            GameObject.Destroy(m_dlg);
            m_dlg = null;
        }
    }

    void FixedUpdate()
    {
        // The position is recomputed every physics step so the bubble follows the object as it
        // moves.
        if (m_dlg)
        {
            Vector2 pos = new Vector2(GDataClassScript.Instance.gameXtoScreen1080(this.transform.position.x + m_posAddr.x), GDataClassScript.Instance.gameYtoScreen1080(this.transform.position.y + m_posAddr.y));
            m_dlg.GetComponent<RectTransform>().anchoredPosition = pos;
        }
    }
}
