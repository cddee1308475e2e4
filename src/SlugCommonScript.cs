using UnityEngine;

/// <summary>
/// A shot. It flies m_speed a step along m_moveAngle, unless a dynamic Rigidbody2D flies it (thrown
/// and lobbed shots), homes on m_target with m_followTarget and bounces m_bounce times off walls.
/// The one it hits takes the damage in its own handler; the shot shows m_destroyEffect and goes
/// when it meets a wall or what it can hurt, unless it passes through (m_penetration) or hurts
/// while it stays (m_attackWhenStay). A fixed shot (the laser beam its gun keeps) neither moves
/// nor goes.
/// </summary>
public class SlugCommonScript : ItemCommonScript {
	public bool m_followTarget = false;
	public bool m_penetration = false;
	public int m_bounce = 0;
	public int m_ice = 0;
	public float m_speedCoefficient;
	public bool m_fixed = false;
	public bool m_attackWhenStay = false;

	void FixedUpdate() {
		if (m_fixed || m_speed == 0 || (m_rigidBody && !m_rigidBody.isKinematic)) {
			return;
		}
		if (m_followTarget && m_target) {
			// Homing turns the shot at most 5 degrees a step toward the target.
			float turn = ((GDataClassScript.Instance.getLineAngle(transform.position.x, transform.position.y,
				m_target.transform.position.x, m_target.transform.position.y) - m_moveAngle) % 360f + 540f) % 360f - 180f;
			m_moveAngle += turn > 5f ? 5f : (turn < -5f ? -5f : turn);
		}
		Vector2 step = GDataClassScript.Instance.getLinePosByAngle(m_speed, m_moveAngle);
		transform.position += new Vector3(step.x, step.y, 0);
	}

	void OnTriggerEnter2D(Collider2D other) {
		// Sensing areas (an enemy's active or attack range) are not what the shot hits.
		if (!other.isTrigger) {
			hitObj(other.gameObject);
		}
	}

	void OnCollisionEnter2D(Collision2D obj) {
		hitObj(obj.collider.gameObject);
	}

	void hitObj(GameObject c_obj) {
		if (m_fixed) {
			return;
		}
		string layer = LayerMask.LayerToName(c_obj.layer);
		bool wall = layer == "ground" || layer == "box" || layer == "dbox" || layer == "bground" || layer == "owground";
		if (wall && m_bounce > 0) {
			m_bounce--;
			// Off a side the shot turns back, off a top or a bottom it turns over.
			Vector3 d = transform.position - c_obj.transform.position;
			m_moveAngle = Mathf.Abs(d.x) > Mathf.Abs(d.y) ? 180f - m_moveAngle : -m_moveAngle;
			return;
		}
		if (!wall) {
			// Enemy shots hurt the player; the player's hurt enemies.
			string hurtTag = gameObject.layer == LayerMask.NameToLayer("enemySlug") ? "Player" : "enemy";
			if (c_obj.tag != hurtTag || m_penetration || m_attackWhenStay) {
				return;
			}
		}
		if (m_destroyEffect) {
			Instantiate(m_destroyEffect, transform.position, transform.rotation);
		}
		destroyThis();
	}
}
