using UnityEngine;

/// <summary>
/// An ore deposit. m_curOre is the piece that can be mined now (an "oreItem" child); reset puts a
/// fresh piece in its place once it has been mined.
/// </summary>
public class OreScript : MonoBehaviour
{
	public GameObject m_curOre;
	// A hidden copy of the first piece that new pieces are made from.
	GameObject m_orePre;

	void Start ()
	{
		m_orePre = (GameObject)Instantiate (m_curOre, m_curOre.transform.position, m_curOre.transform.rotation);
		m_orePre.SetActive (false);
		m_orePre.transform.parent = transform;
	}

	public void reset ()
	{
		if (m_curOre) {
			Destroy (m_curOre);
		}
		m_curOre = (GameObject)Instantiate (m_orePre, m_orePre.transform.position, m_orePre.transform.rotation);
		m_curOre.transform.parent = transform;
		m_curOre.SetActive (true);
	}
}
