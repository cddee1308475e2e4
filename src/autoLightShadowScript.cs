/*
 * Sets a sprite's alpha from the length getLineLen returns between this object and the GameObject
 * named Player. The sprite keeps its starting alpha within m_minLen, has zero alpha at or beyond
 * m_maxLen, and blends linearly in between.
 */
using UnityEngine;

public class autoLightShadowScript : MonoBehaviour
{
    Color m_startColor = new Color(0,0,0,0);

    public float m_minLen = 5;
    public float m_maxLen = 10;

    SpriteRenderer m_r;
    GameObject m_player;
	// Use this for initialization
	void Start ()
    {
        if(m_r==null)
        {
            m_r = gameObject.GetComponent<SpriteRenderer>();
        }
        // Captures the authored colour once; every later step derives from it, so colour changes
        // made elsewhere are overwritten.
        m_startColor = m_r.color;
	}
	
	void FixedUpdate ()
    {
        if (m_r == null)
        {
            m_r = gameObject.GetComponent<SpriteRenderer>();
        }

        if (m_player == null)
        {
            // The lookup by name repeats each step until it succeeds, so a Player created later is
            // still picked up.
            m_player = GameObject.Find("Player");
        }

        if (m_player)
        {
            float len = GDataClassScript.Instance.getLineLen(transform.position.x, transform.position.y, m_player.transform.position.x, m_player.transform.position.y);
            if (len <= m_minLen)
            {
                m_r.color = m_startColor;
            }else if(len >= m_maxLen)
            {
                m_r.color = new Color(m_startColor.r, m_startColor.g, m_startColor.b, 0);
            }else
            {
                // Example: min 5, max 10, length 7.5 and a start alpha of 0.8 give (1 - 0.5) * 0.8
                // = 0.4.
                float t = (1.0f - (len - m_minLen) / (m_maxLen - m_minLen)) *m_startColor.a;
                if(t> m_startColor.a)
                {
                    t = m_startColor.a;
                }
                if(t<0.0f)
                {
                    t = 0.0f;
                }
                m_r.color = new Color(m_startColor.r, m_startColor.g, m_startColor.b, t);
            }
        }
	}
}
