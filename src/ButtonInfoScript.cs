using UnityEngine;

/// <summary>
/// Tags a button with an id and an index that its click handler reads back.
/// </summary>
public class ButtonInfoScript : MonoBehaviour {
	public string m_buttonID = string.Empty;
	public int m_buttonIndex = 0;
	public GameObject m_image;
}
