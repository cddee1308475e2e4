/*
 * Holds six public UI Text references named by stat; Start has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

public class infoBarScript : MonoBehaviour {

	public Text m_hp;
	public Text m_speed;
	public Text m_atk;
	public Text m_def;
	public Text m_type;
	public Text m_energy;

	// Use this for initialization
	void Start () 
	{
	}
}
