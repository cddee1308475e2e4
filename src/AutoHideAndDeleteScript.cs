/*
 * Fades a sprite out over a fixed number of physics steps and then removes it. Without m_useCache
 * the whole GameObject is destroyed; with it, the dust and ground components and this script are
 * removed, and the object is left inactive at full alpha so it can be reused. Leaving every
 * camera's view runs the same removal at once.
 */
using UnityEngine;

public class AutoHideAndDeleteScript : MonoBehaviour
{
    SpriteRenderer m_r;
    public bool m_useCache = false;
    public int m_hideTime = 300;
    public int m_t = 300;

    // Use this for initialization
    void Start()
    {
        // Copies m_hideTime so the countdown starts at full opacity; a setTime call made before
        // Start has already set both fields to the same value.
        m_t = m_hideTime;
    }

    void FixedUpdate()
    {
        if (m_r == null)
        {
            m_r = gameObject.GetComponent<SpriteRenderer>();
        }

        Color color=m_r.color;
        // Alpha falls linearly with the countdown: with m_hideTime 300 and m_t 150, alpha is 0.5.
        color.a = (float)(m_t) / (float)m_hideTime;
        m_r.material.color = color;
        m_r.color = color;

        if (m_t <= 0)
        {
                if (m_useCache)
                {
                    DustScript dust = gameObject.GetComponent<DustScript>();
                    if (dust)
                    {
                        GameObject.Destroy(dust);
                    }
                    SimGroundScript ground = gameObject.GetComponent<SimGroundScript>();
                    if (ground)
                    {
                        GameObject.Destroy(ground);
                    }
                    gameObject.SetActive(false);
                    // Alpha is put back to 1 after deactivation so that a reused object shows
                    // fully when it is enabled again.
                    color.a = 1.0f;
                    m_r.material.color = color;
                    m_r.color = color;
                    GameObject.Destroy(this);
                }
                else
                {
                    GameObject.Destroy(gameObject);
                }

        }
        m_t--;
    }

    public void setTime(int c_time)
    {
        m_hideTime = c_time;
        m_t = c_time;
    }

    /// <summary>
    /// Does the same teardown as the end of the countdown, but runs as soon as no camera renders
    /// the sprite.
    /// </summary>
    void OnBecameInvisible()
    {
        if (m_useCache)
        {
            DustScript dust = gameObject.GetComponent<DustScript>();
            if (dust)
            {
                GameObject.Destroy(dust);
            }
            SimGroundScript ground = gameObject.GetComponent<SimGroundScript>();
            if (ground)
            {
                GameObject.Destroy(ground);
            }
            gameObject.SetActive(false);
            if (m_r == null)
            {
                m_r = gameObject.GetComponent<SpriteRenderer>();
            }

            Color color = m_r.color;
            color.a = 1.0f;
            m_r.material.color = color;
            m_r.color = color;
            GameObject.Destroy(this);
        }else
        {
            GameObject.Destroy(gameObject);
        }

    }
}
