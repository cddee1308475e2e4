using UnityEngine;

public class RewardFlashScript : MonoBehaviour
{
    Material m_mat;
    float m_value = 0;
    int m_d = 0;
    public Material m_defMat;

    // Use this for initialization
	void Start ()
    {
	}

	/// <summary>
	/// m_value climbs 0, 3, … 102, then falls back to -3, so _LightValue swings between about -0.04
	/// and 1.33. That is about 34 physics ticks each way.
	/// </summary>
	void FixedUpdate()
	{
        if (m_mat == null)
        {
            // Reading .material gives this renderer its own instance, so the flash does not change
            // other sprites.
            m_mat = this.GetComponent<SpriteRenderer>().material;
        }
        if (m_d == 0)
        {
            m_mat.SetFloat("_LightValue", 1.3f * (m_value / 100));
            m_value = m_value + 3;
            if (m_value >= 100)
            {
                m_d = 1;
            } 
        }
        if (m_d == 1)
        {
            m_mat.SetFloat("_LightValue", 1.3f * (m_value / 100));
            m_value = m_value - 3;
            if (m_value <= 0)
            {
                m_d = 0;
            }
        }
	}

    /// <summary>
    /// Restores the default material, destroys the flash's own copy and removes this component,
    /// which ends the flashing.
    /// </summary>
    public void setToDefMat()
    {
        if (m_mat)
        {
            Destroy(m_mat);
        }
        this.GetComponent<SpriteRenderer>().material = this.m_defMat;
        Destroy(this);
    }
}
