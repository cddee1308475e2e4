using UnityEngine;

/// <summary>
/// A vehicle on a "vehicle"-tagged object. seatThis puts a player in it: the player keeps driving
/// itself, and the vehicle follows its position, turns with its joystick and shows its run state.
/// </summary>
public class VehicleScript : MonoBehaviour
{
	// 0: a touch seats the player at once.
	public int m_confirmNeeded;
	PlayerScript m_rider;
	Animator m_ani;

	public void seatThis (GameObject c_rider)
	{
		m_rider = c_rider.GetComponent<PlayerScript> ();
		m_rider.m_vehicle = this;
		m_rider.m_canVehicle = null;
		// Carried by the rider from now on, so it neither falls nor pushes the rider.
		Rigidbody2D body = GetComponent<Rigidbody2D> ();
		if (body) {
			body.isKinematic = true;
		}
		PolygonCollider2D col = GetComponent<PolygonCollider2D> ();
		if (col) {
			col.enabled = false;
		}
	}

	void FixedUpdate ()
	{
		if (m_rider) {
			Vector3 pos = m_rider.transform.position;
			transform.position = new Vector3 (pos.x, pos.y, transform.position.z);
		}
	}

	// Faces right under 90 degrees, left otherwise, as the player does.
	public void onButtonDirection (float c_angle)
	{
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Abs (scale.x) * (c_angle < 90 ? 1 : -1);
		transform.localScale = scale;
	}

	// 1 while the rider moves, 0 when it stands.
	public void updateAni (int c_runing)
	{
		if (m_ani == null) {
			m_ani = GetComponent<Animator> ();
		}
		if (m_ani) {
			m_ani.SetInteger ("status", c_runing);
		}
	}
}
