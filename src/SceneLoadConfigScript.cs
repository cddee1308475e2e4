using UnityEngine;

// Tells the map scene what to do on load; kept across scene loads with DontDestroyOnLoad.
public class SceneLoadConfigScript : MonoBehaviour
{
	public string m_command;
	public string m_mapName;
}
