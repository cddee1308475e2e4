using UnityEngine;

/// <summary>
/// Counts the live enemies that carry it: each one counts when it starts and stops counting when
/// it dies.
/// </summary>
public class EnemyManagerCScript : MonoBehaviour
{
	public static int m_count;

	void Start ()
	{
		m_count++;
	}

	public void removeFromManager ()
	{
		m_count--;
	}
}
