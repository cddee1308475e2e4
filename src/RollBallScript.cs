/*
 * Makes a ball roll in its facing direction and turn back at walls, at slugs depending on their
 * m_moveAngle, and optionally at ledges. startRun puts it in state 1, where it waits for a
 * collision with a ground, box, dbox or owground tagged object to reach state 2. FixedUpdate acts
 * only in state 2: it drives horizontal velocity, spins the transform to match the distance
 * travelled, and casts lines ahead to flip m_faceT. Falling with no ground ahead drops it back to
 * state 1, and endRun sets state 0.
 */
using UnityEngine;

public class RollBallScript : MonoBehaviour 
{
    /// <summary>
    /// 0 is idle, 1 is waiting to land and 2 is rolling.
    /// </summary>
    int m_runing = 0;
    public Rigidbody2D m_rb;
    public CircleCollider2D m_box;
    /// <summary>
    /// Facing sign, -1 or 1, that multiplies the speed, the raycast offsets and the spin.
    /// </summary>
    float m_faceT = -1.0f;
    public float m_speed = 2.0f;
    public float m_wBorder = 0.3f;
    DrawableItemScript m_info = null;
    public bool m_canSlugAtk = false;
    float m_lastx;
    public bool m_testGround = false;

    public virtual void OnCollisionEnter2D(Collision2D obj)
    {
        GameObject other = obj.collider.gameObject;
        if (m_canSlugAtk && other.tag == "slug")
        {
            SlugCommonScript scs = other.GetComponent<SlugCommonScript>();
            if (scs)
            {
                // Facing is flipped when the facing is negative and the slug's angle is above 90,
                // or when the facing is positive and the angle is below 90.
                if (m_faceT < 0.0f && scs.m_moveAngle > 90.0f)
                {
                    m_faceT = m_faceT * -1.0f;
                }
                else if (m_faceT > 0.0f && scs.m_moveAngle < 90.0f)
                {
                    m_faceT = m_faceT * -1.0f;
                }
            }
        }
        if (m_runing == 1)
        {
            if (other.tag == "ground" || other.tag == "box" || other.tag == "dbox" || other.tag == "owground")
            {
                m_runing = 2;
            }
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
    }

	void FixedUpdate() 
    {
        if (m_runing != 2)
            return;
        if (!m_box)
        {
            m_box = this.gameObject.GetComponent<CircleCollider2D>();
        }
        if (!m_rb)
        {
            m_rb = this.gameObject.GetComponent<Rigidbody2D>();
        }
        // The world radius is the collider radius times the x scale; for example, radius 0.5 at
        // scale 2 gives r = 1.
        float r = m_box.radius * this.gameObject.transform.localScale.x;

        // Degrees to turn are the horizontal distance over the circumference (6.28r) times 360.
        // With r = 1 and a 0.314 move, t = 0.05 * 360 = 18 degrees, and the sign follows the
        // facing so the spin matches the rolling direction.
        float t = (Mathf.Abs(this.gameObject.transform.position.x - m_lastx)) / (r * 6.28f) * 360.0f;
        this.transform.transform.Rotate(new Vector3(0.0f, 0.0f, t * m_faceT * -1.0f));
        m_lastx = this.gameObject.transform.position.x;
        int result = 0;
        // A short diagonal runs from half a radius ahead at center height down to one radius ahead
        // and two radii lower, probing for ground in front. Triggers and this ball's own collider
        // are ignored.
        RaycastHit2D[] cols = Physics2D.LinecastAll(new Vector2(this.transform.position.x + r * 0.5f * m_faceT,
            this.transform.position.y - 0),
            new Vector2(this.transform.position.x + 1.0f * m_faceT * r,
            this.transform.position.y - r * 2),
            1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box"));

        foreach (RaycastHit2D h in cols) {
            if (h.collider.gameObject == this.gameObject)
                continue;
            if (!h.collider.isTrigger)
            {
                result = 1;
                break;
            }
        }
        // With no ground ahead and a downward speed faster than 1, the ball goes back to waiting
        // to land and skips steering for this step.
        if (result != 1)
        {
            if (m_rb.velocity.y < -1) {
                m_runing = 1;
                return;
            }
        }
        result = 0;
        // Velocity is overwritten every step: the horizontal part comes from facing and speed, and
        // any vertical speed is reset to 0.
        m_rb.velocity = new Vector2(m_faceT * m_speed, 0);
        // Three horizontal lines at heights -r/2, 0 and +r/2 reach 60 units ahead, and a solid hit
        // closer than r + m_wBorder flips facing. For example, r = 1 with the default 0.3 border
        // flips at under 1.3 units; bground-tagged hits are ignored.
        for (int i = 0; i < 3; i++) {
            Vector2 c = new Vector2(0, 0);
            if (i == 0)
                c = new Vector2(0, r / 2 * -1);
            if (i == 2)
                c = new Vector2(0, r / 2);
            cols = Physics2D.LinecastAll(new Vector2(this.transform.position.x,
                this.transform.position.y) + c,
                new Vector2(this.transform.position.x + 1.0f * 60 * m_faceT,
                this.transform.position.y) + c,
                1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box") | 1 << LayerMask.NameToLayer("dbox"));

            foreach (RaycastHit2D h in cols) {
                if (h && !h.collider.isTrigger && h.collider.gameObject != this.gameObject && h.collider.gameObject.tag != "bground") 
                {
                    Vector2 d = h.point;
                    BoxScript bs = h.collider.gameObject.GetComponent<BoxScript>();
                    // A dbox-layer object whose BoxScript has dontUseHP false ends the step
                    // without flipping, with velocity already set toward it.
                    if ((bool)bs && !bs.dontUseHP && h.collider.gameObject.layer == LayerMask.NameToLayer("dbox"))
                    {
                        return;
                    }
                    float dist = Mathf.Abs(this.transform.position.x - h.point.x);
                    if (dist > 0.0f && dist < r + m_wBorder)
                    {
                        result = 1;
                        break;
                    }
                }
            }
            if (result == 1)
            {
                m_faceT = m_faceT * -1.0f;
                break;
            }
        }
        // When enabled, the same ledge probe as above flips facing whenever it finds no solid
        // collider ahead.
        if (m_testGround) {
            cols = Physics2D.LinecastAll(new Vector2(this.transform.position.x + r * 0.5f * m_faceT,
                this.transform.position.y - 0),
                new Vector2(this.transform.position.x + 1.0f * m_faceT * r,
                this.transform.position.y - r * 2),
                1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box"));
            int chk = 0;
            foreach (RaycastHit2D h in cols) {
                if (h && !h.collider.isTrigger && h.collider.gameObject != this.gameObject) {
                    chk = 1;
                    break;
                }
            }
            if (chk == 0) {
                m_faceT = m_faceT * -1.0f;
            }
        }
    }

    public void startRun()
    {
        DrawableItemScript dis = this.gameObject.GetComponent<DrawableItemScript>();
        m_info = dis;
        // Speed becomes 3 times m_speedScale only when the item allows scaling; otherwise the
        // inspector m_speed is kept.
        if ((bool)m_info && m_info.m_canSpeedScale == 1) {
            m_speed = 3.0f * m_info.m_speedScale;
        }
        // An m_direction of 0 faces negative x. Any other value, or no DrawableItemScript at all,
        // faces positive x.
        if ((bool)dis && dis.m_direction == 0)
        {
            m_faceT = -1.0f;
        }
        else
        {
            m_faceT = 1.0f;
        }
        if (!m_box)
        {
            m_box = this.gameObject.GetComponent<CircleCollider2D>();
        }
        if (!m_rb)
        {
            m_rb = this.gameObject.GetComponent<Rigidbody2D>();
        }
        // Rolling starts only after touching ground, and spins from where it stands now.
        m_lastx = this.gameObject.transform.position.x;
        // The rolling logic waits in state 1 until a ground-type collision.
        m_runing = 1;
    }

    public void endRun()
    {
        
        m_runing = 0;
    }
}
