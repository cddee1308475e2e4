using UnityEngine;

/// <summary>
/// A dying enemy calls removeFromManager; nothing here keeps count of live enemies.
/// </summary>
public class EnemyManagerCScript : MonoBehaviour
{
	public void removeFromManager ()
	{
	}
}
