using UnityEngine;

/// <summary>
/// On a child collider: tells the parent of its collisions through recvCollisionEnter2D /
/// recvCollisionExit2D.
/// </summary>
public class CollisionScriptItem : MonoBehaviour
{
	void OnCollisionEnter2D (Collision2D other)
	{
		send ("recvCollisionEnter2D");
	}

	void OnCollisionExit2D (Collision2D other)
	{
		send ("recvCollisionExit2D");
	}

	void send (string c_msg)
	{
		if (transform.parent) {
			transform.parent.gameObject.SendMessage (c_msg, this);
		}
	}
}
