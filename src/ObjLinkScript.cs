using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Links to the parts of a prefab that its user fills in.
/// </summary>
public class ObjLinkScript : MonoBehaviour {
	public GameObject m_obj;
	public Text m_text;
	public Image m_image;
}
