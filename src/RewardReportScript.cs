/*
 * Queues rewards as lid/count string pairs, then reveals them one at a time as animated cells in a
 * panel before bringing the dialog's buttons back. addReword fills the queue, and StartAni clears
 * the panel, hides the buttons and arms the frame timer. Update counts the timer down and calls
 * showAReward once per queued entry, 41 frames apart, because the timer is set to 40 and then
 * counted to 0. When the queue is empty it restores the buttons and calls setButtons; an m_timer
 * of -1 means idle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardReportScript : MonoBehaviour {
    public List<Dictionary<string, string>> m_list;
    public List<GameObject> m_buttonList;
    public GameObject m_panel;
    int m_timer = -1;
    int m_posy = -30;

    // Use this for initialization
    void Start () 
    {
		
    }

    /// <summary>
    /// The list is created on first use, so rewards can be added before StartAni runs. The count is
    /// stored as its decimal string, which later becomes the cell's label text unchanged.
    /// </summary>
    public void addReword(string c_lid, long c_count)
    {
        if (m_list == null) {
            m_list = new List<Dictionary<string, string>>();
        }
        Dictionary<string, string> r = new Dictionary<string, string>();
        r.Add("lid", c_lid);
        r.Add("count", c_count.ToString());

        m_list.Add(r);
    }

    public void StartAni()
    {
        // GetComponentsInChildren includes the panel's own RectTransform, so the panel is skipped
        // and every other child, including cells from an earlier run, is destroyed.
        RectTransform[] all = m_panel.GetComponentsInChildren<RectTransform>();
        foreach (RectTransform rt in all) {
            
            GameObject obj = rt.gameObject;
            if ((bool)obj && obj != m_panel)
            {
                GameObject.Destroy(obj);
            }
        }


        // Every Button below this object, except one on the root itself, is hidden and remembered
        // so Update can show it again once all rewards are revealed.
        Button[] allBtn = this.gameObject.GetComponentsInChildren<Button>();
        if (m_buttonList == null) {
            m_buttonList = new List<GameObject>();
        }
        m_buttonList.Clear();
        foreach (Button btn in allBtn) {
            GameObject obj = btn.gameObject;
            if ((bool)obj && obj != this.gameObject)
            {
                m_buttonList.Add(obj);
                obj.SetActive(false);
            }
        }
        // A timer of 1 lets one Update pass before the first reward appears.
        m_timer = 1;
    }

    void showAReward()
    {
        // Always takes the head of the queue; Update calls this only when m_list has entries.
        Dictionary<string, string> d = m_list[0];
        string lid = string.Empty;
        string count = string.Empty;
        d.TryGetValue("lid", out lid);
        d.TryGetValue("count", out count);
        // The item is built only to read its icon sprite and is destroyed at the end. If it cannot
        // be made, the entry is still removed from the queue.
        GameObject obj = GameObject.Find("MapEditor").GetComponent<ResManagerScript>().makeObjectByLid(lid);
        if ((bool)obj) {
            GameObject prefab = (GameObject)Resources.Load("RewardReportCell");
            prefab = GameObject.Instantiate(prefab); 
            prefab.transform.parent = m_panel.transform;

            Image[] imgs = prefab.GetComponentsInChildren<Image>();
            foreach (Image img in imgs) {
                if (img.gameObject != this.gameObject) {
                    if (obj.GetComponent<DrawableItemScript>().m_iconImage)
                        img.sprite = obj.GetComponent<DrawableItemScript>().m_iconImage;
                    else
                        img.sprite = obj.GetComponent<SpriteRenderer>().sprite;
                }
            }
            Text text = prefab.GetComponentInChildren<Text>();
            text.text = count;

            prefab.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, m_posy -50);
            MoveToScriptForUI move = prefab.AddComponent<MoveToScriptForUI>();
            // The last remaining entry slides to a quarter of the panel width right of center, and
            // every other entry slides the same distance left. A 400-wide panel gives x = 100 or
            // -100, at y = m_posy after starting 50 below it.
            if (m_list.Count == 1)
                move.m_dest = new Vector3(m_panel.GetComponent<RectTransform>().sizeDelta.x / 4, m_posy, 0.0f);
            else
                move.m_dest = new Vector3(m_panel.GetComponent<RectTransform>().sizeDelta.x / 4 * -1, m_posy, 0.0f);
                        
            AutoShowForUI auto = prefab.AddComponent<AutoShowForUI>();
            auto.m_showThis = false;
            auto.setTime(0.1f, 1.0f, true);

            GameObject.Destroy(obj);
        }

        m_list.RemoveAt(0);
        m_timer = 40;
    }

    void Update() 
    {
        if (m_timer < 0)
            return;
        if (m_timer > 0)
        {
            m_timer--;
            return;
        }

        if (m_list != null && m_list.Count > 0)
        {
            showAReward();
        }
        else
        {
            // Reached once the queue is empty; the timer goes back to idle.
            m_timer = -1;
            // Each hidden button is reactivated and given an AutoShowForUI with the same timing
            // the reward cells use.
            for (int i = 0; i < m_buttonList.Count; i++) {
                GameObject obj = m_buttonList[i];
                obj.SetActive(true);
                AutoShowForUI auto = obj.AddComponent<AutoShowForUI>();
                auto.setTime(0.1f, 1.0f, true);
            }
            m_buttonList.Clear();
            this.gameObject.GetComponent<CommonMenusScript>().setButtons();
        }
        
    }
}
