/*
 * When an object tagged "box" enters this object's trigger or collides with it, and the parent's
 * body is rising faster than 0.1, the box's onUnattack is called with 1000, then the parent's
 * upward motion is cancelled and pushed down. Boxes with dontUseHP set are skipped; both handlers
 * run the same steps.
 */
using UnityEngine;

public class ImpactBrickScript : MonoBehaviour 
{	

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.tag == "box") {
			BoxScript bs = other.gameObject.GetComponent<BoxScript>();
			if (bs && !bs.dontUseHP) {
				Rigidbody2D gorb = gameObject.transform.parent.gameObject.GetComponent<Rigidbody2D>();
				if (gorb.velocity.y > 0.1f) {
					bs.onUnattack(gameObject, 1000, null, string.Empty);
					if (gameObject.transform.parent) {
						Vector2 vl = gorb.velocity;
						// Only the vertical speed is replaced, so horizontal motion survives; the
						// downward force then adds to it.
						vl.y = -0.01f;
						gorb.velocity = vl;
						gorb.AddForce(new Vector3(0f, -100f, 0f));
					}
				}
			    
			}
		}
	}

	void OnCollisionEnter2D(Collision2D obj) {
		if (obj.gameObject.tag == "box") {
			BoxScript bs = obj.gameObject.GetComponent<BoxScript>();
			if (bs && !bs.dontUseHP) {
				Rigidbody2D gorb = gameObject.transform.parent.gameObject.GetComponent<Rigidbody2D>();
				if (gorb.velocity.y > 0.1f) {
					bs.onUnattack(gameObject, 1000, null, string.Empty);
					if (gameObject.transform.parent) {
						Vector2 vl = gorb.velocity;
						vl.y = -0.01f;
						gorb.velocity = vl;
						gorb.AddForce(new Vector3(0f, -100f, 0f));
					}
				}
			    
			}
		}
	}
}
