using UnityEngine;

/// <summary>
/// Base of the things that live in a scene (player, enemies, rewards, slugs): their stats, the
/// damage rule, facing, the ground checks and the common death helpers.
/// </summary>
public class ItemCommonScript : MonoBehaviour {
	public float faceT = 1f;
	// The walk direction: Translate ignores the x-scale flip, so Flip keeps its sign on the facing.
	public float resFace = 1f;
	public int m_runing = 0;

	public Animator m_ani;
	public Rigidbody2D m_rigidBody;
	public SpriteRenderer m_sRender;
	public DrawableItemScript m_itemInfo;
	public AutoMapShowScript m_mapInfo;
	public ResManagerScript m_rm;
	public GameObject m_target;
	public Vector3 m_startPos;
	public Vector2 m_size;

	public float m_hp;
	public float m_hpMax;
	public float m_mp;
	public float m_mpMax;
	public int m_level = 1;
	public long m_exp;
	public long m_expReward;
	public float m_speed;
	public float m_atk;
	public float m_def;
	public float m_int;
	public float m_res;
	public float m_atkSpeed = 1f;
	public float m_fireAtt;
	public float m_iceAtt;
	public float m_poisonAtt;
	public float m_flashAtt;
	public float m_fireDef;
	public float m_iceDef;
	public float m_poisonDef;
	public float m_flashDef;
	public float m_hpR;
	public float m_mpR;
	public float m_atkR;
	public float m_defR;
	public float m_intR;
	public float m_resR;
	public float m_speedR;
	public float m_atkSpeedR;
	public float m_jumpR;
	public float m_fireAttR;
	public float m_iceAttR;
	public float m_poisonAttR;
	public float m_flashAttR;
	public float m_fireDefR;
	public float m_iceDefR;
	public float m_poisonDefR;
	public float m_flashDefR;

	public int m_canKick = 0;
	public int m_itemType = 0;
	public PlayerScript m_playerInfo;
	public float m_moveAngle;
	public int m_break;
	public float m_wallop;
	public int m_iceTimer;
	public float m_iceAtkforTimer;
	public float m_destroyAngle;
	public SlugCommonScript m_slugInfo;

	public GameObject m_destroyEffect;
	public AudioSource m_destroySound;
	public AudioSource m_unatkSound;
	public Material m_whiteMat;
	public int setToWhite = 0;
	Material m_defMat;

	public int m_useInertia = 0;
	public int m_inertiaT = 0;
	public float m_inertiaFriction;
	public bool m_showRewardInAni = false;
	public float m_walkHight;

	public GameObject m_smoke;
	public int m_smokeCount;
	public bool m_smokeAutoScale;
	public float m_smokeMass = 1f;
	public float m_smokeAngularDrag;
	public float m_smokeGravityScale = 1f;
	public bool m_smokeFixed;
	public float m_smokeFStartAngle;
	public float m_smokeFEndAngle;
	public bool m_smokeAngleEven = true;
	public float m_smokeFStartForce;
	public float m_smokeFEndForce;
	public float m_smokeFriction;
	public Vector2 m_boundsStart;
	public Vector2 m_boundsEnd;

	protected void Awake() {
		m_rigidBody = GetComponent<Rigidbody2D>();
		m_ani = GetComponent<Animator>();
		m_sRender = GetComponent<SpriteRenderer>();
		if (m_sRender) {
			m_defMat = m_sRender.material;
		}
	}

	protected void Start() {
		m_startPos = transform.position;
		m_itemInfo = GetComponent<DrawableItemScript>();
		GameObject mapObj = GameObject.Find("MapEditor");
		if (mapObj) {
			m_mapInfo = mapObj.GetComponent<AutoMapShowScript>();
			m_rm = mapObj.GetComponent<ResManagerScript>();
		}
	}

	protected void FixedUpdate() {
		// The white hit flash lasts setToWhite ticks, then the sprite gets its own material back.
		if (setToWhite > 0) {
			setToWhite--;
			if (setToWhite == 0 && m_sRender) {
				m_sRender.material = m_defMat;
			}
		}
	}

	public virtual float onUnattack(GameObject c_other, float c_atk, ItemCommonScript c_slugInfo = null, string c_type = "") {
		configItemEffect(c_slugInfo, c_atk);
		return m_hp;
	}

	public virtual void onDeleteThis() {
		destroyThis();
	}

	public virtual void setModeTo(string c_mode) {
	}

	// Damage: the attacker's attack less this defence ratio, plus each element's attack less its
	// defence; with no attacker (a fall, a plain object) the given c_atk.
	public void configItemEffect(ItemCommonScript c_attacker, float c_atk = 0f) {
		if (c_attacker == null) {
			m_hp -= c_atk;
			return;
		}
		m_hp -= c_attacker.m_atk * (1f - m_def) + elementHurt(c_attacker.m_fireAtt, m_fireDef) + elementHurt(c_attacker.m_iceAtt, m_iceDef)
			+ elementHurt(c_attacker.m_poisonAtt, m_poisonDef) + elementHurt(c_attacker.m_flashAtt, m_flashDef);
	}

	float elementHurt(float c_att, float c_def) {
		return c_att > c_def ? c_att - c_def : 0f;
	}

	// The sign of the x scale is the facing, as PlayerScript.Flip does.
	public void Flip(float face) {
		Vector3 tempScale = transform.localScale;
		tempScale.x = Mathf.Abs(tempScale.x) * face;
		transform.localScale = tempScale;
		resFace = Mathf.Abs(resFace) * face;
	}

	public void updateFace() {
		Flip(faceT);
	}

	// Ground under the front edge, no deeper than half a unit below the feet: not at a ledge.
	public bool isCanWalkOnRound() {
		Vector2 half = halfSize();
		float x = transform.position.x + half.x * faceT;
		float y = transform.position.y - half.y;
		return isGroundOn(new Vector2(x, y + 0.05f), new Vector2(x, y - 0.5f));
	}

	public bool isStand() {
		Vector2 half = halfSize();
		float y = transform.position.y - half.y;
		return isGroundOn(new Vector2(transform.position.x, y + 0.05f), new Vector2(transform.position.x, y - 0.1f));
	}

	// A wall or box just in front, below the middle of the body and above the feet.
	public bool isMetGroundOrBox() {
		Vector2 half = halfSize();
		float y = transform.position.y - half.y / 2f;
		return isGroundOn(new Vector2(transform.position.x, y), new Vector2(transform.position.x + (half.x + 0.1f) * faceT, y));
	}

	// Half the sprite's size; half a unit without a sprite.
	Vector2 halfSize() {
		if (m_sRender == null) {
			m_sRender = GetComponent<SpriteRenderer>();
		}
		Vector3 size = m_sRender ? m_sRender.bounds.size : new Vector3();
		return new Vector2(size.x > 0 ? size.x / 2f : 0.5f, size.y > 0 ? size.y / 2f : 0.5f);
	}

	bool isGroundOn(Vector2 c_start, Vector2 c_end) {
		RaycastHit2D[] res = Physics2D.LinecastAll(c_start, c_end,
			(1 << LayerMask.NameToLayer("ground")) | (1 << LayerMask.NameToLayer("box")) | (1 << LayerMask.NameToLayer("dbox")) |
			(1 << LayerMask.NameToLayer("bground")) | (1 << LayerMask.NameToLayer("owground")));
		foreach (RaycastHit2D hit in res) {
			if (hit && !hit.collider.isTrigger && hit.collider.gameObject != gameObject) {
				return true;
			}
		}
		return false;
	}

	public void showUnatkEffect(Vector3 c_pos) {
		if (m_destroyEffect) {
			Instantiate(m_destroyEffect, new Vector3(c_pos.x, c_pos.y, -1), transform.rotation);
		}
	}

	public void deleteThis() {
		onDeleteThis();
	}

	public void destroyThis() {
		Destroy(gameObject);
	}

	// m_smokeCount puffs of m_smoke between m_boundsStart and m_boundsEnd, each pushed out at an
	// angle in the start..end range.
	public void showDust() {
		if (m_smoke == null) {
			return;
		}
		for (int index = 0; index < m_smokeCount; index++) {
			Vector3 pos = new Vector3(transform.position.x + m_boundsStart.x + (m_boundsEnd.x - m_boundsStart.x) * Random.Range(1, 100) / 100f,
				transform.position.y + m_boundsStart.y + (m_boundsEnd.y - m_boundsStart.y) * Random.Range(1, 100) / 100f, -1);
			GameObject smokeObj = Instantiate(m_smoke, pos, transform.rotation);
			if (m_smokeAutoScale) {
				Vector3 tempS = smokeObj.transform.localScale;
				tempS.x *= Random.Range(50, 150) / 100f;
				tempS.y = tempS.x;
				smokeObj.transform.localScale = tempS;
			}
			Rigidbody2D body = smokeObj.GetComponent<Rigidbody2D>();
			if (body == null) {
				body = smokeObj.AddComponent<Rigidbody2D>();
			}
			body.mass = m_smokeMass;
			body.angularDrag = m_smokeAngularDrag;
			body.gravityScale = m_smokeGravityScale;
			body.fixedAngle = m_smokeFixed;
			float angle = m_smokeAngleEven ? m_smokeFStartAngle + (m_smokeFEndAngle - m_smokeFStartAngle) / m_smokeCount * index : Random.Range(m_smokeFStartAngle, m_smokeFEndAngle);
			body.AddForceAtPosition(GDataClassScript.Instance.getLinePosByAngle(Random.Range(m_smokeFStartForce, m_smokeFEndForce), angle), transform.position, ForceMode2D.Force);
			if (m_smokeFriction > 0) {
				smokeObj.AddComponent<SimFrictionForceScript>().setForce(m_smokeFriction);
			}
			smokeObj.SetActive(true);
			Destroy(smokeObj, 5f);
		}
	}

	// The item this object holds (its DrawableItemScript.m_itemLid) drops where it is.
	public void onPutReward() {
		if (m_itemInfo == null) {
			m_itemInfo = GetComponent<DrawableItemScript>();
		}
		if (m_itemInfo && !string.IsNullOrEmpty(m_itemInfo.m_itemLid)) {
			GDataClassScript.Instance.putObjByLid(m_itemInfo.m_itemLid, transform.position);
		}
	}

	// A quick food gives its HP and MP, up to the maximums.
	public void useItme(RewardCommonScript c_item) {
		m_hp += c_item.m_hp;
		if (m_hp > m_hpMax) {
			m_hp = m_hpMax;
		}
		m_mp += c_item.m_mp;
		if (m_mp > m_mpMax) {
			m_mp = m_mpMax;
		}
	}

	// Sent to every client when an enemy is woken; "active" starts it there too.
	[PunRPC]
	public void runCommand(string c_cmd, string c_arg) {
		if (c_cmd == "active") {
			m_runing = 1;
		}
	}
}
