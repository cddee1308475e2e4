using UnityEngine;

/// <summary>
/// The store dialog of a store object in the map.
/// </summary>
public class UIStoreScript : MonoBehaviour {
	public string m_storeLid = string.Empty;
	public GameObject m_objInGame;
}
