using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A question dialog: m_tag names what it asks about.
/// </summary>
public class CommonDlgScript : MonoBehaviour {
	public string m_tag = string.Empty;
	public Text m_title;
	public Text m_buttonText;

	// the OK button: "buygems" closes the question and opens the gem shop
	public void onOk () {
		if (m_tag == "buygems") {
			GetComponent<OnDeleteThisScript> ().onDeleteThis ();
			GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ().buyGems ();
		}
	}
}
