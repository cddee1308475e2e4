/*
 * Fades a sprite's material from opaque to transparent over m_hideTime frames, then leaves it
 * fully transparent and removes only this component, keeping the object.
 */
using UnityEngine;

public class AutoHideScript : MonoBehaviour
{
    SpriteRenderer m_r;
    public int m_hideTime = 50;
    int m_t = 50;

    // Use this for initialization
    void Start()
    {
        m_t = m_hideTime;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_r == null)
        {
            m_r = gameObject.GetComponent<SpriteRenderer>();
        }
        m_r.material.color = new Color(1.0f, 1.0f, 1.0f, (float)(m_t) / (float)m_hideTime);

        if (m_t <= 0)
        {
            m_r.material.color = new Color(1.0f, 1.0f, 1.0f, 0f);
            GameObject.Destroy(this);
        }
        m_t--;
    }

    /// <summary>
    /// Sets the duration and restarts the fade from full opacity.
    /// </summary>
    public void setTime(int c_time)
    {
        m_hideTime = c_time;
        m_t = c_time;
    }
}
