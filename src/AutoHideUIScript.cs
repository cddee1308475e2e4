/*
 * After a delay of m_timer frames, lowers the alpha of each Image and Text on this object and its
 * children by m_speed every frame, and clamps each at m_dest. When a frame finds none still above
 * m_dest, it destroys the object if m_delWhenHide is set, or else removes this script and
 * deactivates the object. With m_showThis false, this object's own Image and Text are left
 * untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoHideUIScript : MonoBehaviour
{
    Image m_r;
    public float m_speed = 0.01f;
    public float m_dest = 0.0f;
    public int m_timer = 0;
    public bool m_showThis = true;
    public bool m_delWhenHide = false;

    string m_tag = string.Empty;
    GameObject m_recvObject;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (m_r == null)
        {
            m_r = gameObject.GetComponent<Image>();
        }

        // While m_timer is positive, each frame only counts it down; fading starts on the frame
        // after it reaches 0.
        if (m_timer > 0)
        {
            m_timer--;
            return;
        }

        // Stays 0 unless some graphic is still above m_dest after this step, and so decides when
        // the fade is finished.
        int left = 0;
 
        Image []ims = gameObject.GetComponentsInChildren<Image>();
        foreach (Image im in ims)
        {
            GameObject tmpGameObject = im.gameObject;
            if (tmpGameObject != null)
            {
                if (!m_showThis && tmpGameObject == gameObject)
                {
                    continue;
                }
                Color tmpColor = im.color;
                tmpColor.a -= m_speed;

                // Example: alpha 0.52, speed 0.05 and dest 0.5 give 0.47, which is clamped to 0.5
                // and counted as finished.
                if (tmpColor.a <= m_dest)
                {
                    tmpColor.a = m_dest;
                }
                else
                {
                    left = 1;
                }
                im.color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, tmpColor.a);
            }
        }

        Text[] tts = gameObject.GetComponentsInChildren<Text>();
        foreach (Text tt in tts)
        {
            GameObject tmpGameObject = tt.gameObject;
            if (tmpGameObject != null)
            {
                if (!m_showThis && tmpGameObject == gameObject)
                {
                    continue;
                }
                Color tmpColor = tt.color;
                tmpColor.a -= m_speed;
                if (tmpColor.a <= m_dest)
                {
                    tmpColor.a = m_dest;
                }
                else
                {
                    left = 1;
                }
                tt.color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, tmpColor.a);
            }
        }

        if (left==0)
        {
            if (m_delWhenHide)
            {
                GameObject.Destroy(gameObject);
            }
            else
            {
                GameObject.Destroy(this);
                gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Sets the fade step and floor; when it is omitted, the floor defaults to half alpha rather
    /// than the field's 0.
    /// </summary>
    public void setTime(float c_speed,float c_dest=0.5f)
    {
        m_dest = c_dest;
        m_speed = c_speed;
    }
}
