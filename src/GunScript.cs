/*
 * Turns fire requests into spawned projectile objects for a 2D gun attached to a player or an
 * enemy. Start reads the muzzle and dust offsets from marker children. FixedUpdate counts down the
 * cooldown, tracks idle ticks, turns the gun toward a locked target, and calls fire for auto-fire
 * or a burst. fire checks cooldown, ammo and the owner's mana, works out the attack once, then
 * branches on m_type to spawn projectiles in one of several patterns and configures each through
 * SlugCommonScript. The branches share the cooldown m_fireT, the ammo m_slugCount, the pattern
 * phase m_tempA/m_tempB and the reused laser object m_fixedSlug.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunScript : MonoBehaviour {

	public int m_levle = 1;
	/// <summary>
	/// Projectile pattern count: type 0 reads it as 1, 2, 3 or more lines, and type 1 spawns this
	/// many pellets per shot.
	/// </summary>
	public int m_lineCount = 3;
	/// <summary>
	/// Per-type parameter: the sideways offset for 2 and 3 lines in type 0, the push force in type
	/// 2, the angle step in types 4 to 6, and the number of projectiles in the type 8 ring.
	/// </summary>
	public float m_pA = 0.2f;
	/// <summary>
	/// Angle in degrees added to or taken from the move angle of the side lines in type 0.
	/// </summary>
	public float m_pB = 30;
	/// <summary>
	/// Lower bound: the type 1 spread start, the type 5/6 swing limit, and the type 8 ring start
	/// angle.
	/// </summary>
	public float m_pC = 0;
	/// <summary>
	/// Upper bound paired with m_pC; for type 1, equal bounds are replaced by -45 and 45.
	/// </summary>
	public float m_pD = 0;
	/// <summary>
	/// Running pattern offset for types 4 to 6; FixedUpdate sets it back to 0 after 40 ticks
	/// without a fire call, so a fresh volley starts at the base angle.
	/// </summary>
	public float m_tempA = 0;
	/// <summary>
	/// Direction of the type 5/6 swing, +1 or -1; Start sets it to 1 for those types.
	/// </summary>
	public float m_tempB = 0;
	public int m_slugMax = 30;
	/// <summary>
	/// Ammo left. It can drop below zero, because multi-projectile types take one per projectile
	/// after a single entry check.
	/// </summary>
	public int m_slugCount = 30;
	/// <summary>
	/// Selects the fire branch (0 to 6 or 8). Any other value still spends mana, plays the fire
	/// animation and counts down the burst, but spawns nothing and sets no cooldown.
	/// </summary>
	public int m_type = 0;

	/// <summary>
	/// Radius of the random jitter applied to the spawn point in type 0 only; the point lands on a
	/// circle of this radius.
	/// </summary>
	public float m_firePosRange = 0.05f;
	public Vector3 m_lastPos = new Vector3 (0, 0, 0);
	/// <summary>
	/// Displacement of the gun over the last physics tick, from m_lastPos.
	/// </summary>
	public Vector3 m_baseSpeed = new Vector3 (0, 0, 0);
	/// <summary>
	/// Physics ticks since fire was last called, blocked calls included.
	/// </summary>
	long m_idle = 0;

	public GameObject m_slug;
	public GameObject m_slugDust;
	public GameObject m_fire;
	/// <summary>
	/// Laser instance kept between type 3 shots and moved to the muzzle each time; endFire and
	/// OnDestroy destroy it.
	/// </summary>
	public GameObject m_fixedSlug;
	public Animator m_ani;
	public AudioSource m_gunSound;

	public AudioSource m_deployStartSound;
	public AudioSource m_deployEndSound;

	public string m_name = "default";
	public int m_level = 1;
	public bool m_useSlugCount = false;
	public bool m_useLevel = true;
	/// <summary>
	/// Cooldown in physics ticks set after each shot. It also scales the computed attack and the
	/// ATK and speed values shown in the UI.
	/// </summary>
	public int m_fireTime = 10;
	public float m_slugSpeed = 0.3f;
	/// <summary>
	/// Mana taken from m_playerInfo per successful call to fire; 0 or less skips the mana check.
	/// </summary>
	public float m_energy = 1.0f;
	/// <summary>
	/// Attack per shot. A negative value means it is computed on the first shot that gets past the
	/// checks and then kept, so later level changes no longer affect it.
	/// </summary>
	public float m_slugAtk = -1;
	public float m_atkCoefficient = 1.0f;
	/// <summary>
	/// Shot counter for types 4 to 6, wrapped to 0 above one million.
	/// </summary>
	long m_slugStep = 0;
	public Vector3 m_firePos = new Vector3 (0, 0, 0);
	public Vector3 m_dustPos = new Vector3 (0, 0, 0);
	public GameObject m_firePosObject = null;
	public GameObject m_dustPosObject = null;
	/// <summary>
	/// 1 between the onDeployStart and onDeployEnd animation events, else 0.
	/// </summary>
	public int m_deployT = 0;




	/// <summary>
	/// Start sets this to false when the gun sits on the "enemy" layer; it picks the layer of
	/// spawned projectiles.
	/// </summary>
	public bool m_playerGun = true;
	/// <summary>
	/// Cooldown ticks left; fire does nothing while it is above 0.
	/// </summary>
	public int m_fireT = 0;
	public long m_exp = 0;
	public PlayerScript m_playerInfo;

	/// <summary>
	/// Shots in a burst started by onDartle.
	/// </summary>
	public int m_dartleValue = 8;
	/// <summary>
	/// Burst shots left. FixedUpdate keeps calling fire while it is above 0, and fire only lowers
	/// it when a shot gets past the checks, so blocked ticks don't use up the burst.
	/// </summary>
	int m_dartle = 0;

	public bool m_autoFire = false;
	public bool m_lockTarget = false;
	public bool m_angleRadom = false;
	public bool m_penetration = false;
	public bool m_followTarget = false;
	public GameObject m_target = null;
	public int m_bounce = 0;
	public int m_iceSlug = 0;

	/// <summary>
	/// Rotation captured in Start and restored by endLockAngle.
	/// </summary>
	Vector3 m_startAngle;

	/// <summary>
	/// Aim cone width in degrees; FixedUpdate sets it to 100 whenever it aims at a target, which
	/// limits the gun to ±50 degrees.
	/// </summary>
	public float m_angleLimit;

	public float m_speedCoefficient;

	/// <summary>
	/// Elemental ratios: each shot's elemental damage is the attack times the ratio, e.g. attack 2
	/// and m_iceAttR 0.5 gives ice 1.
	/// </summary>
	public float m_iceAttR;
	public float m_fireAttR;
	public float m_poisonAttR;
	public float m_flashAttR;

	/// <summary>
	/// A negative value inverts the target-lock aim and turns type 1 shots by 180 degrees.
	/// </summary>
	public int m_resFace = 1;

	/// <summary>
	/// GetComponentsInChildren also returns this object's own transform, so a gun named "FirePos"
	/// or "DustPos" would match itself.
	/// </summary>
	void Start(){
		Transform[] lTra = gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform temp in  lTra){
			if(temp.gameObject.name == "FirePos"){
				m_firePos = temp.position - gameObject.transform.position;
				// For a mirrored gun the x of the offset is negated. fire adds it back through
				// GetFixedPos plus the gun position.
				if(transform.lossyScale.x < 0){
					m_firePos.x *= -1;
				}
				// The marker only supplies its position and is destroyed once read.
				UnityEngine.Object.Destroy(temp.gameObject);
			}

			if(temp.gameObject.name == "DustPos"){
				m_dustPos = temp.position - gameObject.transform.position;
				if(transform.lossyScale.x < 0){
					m_dustPos.x *= -1;
				}
				UnityEngine.Object.Destroy(temp.gameObject);
			}
		}


		// Offsets from assigned marker objects replace the ones read from child names.
		updateFireAndDustPos();

		if(gameObject.layer == LayerMask.NameToLayer("enemy")){
			m_playerGun = false;
		}
		m_startAngle = transform.eulerAngles;

		// Types 4, 5 and 6 start their pattern at offset 0, moving upward.
		if(m_type == 4){
			m_tempA = 0;
			m_tempB = 1;
		}

		if(m_type == 5){
			m_tempA = 0;
			m_tempB = 1;
		}

		if(m_type == 6){
			m_tempA = 0;
			m_tempB = 1;
		}
	}

	void FixedUpdate () {

		// The cooldown counts down once per physics tick, so m_fireTime 10 allows a shot every
		// tenth tick.
		if(m_fireT > 0){
			m_fireT -- ;
		}

		m_idle ++;

		// Wraps the idle counter long before it could overflow.
		if(m_idle > 100000000000){
			m_idle = 0;
		}

		if(m_idle > 40){
			m_tempA = 0;
		}

		m_baseSpeed = transform.position - m_lastPos;
		m_lastPos = transform.position;	


		// Target lock works only while a target is set; startLockAngle with no target keeps the
		// lock flag but the gun doesn't turn.
		if(m_lockTarget && m_target){
			m_angleLimit = 100;
			float temp = GDataClassScript.Instance.getLineAngle(transform.position.x , transform.position.y , m_target.transform.position.x , m_target.transform.position.y);
			// Folds the line angle into -90..90 so a gun that only flips horizontally can point at
			// it: 120 becomes 60, 200 becomes -20, 300 becomes -60. An angle of exactly 90 is left
			// as is and later clamped to 50.
			if(temp > 90 && temp < 270){
				temp = 180 - temp;
			}

			if(temp >= 270){
				temp = (360 - temp) * -1 ;
			}

			// The angle is negated when exactly one of these holds: the gun faces right or the
			// m_resFace flag is negative. A zero x scale counts as not facing right. The result is
			// then clamped to ±m_angleLimit/2, e.g. -60 becomes -50.
			if(transform.lossyScale.x > 0){
				if(m_resFace >= 0){
					if(m_angleLimit > 0){
						if(temp > m_angleLimit / 2){
							temp = m_angleLimit / 2;
						}else if(temp < m_angleLimit / 2 * -1){
							temp = m_angleLimit / 2 * -1;
						}
					}
					transform.eulerAngles = new Vector3(0, 0, temp );
				}else{
					temp = temp * -1;
					if(m_angleLimit > 0){
						if(temp > m_angleLimit / 2){
							temp = m_angleLimit / 2;
						}else if(temp < m_angleLimit / 2 * -1){
							temp = m_angleLimit / 2 * -1;
						}
					}
					transform.eulerAngles = new Vector3(0, 0, temp );
				}
			}else{
				if(m_resFace >= 0){
					temp = temp * -1;
					if(m_angleLimit > 0){
						if(temp > m_angleLimit / 2){
							temp = m_angleLimit / 2;
						}else if(temp < m_angleLimit / 2 * -1){
							temp = m_angleLimit / 2 * -1;
						}
					}
					transform.eulerAngles = new Vector3(0, 0, temp );
				}else{

					if(m_angleLimit > 0){
						if(temp > m_angleLimit / 2){
							temp = m_angleLimit / 2;
						}else if(temp < m_angleLimit / 2 * -1){
							temp = m_angleLimit / 2 * -1;
						}
					}
					transform.eulerAngles = new Vector3(0, 0, temp );

				}
			}
		}


		// Auto-fire and a burst may both call fire in one tick; with a nonzero m_fireTime the
		// second call stops at the cooldown.
		if(m_autoFire){
			fire();
		}

		if(m_dartle > 0){
			fire();
		}

	}




	/// <summary>
	/// Adds experience and raises the level at fixed totals: 21 gives level 2, 54 gives 3, 100 or
	/// more gives 4. Example: 0 plus 60 passes both the level 2 and level 3 checks and ends at 3.
	/// Does nothing unless m_useLevel is set.
	/// </summary>
	public void addExp(long c_exp){
		if(m_useLevel){
			m_exp += c_exp;
			
			if(m_exp >= 21 && m_level < 2){				
				levelUpTo(2);
			}
			
			if(m_exp >= 54 && m_level < 3){
				levelUpTo(3);
			}
			
			// This check has no level guard, so every gain at or above 100 sets level 4 again.
			if(m_exp >= 100 ){
				levelUpTo(4);
			}

			updateUIInfo();
		}
	
	}

	/// <summary>
	/// Recomputes the muzzle and dust offsets from the assigned marker objects. Each offset is
	/// stored in the form that fire turns back into a world point with GetFixedPos plus the gun
	/// position.
	/// </summary>
	public void updateFireAndDustPos(){
		if(m_firePosObject){
			m_firePos = m_firePosObject.transform.position - gameObject.transform.position;
			m_firePos = GDataClassScript.Instance.GetUnFixedPos(gameObject , m_firePos);
		}

		if(m_dustPosObject){
			m_dustPos = m_dustPosObject.transform.position - gameObject.transform.position;
			m_dustPos = GDataClassScript.Instance.GetUnFixedPos(gameObject , m_dustPos);
		}
	}

	/// <summary>
	/// Starts a burst; FixedUpdate then fires m_dartleValue more shots, each spaced by the
	/// cooldown.
	/// </summary>
	public void onDartle(){
		m_dartle = m_dartleValue;
	}

	/// <summary>
	/// A null target keeps the previous one.
	/// </summary>
	public void startLockAngle(GameObject c_target){
		if(c_target){
			m_target = c_target;
		}
		m_lockTarget = true;
	}

	public void endLockAngle(){
		m_lockTarget = false;
		// Puts back the rotation taken in Start, undoing whatever aim FixedUpdate applied.
		transform.eulerAngles = m_startAngle;
	}

	public void levelUpTo(int c_level){
		m_level = c_level;
	}

	/// <summary>
	/// Animation event hook: "fireEnd" sets the drawable's animation status back to 0 after fire
	/// set it to 6.
	/// </summary>
	public void onAniCommand(string c_command){
		if(c_command == "fireEnd"){
			gameObject.GetComponent<DrawableItemScript>().setAniStatus(0);
		}
	}

	/// <summary>
	/// Writes level and ATK to the "GunText" object and experience to "GunL". ATK is 60 /
	/// m_fireTime × m_slugAtk × 100, e.g. 10 ticks and attack 1.5 show 900. Progress is m_exp /
	/// 100, so 54 exp shows 0.54.
	/// </summary>
	public void updateUIInfo(){
		GameObject tempObj = GameObject.Find("GunText");
		if(tempObj){
			Text tempText = tempObj.GetComponent<Text>();
			tempText.text = "Lv." + m_level + " ATK:" +  (int)(60f / m_fireTime * m_slugAtk * 100);

			GameObject.Find("GunL").GetComponent<ProgressUIForCanvasScript>().setProgress(m_exp / 100.0f , -1 , 0);
		}
	}

	/// <summary>
	/// Fires the animator's "deploy" trigger; the animation calls back onDeployStart, onDeployEnd
	/// and the sound methods.
	/// </summary>
	public void startDeploy(){
		Animator ani = GetComponent<Animator>();
		ani.SetTrigger("deploy");
	}

	public void onDeployStart(){
		m_deployT = 1;
		Debug.Log("onDeployStart");
	}

	public void onDeployEnd(){
		m_deployT = 0;
		Debug.Log("onDeployEnd");
	}

	public void playDeployStartSound(){
		if(m_deployStartSound){
			m_deployStartSound.Play();
		}
	}
	
	public void playDeployEndSound(){
		if(m_deployEndSound){
			m_deployEndSound.Play();
		}
	}

	/// <summary>
	/// Fetches the animator on first use, as fire does.
	/// </summary>
	public void holdingStart(){
		if(m_ani == null){
			m_ani = GetComponent<Animator>();
		}
		m_ani.SetBool("holding" , true);
	}

	public void holdingEnd(){
		if(m_ani == null){
			m_ani = GetComponent<Animator>();
		}
		m_ani.SetBool("holding" , false);
	}

	/// <summary>
	/// Clears the cooldown so the next fire call can shoot at once.
	/// </summary>
	public void onFireEnd(){
		m_fireT = 0;
	}

	/// <summary>
	/// The laser instance can outlive the gun, so it is destroyed with the gun.
	/// </summary>
	void OnDestroy(){
		if(m_fixedSlug){
			GameObject.Destroy(this.m_fixedSlug);
			m_fixedSlug = null;
		}

	}

	/// <summary>
	/// Tries one shot and returns the ammo left. When mana is short it returns the owner's mana cut
	/// to an int and spends nothing. A call blocked by cooldown, empty ammo or mana still resets
	/// the idle counter.
	/// </summary>
	public int fire(){
		m_idle = 0;

		if(m_fireT > 0){
			return m_slugCount;
		}

		// With m_useSlugCount set, ammo stops at zero and fire does nothing; otherwise the reload
		// at the end keeps it filled.
		if(m_slugCount <= 0){
			return m_slugCount;
			}

		if(m_playerInfo  && m_energy > 0){
			if(m_playerInfo.m_mp < m_energy){
				return ((int)m_playerInfo.m_mp);
			}
			m_playerInfo.m_mp -= m_energy;
			m_playerInfo.updateInfo();
		}

		m_dartle --;

		// First-shot attack: 1.05^level × 1.5, scaled by 10 × m_fireTime / 60 when the cooldown is
		// under 60 ticks, then times m_atkCoefficient. Example: level 1 and 10 ticks give 1.575 ×
		// 10 × 10 / 60 = 2.625.
		if(m_slugAtk < 0){
			float temp = Mathf.Pow(1.05f , m_level) * 1.5f;
			if(m_fireTime < 60){
				temp = temp * 10 * (m_fireTime / 60.0f);
			}
			m_slugAtk = temp * m_atkCoefficient;
		}

		float attFire =  0;
		float attIce = 0;
		float attPoison = 0;
		float attFlash = 0;

		attIce = m_slugAtk * m_iceAttR;
		attFire = m_slugAtk * m_fireAttR;
		attPoison = m_slugAtk * m_poisonAttR;
		attFlash = m_slugAtk * m_flashAttR;

		if(m_ani == null){
			m_ani = GetComponent<Animator>();
		}
		if(m_ani){
			m_ani.SetTrigger("fire");
		}

		DrawableItemScript a = gameObject.GetComponent<DrawableItemScript>();
		if(a){
			// Animation status 6 lasts until onAniCommand("fireEnd") sets it back to 0.
			a.setAniStatus(6);
		}

		float slugSpeed = 0;
		// Both owners get 1.5 times the configured projectile speed.
		if(m_playerGun){
			slugSpeed = m_slugSpeed * 1.5f;
		}else{
			slugSpeed = m_slugSpeed * 1.5f;
		}


		if(m_type == 0){
			Vector3  angle = gameObject.transform.eulerAngles;
			// Mirrors the aim for a left-facing gun: z becomes 180 + z, so 10 degrees fires at
			// 190.
			if(gameObject.transform.lossyScale.x < 0){
				angle.z = angle.z * -1;
				angle.z = 90 + (90 - angle.z);
			}
			Quaternion q = new Quaternion();
			q.eulerAngles = angle;
			Vector3 temp = GDataClassScript.Instance.GetFixedPos(gameObject , m_firePos)  + transform.position;
			if(m_firePosRange > 0){
				// Random integer angle 0 to 359; the jitter always has the full range length.
				Vector2 range = GDataClassScript.Instance.getLinePosByAngle(m_firePosRange , UnityEngine.Random.Range(0 , 360));
				temp.x += range.x; 
				temp.y += range.y; 
			}

			if(m_gunSound){
				m_gunSound.Play();
			}

			if(m_fire){
				Quaternion tempQ = new Quaternion();
				tempQ.eulerAngles = angle;
				// Muzzle flash at the spawn point, moved -0.02 on z and removed after 2 seconds.
				GameObject tempObj =  (GameObject)GameObject.Instantiate(m_fire , temp + new Vector3(0 , 0 , -0.02f) , tempQ);
				tempObj.SetActive(true);
				GameObject.Destroy(tempObj, 2.0f);
			}

			if(m_slugDust){
				GameObject dustTemp = (GameObject)GameObject.Instantiate(m_slugDust , GDataClassScript.Instance.GetFixedPos(gameObject , m_dustPos)  + transform.position  , q);
				dustTemp.SetActive(true);


				float tempSaclX = 1;
					if(transform.lossyScale.x < 0){
						tempSaclX = -1;
				}

					// Throws the dust object backward from the facing, with x force 1 to 39 and
					// upward force 30 to 59 (integer Range excludes the maximum), applied half a
					// unit ahead of the gun.
					dustTemp.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2( UnityEngine.Random.Range(1 , 40)  *  tempSaclX * -1 , UnityEngine.Random.Range(30 , 60) ) ,  new Vector2(transform.position.x + 0.5f * tempSaclX , transform.position.y + 0.01f ));

				SimGroundScript sg = dustTemp.AddComponent<SimGroundScript>();
				sg.setLen(1 , 0.5f);
				sg.loadShadow();
				GameObject.Destroy(dustTemp , 1.0f);
			}

			GameObject tempSlug = null;
			// A count of 1 or more than 3 fires a single straight projectile.
			if(m_lineCount == 1){
				tempSlug = (GameObject)GameObject.Instantiate(m_slug , temp , q);

			}

			if(m_lineCount > 3){
				tempSlug = (GameObject)GameObject.Instantiate(m_slug , temp , q);
			}

			// Two lines alternate by ammo parity: odd counts turn +m_pB, even counts -m_pB. The
			// rotation q was built before the change, so only the move angle carries the offset.
			if(m_lineCount ==  2)
			{
				if(m_slugCount % 2 == 1){
					Vector2 linePos = GDataClassScript.Instance.getLinePosByAngle(m_pA , 90);
					tempSlug = (GameObject)GameObject.Instantiate(m_slug , new Vector3(temp.x + linePos.x , temp.y + linePos.y , temp.z) , q);
					angle.z += m_pB;
				}else{
					Vector2 linePos = GDataClassScript.Instance.getLinePosByAngle(m_pA , 90);
					tempSlug = (GameObject)GameObject.Instantiate(m_slug , new Vector3(temp.x + linePos.x , temp.y + linePos.y , temp.z) , q);
					angle.z -= m_pB;
				}
				
			}

			if(m_lineCount ==  3)
			{
				// Three lines cycle by ammo mod 3: 0 is the centre, 2 is offset toward -90 and
				// turned -m_pB, 1 is offset toward 90 and turned +m_pB. Starting at 30, shots go
				// centre, low, high.
				if(m_slugCount % 3 == 0){
					tempSlug = (GameObject)GameObject.Instantiate(m_slug , new Vector3(temp.x , temp.y , temp.z) , q);

				}
				
				if(m_slugCount % 3 == 2){
					Vector2 linePos = GDataClassScript.Instance.getLinePosByAngle(m_pA , -90);
					tempSlug = (GameObject)GameObject.Instantiate(m_slug , new Vector3(temp.x + linePos.x , temp.y + linePos.y , temp.z) , q);
					angle.z -= m_pB;
				}
				if(m_slugCount % 3 == 1){
					Vector2 linePos = GDataClassScript.Instance.getLinePosByAngle(m_pA , 90);
					tempSlug = (GameObject)GameObject.Instantiate(m_slug , new Vector3(temp.x + linePos.x , temp.y + linePos.y , temp.z) , q);
					angle.z += m_pB;
				}
			}
				tempSlug.name = m_slug.name;
				tempSlug.SetActive(true);
			if(m_playerGun){
				tempSlug.layer = LayerMask.NameToLayer("playerSlug");
			}else{
				tempSlug.layer = LayerMask.NameToLayer("enemySlug");
			}

			SlugCommonScript slug = tempSlug.GetComponent<SlugCommonScript>();
			if(slug){
				float speed2 = slug.m_speed;
				slug.m_speed = slugSpeed;
				slug.m_atk = m_slugAtk;

				m_baseSpeed.y = 0;
				slug.m_playerInfo = m_playerInfo;
				slug.m_moveAngle = angle.z;
				if(m_followTarget){
					// A following projectile starts up to 90 degrees off its aim (integer offset
					// -90 to 89).
					slug.m_moveAngle += UnityEngine.Random.Range(0 , 180) - 90 ; 
				}
				
				slug.m_followTarget = m_followTarget;
				slug.m_penetration = m_penetration;
				slug.m_bounce = m_bounce;

				slug.m_iceTimer = m_iceSlug;

				slug.m_target = m_target;
				slug.m_speedCoefficient = m_speedCoefficient;

				slug.m_iceAtt = attIce;
				slug.m_fireAtt = attFire;
				slug.m_poisonAtt = attPoison;
				slug.m_flashAtt = attFlash;

			}

			m_fireT = m_fireTime;
			m_slugCount --;

		}


		if(m_type == 1){
			Vector3  angle = gameObject.transform.eulerAngles;

			if(gameObject.transform.lossyScale.x < 0){
				angle.z = angle.z * -1;
				angle.z = 90 + (90 - angle.z);
			}


			// The m_resFace flag turns shotgun pellets to face backward.
			if(m_resFace < 0){
				angle.z += 180;
			}

			Quaternion q = new Quaternion();
			q.eulerAngles = angle;

			Vector3 temp = GDataClassScript.Instance.GetFixedPos(gameObject , m_firePos)  + transform.position;

			if(m_gunSound){
				m_gunSound.Play();
			}
			
			if(m_fire){
				Quaternion tempQ = new Quaternion();
				tempQ.eulerAngles = angle;
				GameObject tempObj =  (GameObject)GameObject.Instantiate(m_fire , temp + new Vector3(0 , 0 , -0.02f) , tempQ);
				tempObj.SetActive(true);
				GameObject.Destroy(tempObj, 2.0f);
			}
			
			if(m_slugDust){
				GameObject dustTemp = (GameObject)GameObject.Instantiate(m_slugDust , GDataClassScript.Instance.GetFixedPos(gameObject , m_dustPos)  + transform.position  , q);
				dustTemp.SetActive(true);
				
				
				float tempSaclX = 1;
				if(transform.lossyScale.x < 0){
					tempSaclX = -1;
				}

				dustTemp.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2( UnityEngine.Random.Range(1 , 40)  *  tempSaclX * -1 , UnityEngine.Random.Range(30 , 60) ) ,  new Vector2(transform.position.x + 0.5f * tempSaclX , transform.position.y + 0.01f ));
				SimGroundScript sg = dustTemp.AddComponent<SimGroundScript>();
				sg.setLen(1 , 0.5f);
				sg.loadShadow();
				GameObject.Destroy(dustTemp , 1.0f);
			}

			// Equal bounds mean no spread was set, so the default -45..45 is stored and kept for
			// later shots.
			if(m_lineCount > 1){
				if(m_pC ==  m_pD){
					m_pC = -45;
					m_pD = 45;
				}
			}

			// Pellet i turns by m_pC + i × (m_pD − m_pC) / (n − 1); three pellets get -45, 0 and
			// 45. Each pellet takes one ammo.
			for(int i=0 ; i < m_lineCount ; i ++){
				Vector3 l_angle = angle;

				if(m_lineCount > 1){
					l_angle.z += m_pC + i * ((m_pD - m_pC) / (m_lineCount - 1));
				}
				Quaternion l_q = new Quaternion();
				l_q.eulerAngles = l_angle;
				GameObject temp2 = null;
				temp2 = (GameObject)GameObject.Instantiate(m_slug , temp , l_q);

				temp2.name = m_slug.name;
				temp2.SetActive(true);
				if(m_playerGun){
					temp2.layer = LayerMask.NameToLayer("playerSlug");
				}else{
					temp2.layer = LayerMask.NameToLayer("enemySlug");
				}

				SlugCommonScript slug = temp2.GetComponent<SlugCommonScript>();
				if(slug){
					float speed2 = slug.m_speed;
					slug.m_speed = slugSpeed;
					slug.m_atk = m_slugAtk;
					m_baseSpeed.y = 0;

					slug.m_iceAtt = attIce;
					slug.m_fireAtt = attFire;
					slug.m_poisonAtt = attPoison;
					slug.m_flashAtt = attFlash;


					slug.m_playerInfo = m_playerInfo;
					slug.m_moveAngle = l_angle.z;
					slug.m_followTarget = m_followTarget;
					slug.m_penetration = m_penetration;
					slug.m_bounce = m_bounce;
					slug.m_target = m_target;
				}
				m_fireT = m_fireTime;
				m_slugCount --;
			}

		}

		if(m_type == 2){
			Vector3  angle = gameObject.transform.eulerAngles;
			if(gameObject.transform.lossyScale.x < 0){
				angle.z = angle.z * -1;
				angle.z = 90 + (90 - angle.z);
			}
			
			Quaternion q = new Quaternion();
			q.eulerAngles = angle;
			Vector3 temp = GDataClassScript.Instance.GetFixedPos(gameObject , m_firePos)  + transform.position;


			if(m_gunSound){
				m_gunSound.Play();
			}
			
			if(m_fire){
				Quaternion tempQ = new Quaternion();
				tempQ.eulerAngles = angle;
				GameObject tempObj =  (GameObject)GameObject.Instantiate(m_fire , temp + new Vector3(0 , 0 , -0.02f) , tempQ);
				tempObj.SetActive(true);
				GameObject.Destroy(tempObj, 2.0f);
			}
			
			if(m_slugDust){
				GameObject dustTemp = (GameObject)GameObject.Instantiate(m_slugDust , GDataClassScript.Instance.GetFixedPos(gameObject , m_dustPos)  + transform.position  , q);
				dustTemp.SetActive(true);
				

				float tempSaclX = 1;
				if(transform.lossyScale.x < 0){
					tempSaclX = -1;
				}

				dustTemp.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2( UnityEngine.Random.Range(1 , 40)  *  tempSaclX * -1 , UnityEngine.Random.Range(30 , 60) ) ,  new Vector2(transform.position.x + 0.5f * tempSaclX , transform.position.y + 0.01f ));
				SimGroundScript sg = dustTemp.AddComponent<SimGroundScript>();
				sg.setLen(1 , 0.5f);
				sg.loadShadow();
				GameObject.Destroy(dustTemp , 1.0f);
			}
			
			Quaternion tempQ2 = new Quaternion();
			tempQ2.eulerAngles = angle;
			GameObject temp2 = null;
			
			temp2 = (GameObject)GameObject.Instantiate(m_slug , temp , tempQ2);
			
			temp2.name = m_slug.name;
			temp2.SetActive(true);
			if(m_playerGun){
				temp2.layer = LayerMask.NameToLayer("playerSlug");
			}else{
				temp2.layer = LayerMask.NameToLayer("enemySlug");
			}

			Rigidbody2D body = temp2.GetComponent<Rigidbody2D>();
			if(body){
				// Thrown projectiles are pushed by a force of length m_pA along the aim; no move
				// angle is set on them.
				body.AddForce(GDataClassScript.Instance.getLinePosByAngle(m_pA , angle.z));
			}

			SlugCommonScript slug = temp2.GetComponent<SlugCommonScript>();
			if(slug){
				float speed2 = slug.m_speed;
				slug.m_speed = slugSpeed;
				slug.m_atk = m_slugAtk;
				m_baseSpeed.y = 0;

				slug.m_iceAtt = attIce;
				slug.m_fireAtt = attFire;
				slug.m_poisonAtt = attPoison;
				slug.m_flashAtt = attFlash;


				slug.m_playerInfo = m_playerInfo;
				slug.m_followTarget = m_followTarget;
				slug.m_penetration = m_penetration;
				slug.m_bounce = m_bounce;
				
				slug.m_iceTimer = m_iceSlug;
				slug.m_speedCoefficient = m_speedCoefficient;
				slug.m_target = m_target;
			}
			m_fireT = m_fireTime;
			m_slugCount --;
			
		}

		if(m_type == 3){
			Vector3  angle = gameObject.transform.eulerAngles;
			if(gameObject.transform.lossyScale.x < 0){
				angle.z = angle.z * -1;
				angle.z = 90 + (90 - angle.z);
			}
			
			Quaternion q = new Quaternion();
			q.eulerAngles = angle;
			Vector3 temp = GDataClassScript.Instance.GetFixedPos(gameObject , m_firePos)  + transform.position;
			if(m_gunSound){
				m_gunSound.Play();
			}
			
			if(m_fire){
				Quaternion tempQ = new Quaternion();
				tempQ.eulerAngles = angle;
				GameObject tempObj =  (GameObject)GameObject.Instantiate(m_fire , temp + new Vector3(0 , 0 , -0.02f) , tempQ);
				tempObj.SetActive(true);
				GameObject.Destroy(tempObj, 2.0f);
			}
			
			if(m_slugDust){
				GameObject dustTemp = (GameObject)GameObject.Instantiate(m_slugDust , GDataClassScript.Instance.GetFixedPos(gameObject , m_dustPos)  + transform.position  , q);
				dustTemp.SetActive(true);


				float tempSaclX = 1;
				if(transform.lossyScale.x < 0){
					tempSaclX = -1;
				}
				
				dustTemp.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2( UnityEngine.Random.Range(1 , 40)  *  tempSaclX * -1 , UnityEngine.Random.Range(30 , 60) ) ,  new Vector2(transform.position.x + 0.5f * tempSaclX , transform.position.y + 0.01f ));
				SimGroundScript sg = dustTemp.AddComponent<SimGroundScript>();
				sg.setLen(1 , 0.5f);
				sg.loadShadow();
				GameObject.Destroy(dustTemp , 1.0f);
			}
			
			Quaternion tempQ2 = new Quaternion();
			tempQ2.eulerAngles = angle;
			GameObject temp2 = null;

			// Reuses the existing laser object when there is one, so holding fire keeps a single
			// beam.
			if(m_fixedSlug == null){
				temp2 = (GameObject)GameObject.Instantiate(m_slug , temp , tempQ2);
			}else{
				temp2 = m_fixedSlug;
			}

			temp2.transform.position = temp;
			temp2.transform.rotation = tempQ2;
			m_fixedSlug = temp2;

			temp2.name = m_slug.name;
			temp2.SetActive(true);
			if(m_playerGun){
				temp2.layer = LayerMask.NameToLayer("playerSlug");
			}else{
				temp2.layer = LayerMask.NameToLayer("enemySlug");
			}

			// Casts toward a point 10000 units out along the aim angle against the ground, box,
			// dbox, bground and enemy layers.
			RaycastHit2D[] tempR = Physics2D.LinecastAll(new Vector2(temp.x , temp.y) , GDataClassScript.Instance.getLinePosByAngle(10000 , angle.z) 
			                                         , 1 << LayerMask.NameToLayer("ground") | 1 << LayerMask.NameToLayer("box") | 1 << LayerMask.NameToLayer("dbox") | 1 << LayerMask.NameToLayer("bground") | 1 << LayerMask.NameToLayer("enemy") );
			// With no hit, the beam length stays 40 and its end is at that length along the aim.
			// The first non-trigger collider, in returned order, that is not the gun itself sets
			// the length and the end.
			Vector2 pos = new Vector2(temp.x , temp.y) + GDataClassScript.Instance.getLinePosByAngle(40 , angle.z);
			float tempDis = 40;
			bool gotObj = false;
			foreach(RaycastHit2D t in tempR){
				if(t && !t.collider.isTrigger && t.collider.gameObject != gameObject){
					pos = t.point;
					tempDis = GDataClassScript.Instance.getLineLen(temp.x , temp.y , pos.x , pos.y);
					break;
				}
			}

			SpriteRenderer tempGet = m_slug.GetComponent<SpriteRenderer>();
			if(tempGet){
				// Stretches the beam to the hit distance: x scale is 8 × distance / prefab sprite
				// width, e.g. 10 units and width 2 give 40.
				temp2.transform.localScale = new Vector3(8 * tempDis / tempGet.bounds.size.x  , 8 , 0 );
				gotObj = true;
			}

			SlugCommonScript slug = temp2.GetComponent<SlugCommonScript>();
			if(slug){
				float speed2 = slug.m_speed;
				slug.m_speed = slugSpeed;
				slug.m_atk = m_slugAtk;
				m_baseSpeed.y = 0;

				slug.m_playerInfo = m_playerInfo;
				slug.m_moveAngle = angle.z;

				slug.m_iceAtt = attIce;
				slug.m_fireAtt = attFire;
				slug.m_poisonAtt = attPoison;
				slug.m_flashAtt = attFlash;

					// Spawns the projectile's destroy effect at the beam end on every shot.
					if(slug.m_destroyEffect){
						temp2 = (GameObject)GameObject.Instantiate(slug.m_destroyEffect  , pos , tempQ2);
					}
				slug.m_followTarget = m_followTarget;
				slug.m_penetration = m_penetration;
				slug.m_bounce = m_bounce;
				
				slug.m_iceTimer = m_iceSlug;
				slug.m_speedCoefficient = m_speedCoefficient;
				slug.m_target = m_target;
			}

			m_fireT = m_fireTime;
			m_slugCount --;
			
		}

		if(m_type == 4){
			Vector3  angle = gameObject.transform.eulerAngles;
			if(gameObject.transform.lossyScale.x < 0){
				angle.z = angle.z * -1;
				angle.z = 90 + (90 - angle.z);
			}

			Quaternion q = new Quaternion();
			q.eulerAngles = angle;
			Vector3 temp = GDataClassScript.Instance.GetFixedPos(gameObject , m_firePos)  + transform.position;
			if(m_gunSound){
				m_gunSound.Play();
			}
			
			if(m_fire){
				Quaternion tempQ = new Quaternion();
				tempQ.eulerAngles = angle;
				GameObject tempObj =  (GameObject)GameObject.Instantiate(m_fire , temp + new Vector3(0 , 0 , -0.02f) , tempQ);
				tempObj.SetActive(true);
				GameObject.Destroy(tempObj, 2.0f);
			}
			
			if(m_slugDust){
				GameObject dustTemp = (GameObject)GameObject.Instantiate(m_slugDust , GDataClassScript.Instance.GetFixedPos(gameObject , m_dustPos)  + transform.position  , q);
				dustTemp.SetActive(true);
				

				float tempSaclX = 1;
				if(transform.lossyScale.x < 0){
					tempSaclX = -1;
				}
				
				dustTemp.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2( UnityEngine.Random.Range(1 , 40)  *  tempSaclX * -1 , UnityEngine.Random.Range(30 , 60) ) ,  new Vector2(transform.position.x + 0.5f * tempSaclX , transform.position.y + 0.01f ));
				SimGroundScript sg = dustTemp.AddComponent<SimGroundScript>();
				sg.setLen(1 , 0.5f);
				sg.loadShadow();
				GameObject.Destroy(dustTemp , 1.0f);
			}
			
			// Spiral: each shot turns by m_tempA, which grows by m_pA; with 0.2 the fifth shot is
			// 0.8 off the aim. FixedUpdate's idle reset starts it again.
			Vector3 uangle = angle;
			uangle.z += m_tempA;

			Quaternion tempQ2 = new Quaternion();
			tempQ2.eulerAngles = uangle;
			GameObject temp2 = null;
			temp2 = (GameObject)GameObject.Instantiate(m_slug , temp , tempQ2);
			
			temp2.name = m_slug.name;
			temp2.SetActive(true);
			if(m_playerGun){
				temp2.layer = LayerMask.NameToLayer("playerSlug");
			}else{
				temp2.layer = LayerMask.NameToLayer("enemySlug");
			}

			SlugCommonScript slug = temp2.GetComponent<SlugCommonScript>();
			if(slug){
				float speed2 = slug.m_speed;
				slug.m_speed = slugSpeed;
				slug.m_atk = m_slugAtk;
				m_baseSpeed.y = 0;

				slug.m_iceAtt = attIce;
				slug.m_fireAtt = attFire;
				slug.m_poisonAtt = attPoison;
				slug.m_flashAtt = attFlash;


				slug.m_playerInfo = m_playerInfo;
				slug.m_moveAngle = uangle.z;
				slug.m_followTarget = m_followTarget;
				slug.m_penetration = m_penetration;
				slug.m_bounce = m_bounce;
				
				slug.m_iceTimer = m_iceSlug;
				slug.m_target = m_target;
				slug.m_speedCoefficient = m_speedCoefficient;
			}

			m_fireT = m_fireTime;
			m_slugCount --;
			
			m_slugStep ++;
			if(m_slugStep > 1000000){
				m_slugStep = 0;
			}
			m_tempA += m_pA ;
		}

		if(m_type == 5){
			Vector3  angle = gameObject.transform.eulerAngles;
			if(gameObject.transform.lossyScale.x < 0){
				angle.z = angle.z * -1;
				angle.z = 90 + (90 - angle.z);
			}

			Quaternion q = new Quaternion();
			q.eulerAngles = angle;
			Vector3 temp = GDataClassScript.Instance.GetFixedPos(gameObject , m_firePos)  + transform.position;
			if(m_gunSound){
				m_gunSound.Play();
			}
			
			if(m_fire){
				Quaternion tempQ = new Quaternion();
				tempQ.eulerAngles = angle;
				GameObject tempObj =  (GameObject)GameObject.Instantiate(m_fire , temp + new Vector3(0 , 0 , -0.02f) , tempQ);
				tempObj.SetActive(true);
				GameObject.Destroy(tempObj, 2.0f);
			}
			
			if(m_slugDust){
				GameObject dustTemp = (GameObject)GameObject.Instantiate(m_slugDust , GDataClassScript.Instance.GetFixedPos(gameObject , m_dustPos)  + transform.position  , q);
				dustTemp.SetActive(true);


				float tempSaclX = 1;
				if(transform.lossyScale.x < 0){
					tempSaclX = -1;
				}
				
				dustTemp.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2( UnityEngine.Random.Range(1 , 40)  *  tempSaclX * -1 , UnityEngine.Random.Range(30 , 60) ) ,  new Vector2(transform.position.x + 0.5f * tempSaclX , transform.position.y + 0.01f ));
				SimGroundScript sg = dustTemp.AddComponent<SimGroundScript>();
				sg.setLen(1 , 0.5f);
				sg.loadShadow();
				GameObject.Destroy(dustTemp , 1.0f);
			}

			Vector3 uangle = angle;	
			uangle.z += m_tempA;
			Quaternion tempQ2 = new Quaternion();
			tempQ2.eulerAngles = uangle;
			GameObject temp2 = null;
			temp2 = (GameObject)GameObject.Instantiate(m_slug , temp , tempQ2);
			
			temp2.name = m_slug.name;
			temp2.SetActive(true);
			if(m_playerGun){
				temp2.layer = LayerMask.NameToLayer("playerSlug");
			}else{
				temp2.layer = LayerMask.NameToLayer("enemySlug");
			}
			SlugCommonScript slug = temp2.GetComponent<SlugCommonScript>();
			if(slug){
				float speed2 = slug.m_speed;
				slug.m_speed = slugSpeed;
				slug.m_atk = m_slugAtk;
				m_baseSpeed.y = 0;

				slug.m_iceAtt = attIce;
				slug.m_fireAtt = attFire;
				slug.m_poisonAtt = attPoison;
				slug.m_flashAtt = attFlash;

				slug.m_playerInfo = m_playerInfo;
				slug.m_moveAngle = uangle.z;
				slug.m_followTarget = m_followTarget;
				slug.m_bounce = m_bounce;
				
				slug.m_iceTimer = m_iceSlug;
				
				slug.m_target = m_target;
				slug.m_speedCoefficient = m_speedCoefficient;
				slug.m_penetration = m_penetration;
			}

			m_fireT = m_fireTime;
			m_slugCount --;
			
			m_slugStep ++;
			if(m_slugStep > 1000000){
				m_slugStep = 0;
			}
			// Swing: the direction flips only after the offset goes beyond a bound, so it
			// overshoots by up to one step. With bounds -10..10 and step 5 the offsets run 0, 5,
			// 10, 15, 10 … -10, -15, -10.
			if(m_tempA < m_pC){
				m_tempB = 1;
			}

			if(m_tempA > m_pD){
				m_tempB = -1;
			}
			m_tempA += m_pA * m_tempB ;
		}

		if(m_type == 6){
			Vector3  angle = gameObject.transform.eulerAngles;
			if(gameObject.transform.lossyScale.x < 0){
				angle.z = angle.z * -1;
				angle.z = 90 + (90 - angle.z);
			}
			
			Quaternion q = new Quaternion();
			q.eulerAngles = angle;
			Vector3 temp = GDataClassScript.Instance.GetFixedPos(gameObject , m_firePos)  + transform.position;
			if(m_gunSound){
				m_gunSound.Play();
			}
			
			if(m_fire){
				Quaternion tempQ = new Quaternion();
				tempQ.eulerAngles = angle;
				GameObject tempObj =  (GameObject)GameObject.Instantiate(m_fire , temp + new Vector3(0 , 0 , -0.02f) , tempQ);
				tempObj.SetActive(true);
				GameObject.Destroy(tempObj, 2.0f);
			}
			
			if(m_slugDust){
				GameObject dustTemp = (GameObject)GameObject.Instantiate(m_slugDust , GDataClassScript.Instance.GetFixedPos(gameObject , m_dustPos)  + transform.position  , q);
				dustTemp.SetActive(true);
				
				
				float tempSaclX = 1;
				if(transform.lossyScale.x < 0){
					tempSaclX = -1;
				}
				
				dustTemp.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2( UnityEngine.Random.Range(1 , 40)  *  tempSaclX * -1 , UnityEngine.Random.Range(30 , 60) ) ,  new Vector2(transform.position.x + 0.5f * tempSaclX , transform.position.y + 0.01f ));
				SimGroundScript sg = dustTemp.AddComponent<SimGroundScript>();
				sg.setLen(1 , 0.5f);
				sg.loadShadow();
				GameObject.Destroy(dustTemp , 1.0f);
			}

			// The swing is updated before spawning here, and it moves the spawn point sideways
			// rather than turning the shot.
			if(m_tempA < m_pC){
				m_tempB = 1;
			}
			
			if(m_tempA > m_pD){
				m_tempB = -1;
			}
			m_tempA += m_pA * m_tempB ;

			Vector2 tempAddDir;
			// Keeps the length passed non-negative by taking the opposite direction when the
			// offset is negative.
			if(m_tempA > 0){
				tempAddDir = GDataClassScript.Instance.getLinePosByAngle(m_tempA , 90);
			}else{
				tempAddDir = GDataClassScript.Instance.getLinePosByAngle(0 - m_tempA , -90);
			}

			
			Quaternion tempQ2 = new Quaternion();
			tempQ2.eulerAngles = angle;
			GameObject temp2 = null;
			temp2 = (GameObject)GameObject.Instantiate(m_slug , temp + new Vector3(tempAddDir.x , tempAddDir.y , 0) , tempQ2);
			
			temp2.name = m_slug.name;
			temp2.SetActive(true);
			if(m_playerGun){
				temp2.layer = LayerMask.NameToLayer("playerSlug");
			}else{
				temp2.layer = LayerMask.NameToLayer("enemySlug");
			}
			SlugCommonScript slug = temp2.GetComponent<SlugCommonScript>();
			if(slug){
				float speed2 = slug.m_speed;
				slug.m_speed = slugSpeed;
				slug.m_atk = m_slugAtk;
				m_baseSpeed.y = 0;

				slug.m_iceAtt = attIce;
				slug.m_fireAtt = attFire;
				slug.m_poisonAtt = attPoison;
				slug.m_flashAtt = attFlash;
				
				
				slug.m_playerInfo = m_playerInfo;
				slug.m_moveAngle = angle.z;
				slug.m_followTarget = m_followTarget;
				slug.m_bounce = m_bounce;
				
				slug.m_iceTimer = m_iceSlug;
				
				slug.m_target = m_target;
				slug.m_penetration = m_penetration;
			}

			m_fireT = m_fireTime;
			m_slugCount --;
			
			m_slugStep ++;
			if(m_slugStep > 1000000){
				m_slugStep = 0;
			}
		}

		if(m_type == 8){
			Vector3  angle = gameObject.transform.eulerAngles;
			if(gameObject.transform.lossyScale.x < 0){
				angle.z = angle.z * -1;
				angle.z = 90 + (90 - angle.z);
			}
			
			Quaternion q = new Quaternion();
			q.eulerAngles = angle;
			Vector3 temp = GDataClassScript.Instance.GetFixedPos(gameObject , m_firePos)  + transform.position;
			if(m_gunSound){
				m_gunSound.Play();
			}
			
			if(m_fire){
				Quaternion tempQ = new Quaternion();
				tempQ.eulerAngles = angle;
				GameObject tempObj =  (GameObject)GameObject.Instantiate(m_fire , temp + new Vector3(0 , 0 , -0.02f) , tempQ);
				tempObj.SetActive(true);
				GameObject.Destroy(tempObj, 2.0f);
			}
			
			if(m_slugDust){
				GameObject dustTemp = (GameObject)GameObject.Instantiate(m_slugDust , GDataClassScript.Instance.GetFixedPos(gameObject , m_dustPos)  + transform.position  , q);
				dustTemp.SetActive(true);


				float tempSaclX = 1;
				if(transform.lossyScale.x < 0){
					tempSaclX = -1;
				}
				
				dustTemp.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2( UnityEngine.Random.Range(1 , 40)  *  tempSaclX * -1 , UnityEngine.Random.Range(30 , 60) ) ,  new Vector2(transform.position.x + 0.5f * tempSaclX , transform.position.y + 0.01f ));
				SimGroundScript sg = dustTemp.AddComponent<SimGroundScript>();
				sg.setLen(1 , 0.5f);
				sg.loadShadow();
				GameObject.Destroy(dustTemp , 1.0f);
			}



			// Random integer start angle 1 to 179 for each ring.
			if(m_angleRadom){
				m_pC = UnityEngine.Random.Range(1 , 180);
			}
			
			// Spawns m_pA projectiles spaced 360 / m_pA apart from the unmirrored rotation plus
			// m_pC; 4 projectiles starting at 10 go to 10, 100, 190 and 280. A fractional count
			// rounds up, so 0.2 gives one.
			for(int i=0 ; i < m_pA ; i ++){
				Vector3 uangle = gameObject.transform.eulerAngles;	
				uangle.z += m_pC +  i * 360/m_pA;
				Quaternion tempQ2 = new Quaternion();
				tempQ2.eulerAngles = uangle;
				GameObject temp2 = null;
				temp2 = (GameObject)GameObject.Instantiate(m_slug , temp , tempQ2);
				
				temp2.name = m_slug.name;
				temp2.SetActive(true);
				if(m_playerGun){
					temp2.layer = LayerMask.NameToLayer("playerSlug");
				}else{
					temp2.layer = LayerMask.NameToLayer("enemySlug");
				}
				SlugCommonScript slug = temp2.GetComponent<SlugCommonScript>();
				float speed2 = slug.m_speed;
				slug.m_speed = slugSpeed;
				// Attack and elemental damage are split evenly across the ring, so the ring
				// together deals one shot's attack.
				slug.m_atk = m_slugAtk / m_pA;
				m_baseSpeed.y = 0;
				slug.m_playerInfo = m_playerInfo;
				slug.m_moveAngle = uangle.z;

				slug.m_iceAtt = attIce / m_pA;
				slug.m_fireAtt = attFire / m_pA;
				slug.m_poisonAtt = attPoison / m_pA;
				slug.m_flashAtt = attFlash / m_pA;

				slug.m_followTarget = m_followTarget;
				slug.m_bounce = m_bounce;
				slug.m_ice = m_iceSlug;
				slug.m_iceTimer = m_iceSlug;
				slug.m_target = m_target;
				slug.m_penetration = m_penetration;
				slug.m_speedCoefficient = m_speedCoefficient;

				m_fireT = m_fireTime;
				m_slugCount --;

			}
		}

		// Without ammo counting, running out refills the magazine at once.
		if(!m_useSlugCount && m_slugCount <= 0){
			reload(10000);
		}

		return m_slugCount;
	}

	/// <summary>
	/// Removes the laser beam when firing stops.
	/// </summary>
	public void endFire(){
		if(m_fixedSlug){
			GameObject.Destroy(this.m_fixedSlug);
			m_fixedSlug = null;
		}
	}

	/// <summary>
	/// Fills an info bar's type, speed and attack texts. The type label is a localized string
	/// chosen by m_type. Speed is m_fireTime / 60. An attack not yet computed shows 1.05^level ×
	/// 1.5, without the cooldown scale or coefficient used in fire.
	/// </summary>
	public void showGunInfo(GameObject c_obj){
		GameObject tempObj = c_obj ;
		infoBarScript shifter = tempObj ? tempObj.GetComponent<infoBarScript>() : null;
		
		if(c_obj){
			string tempValue=  string.Empty;
			
			GunScript tempGun = this;
			if(tempGun.m_type == 0){
				tempValue= tempValue + "[" + GDataClassScript.Instance.getStr("Standard") + "]";
			}
			if(tempGun.m_type == 1){
				tempValue= tempValue + "[" + GDataClassScript.Instance.getStr("Shotgun") + "]";
			}
			if(tempGun.m_type == 2){
				tempValue= tempValue + "[" + GDataClassScript.Instance.getStr("Throw") + "]";
			}
			if(tempGun.m_type == 3){
				tempValue= tempValue + "[" + GDataClassScript.Instance.getStr("Laser") + "]";
			}
			if(tempGun.m_type == 4){
				tempValue= tempValue + "[" + GDataClassScript.Instance.getStr("Screw") + "]";
			}
			if(tempGun.m_type == 5){
				tempValue= tempValue + "[" + GDataClassScript.Instance.getStr("Wave") + "]";
			}
			if(tempGun.m_type == 6){
				tempValue= tempValue + "[" + GDataClassScript.Instance.getStr("") + "]";
			}
			if(tempGun.m_type == 7){
				tempValue= tempValue + "[" + GDataClassScript.Instance.getStr("") + "]";
			}
			if(tempGun.m_type == 8){
				tempValue= tempValue + "[" + GDataClassScript.Instance.getStr("Annular") + "]";
			}
			shifter.m_type.text = tempValue;

			tempValue =  string.Empty;
			if(tempGun.m_bounce != 0){
				tempValue= tempValue + "[" + GDataClassScript.Instance.getStr("Bounce") + "]";
			}
			if(tempGun.m_followTarget){
				tempValue= tempValue + "[" + GDataClassScript.Instance.getStr("Follow Target")  + "]";
			}

			// This replaces the trait text built just above.
			tempValue = (this.m_fireTime/60.0f).ToString();
			shifter.m_speed.text = tempValue;

			float tempAtt = this.m_slugAtk;
			if(tempAtt <0){
				tempAtt = Mathf.Pow(1.05f , this.m_level) * 1.5f;
			}
			shifter.m_atk.text = tempAtt.ToString() ;

		}
	}



	/// <summary>
	/// Adds up to c_count rounds without passing m_slugMax and returns what was not used. With max
	/// 30 and 25 loaded, 10000 fills to 30 and returns 9995. A full magazine returns c_count
	/// unchanged.
	/// </summary>
	int reload(int c_count){
		int m = m_slugMax - m_slugCount;
		if(m == 0){
			return c_count;
		}

		if(m >= c_count){
			m_slugCount += c_count;
			return 0;
		}else{
			m_slugCount = m_slugMax;
			return (c_count - m);
		}
	}


	Vector2 getLinePosByAngle(float c_len , float c_angle){

		Vector2 tempPos = new Vector2(0 , 0);
		// Turns degrees into radians using 6.28 for 2π and returns (len·cos, len·sin); length 2 at
		// 90 gives about (0.0016, 2.0). fire calls the GDataClassScript helper of the same name
		// instead.
		tempPos.x = Mathf.Cos(c_angle / 360 * 6.28f) * c_len;
		tempPos.y = Mathf.Sin(c_angle / 360 * 6.28f) * c_len;
		return tempPos;
	}

}
