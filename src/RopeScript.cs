using UnityEngine;

public class RopeScript : MonoBehaviour
{
    /// <summary>
    /// Holds rope settings only; this component runs no logic of its own.
    /// </summary>
    public bool m_chain;
    public bool m_enableCollision;
    public int m_len = 8;
    public float m_massAddr = -1;

	// Use this for initialization
	void Start ()
    {
	}

	// Update is called once per frame
	void Update ()
    {
	
	}
}
