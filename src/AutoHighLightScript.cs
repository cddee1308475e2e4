/*
 * Switches a sprite to m_whiteMat when a trigger collider tagged playerSlug enters, then restores
 * m_defMat after a short frame countdown.
 */
using UnityEngine;

public class AutoHighLightScript : MonoBehaviour
{
    public Material m_whiteMat;
    public Material m_defMat;
    int setToWhite = 0;
    // Use this for initialization
    void Start()
    {
        setToWhite = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // The counter set to 6 drops to 1 over five updates, and the sixth update restores the
        // default material.
        if (setToWhite > 1)
        {
            setToWhite--;
        }else if (setToWhite == 1)
        {
            SpriteRenderer spr = GetComponent<SpriteRenderer>();
            spr.material = m_defMat;
            setToWhite = 0;
        }

    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "playerSlug")
        {
            SpriteRenderer spr = GetComponent<SpriteRenderer>();
            spr.material = m_whiteMat;
            setToWhite = 6;
        }
    }

}
