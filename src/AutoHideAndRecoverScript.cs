/*
 * Repeatedly fades a sprite out over a random number of physics steps between m_timeMin and
 * m_timeMax. It then deactivates the object, restores full alpha and draws a new duration, so the
 * cycle starts again when something reactivates the object.
 */
using UnityEngine;

public class AutoHideAndRecoverScript : MonoBehaviour
{
    public SpriteRenderer m_r;
    public int m_timeMin = 50;
    public int m_timeMax = 160;
    int m_hideTime = 100;
    int m_t = 100;

    // Use this for initialization
    void Start()
    {
        m_hideTime = UnityEngine.Random.Range(m_timeMin,m_timeMax);
        m_t = m_hideTime;
    }

    void FixedUpdate()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (m_r == null)
        {
            m_r = gameObject.GetComponent<SpriteRenderer>();
        }
        m_r.material.color = new Color(1.0f, 1.0f, 1.0f, (float)(m_t) / (float)m_hideTime);

        if (m_t <= 0)
        {
            gameObject.SetActive(false);
            m_r.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            // The integer Range excludes m_timeMax.
            m_hideTime = UnityEngine.Random.Range(m_timeMin, m_timeMax);
            m_t = m_hideTime;
        }
        m_t--;
    }

    void OnBecameInvisible()
    {

    }
}
