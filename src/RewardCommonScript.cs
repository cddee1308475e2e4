/*
 * Holds per-reward settings as public fields on top of ItemCommonScript. It also fills in its
 * attribute reference at start, can move the object onto the reward layer, and plays a sound on
 * hard 2D impacts.
 */
using UnityEngine;

public class RewardCommonScript : ItemCommonScript 
{
    public GameObject m_effect;
    public string m_slugLid;
    public AttributeScript m_att;
    public bool m_canEat = true;
    public AudioSource m_sound;
    public bool m_playSound = true;
    public string m_category = string.Empty;
    public string m_type = string.Empty;
    public int identified;
    public string m_name;
    public string m_note;
    public string m_t = "m";
    public string m_index = string.Empty;
    public long m_count = 1;
    public string m_work = "soldier";
    public string m_showType = "jump";
    public string m_path = string.Empty;
    public string m_serverItemID = string.Empty;
    public string m_currency = "conis";
    private bool m_configed;
    public int m_pickMode;
    public bool m_onShop;
    public float m_price;
    public Vector3 m_slugAddr = new Vector3(1.9f, 0.8f, 0.0f);

    // Use this for initialization
	void Start () 
    {
        // An AttributeScript assigned in the inspector is kept. Only when none is set is one taken
        // from this same GameObject, so it can still be null if the object has none.
        if (m_att == null)
        {
            m_att = this.gameObject.GetComponent<AttributeScript>();
        }	
	}

    public void onShow()
    {
        // Changing the layer changes which layers this object collides with and which layer-masked
        // queries see it, as set in the project's layer settings.
        this.gameObject.layer = LayerMask.NameToLayer("reward");
    }

    public void configAttribute()
    {
    }

    void OnCollisionEnter2D(Collision2D obj)
    {
        if (m_sound)
        {
            // Only impacts faster than 2 units per second relative to the other body make a sound,
            // so gentle touches stay silent. For example, a relative velocity of (1.5, 1.5) has a
            // magnitude of about 2.12 and plays the sound.
            if (obj.relativeVelocity.magnitude > 2.0f)
            {
                m_sound.Play();
            }
        }
    }
}
