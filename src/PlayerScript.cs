/*
 * Drives one player character: FixedUpdate turns held-button flags (wired to UI buttons by
 * relinkUI, or read from the keyboard) into jumps, attacks, movement, gun aiming and animation
 * states, and a chain of countdown timers can take over a whole physics step. Equipment is held as
 * scene lid strings per slot; setupItem and the gun helpers attach item objects to body bases,
 * then updateImage repaints the body texture and configAttribute rebuilds stats from points plus
 * each equipped item. Damage enters through onUnattack, which starts an invulnerability countdown
 * or the death sequence, and pickups reach getReward through trigger callbacks. Progress is stored
 * in PlayerPrefs or through GDataClassScript, and some changes go out over Photon RPCs. The
 * physics step, contacts and damage are ignored until startRun sets m_runing to 1.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using LeanCloud;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



public class PlayerScript : ItemCommonScript
{
		public string m_work = "soldier";
		public int facingRight = 1;
		/// <summary>
		/// Set to 1 when a jump launches or a kick bounces the player, and cleared by testStand on
		/// landing; while 1, FixedUpdate picks the jump animation and zeroes horizontal speed when
		/// no direction is held.
		/// </summary>
		public int jumping;
		/// <summary>
		/// Rebuilt every FixedUpdate: reset to 0, then set to 1 by any direction input or automatic
		/// movement in that step; it selects the run animation and is passed to a seated vehicle's
		/// updateAni.
		/// </summary>
		public int runing;
		/// <summary>
		/// Scene-exit countdown. While positive and grounded, FixedUpdate walks the player forward
		/// each step and loads LoadScene when the count reaches 1; OnBecameInvisible starts the
		/// load at once if it is nonzero.
		/// </summary>
		public int exitingT;
		/// <summary>
		/// Attack lock in physics steps: onButtonB sets 60 for a bare-handed swing and startAttack
		/// sets 180. onButtonB refuses new attacks while it is positive, FixedUpdate counts it down
		/// after choosing the animation, and the attack-end animation events clear it early.
		/// </summary>
		public int attactT;
		/// <summary>
		/// While positive, FixedUpdate only plays animation status 6 and counts down, skipping
		/// input and movement; the "workEnd" animation command clears it.
		/// </summary>
		public int m_workT;
		/// <summary>
		/// Same lock as m_workT but with animation status 7; it ends only by counting down.
		/// </summary>
		public int m_speelT;
		/// <summary>
		/// Excavation lock with animation status 8, set from the ore's m_workTime in
		/// recvTriggerEnter2D; on the step it reads 1, FixedUpdate finishes the ore on m_targetObj.
		/// </summary>
		public int m_excavateT;

		[Header ("---------------------------")]
		public int m_levelPoints;
		public int m_skillPoints;
		/// <summary>
		/// Each attack point multiplies base attack by 1.05, each HP or MP point multiplies the
		/// maximum by 1.05, each defence point adds 0.4/30 to defence and each attack-speed point
		/// removes 0.05 from the attack delay.
		/// </summary>
		public int m_atkPoints;
		public int m_defPoints;
		public int m_hpPoints;
		public int m_mpPoints;
		public int m_atkSpeedPoints;
		/// <summary>
		/// Fraction of max HP and MP that a level-up tops the player up to. For example, with 0.5
		/// and m_hpMax 20, an hp of 6 is raised to 10, while an hp of 14 is left alone.
		/// </summary>
		public float m_addHpMpWhenLevelUp;

		public GameObject shadow;
		public GameObject m_dust;
		public GameObject m_rainDust;
		public Animator m_cloakAni;
		public AniScript m_aniScript;
		public GameObject m_runDust;
		/// <summary>
		/// Cooldown between run-dust puffs: set to 15 when a puff and run sound are spawned and
		/// lowered by one each step, so a running player gets at most one puff every 15 physics
		/// steps.
		/// </summary>
		private int m_runDustCount;



		/// <summary>
		/// Each of these is 1 while the matching on-screen button is held, set on pointer down or
		/// enter and cleared on up or exit; FixedUpdate polls A and B every step, so holding them
		/// repeats the action.
		/// </summary>
		public int m_buttonAT;
		public int m_buttonBT;
		public int m_buttonXT;
		public int m_buttonLT;
		public int m_buttonRT;
		private int m_buttonCPassed;

		/// <summary>
		/// Jump latch: onButtonA clears it when a jump launches and FixedUpdate sets it again only
		/// on a step with A released, so holding A gives one jump rather than one per landing.
		/// </summary>
		public bool jumpButtonTag = true;

		/// <summary>
		/// Set to 3 at launch. testStand spends it by one per qualifying ground hit instead of
		/// landing, so for the first few probes after take-off the ground still under the feet is
		/// not read as a landing.
		/// </summary>
		public int jumpButtonT;
		/// <summary>
		/// Post-jump cooldown: set to jumpForceTime at launch and lowered by one at the start of
		/// each FixedUpdate; onButtonA needs it at 0 or below, so with 30 a new jump can start no
		/// sooner than 30 physics steps later.
		/// </summary>
		public int jumpForceT;

		/// <summary>
		/// Vertical force added once per jump. Start overwrites it by m_gameMode with 5000 or 0,
		/// and 0 turns jumping off because onButtonA requires a positive value.
		/// </summary>
		public int jumpForce = 11000;
		public int jumpForceTime = 30;
	
		/// <summary>
		/// Height of the player pivot above the ground point found by testStand's downward
		/// linecast; a landing needs it strictly between 0 and 0.1.
		/// </summary>
		public float jumpHeight;
		private float m_baseSpeed;
	
		public bool m_isRuning;
		/// <summary>
		/// Cooldown between accepted B presses: onButtonB sets it to m_attackButtonRate and returns
		/// early while it is positive, and FixedUpdate lowers it by one each step.
		/// </summary>
		public int m_attackButtonT;
		public int m_attackButtonRate;

		public bool m_gunLockTarget = true;

		/// <summary>
		/// Fallback gun: onButtonB fires it through showDefGun whenever the equipped gun's fire()
		/// returns 0 or less.
		/// </summary>
		public GameObject m_defGun;
		/// <summary>
		/// Current right-hand weapon. onButtonB checks it for both a SwordScript (melee swing) and
		/// a GunScript (shooting), so one object can do either or both.
		/// </summary>
		public GameObject m_gun;
		private GunScript m_gunScript;
		private SwordScript m_swordScript;
		private int m_gunSwitch;
		/// <summary>
		/// Offset from the player's position for muzzle flashes and projectiles; its x is
		/// multiplied by faceT so the point mirrors with facing. setupItem replaces it with the
		/// weapon's slug offset.
		/// </summary>
		public Vector3 gunPosAddr = new Vector3 (0, 0, 0);
		/// <summary>
		/// When true, gun aim follows m_gunConDirection instead of targets, and releasing B is
		/// ignored so firing goes on.
		/// </summary>
		public bool m_useGunCon;
		public float m_gunConDirection;

		/// <summary>
		/// Projectile template that onFire clones; setupItem builds it from a weapon's slug lid and
		/// parents it under the player, and sets it to null for weapons without one.
		/// </summary>
		public GameObject m_slug;
		public AudioSource gunSound;
		public GameObject gunfire;
		/// <summary>
		/// Enemy the guns aim at. FixedUpdate drops it when it is farther than half a screen width
		/// or outside the facing cone, and picks the nearest visible enemy again when it is empty.
		/// </summary>
		public GameObject m_gunTarget;

		/// <summary>
		/// Fallback sword: it is restored when the equipped sword's durability runs out, and it is
		/// never destroyed when another sword replaces it.
		/// </summary>
		public GameObject m_defSword;
		public GameObject m_sword;
		public GameObject m_swordSlug;
		public Vector3 m_swordSlugPosAddr = new Vector3 (0, 0, 0);

		/// <summary>
		/// Resources path of the base body texture; updateImage copies it before painting
		/// equipment, and does nothing if it does not load.
		/// </summary>
		public string m_defImage = string.Empty;
		/// <summary>
		/// Scene lids of the equipped item in each slot, empty when nothing is equipped; isEquip,
		/// configAttribute, updateImage and save read them, and setupItem writes them.
		/// </summary>
		public string m_itemH = string.Empty;
		public string m_itemB = string.Empty;
		public string m_itemF = string.Empty;
		public string m_itemHa = string.Empty;
		public string m_itemHb = string.Empty;
		public string m_itemSword = string.Empty;
		public string m_itemShield = string.Empty;
		public string m_itemGun = string.Empty;
		public string m_itemLeftGun = string.Empty;

		public Rigidbody2D m_body;
		public Animator m_b_ani;
		public SpriteRenderer m_sr;

		public GameObject m_main;
		/// <summary>
		/// Body-part objects that updateImage repaints. m_lha or m_lhb, when present, replace
		/// m_gunBase as the object rotated for aiming, and m_rha replaces m_leftGunBase.
		/// </summary>
		public GameObject m_h;
		public GameObject m_b;
		public GameObject m_f;
		public GameObject m_lfa;
		public GameObject m_lfb;
		public GameObject m_rfa;
		public GameObject m_rfb;
		public GameObject m_shield;
		public GameObject m_lha;
		public GameObject m_lhb;
		public GameObject m_lhc;
		public GameObject m_rha;
		public GameObject m_rhb;
		public GameObject m_rhc;
		public GameObject m_swordBase;
		public GameObject m_shieldBase;
		public GameObject m_gunBase;
		public Animator m_f_ani;
		public Animator m_h_ani;

		public RewardCommonScript m_itemSwordInfo;
		public bool m_useLeftGun;
		public GameObject m_leftGun;
		public GameObject m_leftGunBase;
		private GunScript m_leftGunScript;
		/// <summary>
		/// Counter that paces the left gun. Because it is post-incremented, it is compared before
		/// growing: from 0 with m_leftGunTimer 100, calls 1 to 100 only count up to 100, call 101
		/// sees 100 and fires, and the count resets to 0, so the left gun fires on every 101st pass
		/// through onButtonB's weapon branch.
		/// </summary>
		public int m_leftGunTimerT;
		public int m_leftGunTimer = 100;

		private int m_equipGunPos;

		/// <summary>
		/// The reward the player is standing at that waits for a button press; getReward sets it
		/// for interactive categories, shop guns, pick mode 1 and save points, onUseReward consumes
		/// it, and leaving any reward trigger clears it.
		/// </summary>
		public RewardCommonScript m_curReward;

		/// <summary>
		/// 1 after death: it blocks jump, attack, direction and item input, and FixedUpdate then
		/// only dims m_light.
		/// </summary>
		public int killedT;

		/// <summary>
		/// Invulnerability: onUnattack sets the flag and a count of 40, and FixedUpdate blinks the
		/// sprites while counting down, clearing both when the count reaches 1.
		/// </summary>
		public bool cantRecvATK;
		public int cantRecvATKCount;

		/// <summary>
		/// Last position at which testStand confirmed a landing.
		/// </summary>
		public Vector3 m_lastStandPos = new Vector3 (0, 0, 0);

		public bool m_limitMoveByTiledInfo;
		/// <summary>
		/// Movement destination used only when m_gameMode is 2; (0,0,0) means no destination. W, A,
		/// S and D set a point 10 units away in that direction every step a key is held.
		/// </summary>
		public Vector3 m_targetPos = new Vector3 (0, 0, 0);

		/// <summary>
		/// Tile mode: movement writes positions directly, hits do not tint or blink the sprites,
		/// and the invulnerability check in onUnattack is bypassed.
		/// </summary>
		public bool m_moveByTiled = true;

		/// <summary>
		/// Dimmed by 0.05 intensity per physics step after death.
		/// </summary>
		public Light m_light;


		/// <summary>
		/// Set while inside a ladder trigger, which also sets gravity to 0 for as long as the
		/// player stays in it.
		/// </summary>
		private GameObject m_onLadder;
		private GameObject m_onFixed;


		/// <summary>
		/// Cached HUD widgets. updateInfo looks each one up by object name while it is null and
		/// caches it; relinkUI sets them back to null so a new scene's widgets are found again.
		/// </summary>
		public Text m_infoPlayerHP;
		public ProgressUIForCanvasScript m_hpPro;
		public Text m_infoPlayerMP;
		public ProgressUIForCanvasScript m_mpPro;

		public Image m_gunImage;
		public Image m_leftGunImage;
		public Text m_levelInfo;

		/// <summary>
		/// Vehicle the player is seated in; direction input is forwarded to it and it drives the
		/// animation. m_canVehicle holds a vehicle in range that needs confirmation before seating.
		/// </summary>
		public VehicleScript m_vehicle;
		public VehicleScript m_canVehicle;

		public AudioSource m_jumpSound;
		public AudioSource m_runSound;

		public PhysicsMaterial2D m_pMatWhenRun;
		public PhysicsMaterial2D m_pMatWhenStand;

		public PolygonCollider2D m_standBox;


		/// <summary>
		/// Statistics: one attack per new shot (when a gun's m_fireT is 0), one left-gun attack
		/// likewise, and one jump per launch.
		/// </summary>
		public long m_attackCount;
		public long m_leftGunAttackCount;
		public long m_jumpCount;

		/// <summary>
		/// This object's own mode, which sets body physics in Start and gates the top-down movement
		/// in FixedUpdate; many other branches read GDataClassScript.Instance.m_gameMode instead,
		/// and the two can differ.
		/// </summary>
		public int m_gameMode;

		/// <summary>
		/// Ore or box being worked on; recvTriggerEnter2D only mines or hits this exact object, and
		/// excavation clears it when it ends.
		/// </summary>
		public GameObject m_targetObj;
		/// <summary>
		/// 1 while tile-mode movement is moving the player and 0 once it stops.
		/// </summary>
		public int m_movingByTiled;
		public int m_attackinScene;

		public UIToolBarScript m_toolbar;

		//------network
		public PhotonView m_pv;

		public bool m_haveKey;

		/// <summary>
		/// Knockback velocity set by onUnattack with length 18 along the hit's angle. FixedUpdate
		/// writes it to the body and multiplies it by 0.8 each step, zeroing any axis below 1, so a
		/// straight hit applies 18, 14.4, 11.5 and so on for 13 steps.
		/// </summary>
		private Vector3 m_speeda;
		/// <summary>
		/// Child that receives contacts for the player; the character exchange retags it as a
		/// reward so the old character can be chosen again.
		/// </summary>
		public GameObject m_recvObject;
		/// <summary>
		/// True while a direction is held, with m_direction holding its angle in degrees; without a
		/// gun target the gun base points along this angle, and in m_gameMode 2 the player moves
		/// along it.
		/// </summary>
		public bool m_directionT;
		public float m_direction;

		public Vector3 m_lastScenePos = default(Vector3);
		/// <summary>
		/// Set to "auto" or "tiled" by onUseReward just before a scene change.
		/// </summary>
		public string m_lastSceneFrame = string.Empty;

		public void onStand0 ()
		{
		}

		public void onStand1 ()
		{
		}

		/// <summary>
		/// Animation event that ends the attack lock.
		/// </summary>
		public void onAttactEnd ()
		{
				attactT = 0;
		}

		/// <summary>
		/// Refreshes the HUD from current stats: HP and MP as truncated current over rounded
		/// maximum plus fill bars, the gun icons and the level line. Each widget is found by name
		/// the first time and cached; a widget that cannot be found is skipped for this call and
		/// looked up again next time.
		/// </summary>
		public void updateInfo ()
		{
				// The cast truncates, so hp 7.9 of a maximum 16 is shown as "7/16".
				int hpInt = (int)m_hp;
				if (m_infoPlayerHP == null) {
						GameObject hpInfo = GameObject.Find ("HPText");
						if (hpInfo) {
								m_infoPlayerHP = hpInfo.GetComponent<Text> ();
								if (m_infoPlayerHP) {
										m_infoPlayerHP.text = hpInt.ToString () + "/" + m_hpMax.ToString ("f0");
								}
						}
				} else {
						m_infoPlayerHP.text = hpInt.ToString () + "/" + m_hpMax.ToString ("f0");
				}
				if (m_hpPro == null) {
						GameObject hpObj = GameObject.Find ("HPBar");
						if (hpObj) {
								m_hpPro = hpObj.GetComponent<ProgressUIForCanvasScript> ();
								if (m_hpPro) {
										// The bar gets the fraction hp/max; for example 8 of 16
										// fills half.
										m_hpPro.setProgress (m_hp / m_hpMax, -1, 0);
								}
						}
				} else {
						m_hpPro.setProgress (m_hp / m_hpMax, -1, 0);
				}
			
				int mpInt = (int)m_mp;

				if (m_infoPlayerMP == null) {
						GameObject mpInfo = GameObject.Find ("MPText");
						if (mpInfo) {
								m_infoPlayerMP = mpInfo.GetComponent<Text> ();
								if (m_infoPlayerMP) {
										m_infoPlayerMP.text = mpInt.ToString () + "/" + m_mpMax.ToString ("f0");
								}
						}
				} else {
						m_infoPlayerMP.text = mpInt.ToString () + "/" + m_mpMax.ToString ("f0");
				}
				if (m_mpPro == null) {
						GameObject mpObj = GameObject.Find ("MPBar");
						if (mpObj) {
								m_mpPro = mpObj.GetComponent<ProgressUIForCanvasScript> ();
								if (m_mpPro) {
										m_mpPro.setProgress (m_mp / m_mpMax, -1, 0);
								}
						}
				} else {
						m_mpPro.setProgress (m_mp / m_mpMax, -1, 0);
				}
				// With MP left, the right icon shows the equipped gun at full colour; the left
				// icon shows the left gun or is cleared to fully transparent when there is none.
				if (m_mp > 0) {
						if (m_gun) {
								if (m_gunImage == null) {
										GameObject gunimg = GameObject.Find ("gunImage");
										if (gunimg) {
												m_gunImage = gunimg.GetComponent<Image> ();
												if (m_gunImage) {
														m_gunImage.sprite = m_gun.GetComponent<SpriteRenderer> ().sprite;
												}
										}
								} else {
										m_gunImage.sprite = m_gun.GetComponent<SpriteRenderer> ().sprite;
								}
						}
						if (m_leftGun) {
								if (m_leftGunImage == null) {
										GameObject gunimg = GameObject.Find ("leftGunImage");
										if (gunimg) {
												m_leftGunImage = gunimg.GetComponent<Image> ();
												if (m_leftGunImage) {
														m_leftGunImage.sprite = m_leftGun.GetComponent<SpriteRenderer> ().sprite;
														m_leftGunImage.color = new Color (1, 1, 1, 1);
												}
										}
								} else {
										m_leftGunImage.sprite = m_leftGun.GetComponent<SpriteRenderer> ().sprite;
										m_leftGunImage.color = new Color (1, 1, 1, 1);
								}
						
						} else {
								if (m_leftGunImage == null) {
										GameObject gunimg = GameObject.Find ("leftGunImage");
										if (gunimg) {
												m_leftGunImage = gunimg.GetComponent<Image> ();
												if (m_leftGunImage) {
														m_leftGunImage.sprite = null;
														m_leftGunImage.color = new Color (0, 0, 0, 0);
												}
										}
								} else {
										m_leftGunImage.sprite = null;
										m_leftGunImage.color = new Color (0, 0, 0, 0);
								}
						}
				
				
				} else {
						// Out of MP, the right icon switches to the default gun at half alpha, and
						// any left gun is also drawn at half alpha.
						if (m_defGun) {
								if (m_gunImage == null) {
										GameObject gunimg = GameObject.Find ("gunImage");
										if (gunimg) {
												m_gunImage = gunimg.GetComponent<Image> ();
												if (m_gunImage) {
														m_gunImage.sprite = m_defGun.GetComponent<SpriteRenderer> ().sprite;
														m_gunImage.color = new Color (1, 1, 1, 0.5f);
												}
										}
								} else {
										m_gunImage.sprite = m_defGun.GetComponent<SpriteRenderer> ().sprite;
										m_gunImage.color = new Color (1, 1, 1, 0.5f);
								}
						}
						if (m_leftGun) {
								if (m_leftGunImage == null) {
										GameObject gunimg = GameObject.Find ("leftGunImage");
										if (gunimg) {
												m_leftGunImage = gunimg.GetComponent<Image> ();
												if (m_leftGunImage) {
														m_leftGunImage.sprite = m_leftGun.GetComponent<SpriteRenderer> ().sprite;
														m_leftGunImage.color = new Color (1, 1, 1, 0.5f);
												}
										}
								} else {
										m_leftGunImage.sprite = m_leftGun.GetComponent<SpriteRenderer> ().sprite;
										m_leftGunImage.color = new Color (1, 1, 1, 0.5f);
								}
						} else {
								if (m_leftGunImage == null) {
										GameObject gunimg = GameObject.Find ("leftGunImage");
										if (gunimg) {
												m_leftGunImage = gunimg.GetComponent<Image> ();
												if (m_leftGunImage) {
														m_leftGunImage.sprite = null;
														m_leftGunImage.color = new Color (0, 0, 0, 0);
												}
										}
								} else {
										m_leftGunImage.sprite = null;
										m_leftGunImage.color = new Color (0, 0, 0, 0);
								}
						}
				}
				// The "sfGame" mode shows only the level; other modes also show experience against
				// the next threshold of level cubed times 10.
				if (GDataClassScript.Instance.m_curGame == "sfGame") {
						if (m_levelInfo == null) {
								GameObject lvinfo = GameObject.Find ("LVText");
								if (lvinfo) {
										m_levelInfo = lvinfo.GetComponent<Text> ();
										if (m_levelInfo) {
												m_levelInfo.text = GDataClassScript.Instance.getStr ("Lv.") + m_level;
										}
								}
						} else {
								m_levelInfo.text = GDataClassScript.Instance.getStr ("Lv.") + m_level;
						}
				} else {
						if (m_levelInfo == null) {
								GameObject lvinfo = GameObject.Find ("LVText");
								if (lvinfo) {
										m_levelInfo = lvinfo.GetComponent<Text> ();
										if (m_levelInfo) {
												// For example, level 3 with 40 exp shows "Lv.3 Exp:
												// 40/270", using the localized labels returned by
												// getStr.
												m_levelInfo.text = GDataClassScript.Instance.getStr ("Lv.") + m_level + " " + GDataClassScript.Instance.getStr ("Exp") + ": " + m_exp + "/" + m_level * m_level * m_level * 10;
										}
								}
						} else {
								m_levelInfo.text = GDataClassScript.Instance.getStr ("Lv.") + m_level + " " + GDataClassScript.Instance.getStr ("Exp") + ": " + m_exp + "/" + m_level * m_level * m_level * 10;
						}
				}
		}

		/// <summary>
		/// A nearby interactive reward consumes the press; otherwise the held jump flag is set and
		/// the two guns swap hands, which switchGun skips when there is no left gun.
		/// </summary>
		public void onButtonADown (BaseEventData arg0)
		{
				if (onUseReward () == true) {
						return;
				}
		
				m_buttonAT = 1;
				switchGun ();
		}

		/// <summary>
		/// Releasing A also ends firing on both guns.
		/// </summary>
		public void onButtonAUP (BaseEventData arg0)
		{
				m_buttonAT = 0;
				if (m_gunScript != null) {
						m_gunScript.endFire ();
				}
				if (m_leftGunScript != null) {
						m_leftGunScript.endFire ();
				}
		}

		/// <summary>
		/// Fires once at once; the held flag then makes FixedUpdate call onButtonB every step until
		/// release.
		/// </summary>
		public void onButtonBDown (BaseEventData arg0)
		{
				if (onUseReward () == true) {
						return;
				}
		
				m_buttonBT = 1;
				onButtonB ();
		}

		/// <summary>
		/// With gun-controller aiming the release is ignored, so m_buttonBT stays 1 and the guns
		/// keep firing.
		/// </summary>
		public void onButtonBUP (BaseEventData arg0)
		{
				if (m_useGunCon == true) {
						return;
				}
				m_buttonBT = 0;
				if (m_gunScript != null) {
						m_gunScript.endFire ();
				}
				if (m_leftGunScript != null) {
						m_leftGunScript.endFire ();
				}
		}

		/// <summary>
		/// Uses the selected toolbar item unless a nearby reward takes the press; the up handler
		/// only clears the flag.
		/// </summary>
		public void onButtonXDown (BaseEventData arg0)
		{
				if (onUseReward () == true) {
						return;
				}
		
				m_buttonXT = 1;
				onButtonX ();
		}

		public void onButtonXUP (BaseEventData arg0)
		{
				m_buttonXT = 0;
		}
	
		/// <summary>
		/// The L and R flags are read by FixedUpdate, which runs left or right while one is held,
		/// with R taking priority.
		/// </summary>
		public void onButtonLDown (BaseEventData arg0)
		{
				m_buttonLT = 1;
		}

		public void onButtonLUP (BaseEventData arg0)
		{
				m_buttonLT = 0;
		}

		public void onButtonRDown (BaseEventData arg0)
		{
				m_buttonRT = 1;
		}

		public void onButtonRUP (BaseEventData arg0)
		{
				m_buttonRT = 0;
		}

		/// <summary>
		/// Maps tags 1, 2 and 3 to A, B and X; other values do nothing. Unlike the button-down
		/// handlers, the A and B paths here skip the onUseReward check.
		/// </summary>
		public void onButton (int c_tag)
		{

				if (c_tag == 1) {
						onButtonA ();
				}
				if (c_tag == 2) {
						onButtonB ();
				}
				if (c_tag == 3) {
						onButtonX ();
				}
		}

		public void onButtonA ()
		{
				if (killedT == 1) {
						return;
				}
				// A jump leaves the ground once per press; jumpButtonT keeps the launch step from
				// counting as a landing.
				if (jumping == 0 && jumpButtonTag == true && jumpForceT <= 0 && jumpForce > 0) {
						jumpButtonTag = false;
						jumping = 1;
						jumpButtonT = 3;
						jumpForceT = jumpForceTime;
						m_jumpCount++;
						// With mass 10 set in Start, the same force lifts the body less for a
						// heavier setting; jumpForceT started above blocks the next launch.
						m_body.AddForce (new Vector2 (0, jumpForce));
				}
		}

		/// <summary>
		/// Handles one attack request. It is refused when dead, during the attack lock or during
		/// the button cooldown. With a weapon it swings any SwordScript, fires the main gun
		/// (falling back to the default gun) and fires the left gun every m_leftGunTimer calls;
		/// without one it plays a bare-handed attack and broadcasts it. Every accepted request
		/// restarts the cooldown.
		/// </summary>
		public void onButtonB ()
		{
				if (killedT == 1) {
						return;
				}
		
				if (attactT > 0) {
						return;
				}
				if (m_attackButtonT > 0) {
						return;
				}
		
				// The sword and gun checks below are independent, so a weapon holding both scripts
				// swings and shoots on the same press.
				if (m_gun) {
						SwordScript tempSwordInfo = m_gun.GetComponent<SwordScript> ();
						if (tempSwordInfo) {
								tempSwordInfo.m_playerInfo = this;
								tempSwordInfo.m_face = faceT;
								tempSwordInfo.attackStart ();
						
								// Melee reach is tested with a diagonal linecast from 2 units
								// above the player to 4 units ahead (mirrored by faceT) and 2
								// below; if that hits nothing, a flatter line from +0.6 to -0.6 is
								// tried.
								GameObject hitObj = getHitGameobject (new Vector2 (transform.position.x, transform.position.y + 2f), new Vector2 (transform.position.x + 4f * faceT, transform.position.y - 2f));
								if (hitObj == null) {
										hitObj = getHitGameobject (new Vector2 (transform.position.x, transform.position.y + 0.6f), new Vector2 (transform.position.x + 4f * faceT, transform.position.y - 0.6f));
								}
								if (hitObj) {
										ItemCommonScript tempCom = hitObj.GetComponent<ItemCommonScript> ();
										if (tempCom) {
												// A weapon with a SlugCommonScript deals that
												// script's m_atk and records its angle and info for
												// the hit; otherwise the hit deals 1.
												SlugCommonScript tempSlug = m_gun.GetComponent<SlugCommonScript> ();
												if (tempSlug != null) {
														m_destroyAngle = tempSlug.m_moveAngle;
														m_slugInfo = tempSlug;
														tempCom.onUnattack (m_gun, tempSlug.m_atk, tempSlug, string.Empty);
												} else {
														tempCom.onUnattack (m_gun, 1f, null, string.Empty);
												}
										}
								}
						}
						if (m_gunScript == null && m_gun) {
								m_gunScript = m_gun.GetComponent<GunScript> ();
						}

						if (m_gunScript) {
								// The main gun only fires when m_gunSwitch is 0 or there is no
								// left gun.
								if (m_gunSwitch == 0 || m_leftGun == null) {
										if (m_mp > 0) {
												// The gun is shown only while MP is left, but fire()
												// is still called either way, and its result decides
												// the fallback below.
												showGun ();
										}
										m_gunScript.m_playerInfo = this;
										// Only a shot started while the gun's m_fireT is 0 adds to
										// the attack count.
										if (m_gunScript.m_fireT == 0) {
												m_attackCount++;
										}
										int gunres = m_gunScript.fire ();
										// A result of 0 or below brings out the default gun and
										// fires it in the same call.
										if (gunres <= 0) {
												if (m_defGun) {
														showDefGun ();
														GunScript defGunInfo = m_defGun.GetComponent<GunScript> ();
														defGunInfo.m_playerInfo = this;
														Debug.Log ("def gun fire");
														if (defGunInfo.m_fireT == 0) {
																m_attackCount++;
														}
														defGunInfo.fire ();
												}
										}
								}
						}
						// The counter is incremented on every pass, even with no left gun; see the
						// field for the 101-call cadence.
						if (m_leftGunTimerT++ >= m_leftGunTimer && m_leftGun) {
								if (m_leftGunScript == null && m_leftGun) {
										m_leftGunScript = m_leftGun.GetComponent<GunScript> ();
								}
								m_leftGunScript.m_playerInfo = this;
								if (m_leftGunScript.m_fireT == 0) {
										m_leftGunAttackCount++;
								}
								int gunres = m_leftGunScript.fire ();
								m_leftGunTimerT = 0;
						} else {
								if (m_leftGunScript) {
										m_leftGunScript.endFire ();
								}
						}
				} else {
						// Bare-handed attack: animation status 3 on body and cloak, sent to other
						// clients through setAniRPC when the Photon server is in use, and a
						// 60-step lock on further attacks.
						if (m_b_ani) {
								m_b_ani.SetInteger ("status", 3);
						}
						if (m_cloakAni) {
								m_cloakAni.SetInteger ("status", 3);
						}
						
						if (GDataClassScript.Instance.m_userPhotonServer) {
								if (m_pv == null) {
										m_pv = GetComponent<PhotonView> ();
								}
								if (m_pv) {
										m_pv.RPC ("setAniRPC", null, 3);
								}
						}		
			
						attactT = 60;
				}
				// For example, with m_attackButtonRate 10, while B is held FixedUpdate lowers the
				// cooldown before calling onButtonB, so the next accepted press lands 10 steps
				// after this one.
				m_attackButtonT = m_attackButtonRate;
		}

		/// <summary>
		/// Uses the toolbar's current item, finding the toolbar by name if needed. The reward check
		/// runs before the death check, so a dead player can still use a reward.
		/// </summary>
		public void onButtonX ()
		{
				if (onUseReward () == true) {
						return;
				}

				if (killedT == 1) {
						return;
				}

				if (m_toolbar == null) {
						GameObject itembar = GameObject.Find ("UIItemMenu");
						if (itembar) {
								m_toolbar = itembar.GetComponent<UIToolBarScript> ();
						}
				}

				if (m_toolbar) {
						m_toolbar.useLid (m_toolbar.m_curLid, false, false);
				}
		}



		/// <summary>
		/// Runs horizontally at the given angle: the angle is forwarded to a seated vehicle, facing
		/// is chosen from it, and horizontal velocity is set while vertical velocity is kept.
		/// </summary>
		public void onButtonDirection (float c_angle)
		{
				if (killedT == 1) {
						return;
				}
		
				if (m_vehicle) {
						m_vehicle.onButtonDirection (c_angle);
				}

				// Angles below 90 face right and all others face left, so 0 runs right, 180 runs
				// left and 270 also faces left.
				if (c_angle < 90) {
						faceT = 1;
				} else {
						faceT = -1;
				}
		
				Vector2 tempVel = m_body.velocity;
				// The speed ratio adds on top of base speed: m_speed 6.1 with m_speedR 0.2 gives
				// 7.32 units per second.
				float tempSpeed = m_speed + m_speed * m_speedR;
				tempVel.x = tempSpeed * faceT;
				m_body.velocity = tempVel;


				Flip (faceT);
		}

		/// <summary>
		/// true makes the body dynamic, shrinks trigger circles to radius 0.16 and enables every
		/// circle; false stops and freezes the body, widens trigger circles to 0.46 and disables
		/// the solid ones, as OnBecameInvisible does before carrying the player into the next
		/// scene.
		/// </summary>
		public void enableRigidbody2D (bool c_t)
		{
				if (c_t == true) {
						m_body.isKinematic = false;
						CircleCollider2D[] circles = GetComponents<CircleCollider2D> ();
						foreach (CircleCollider2D tempC in circles) {
								if (tempC.isTrigger == true) {
										tempC.radius = 0.16f;
								}
								tempC.enabled = true;
						}
				} else {
						m_body.velocity = new Vector2 (0, 0);
						m_body.isKinematic = true;
						CircleCollider2D[] circles = GetComponents<CircleCollider2D> ();
						foreach (CircleCollider2D tempC in circles) {
								if (tempC.isTrigger == true) {
										tempC.radius = 0.46f;
								}
								if (tempC.isTrigger == false) {
										tempC.enabled = false;
								}
						}

		
				}
		}


		/// <summary>
		/// With local saving on, saving is handed to GDataClassScript. Otherwise the scene name,
		/// slot lids and stats are written to PlayerPrefs, and in a nonzero mode with Photon a
		/// byte-keyed dictionary is also sent as custom event 106.
		/// </summary>
		public void save ()
		{
				if (GDataClassScript.Instance.m_useLocSave) {
						GDataClassScript.Instance.saveToLoc (this);
						return;
				}
				Debug.Log ("save itemH: " + m_itemSword);
				// Records the current scene name under "lastScene".
				PlayerPrefs.SetString ("lastScene", Application.loadedLevelName);
				PlayerPrefs.SetString ("itemH", m_itemH);
				PlayerPrefs.SetString ("itemB", m_itemB);
				PlayerPrefs.SetString ("itemF", m_itemF);
				PlayerPrefs.SetString ("itemHa", m_itemHa);
				PlayerPrefs.SetString ("itemHb", m_itemHb);
				PlayerPrefs.SetString ("itemSword", m_itemSword);
				PlayerPrefs.SetString ("itemShield", m_itemShield);
				PlayerPrefs.SetString ("itemGun", m_itemGun);
				PlayerPrefs.SetFloat ("hpMax", m_hpMax);
				PlayerPrefs.SetFloat ("hp", m_hp);
				PlayerPrefs.SetFloat ("mpMax", m_mpMax);
				PlayerPrefs.SetFloat ("mp", m_mp);
				PlayerPrefs.SetInt ("level", m_level);
				// Experience is a long, which PlayerPrefs has no setter for, so it is stored as a
				// string and parsed back in load.
				PlayerPrefs.SetString ("exp", m_exp.ToString ());
				PlayerPrefs.Save ();
		
				// Keys 1 to 13 carry hp, mp, level, exp, coins, gems, head, body, feet, sword,
				// shield, user id and gun.
				Dictionary<byte, object> dict = new Dictionary<byte, object> ();
				dict.Add ((byte)1, m_hp);
				dict.Add ((byte)2, m_mp);
				dict.Add ((byte)3, m_level);
				dict.Add ((byte)4, m_exp);
				dict.Add ((byte)5, GDataClassScript.Instance.m_coinsCount);
				dict.Add ((byte)6, GDataClassScript.Instance.m_gemsCount);
		
				dict.Add ((byte)7, m_itemH);
				dict.Add ((byte)8, m_itemB);
				dict.Add ((byte)9, m_itemF);
				dict.Add ((byte)10, m_itemSword);
				dict.Add ((byte)11, m_itemShield);
				dict.Add ((byte)12, GDataClassScript.Instance.m_curUserID);
				dict.Add ((byte)13, m_itemGun);
				if (GDataClassScript.Instance.m_gameMode != 0 && GDataClassScript.Instance.m_userPhotonServer) {
						PhotonNetwork.sendCustomDict (106, dict);
				}
		}

		public bool isEquip (string c_lid)
		{
				if (c_lid == m_itemH) {
						return true;
				}
				if (c_lid == m_itemB) {
						return true;
				}
				if (c_lid == m_itemF) {
						return true;
				}
				if (c_lid == m_itemHa) {
						return true;
				}
				if (c_lid == m_itemHb) {
						return true;
				}
				if (c_lid == m_itemSword) {
						return true;
				}
				if (c_lid == m_itemShield) {
						return true;
				}
				if (c_lid == m_itemGun) {
						return true;
				}
				return false;
		}

		/// <summary>
		/// With local saving on, loading is handed to GDataClassScript. Otherwise stats and slot
		/// lids come back from PlayerPrefs, and in modes 1 and up the saved sword and gun are
		/// rebuilt and equipped, falling back to a template object when a lid cannot be built.
		/// </summary>
		public void load ()
		{
				if (GDataClassScript.Instance.m_useLocSave) {
						GDataClassScript.Instance.loadFromLoc (this);
						return;
				}

				if (m_rm == null) {
						GameObject rmObj = GameObject.Find ("MapEditor");
						if (rmObj) {
								m_rm = rmObj.GetComponent<ResManagerScript> ();
						}
				}

				// Global mode 0 always starts with 3 HP, mode 1 uses the saved HP (10 if none),
				// and other modes keep the current value.
				if (GDataClassScript.Instance.m_gameMode == 0) {
						m_hp = 3;
				}
				if (GDataClassScript.Instance.m_gameMode == 1) {
						m_hp = PlayerPrefs.GetFloat ("hp", 10);
				}
				m_mp = PlayerPrefs.GetFloat ("mp", 10);
		
				Debug.Log ("load: " + m_hp);
				// GetInt returns 0 for a missing key, so a first run is clamped to level 1.
				m_level = PlayerPrefs.GetInt ("level");
				if (m_level < 1) {
						m_level = 1;
				}
				string str = PlayerPrefs.GetString ("exp");
				if (str != null && str.Length > 0) {
						// A stored value that is not a whole number makes long.Parse throw, which
						// ends load here.
						m_exp = long.Parse (str);	
				}
				str = PlayerPrefs.GetString ("itemH");
				// GetString returns an empty string for a missing key, so an unsaved slot keeps
				// the lid it already has.
				if (str.Length > 0) {
						m_itemH = str;
				}
				str = PlayerPrefs.GetString ("itemB");
				if (str.Length > 0) {
						m_itemB = str;
				}
				str = PlayerPrefs.GetString ("itemF");
				if (str.Length > 0) {
						m_itemF = str;
				}
				str = PlayerPrefs.GetString ("itemHa");
				if (str.Length > 0) {
						m_itemHa = str;
				}
				str = PlayerPrefs.GetString ("itemHb");
				if (str.Length > 0) {
						m_itemHb = str;
				}
				str = PlayerPrefs.GetString ("itemSword");
				if (str.Length > 0) {
						m_itemSword = str;
				}
				if (GDataClassScript.Instance.m_gameMode >= 1) {
						if (m_itemSword != null && m_itemSword.Length > 0) {
								// setupItem without a scene lid clears m_itemSword, so the saved
								// one is put back after it.
								string tempSwordLid = m_itemSword;
								GameObject tempSwordObj = m_rm.makeObjectByLid (m_itemSword);
								if (tempSwordObj) {
										setupItem (tempSwordObj);
										Debug.Log ("setup sword" + m_itemSword);
								} else {
										tempSwordObj = m_rm.makeObjectByLid ("template5");
										if (tempSwordObj) {
												setupItem (tempSwordObj);
												Debug.Log ("setup sword def" + m_itemSword);
										}
								}
								m_itemSword = tempSwordLid;
						}
				}

				str = PlayerPrefs.GetString ("itemShield");
				if (str.Length > 0) {
						m_itemShield = str;
				}
				str = PlayerPrefs.GetString ("itemGun");
				if (str.Length > 0) {
						m_itemGun = str;
				}
				// The gun is only rebuilt outside tile mode.
				if (GDataClassScript.Instance.m_gameMode >= 1) {
						if (m_moveByTiled == false) {
								if (m_itemGun != null && m_itemGun.Length > 0) {
										GameObject tempGunObj = m_rm.makeObjectByLid (m_itemGun);
										if (tempGunObj) {
												setupItem (tempGunObj);
												Debug.Log ("setup gun" + m_itemGun);
										} else {
												tempGunObj = m_rm.makeObjectByLid ("GunA");
												if (tempGunObj) {
														setupItem (tempGunObj);
														Debug.Log ("setup gun def GunA");
												}
										}
								}
						}
				}
		}

		/// <summary>
		/// Rebinds this player to the current scene's UI, and only for the object tagged "Player".
		/// It clears the cached HUD widgets, shows the camera's UI, then gives each of the five
		/// buttons a fresh trigger list of four entries: pointer down and enter press, pointer up
		/// and exit release. Sliding a finger onto a button presses it and sliding off releases it.
		/// </summary>
		public void relinkUI ()
		{
				if (gameObject.tag != "Player") {
						return;
				}
				// Cleared so that updateInfo looks these up again by name in the new scene.
				m_infoPlayerHP = null;
				m_infoPlayerMP = null;
				m_hpPro = null;
				m_mpPro = null;
				m_levelInfo = null;

				GameObject mapObj = GameObject.Find ("MapEditor");
				if (mapObj) {
						m_mapInfo = mapObj.GetComponent<AutoMapShowScript> ();
				}


				CameraConMainScript camInfo = Camera.main.gameObject.GetComponent<CameraConMainScript> ();
				if (camInfo) {
						if (camInfo.m_ui) {
								camInfo.m_ui.SetActive (true);
						}
				}

				GameObject btnA = GameObject.Find ("ButtonA");
				if (btnA) {
						EventTrigger trigger = btnA.GetComponent<EventTrigger> ();
						if (trigger == null) {
								trigger = btnA.AddComponent<EventTrigger> ();
						}
						// The list is replaced rather than extended, so relinking several times
						// leaves one set of handlers per button.
						trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry> ();
						EventTrigger.Entry entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerDown;
						entry.callback = new EventTrigger.TriggerEvent ();
						UnityEngine.Events.UnityAction<BaseEventData> tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonADown);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
						entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerUp;
						entry.callback = new EventTrigger.TriggerEvent ();
						tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonAUP);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);

						// Enter and exit repeat the down and up handlers, so pressing also fires
						// when a held pointer slides onto the button.
						entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerEnter;
						entry.callback = new EventTrigger.TriggerEvent ();
						tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonADown);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
						entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerExit;
						entry.callback = new EventTrigger.TriggerEvent ();
						tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonAUP);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
				}
		
		
				GameObject btnB = GameObject.Find ("ButtonB");
				if (btnB) {
						EventTrigger trigger = btnB.GetComponent<EventTrigger> ();
						if (trigger == null) {
								trigger = btnB.AddComponent<EventTrigger> ();
						}
						trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry> ();
						EventTrigger.Entry entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerDown;
						entry.callback = new EventTrigger.TriggerEvent ();
						UnityEngine.Events.UnityAction<BaseEventData> tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonBDown);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
						entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerUp;
						entry.callback = new EventTrigger.TriggerEvent ();
						tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonBUP);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
						entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerEnter;
						entry.callback = new EventTrigger.TriggerEvent ();
						tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonBDown);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
						entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerExit;
						entry.callback = new EventTrigger.TriggerEvent ();
						tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonBUP);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
				}
		
		
				GameObject btnX = GameObject.Find ("ButtonX");
				if (btnX) {
						EventTrigger trigger = btnX.GetComponent<EventTrigger> ();
						if (trigger == null) {
								trigger = btnX.AddComponent<EventTrigger> ();
						}
						trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry> ();
						EventTrigger.Entry entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerDown;
						entry.callback = new EventTrigger.TriggerEvent ();
						UnityEngine.Events.UnityAction<BaseEventData> tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonXDown);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
						entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerUp;
						entry.callback = new EventTrigger.TriggerEvent ();
						tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonXUP);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
						entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerEnter;
						entry.callback = new EventTrigger.TriggerEvent ();
						tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonXDown);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
						entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerExit;
						entry.callback = new EventTrigger.TriggerEvent ();
						tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonXUP);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
				}
		
		
				GameObject btnL = GameObject.Find ("ButtonL");
				if (btnL) {
						EventTrigger trigger = btnL.GetComponent<EventTrigger> ();
						if (trigger == null) {
								trigger = btnL.AddComponent<EventTrigger> ();
						}
						trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry> ();
						EventTrigger.Entry entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerDown;
						entry.callback = new EventTrigger.TriggerEvent ();
						UnityEngine.Events.UnityAction<BaseEventData> tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonLDown);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
						entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerUp;
						entry.callback = new EventTrigger.TriggerEvent ();
						tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonLUP);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
						entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerEnter;
						entry.callback = new EventTrigger.TriggerEvent ();
						tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonLDown);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
						entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerExit;
						entry.callback = new EventTrigger.TriggerEvent ();
						tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonLUP);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
				}
		
		
				GameObject btnR = GameObject.Find ("ButtonR");
				if (btnR) {
						EventTrigger trigger = btnR.GetComponent<EventTrigger> ();
						if (trigger == null) {
								trigger = btnR.AddComponent<EventTrigger> ();
						}
						trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry> ();
						EventTrigger.Entry entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerDown;
						entry.callback = new EventTrigger.TriggerEvent ();
						UnityEngine.Events.UnityAction<BaseEventData> tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonRDown);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
						entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerUp;
						entry.callback = new EventTrigger.TriggerEvent ();
						tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonRUP);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
						entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerEnter;
						entry.callback = new EventTrigger.TriggerEvent ();
						tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonRDown);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
						entry = new EventTrigger.Entry ();
						entry.eventID = EventTriggerType.PointerExit;
						entry.callback = new EventTrigger.TriggerEvent ();
						tempAction = new UnityEngine.Events.UnityAction<BaseEventData> (onButtonRUP);
						entry.callback.AddListener (tempAction);
						trigger.triggers.Add (entry);
				}

				// Draws the HUD once through the freshly cleared references.
				updateInfo ();
		}

		// Use this for initialization
		void Start ()
		{
				// Requests 60 frames per second and starts facing right.
				Application.targetFrameRate = 60;
		
				faceT = 1;
				exitingT = 0;
				m_onLadder = null;
				m_onFixed = null;
				if (m_swordScript == null & m_gun) {
						m_swordScript = m_gun.GetComponent<SwordScript> ();
				}
		
				if (m_body == null) {
						m_body = gameObject.GetComponent<Rigidbody2D> ();
				}



				// Body setup by this object's mode: mode 1 is a platformer with gravity 6, jump
				// force 5000, a 20-step jump cooldown and speed 6.1; mode 2 has no gravity and no
				// jumping; any other value has no gravity but keeps a 5000 jump force.
				if (m_gameMode == 1) {
						m_body.mass = 10;
						m_body.drag = 1f;
						m_body.angularDrag = 0.05f;
						m_body.gravityScale = 6;
						jumpForce = 5000;
						jumpForceTime = 20;
						m_speed = 6.1f;
				} else if (m_gameMode == 2) {
						m_body.mass = 10;
						m_body.drag = 1f;
						m_body.angularDrag = 0.05f;
						m_body.gravityScale = 0.0f;
						jumpForce = 0;
						jumpForceTime = 30;
				} else {
						m_body.mass = 10;
						m_body.drag = 1f;
						m_body.angularDrag = 0.05f;
						m_body.gravityScale = 0.0f;
						jumpForce = 5000;
						jumpForceTime = 30;
				}
				// The order matters: UI first, so updateInfo has widgets; then the body image and
				// stats from the slots set in the scene; then saved data, whose setupItem calls
				// recompute stats again; then the HUD and gun scripts for the guns load may have
				// equipped.
				relinkUI ();
				updateImage ();
				configAttribute ();
				if (GDataClassScript.Instance.m_gameMode != 2) {
						load ();	
				}
				updateInfo ();
				if (m_gun) {
						m_gunScript = m_gun.GetComponent<GunScript> ();	
				}
				if (m_leftGun) {
						m_leftGunScript = m_leftGun.GetComponent<GunScript> ();	
				}
		
				Debug.Log ("player start");
		}
	
		/// <summary>
		/// One physics step of control. After the running check, each early-return stage (death,
		/// inertia, exit walk, work, spell, excavation) uses up the whole step, so input, cooldowns
		/// and movement wait until it ends. Then come the cooldowns, the invulnerability blink,
		/// held buttons, gun auto-aim, movement, knockback, animation, keyboard keys, a velocity
		/// clamp and the ground test.
		/// </summary>
		void FixedUpdate ()
		{
				if (m_runing != 1) {
						return;	
				}

				// The jump cooldown runs before the death check, so it keeps counting while dead.
				if (jumpForceT > 0) {
						jumpForceT--;
				}
				if (killedT == 1) {
						if (m_light) {
								m_light.intensity -= 0.05f;
						}
						return;
				}

				// Inertia slide: while both inertia values are nonzero, velocity is multiplied by
				// 0.8 each step and nothing else runs; m_inertiaT counts down to 1 and then waits
				// for the body to nearly stop before clearing, so a speed of 10 goes 8, 6.4, 5.12
				// and so on.
				if (m_useInertia != 0 && m_inertiaT != 0) {
						if (m_inertiaT <= 1) {
								if (Mathf.Abs (m_rigidBody.velocity.x) <= 0.00001) {
										if (Mathf.Abs (m_rigidBody.velocity.y) <= 0.00001) {
												m_inertiaT = 0;
												return;
										}
								}
						}
						if (m_inertiaT > 1) {
								m_inertiaT--;
						}
						Vector2 velInfo = m_rigidBody.velocity;
						velInfo.x *= 0.8f;
						velInfo.y *= 0.8f;
						m_rigidBody.velocity = velInfo;
						return;
				}


				// In global mode 0, dropping below y 0 passes damage of one more than the current
				// HP through unAtk.
				if (m_gameMode == 0) {
						if (gameObject.transform.position.y < 0) {
								unAtk (m_hp + 1);
						}
				}
				// Exit walk, only while grounded: the count drops first and the scene loads when
				// it reaches 1, so starting from 5 the player walks three steps (at 4, 3 and 2)
				// and loads on the fourth.
				if (exitingT > 0 && jumping == 0) {
						exitingT--;
						if (exitingT == 1) {
								exitingT = 0;
								Debug.Log ("start load next scene: " + GDataClassScript.Instance.curScene);
								Application.LoadLevel ("LoadScene");
								return;
						}
				
						m_f_ani.SetInteger ("status", 1);
						if (m_itemInfo) {
								m_itemInfo.setAniStatus (1);
						}
						transform.Translate (new Vector3 (m_speed * faceT, 0, 0));
						return;
				}
				
				// Work, spell and excavation each hold the player in one animation and skip
				// everything after them until their counter ends.
				if (m_workT > 0) {
						m_workT--;
						if (m_itemInfo) {
								m_itemInfo.setAniStatus (6);
						}
						return;	
				}

				if (m_speelT > 0) {
						m_speelT--;
						if (m_itemInfo) {
								m_itemInfo.setAniStatus (7);
						}
						return;	
				}
		
				// On the last step the ore hands out its reward, unless its animation does that,
				// and is reset; the target is released before the final decrement.
				if (m_excavateT > 0) {
						if (m_excavateT == 1) {
								OreScript oreInfo = m_targetObj.GetComponent<OreScript> ();
								if (oreInfo) {
										if (oreInfo.m_curOre) {
												OreItemScript oreItemInfo = oreInfo.m_curOre.GetComponent<OreItemScript> ();
												if (oreItemInfo && oreItemInfo.m_showRewardInAni == false) {
														oreItemInfo.onPutReward ();	
												}
										}
										oreInfo.reset ();
								}
								m_targetObj = null;
						}
						m_excavateT--;
						if (m_itemInfo) {
								m_itemInfo.setAniStatus (8);
						}
						return;	
				}
		
				// Cooldowns are lowered here, before the held buttons below, so a cooldown of n
				// lets the next attack through exactly n steps later.
				if (m_buttonCPassed > 0) {
						m_buttonCPassed--;
				}
				if (m_attackButtonT > 0) {
						m_attackButtonT--;
				}
		
				// While the count is above 1 the flag is forced on and, outside tile mode, the
				// sprites switch to opaque when count mod 10 is 0 and to 30% alpha when it is 5, a
				// 10-step blink. At 1 the colour and the "player" layer come back and the flag
				// clears, so 40 from a hit gives 39 steps of protection.
				if (cantRecvATKCount > 1) {
						cantRecvATKCount--;
						cantRecvATK = true;	
						if (m_moveByTiled == false) {
								if (cantRecvATKCount % 10 == 0) {
										SpriteRenderer[] temp = gameObject.GetComponentsInChildren<SpriteRenderer> ();
										foreach (SpriteRenderer tempR in temp) {
												tempR.material.color = new Color (1, 1, 1, 1);
										}
								}
								if (cantRecvATKCount % 10 == 5) {
										SpriteRenderer[] temp = gameObject.GetComponentsInChildren<SpriteRenderer> ();
										foreach (SpriteRenderer tempR in temp) {
												tempR.material.color = new Color (1, 1, 1, 0.3f);
										}
								}
						}
				} else if (cantRecvATKCount == 1) {
						SpriteRenderer[] temp = gameObject.GetComponentsInChildren<SpriteRenderer> ();
						foreach (SpriteRenderer tempR in temp) {
								tempR.material.color = new Color (1, 1, 1, 1);
						}
						gameObject.layer = LayerMask.NameToLayer ("player");
						cantRecvATKCount--;
						cantRecvATK = false;
				}
		
		
				// Holding A retries the jump every step, and the latch allows only one launch per
				// hold; a step with A up re-arms it.
				if (m_buttonAT == 1) {
						onButtonA ();
				} else {
						jumpButtonTag = true;
				}
		
				if (m_buttonBT == 1) {
						onButtonB ();
				}
		
		
				// Gun aim runs only with a weapon. A kept target is dropped if it is beyond half
				// the screen width or outside the facing cone: facing right covers 0 to 80 and 280
				// to 360 degrees, facing left covers 100 to 260.
				if (m_gun) {
						if (m_gunTarget != null) {
								float tempAngle = GDataClassScript.Instance.getLineAngle (transform.position.x, transform.position.y, m_gunTarget.transform.position.x, m_gunTarget.transform.position.y);
								float tempDis = GDataClassScript.Instance.getLineLen (transform.position.x, transform.position.y, m_gunTarget.transform.position.x, m_gunTarget.transform.position.y);
								if (tempDis > GDataClassScript.Instance.getScreenWidthInGame () / 2f) {
										m_gunTarget = null; 	
								}
								if (faceT > 0) {
										if (!(tempAngle >= 0 && tempAngle < 80) || (tempAngle > 280 && tempAngle <= 360)) {
												m_gunTarget = null;
										}
								} else {
										if (!(tempAngle > 100 && tempAngle < 260)) {
												m_gunTarget = null;
										}
								}
						}
						// Search: every object tagged "enemy" within half a screen width, with no
						// solid ground, box, dbox or bground collider between it and the player,
						// and inside the facing cone, is compared; the nearest becomes the target
						// of both guns.
						if (m_gunTarget == null) {
								GameObject[] enemyObjs = GameObject.FindGameObjectsWithTag ("enemy");
								if (enemyObjs.Length > 0) {
										float minDis = 100000;
										foreach (GameObject tempEnemy in enemyObjs) {
												float tempAngle = GDataClassScript.Instance.getLineAngle (transform.position.x, transform.position.y, tempEnemy.transform.position.x, tempEnemy.transform.position.y);
												float tempDis = GDataClassScript.Instance.getLineLen (transform.position.x, transform.position.y, tempEnemy.transform.position.x, tempEnemy.transform.position.y);
												if (tempDis > GDataClassScript.Instance.getScreenWidthInGame () / 2f) {
														continue;
												}
												RaycastHit2D[] hitResult;

												Vector2 posE = new Vector2 ();
												hitResult = Physics2D.LinecastAll (new Vector2 (transform.position.x, transform.position.y), new Vector2 (tempEnemy.transform.position.x, tempEnemy.transform.position.y),
		                                                                                       (1 << LayerMask.NameToLayer ("ground")) |
		                                                                                       (1 << LayerMask.NameToLayer ("box")) |
		                                                                                       (1 << LayerMask.NameToLayer ("dbox")) |
		                                                                                       (1 << LayerMask.NameToLayer ("bground")));
												// Any non-trigger hit other than the player itself
												// blocks the line of sight.
												bool next = false;
												foreach (RaycastHit2D hr in hitResult) {
														if (hr) {
																if (hr.collider.isTrigger == false && hr.collider.gameObject != gameObject) {
																		next = true;
																		break;
																}
														}
												}
												if (next == true) {
														continue;
												}

												// For example, facing right, an enemy at 30 degrees
												// (up and ahead) qualifies, one at 300 (down and
												// ahead) qualifies, and one straight above at 90
												// fits neither cone.
												if (faceT > 0) {
														if (tempAngle >= 0 && tempAngle < 80 || (tempAngle > 280 && tempAngle <= 360)) {
																if (tempDis < minDis) {
																		m_gunTarget = tempEnemy;
																		if (m_gunScript) {
																				m_gunScript.m_target = m_gunTarget;
																		}
																		if (m_leftGunScript) {
																				m_leftGunScript.m_target = m_gunTarget;
																		}
																		minDis = tempDis;
																}
														}
												} else {
														if (tempAngle > 100 && tempAngle < 260) {
																if (tempDis < minDis) {
																		m_gunTarget = tempEnemy;
																		if (m_gunScript) {
																				m_gunScript.m_target = m_gunTarget;
																		}
																		if (m_leftGunScript) {
																				m_leftGunScript.m_target = m_gunTarget;
																		}
																		minDis = tempDis;
																}
														}
												}
										}
								}
						}
						// The aimed object is m_lha if present, else m_lhb, else m_gunBase; the
						// left gun uses m_rha when present.
						Vector3 tempPos = new Vector3 (0, 0, 0);
						GameObject baseObj = m_gunBase;
						if (m_lha) {
								baseObj = m_lha;
						} else if (m_lhb) {
								baseObj = m_lhb;
						}

						GameObject leftGunBaseObj = m_leftGunBase;
						if (m_rha) {
								leftGunBaseObj = m_rha;
						}

						// Aim priority: controller angle first, then the held direction when there
						// is no target, then the target's angle. With the controller, angles
						// strictly between 90 and 270 face left, and 180 is added to the base
						// angle when facing left, so 135 becomes 315 under the x scale mirrored by
						// Flip.
						if (m_useGunCon) {
								float tempAngle = m_gunConDirection;
								if (tempAngle > 90 && tempAngle < 270) {
										faceT = -1;
										Flip (faceT);
								} else {
										faceT = 1;
										Flip (faceT);
								}
								if (faceT <= 0) {
										tempAngle += 180;
								}

								baseObj.transform.eulerAngles = new Vector3 (0, 0, tempAngle);
								if (leftGunBaseObj) {
										leftGunBaseObj.transform.eulerAngles = baseObj.transform.eulerAngles + new Vector3 (0, 0, 0f);
								}
						} else if (m_gunTarget == null && m_directionT == true) {
								float tempAngle = m_direction;
								if (faceT > 0) {
										baseObj.transform.eulerAngles = new Vector3 (0, 0, tempAngle);
										if (leftGunBaseObj) {
												leftGunBaseObj.transform.eulerAngles = baseObj.transform.eulerAngles + new Vector3 (0, 0, 0f);
										}
								} else {
										baseObj.transform.eulerAngles = new Vector3 (0, 0, tempAngle + 180);
										if (leftGunBaseObj) {
												leftGunBaseObj.transform.eulerAngles = baseObj.transform.eulerAngles + new Vector3 (0, 0, 0f);
										}
								}
						} else if (m_gunTarget != null) {
								float tempAngle = GDataClassScript.Instance.getLineAngle (transform.position.x, transform.position.y, m_gunTarget.transform.position.x, m_gunTarget.transform.position.y);
								if (faceT > 0) {
										baseObj.transform.eulerAngles = new Vector3 (0, 0, tempAngle);
										if (leftGunBaseObj) {
												// Facing right at a target, the left gun base sits 8
												// degrees above the right one; in the other cases it
												// copies the right base's angle.
												leftGunBaseObj.transform.eulerAngles = baseObj.transform.eulerAngles + new Vector3 (0, 0, 8f);
										}
								} else {
										baseObj.transform.eulerAngles = new Vector3 (0, 0, 180 + tempAngle);
										if (leftGunBaseObj) {
												leftGunBaseObj.transform.eulerAngles = baseObj.transform.eulerAngles + new Vector3 (0, 0, 0f);
										}
								}
						}
				}		
		
		
		
				// Horizontal input priority is R, L, then the A and D keys (only in global mode
				// 0). With none held, an airborne player's horizontal speed is zeroed so there is
				// no drift in the air, while on the ground drag slows the body.
				runing = 0;

				if (m_buttonRT == 1) {
						onButtonDirection (0);
						runing = 1;
				} else if (m_buttonLT == 1) {
						onButtonDirection (180f);
						runing = 1;
				} else if (GDataClassScript.Instance.m_gameMode == 0 && Input.GetKey (KeyCode.A)) {
						onButtonDirection (180f);
						runing = 1;
				} else if (GDataClassScript.Instance.m_gameMode == 0 && Input.GetKey (KeyCode.D)) {
						onButtonDirection (0);
						runing = 1;
				} else {
						// Only a jump in progress stops sideways motion here.
						if (jumping == 1) {
								Vector2 tempVel = m_body.velocity;
								tempVel.x = 0;
								m_body.velocity = tempVel;
						}
				}
	
				// These keys set a destination 10 units away in any mode, but only the m_gameMode
				// 2 block below uses it.
				if (Input.GetKey (KeyCode.A)) {
						Vector2 temppos = GDataClassScript.Instance.getLinePosByAngle (10, 180);
						m_targetPos = transform.position + new Vector3 (temppos.x, temppos.y, 0);
				} else if (Input.GetKey (KeyCode.D)) {
						Vector2 temppos = GDataClassScript.Instance.getLinePosByAngle (10, 0);
						m_targetPos = transform.position + new Vector3 (temppos.x, temppos.y, 0);
				} else if (Input.GetKey (KeyCode.W)) {
						Vector2 temppos = GDataClassScript.Instance.getLinePosByAngle (10, 90);
						m_targetPos = transform.position + new Vector3 (temppos.x, temppos.y, 0);
				} else if (Input.GetKey (KeyCode.S)) {
						Vector2 temppos = GDataClassScript.Instance.getLinePosByAngle (10, 270);
						m_targetPos = transform.position + new Vector3 (temppos.x, temppos.y, 0);
				}
		
				// Top-down movement. In view mode 0 with no direction held, the destination is
				// cleared and the body stopped; with a direction held, the player moves speed
				// times (1 + speed ratio) per step along m_direction, by that amount in tile mode
				// and by 1.1 times it otherwise, facing the sign of the step's x unless aim
				// controls facing.
				if (m_gameMode == 2) {
						if (GDataClassScript.Instance.m_viewMode == 0) {
								if (m_directionT == false) {
										m_targetPos = new Vector3 (0, 0, 0);
										m_body.velocity = new Vector2 (0, 0);
										if (m_moveByTiled) {
												m_movingByTiled = 0;
										}
								} else {
										float tempAngle = m_direction;
										Vector2 pos = GDataClassScript.Instance.getLinePosByAngle (m_speed + m_speed * m_speedR, tempAngle);
										if (m_moveByTiled == false) {
												if (m_useGunCon == false && m_gunTarget == null) {
														if (pos.x < 0) {
																faceT = -1;
																Flip (faceT);
														} else {
																faceT = 1;
																Flip (faceT);
														}
												}
										}
										if (m_moveByTiled) {
												transform.position += new Vector3 (pos.x, pos.y, 0);
										} else {
												transform.position += new Vector3 (pos.x * 1.1f, pos.y * 1.1f, 0);
										}

										runing = 1;
										if (m_moveByTiled) {
												m_movingByTiled = 1;
										}
								}
						}
						// View mode 1 moves in the x-z plane toward the destination and then sets
						// y to z/10, so a z of 20 places the sprite at y 2; within 0.01 of the
						// destination it is cleared.
						if (GDataClassScript.Instance.m_viewMode == 1) {
								if (Vector2.Distance (new Vector2 (transform.position.x, transform.position.z), new Vector2 (m_targetPos.x, m_targetPos.y)) < 0.01f) {
										m_targetPos = new Vector3 (0, 0, 0);
								} else {
										float tempAngle = GDataClassScript.Instance.getLineAngle (transform.position.x, transform.position.z, m_targetPos.x, m_targetPos.y);
										Vector2 tempPos = GDataClassScript.Instance.getLinePosByAngle (m_speed + m_speed * m_speedR, tempAngle);
										if (m_targetPos.x < transform.position.x) {
												faceT = -1;
												Flip (faceT);
										} else {
												faceT = 1;
												Flip (faceT);
										}
										transform.Translate (new Vector3 (tempPos.x * faceT, tempPos.y, 0));
										transform.position = new Vector3 (transform.position.x, transform.position.z / 10.0f, transform.position.z);
										runing = 1;
								}
						}
				
						// A destination counts only when both its x and y are nonzero, so a point
						// on either axis is treated as none. Within 1.5 times m_speed of it the
						// player stops; otherwise the step still follows m_direction, not the line
						// to the destination.
						if (m_targetPos.x != 0 && m_targetPos.y != 0) {
								if (GDataClassScript.Instance.m_viewMode == 0) {
										if (Vector2.Distance (new Vector2 (transform.position.x, transform.position.y), new Vector2 (m_targetPos.x, m_targetPos.y)) < m_speed * 1.5f) {
												m_targetPos = new Vector3 (0, 0, 0);
												m_body.velocity = new Vector2 (0, 0);
												if (m_moveByTiled) {
														m_movingByTiled = 0;
												}
										} else {
												float tempAngle = m_direction;
												Vector2 pos = GDataClassScript.Instance.getLinePosByAngle (m_speed + m_speed * m_speedR, tempAngle);
												if (m_moveByTiled == false) {
														if (m_useGunCon == false && m_gunTarget == null) {
																if (m_targetPos.x < transform.position.x) {
																		faceT = -1;
																		Flip (faceT);
																} else {
																		faceT = 1;
																		Flip (faceT);
																}
														}
												}
												if (m_moveByTiled) {
														transform.position += new Vector3 (pos.x, pos.y, 0);
												} else {
														// Outside tile mode the step becomes a velocity of
														// 50 times its size: a 0.1-unit step gives 5 units
														// per second.
														m_body.velocity = (pos * 50);
												}
					
												runing = 1;
												if (m_moveByTiled) {
														m_movingByTiled = 1;
												}
										}
								}
								if (GDataClassScript.Instance.m_viewMode == 1) {
										if (Vector2.Distance (new Vector2 (transform.position.x, transform.position.z), new Vector2 (m_targetPos.x, m_targetPos.y)) < 0.01f) {
												m_targetPos = new Vector3 (0, 0, 0);
										} else {
												float tempAngle = GDataClassScript.Instance.getLineAngle (transform.position.x, transform.position.z, m_targetPos.x, m_targetPos.y);
												Vector2 tempPos = GDataClassScript.Instance.getLinePosByAngle (m_speed + m_speed * m_speedR, tempAngle);
												if (m_targetPos.x < transform.position.x) {
														faceT = -1;
														Flip (faceT);
												} else {
														faceT = 1;
														Flip (faceT);
												}
												transform.Translate (new Vector3 (tempPos.x * faceT, tempPos.y, 0));
												transform.position = new Vector3 (transform.position.x, transform.position.z / 10.0f, transform.position.z);
												runing = 1;
										}
								}	
						}
				}
				// Knockback overrides any velocity set above for this step; see m_speeda for the
				// decay.
				if (m_speeda.x != 0 || m_speeda.y != 0) {
						m_body.velocity = new Vector2 (m_speeda.x, m_speeda.y);
						m_speeda.x *= 0.8f;
						m_speeda.y *= 0.8f;
						if (Mathf.Abs (m_speeda.x) < 1) {
								m_speeda.x = 0f;
						}
						if (Mathf.Abs (m_speeda.y) < 1) {
								m_speeda.y = 0f;
						}
				}
		
				// A seated vehicle animates itself. Otherwise the states rank as attack (3), jump
				// (2, with vertical speed passed to the body, cloak and item animators), run (1)
				// and idle (0).
				if (m_vehicle) {
						m_vehicle.updateAni (runing);
				} else {
						if (attactT > 0) {
								if (m_b_ani) {
										m_b_ani.SetInteger ("status", 3);
								}
								if (m_moveByTiled == false) {
										if (m_cloakAni) {
												m_cloakAni.SetInteger ("status", 3);
										}
								}
								if (m_itemInfo) {
										m_itemInfo.setAniStatus (3);
								}
						} else if (jumping == 1) {
								if (m_f_ani) {
										m_f_ani.SetInteger ("status", 2);
								}
								if (m_b_ani) {
										m_b_ani.SetInteger ("status", 2);
								}
								if (m_b_ani && m_body) {
										m_b_ani.SetFloat ("speedY", m_body.velocity.y);
								}
								if (m_cloakAni && m_body) {
										m_cloakAni.SetInteger ("status", 2);
										m_cloakAni.SetFloat ("speedY", m_body.velocity.y);
								}
								if (m_itemInfo) {
										m_itemInfo.setAniStatus (2);
										if (m_body) {
												m_itemInfo.m_curSpeed = m_body.velocity;
										}
								}
						} else if (runing == 1) {
								if (m_f_ani) {
										m_f_ani.SetInteger ("status", 1);
								}
								if (m_b_ani) {
										m_b_ani.SetInteger ("status", 1);
								}
								if (m_cloakAni) {
										m_cloakAni.SetInteger ("status", 1);
								}
								if (m_itemInfo) {
										m_itemInfo.setAniStatus (1);
								}
								// A dust puff spawns one unit behind on z and plays the run sound,
								// then waits 15 steps.
								if (m_runDust) {
										if (m_runDustCount < 1) {
												GameObject newRunDust = (GameObject)Instantiate (m_runDust, transform.position + new Vector3 (0, 0, 1), transform.rotation);
												if (m_runSound) {
														m_runSound.Play ();
												}
												m_runDustCount = 15;
										}
								}
						} else {
								if (m_f_ani) {
										m_f_ani.SetInteger ("status", 0);
								}
								if (m_b_ani) {
										m_b_ani.SetInteger ("status", 0);
								}
								if (m_cloakAni) {
										m_cloakAni.SetInteger ("status", 0);
								}
								if (m_itemInfo) {
										m_itemInfo.setAniStatus (0);
								}
						}
				}
				if (m_runDustCount > 0) {
						m_runDustCount--;	
				}
		
		
		
				// The attack lock drops after the animation choice, so its last step still shows
				// the attack.
				if (attactT > 0) {
						attactT--;
				}
		

				if (Input.GetKey (KeyCode.O)) {
						onButtonA ();
				}

				// shoot
				if (Input.GetKeyDown (KeyCode.I)) {
						m_buttonBT = 1;
				}	
				if (Input.GetKeyUp (KeyCode.I)) {
						m_buttonBT = 0;
				}	
				// work
				if (Input.GetKey (KeyCode.K)) {
						onButtonX ();
				}


				// The clamp holds horizontal speed to plus or minus 30, rising speed to 30 and
				// falling speed to 13, so a fall never goes faster than 13 units per second.
				if (m_body) {
						if (m_body.velocity.x > 30) {
								Vector2 velInfo = m_body.velocity;
								velInfo.x = 30;
								m_body.velocity = velInfo;
						}
						if (m_body.velocity.x < -30) {
								Vector2 velInfo = m_body.velocity;
								velInfo.x = -30;
								m_body.velocity = velInfo;
						}
						if (m_body.velocity.y > 30) {
								Vector2 velInfo = m_body.velocity;
								velInfo.y = 30;
								m_body.velocity = velInfo;
						}
						if (m_body.velocity.y < -13) {
								Vector2 velInfo = m_body.velocity;
								velInfo.y = -13;
								m_body.velocity = velInfo;
						}
				}
		
				// The ground probe tries straight down first, then 0.1 to the right, then 0.4 to
				// the left, and stops at the first one that lands, so standing on a ledge edge
				// still counts.
				if (testStand (new Vector2 (0, 0), true) == false) {
						if (testStand (new Vector2 (0.1f, 0)) == false) {
								testStand (new Vector2 (-0.4f, 0));
						}
				}
		}
	
		/// <summary>
		/// Casts 3 units down from the player's position plus c_pos through ground, box, dbox,
		/// bground and enemy layers, so enemies can be stood on. The first non-trigger hit that
		/// meets the landing test lands the player and returns true; otherwise the result is false.
		/// </summary>
		public bool testStand (Vector2 c_pos, bool c_first = false)
		{
				RaycastHit2D[] hitResult = Physics2D.LinecastAll (new Vector2 (transform.position.x, transform.position.y) + c_pos, new Vector2 (transform.position.x, transform.position.y - 3f) + c_pos,
		                                                          (1 << LayerMask.NameToLayer ("ground")) |
		                                                          (1 << LayerMask.NameToLayer ("box")) |
		                                                          (1 << LayerMask.NameToLayer ("dbox")) |
		                                                          (1 << LayerMask.NameToLayer ("bground")) |
		                                                          (1 << LayerMask.NameToLayer ("enemy")));
				foreach (RaycastHit2D hr in hitResult) {
						if (hr) {
								if (hr.collider.isTrigger == false && hr.collider.gameObject != gameObject) {
										Vector2 pos = hr.point;
										jumpHeight = transform.position.y - hr.point.y;
										// During the few probes after a launch, each solid hit
										// only spends jumpButtonT, so nothing lands.
										if (jumpButtonT <= 0) {
												float tempForceY = m_body.velocity.y;
												// The hit body's vertical speed is subtracted, so
												// standing on something moving up or down at the
												// player's own speed still counts as at rest.
												Rigidbody2D tempEnemyRigidbody = hr.collider.gameObject.GetComponent<Rigidbody2D> ();
												if (tempEnemyRigidbody) {
														tempForceY -= tempEnemyRigidbody.velocity.y;
												}
												// A landing needs the pivot just above the ground (0
												// to 0.1), a relative vertical speed below 0.1 and a
												// living player: at y 5.05 over ground at 5.0 the
												// gap is 0.05 and lands, while at 5.2 it is 0.2 and
												// does not.
												if (jumpHeight > 0 && jumpHeight < 0.1 && tempForceY < 0.1f && killedT == 0) {
														m_lastStandPos = transform.position;
														if (jumping != 0) {
																if (m_runDust) {
																		Instantiate (m_runDust, new Vector3 (pos.x, pos.y, 1), transform.rotation);
																}
														}
														jumping = 0;
														if (hr.collider.gameObject.tag == "clickBox") {
																hr.collider.gameObject.GetComponent<ClickBoxScript> ().clickThis ();
														}
														// Stomp: only in global modes below 1 and when both
														// sides can kick. The enemy takes 1000 damage,
														// vertical speed is reset to 0.01 and twice the jump
														// force throws the player up, so jumping is 1 again
														// even though the call returns true.
														if (m_canKick == 1) {
																if (GDataClassScript.Instance.m_gameMode < 1) {
																		if (hr.collider.gameObject.tag == "enemy") {
																				EnemyCommonScript tempScript = hr.collider.gameObject.GetComponent<EnemyCommonScript> ();
																				if (tempScript.m_canKick == 1) {
																						tempScript.onUnattack (gameObject, 1000, null, string.Empty);
																						Vector2 tempVel = m_body.velocity;
																						tempVel.y = 0.01f;
																						m_body.velocity = tempVel;
																						m_body.AddForce (new Vector3 (0, jumpForce * 2, 0));
																						jumping = 1;
																				}
																		}
																}
														}
														return true;
												}
										} else {
												jumpButtonT--;
										}
								}
						}
				}
				return false;
		}

		/// <summary>
		/// Handles animation event strings: "attack" spawns projectiles then resolves the melee
		/// hit, "showAtkEffect" places a muzzle flash turned by facing, the end commands clear
		/// their locks, and "destory" destroys the player object.
		/// </summary>
		public void onAniCommand (string c_command)
		{
				if (c_command == "attack") {
						onFire ();
						onAttack ();
				}
				if (c_command == "showAtkEffect") {
						if (gunfire) {
								GameObject tempFire = (GameObject)Instantiate (gunfire, new Vector3 (transform.position.x + gunPosAddr.x * faceT, transform.position.y + gunPosAddr.y, transform.position.z + gunPosAddr.z), default(Quaternion));
								if (faceT > 0) {
										tempFire.transform.Rotate (new Vector3 (0, 0, -90));
								} else {
										tempFire.transform.Rotate (new Vector3 (0, 0, 90));
								}
								tempFire.SetActive (true);
						}
				}
				if (c_command == "attackEnd") {
						attactT = 0;
						onAttackEnd ();
				}
				if (c_command == "excavateEnd") {
						m_excavateT = 0;
				}

				if (c_command == "workEnd") {
						m_workT = 0;
				}

				if (c_command == "destory") {
						Destroy (gameObject);
				}
		}

		/// <summary>
		/// Outside tile mode only global mode 1 gains experience. The floating "Exp+" text appears
		/// only when no level was gained, since a level-up shows its own text.
		/// </summary>
		public void onAddExp (long c_exp)
		{
				if (m_moveByTiled == false) {
						if (GDataClassScript.Instance.m_gameMode != 1) {
								return;
						}
				}
				m_exp += c_exp;
				if (testLevelUp () == true) {
						Debug.Log ("level up to " + m_level);
				} else {
						GDataClassScript.Instance.showTextToObj (gameObject, "Exp+" + c_exp, Color.green, m_size.y, 1, new Vector2 (), 100);
				}
				updateInfo ();
		}

		/// <summary>
		/// Gains at most one level per call, and experience is reset to 0 rather than carried, so
		/// level 1 with 25 exp becomes level 2 with 0.
		/// </summary>
		public bool testLevelUp ()
		{
				// The threshold is level cubed times 10: 10 at level 1, 80 at level 2, 270 at
				// level 3.
				int needExp = m_level * m_level * m_level * 10;
				if (m_exp >= needExp) {
						m_exp = 0;
						m_level++;
						m_levelPoints++;
						m_skillPoints += 1;
						configAttribute (false);
						if (m_hp < m_hpMax * m_addHpMpWhenLevelUp) {
								m_hp = m_hpMax * m_addHpMpWhenLevelUp;
						}
						if (m_mp < m_mpMax * m_addHpMpWhenLevelUp) {
								m_mp = m_mpMax * m_addHpMpWhenLevelUp;
						}
				
						GDataClassScript.Instance.m_levelUpSound.Play ();
						GDataClassScript.Instance.showTextToObj (gameObject, "Level Up", Color.green, m_size.y, 1, new Vector2 (), 100);
						return true;
				}
				return false; 
		}

		/// <summary>
		/// Rebuilds every stat from points, then adds each equipped slot in a fixed order through
		/// configEquipToAttribute. HP or MP at or below 0 is refilled to the new maximum. With
		/// c_loadHp in global mode 1, HP is then read back from PlayerPrefs, which is why
		/// testLevelUp and setupItem pass false.
		/// </summary>
		public void configAttribute (bool c_loadHp = true)
		{
				// Maximum HP is 10 times 1.05 to the number of HP points, truncated: 10 points
				// give 16.29, stored as 16. Maximum MP is 100 times the same factor and is not
				// truncated.
				m_hpMax = Mathf.Pow (1.05f, m_hpPoints) * 10;
				m_hpMax = (int)m_hpMax;
				if (m_hp <= 0) {
						m_hp = m_hpMax;
				}
				// Refills happen before equipment bonuses are added, so they use the points-only
				// maximum.
				m_mpMax = Mathf.Pow (1.05f, m_mpPoints) * 100;
				if (m_mp <= 0) {
						m_mp = m_mpMax;
				}
		
				// Base attack is 5 times 1.05 per attack point; m_atk adds its ratio share on top,
				// so 0 points with m_atkR 0.2 gives 6.
				float extraAtk = Mathf.Pow (1.05f, m_atkPoints) * 10 * 0.5f;
				m_atk = m_atkR * extraAtk + extraAtk;
				m_int = m_intR * extraAtk;
				m_fireAtt = m_fireAttR * extraAtk;
				m_flashAtt = m_flashAttR * extraAtk;
				m_poisonAtt = m_poisonAttR * extraAtk;
				m_iceAtt = m_iceAttR * extraAtk;
		
				// Defence is points/30 times 0.4, scaled by its ratio and clamped to 0 to 0.4: 15
				// points give 0.2.
				m_def = m_defPoints / 30f * 0.4f;
				m_def = m_def + m_def * m_defR;
				if (m_def < 0) {
						m_def = 0;
				}
				if (m_def > 0.4f) {
						m_def = 0.4f;
				}
		
				// The attack delay starts at 1 and loses 0.05 per point, so 4 points give 0.8
				// before the ratio; onAttackEnd waits this many seconds.
				m_atkSpeed = 1f - m_atkSpeedPoints / 10f * 0.5f;
				m_atkSpeed = m_atkSpeed + m_atkSpeed * m_atkSpeedR;

				// Speed has no points: its base is the speed first seen here.
				if (m_baseSpeed <= 0) {
						m_baseSpeed = m_speed;
				}
				m_speed = m_baseSpeed;
		
				// The elemental attacks set from ratios above are zeroed here together with the
				// defences, so only equipment adds elemental values.
				m_fireAtt = 0;
				m_fireDef = 0;
				m_iceAtt = 0;
				m_iceDef = 0;
				m_poisonAtt = 0;
				m_poisonDef = 0;
				m_flashAtt = 0;
				m_flashDef = 0;
		
				configEquipToAttribute (m_itemH);
				configEquipToAttribute (m_itemB);
				configEquipToAttribute (m_itemF);
				configEquipToAttribute (m_itemHa);
				configEquipToAttribute (m_itemHb);
				configEquipToAttribute (m_itemSword);
				configEquipToAttribute (m_itemShield);
				configEquipToAttribute (m_itemGun);
		
				// Passing true in mode 1 replaces the refilled HP with the saved value.
				if (c_loadHp == true) {
						if (GDataClassScript.Instance.m_gameMode == 1) {
								m_hp = PlayerPrefs.GetFloat ("hp", 10);
						}
				}
		}

		/// <summary>
		/// Adds one equipped item's bonuses to the running stats. Empty or null lids are skipped,
		/// and the item is found as an object by scene lid. Flat values are added first and ratio
		/// values after; defence is clamped to 0 to 0.8, so equipment can lift it past the 0.4
		/// limit set by points.
		/// </summary>
		public void configEquipToAttribute (string c_lid)
		{
				if (c_lid == null) {
						return;
				}
				if (c_lid.Length <= 0) {
						return;
				}
				if (m_itemInfo == null) {
						m_itemInfo = gameObject.GetComponent<DrawableItemScript> ();
				}
				if (m_itemInfo.m_resManager == null) {
						m_itemInfo.m_resManager = GameObject.Find ("MapEditor").GetComponent<ResManagerScript> ();
				}


				GameObject tempItemXObj = GDataClassScript.Instance.getItemObjBySceneLid (c_lid);
				if (tempItemXObj) {
						RewardCommonScript tempItemXObjInfo = tempItemXObj.GetComponent<RewardCommonScript> ();
						if (tempItemXObjInfo) {
								tempItemXObjInfo.configAttribute ();
								// Flat HP, MP, attack, defence, int and resistance bonuses are
								// added directly.
								m_hpMax += tempItemXObjInfo.m_hp;
								m_mpMax += tempItemXObjInfo.m_mp;
								m_atk += tempItemXObjInfo.m_atk;
								m_def += tempItemXObjInfo.m_def;
								if (m_def < 0) {
										m_def = 0;
								}
								if (m_def > 0.8f) {
										m_def = 0.8f;
								}
								m_int += tempItemXObjInfo.m_int;
								m_res += tempItemXObjInfo.m_res;
			
								float delNum = 1f;
								float extraAtk = Mathf.Pow (1.05f, m_atkPoints) * 10 * 0.5f;
								// HP, MP, int and resistance ratios scale the running total, so
								// slot order matters: max HP 10 plus a helmet's 5 with a 0.1 ratio
								// gives 16.5. Attack and elemental-attack ratios scale the
								// points-only base instead, and elemental defence ratios scale
								// their own running value.
								m_hpMax += m_hpMax * (tempItemXObjInfo.m_hpR / delNum);
								m_mpMax += m_mpMax * (tempItemXObjInfo.m_mpR / delNum);
								m_atk += extraAtk * (tempItemXObjInfo.m_atkR / delNum);
								m_int += m_int * (tempItemXObjInfo.m_intR / delNum);
								m_res += m_res * (tempItemXObjInfo.m_resR / delNum);

								m_fireAtt += tempItemXObjInfo.m_fireAtt;
								m_fireDef += tempItemXObjInfo.m_fireDef;
								m_iceAtt += tempItemXObjInfo.m_iceAtt;
								m_iceDef += tempItemXObjInfo.m_iceDef;
								m_poisonAtt += tempItemXObjInfo.m_poisonAtt;
								m_poisonDef += tempItemXObjInfo.m_poisonDef;
								m_flashAtt += tempItemXObjInfo.m_flashAtt;
								m_flashDef += tempItemXObjInfo.m_flashDef;
								m_fireAtt += extraAtk * (tempItemXObjInfo.m_fireAttR / delNum);
								m_fireDef += m_fireDef * (tempItemXObjInfo.m_fireDefR / delNum);
								m_iceAtt += extraAtk * (tempItemXObjInfo.m_iceAttR / delNum);
								m_iceDef += m_iceDef * (tempItemXObjInfo.m_iceDefR / delNum);
								m_poisonAtt += extraAtk * (tempItemXObjInfo.m_poisonAttR / delNum);
								m_poisonDef += m_poisonDef * (tempItemXObjInfo.m_poisonDefR / delNum);
								m_flashAtt += extraAtk * (tempItemXObjInfo.m_flashAttR / delNum);
								m_flashDef += m_flashDef * (tempItemXObjInfo.m_flashDefR / delNum);

								m_atkSpeed += m_atkSpeed * (tempItemXObjInfo.m_atkSpeedR / delNum);
								// m_speed starts each configAttribute from m_baseSpeed, so the
								// speed ratio does not compound.
								m_speed += m_speed * (tempItemXObjInfo.m_speedR / delNum);
								m_jumpR += tempItemXObjInfo.m_jumpR;
						}
				}
		}

		/// <summary>
		/// Rests the guns tilted to -10 degrees times facing, drops the held direction and
		/// destination, and stops the body.
		/// </summary>
		public void toWaitMode ()
		{
				GameObject baseObj = m_gunBase;
				if (m_lha) {
						baseObj = m_lha;
				} else if (m_lhb) {
						baseObj = m_lhb;
				}
				GameObject leftGunBaseObj = m_leftGunBase;
				if (m_rha) {
						leftGunBaseObj = m_rha;
				}
				if (baseObj) {
						baseObj.transform.eulerAngles = new Vector3 (0, 0, -10 * faceT);
				}
				if (leftGunBaseObj) {
						leftGunBaseObj.transform.eulerAngles = new Vector3 (0, 0, -10 * faceT);
				}
				m_directionT = false;
				m_targetPos = new Vector3 (0, 0, 0);
				m_rigidBody.velocity = new Vector3 (0, 0, 0);
		}

		/// <summary>
		/// Swaps the right and left guns. Both are detached and their references set to null first,
		/// because setupGunToRight and setupGunToLeft destroy whatever gun they replace unless it
		/// is the default gun; each object is then attached to the other hand.
		/// </summary>
		public void switchGun ()
		{
				if (m_leftGun == null) {
						return;
				}
				GameObject tempGunObj = m_gun;
				GameObject tempLeftGunObj = m_leftGun;
				string tempLeftGunLid = m_itemLeftGun;
				string tempGunLid = m_itemGun;
				// Unparenting keeps a gun from being dragged along with its old base while it is
				// moved.
				tempGunObj.transform.parent = null;
				m_gun = null;
				m_gunScript = null;
				tempLeftGunObj.transform.parent = null;
				m_leftGun = null;
				m_leftGunScript = null;
				setupGunToRight (tempLeftGunObj, tempLeftGunLid);
				setupGunToLeft (tempGunObj, tempGunLid);

				updateInfo ();	
		}





		/// <summary>
		/// If the default gun is the left gun, the hands are swapped instead; if it is already the
		/// right gun, nothing happens; otherwise the equipped gun is hidden and the default one
		/// takes its place.
		/// </summary>
		public void showDefGun ()
		{
				if (m_defGun == m_leftGun) {
						switchGun ();
						return;
				}
				if (m_defGun == m_gun) {
						return;
				}
				m_gun.SetActive (false);
				// The default gun is shown when the equipped gun is out of MP or returns no shot.
				// It is reparented under the gun base, or the player when there is none, once.
				m_defGun.SetActive (true);

				if (m_defGun.transform.parent != (m_gunBase ? m_gunBase.transform : transform)) {
						m_defGun.transform.localScale = transform.localScale;
						m_defGun.SetActive (true);
						if (m_gunBase) {
								m_defGun.transform.parent = m_gunBase.transform;
								m_defGun.transform.position = m_gunBase.transform.position;
								m_defGun.transform.eulerAngles = m_gunBase.transform.eulerAngles;
				
								m_defGun.transform.localScale = new Vector3 (1, 1, 1);
								if (faceT < 0) {
										Vector3 tempSca = m_defGun.transform.localScale;
										tempSca.x = Mathf.Abs (tempSca.x);
										m_defGun.transform.localScale = tempSca;
								}
						} else {
								m_defGun.transform.parent = transform;
								m_defGun.transform.position = transform.position + gunPosAddr;
						}
				}
				updateInfo ();
		}

		/// <summary>
		/// Shows the equipped gun again and hides the default gun unless it is in one of the hands.
		/// </summary>
		public void showGun ()
		{
				m_gun.SetActive (true);
				if (m_gun != m_defGun && m_leftGun != m_defGun) {
						m_defGun.SetActive (false);
				}
		}

		/// <summary>
		/// Equips a gun in the right hand under the slot lid. Any earlier right gun other than the
		/// default is destroyed and the default is hidden. The new gun takes the base's position
		/// and angle at unit scale, or the player offset when there is no base, is tagged and
		/// layered as the player, and gets its GunScript linked back.
		/// </summary>
		public void setupGunToRight (GameObject c_item, string c_lid)
		{
				m_itemGun = c_lid;
				if (m_gun) {
						if (m_gun != m_defGun) {
								Destroy (m_gun);
						}
				}
				if (m_defGun) {
						m_defGun.SetActive (false);
				}
				m_gun = c_item;
				Debug.Log ("equip to right");
				c_item.transform.localScale = transform.localScale;
				c_item.SetActive (true);
				if (m_gunBase) {
						c_item.transform.parent = m_gunBase.transform;
						c_item.transform.position = m_gunBase.transform.position;
						c_item.transform.eulerAngles = m_gunBase.transform.eulerAngles;
			
						c_item.transform.localScale = new Vector3 (1, 1, 1);
						if (faceT < 0) {
								Vector3 tempSca = c_item.transform.localScale;
								tempSca.x = Mathf.Abs (tempSca.x);
								c_item.transform.localScale = tempSca;
						}
				} else {
						c_item.transform.parent = transform;
						c_item.transform.position = transform.position + gunPosAddr;
				}
				c_item.name = "PlayerGun";
				c_item.tag = "Player";
				c_item.layer = LayerMask.NameToLayer ("player");
				// The Rigidbody2D is removed so the gun follows its parent instead of being moved
				// by physics.
				if (c_item.GetComponent<Rigidbody2D> ()) {
						Destroy (c_item.GetComponent<Rigidbody2D> ());
				}
				m_gunScript = c_item.GetComponent<GunScript> ();
				if (m_gunScript) {
						m_gunScript.m_playerInfo = this;
						m_gunScript.updateFireAndDustPos ();
				}
		}

		/// <summary>
		/// The left hand works the same way, except that the default gun is not hidden.
		/// </summary>
		public void setupGunToLeft (GameObject c_item, string c_lid)
		{
				m_itemLeftGun = c_lid;
				if (m_leftGun) {
						if (m_leftGun != m_defGun) {
								Destroy (m_leftGun);
						}
				}
				m_leftGun = c_item;
				c_item.transform.localScale = transform.localScale;
				c_item.SetActive (true);
				if (m_leftGunBase) {
						c_item.transform.parent = m_leftGunBase.transform;
						c_item.transform.position = m_leftGunBase.transform.position;
						c_item.transform.eulerAngles = m_leftGunBase.transform.eulerAngles;
			
						c_item.transform.localScale = new Vector3 (1, 1, 1);
						if (faceT < 0) {
								Vector3 tempSca = c_item.transform.localScale;
								tempSca.x = Mathf.Abs (tempSca.x);
								c_item.transform.localScale = tempSca;
						}
				} else {
						c_item.transform.parent = transform;
						c_item.transform.position = transform.position + gunPosAddr;
				}

				c_item.name = "PlayerGun";
				c_item.tag = "Player";
				c_item.layer = LayerMask.NameToLayer ("player");
				if (c_item.GetComponent<Rigidbody2D> ()) {
						Destroy (c_item.GetComponent<Rigidbody2D> ());
				}

				m_leftGunScript = c_item.GetComponent<GunScript> ();
				if (m_leftGunScript) {
						m_leftGunScript.m_playerInfo = this;
						m_leftGunScript.updateFireAndDustPos ();
				}
		}
	
		/// <summary>
		/// Resolves a melee hit on m_target: a flash is placed at the target and removed after 5
		/// seconds, the equipped sword loses one durability point, and damage is applied; when the
		/// target's onUnattack returns 0 or less, the target is dropped.
		/// </summary>
		public void onAttack ()
		{
				if (m_target) {
						ItemCommonScript targetInfo = m_target.GetComponent<ItemCommonScript> ();
						if (targetInfo) {
								if (gunfire) {
										GameObject tempGameObj = (GameObject)Instantiate (gunfire, new Vector3 (m_target.transform.position.x + gunPosAddr.x * faceT, m_target.transform.position.y + gunPosAddr.y, transform.position.z + gunPosAddr.z), default(Quaternion));
										tempGameObj.transform.localScale = gunfire.transform.lossyScale;
					
										if (faceT > 0) {
												tempGameObj.transform.Rotate (new Vector3 (0, 0, -180));
										}
										tempGameObj.SetActive (true);
										Destroy (tempGameObj, 5);
								}
			
				
								m_itemType = 1;
								if (m_itemSword.Length > 0) {
										int curIndex = GDataClassScript.Instance.getItemIndexBySceneLid (m_itemSword);
										Dictionary<string, string> itemdic = GDataClassScript.Instance.m_itemList [curIndex];
							
										// Durability is kept as a string in the item list: "3"
										// becomes "2". At 0 the item is removed from the list, the
										// toolbar is rebuilt, a note is shown, the default sword
										// comes back, the slot is emptied and stats and HUD are
										// recomputed.
										string dur = itemdic ["durability"];
										float nowVal = float.Parse (dur);
										nowVal -= 1;
										if (nowVal <= 0) {
												nowVal = 0;
													
												GDataClassScript.Instance.m_itemList.Remove (itemdic);
												if (m_toolbar == null) {
														GameObject itembar = GameObject.Find ("UIItemMenu");
														if (itembar) {
																m_toolbar = itembar.GetComponent<UIToolBarScript> ();
														}
												}
												if (m_toolbar) {
														m_toolbar.Relist ();
												}
												GDataClassScript.Instance.showNote ("武器坏掉了");
												Destroy (m_sword);
												m_defSword.SetActive (true);
												m_sword = m_defSword;
												m_itemSwordInfo = m_sword.GetComponent<RewardCommonScript> ();
												m_itemSword = string.Empty;
												updateImage ();
												configAttribute (false);
												updateInfo ();
										} else {
												itemdic ["durability"] = nowVal.ToString ();
												GDataClassScript.Instance.m_itemList [curIndex] = itemdic;
										}
								}
			
								// The hit passes 0 attack and this player as the info object.
								float ranHurt = targetInfo.onUnattack (gameObject, 0, this);
								if (ranHurt <= 0) {
										m_target = null;
								}
						}
				}
		}

		/// <summary>
		/// With a target left, startAttack runs again after m_atkSpeed seconds of scaled game time,
		/// so a delay of 0.8 repeats the attack every 0.8 seconds; without one, scene attacking
		/// stops.
		/// </summary>
		public void onAttackEnd ()
		{
				if (m_target == null) {
						m_attackinScene = 0;
				} else {
						Invoke ("startAttack", m_atkSpeed);
				}
				if (m_ani && killedT == 0) {
						m_ani.SetInteger ("status", 0);
				}
				attactT = 0;
		}

		/// <summary>
		/// Begins one scene attack on m_target with a 180-step lock and animation status 3; a
		/// target without ItemCommonScript is dropped.
		/// </summary>
		public void startAttack ()
		{
				if (m_target == null) {
						return;
				}
				ItemCommonScript targetInfo = m_target.GetComponent<ItemCommonScript> ();
				if (targetInfo) {
						attactT = 180;
						m_attackinScene = 1;
						if (m_itemInfo) {
								m_itemInfo.setAniStatus (3);
						}
						if (killedT == 0) {
								if (m_ani) {
										m_ani.SetInteger ("status", 3);
								}
						}
				} else {
						m_attackinScene = 0;
						m_target = null;
				}
		}
	
		/// <summary>
		/// Photon RPC target that sets the item animation status on every client.
		/// </summary>
		[PunRPC]
		public void setAniRPC (int c_status)
		{
				if (m_itemInfo == null) {
						m_itemInfo = GetComponent<DrawableItemScript> ();
				}
				if (m_itemInfo) {
						m_itemInfo.setAniStatus (c_status);
				}
		}

		/// <summary>
		/// Handles a button press next to m_curReward, only in global mode 2. It returns false when
		/// there is no reward or it is more than 4 units away, so the button does its normal
		/// action. Otherwise the reward's dialog closes and the press is used: save, shop, scene
		/// transition, box opening, gun purchase, character exchange or a message dialog by type,
		/// and any other type is still used up.
		/// </summary>
		public bool onUseReward ()
		{
				if (GDataClassScript.Instance.m_gameMode == 2) {
						if (m_curReward) {
								if (m_curReward.GetComponent<ShowTextDlgScript> ()) {
										m_curReward.GetComponent<ShowTextDlgScript> ().closeDlg ();
								}
								// The dialog is closed before the distance check, so even a far
								// reward loses its dialog.
								if (Vector2.Distance (new Vector2 (transform.position.x, transform.position.y), new Vector2 (m_curReward.gameObject.transform.position.x, m_curReward.gameObject.transform.position.y)) > 4) {
										return false;
								}
								// Each handled type clears m_curReward so the next press does not
								// trigger it again.
								if (m_curReward.m_type == "SavePoint") {
										save ();
										GDataClassScript.Instance.showNote ("ui", "ui_7");
										m_curReward = null;
										return true;
								}
								if (m_curReward.m_type == "GunShop") {
										GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ().onShowGunShop ();
										m_curReward = null;
										return true;
								}
								if (m_curReward.m_type == "store") {
										GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ().onShowStore (m_curReward.gameObject);
										m_curReward = null;
										return true;
								}
					
								if (m_curReward.m_type == "door") {
										GameObject sceneInfo = GameObject.Find ("SceneInfo");
										if (sceneInfo == null) {
												sceneInfo = GameObject.Find ("DefSceneInfo");
										}
										if (sceneInfo) {
												SceneLoadConfigScript configInfo = sceneInfo.GetComponent<SceneLoadConfigScript> ();
												configInfo.m_command = "gameMode";
												configInfo.m_mapName = "autoMap";
										}
										// Keeps the configured scene info object, with its command
										// and map name, alive through the scene load.
										DontDestroyOnLoad (sceneInfo);
										Time.timeScale = 1;
										GDataClassScript.Instance.m_sceneDetph = 0;
										gameObject.GetComponent<PlayerScript> ().m_lastSceneFrame = "auto";

										GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ().setPlayerToNextScene (1);
										GameObject.Find ("UIMask").GetComponent<RectTransform> ().sizeDelta = new Vector2 (1000, 1000);
										GameObject.Find ("UIMask").GetComponent<RectTransform> ().position = new Vector3 (0, 0, 1);

										Camera.main.GetComponent<CameraConMainScript> ().m_nextScene = "maptest";
										Camera.main.GetComponent<CameraConMainScript> ().m_act = 5;
										m_curReward = null;
										return true;
								}

								if (m_curReward.m_type == "cave" || m_curReward.m_type == "return") {
										GameObject sceneInfo = GameObject.Find ("SceneInfo");
										if (sceneInfo == null) {
												sceneInfo = GameObject.Find ("DefSceneInfo");
										}
										if (sceneInfo) {
												SceneLoadConfigScript configInfo = sceneInfo.GetComponent<SceneLoadConfigScript> ();
												if (configInfo) {
														configInfo.m_command = "gameMode";
														if (m_curReward.m_type == "cave") {
																configInfo.m_mapName = "autoMap";				
														} else {
																configInfo.m_mapName = "autoMap1";
														}
												}
										}
										DontDestroyOnLoad (sceneInfo);
										Time.timeScale = 1;
										// Entering a cave from the surface (depth 0) stores the
										// truncated position for the return trip, so (12.7, -3.4)
										// is saved as (12, -3); depth then grows by one, and
										// "return" resets it to 0.
										if (m_curReward.m_type == "cave") {
												if (GDataClassScript.Instance.m_sceneDetph == 0) {
														GDataClassScript.Instance.m_playerLoadPos = 1;
														GDataClassScript.Instance.m_playerSavedPosX = (int)gameObject.transform.position.x;
														GDataClassScript.Instance.m_playerSavedPosY = (int)gameObject.transform.position.y;
												}
												GDataClassScript.Instance.m_sceneDetph++;
										} else {
												GDataClassScript.Instance.m_sceneDetph = 0;
										}
										gameObject.GetComponent<PlayerScript> ().m_lastSceneFrame = "auto";
										GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ().setPlayerToNextScene (1);
										GameObject.Find ("UIMask").GetComponent<RectTransform> ().sizeDelta = new Vector2 (1000, 1000);
										GameObject.Find ("UIMask").GetComponent<RectTransform> ().position = new Vector3 (0, 0, 1);
										Camera.main.GetComponent<CameraConMainScript> ().m_nextScene = "maptest";
										Camera.main.GetComponent<CameraConMainScript> ().m_act = 5;
										m_curReward = null;
										return true;
								}
					
								// The ship goes to "BigMap" through the same camera transition
								// (act 5) without touching scene info.
								if (m_curReward.m_type == "ship") {
										Time.timeScale = 1;
										GDataClassScript.Instance.m_sceneDetph = 0;
										GameObject.Find ("UIMask").GetComponent<RectTransform> ().sizeDelta = new Vector2 (1000, 1000);
										GameObject.Find ("UIMask").GetComponent<RectTransform> ().position = new Vector3 (0, 0, 1);
										Camera.main.GetComponent<CameraConMainScript> ().m_nextScene = "BigMap";
										Camera.main.GetComponent<CameraConMainScript> ().m_act = 5;
										m_curReward = null;
										return true;
								}
					
								// Breaks the box with 1000 damage and removes its dialog
								// component.
								if (m_curReward.m_type == "b_reward") {
										GameObject tempObj = m_curReward.gameObject;
										if (tempObj) {
												BoxScript bInfo = tempObj.GetComponent<BoxScript> ();
												bInfo.onUnattack (gameObject, 1000, null, string.Empty);
												ShowTextDlgScript temp = m_curReward.GetComponent<ShowTextDlgScript> ();
												if (temp) {
														temp.closeDlg ();
														Destroy (temp);
												}
										}
										m_curReward = null;
										return true;
								}
					
								if (m_curReward.m_type == "sceneDoor") {
										GameObject sceneInfo = GameObject.Find ("SceneInfo");
										if (sceneInfo == null) {
												sceneInfo = GameObject.Find ("DefSceneInfo");
										}
										if (sceneInfo) {
												SceneLoadConfigScript configInfo = sceneInfo.GetComponent<SceneLoadConfigScript> ();
												configInfo.m_command = "gameMode";
												configInfo.m_mapName = "autoMap";
										}
										DontDestroyOnLoad (sceneInfo);
										Time.timeScale = 1;
										GDataClassScript.Instance.m_sceneDetph++;
										ShowTextDlgScript temp = m_curReward.GetComponent<ShowTextDlgScript> ();
										if (temp) {
												temp.closeDlg ();
												Destroy (temp);
										}
										gameObject.GetComponent<PlayerScript> ().m_lastSceneFrame = "tiled";
										GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ().setPlayerToNextScene (1);
										GameObject.Find ("UIMask").GetComponent<RectTransform> ().sizeDelta = new Vector2 (1000, 1000);
										GameObject.Find ("UIMask").GetComponent<RectTransform> ().position = new Vector3 (0, 0, 1);
										Camera.main.GetComponent<CameraConMainScript> ().m_nextScene = "maptest";
										Camera.main.GetComponent<CameraConMainScript> ().m_act = 5;
										m_curReward = null;
										return true;
								}


								// The gun object is built before the coin check; without enough
								// coins it is destroyed and the press is still used. A paid gun
								// deducts its price, refreshes the UI and logs a "buy" entry
								// before equipping.
								if (GDataClassScript.Instance.m_dontPutGunToBag && m_curReward.m_type == "gun") {
										if (m_rm == null) {
												GameObject mapObj = GameObject.Find ("MapEditor");
												if (mapObj) {
														m_rm = mapObj.GetComponent<ResManagerScript> ();
												}
										}
										GameObject gunObj = m_rm.makeObjectByLid (m_curReward.m_index);
										if (m_curReward.m_onShop && m_curReward.m_price != 0) {
												if (GDataClassScript.Instance.m_coinsCount < m_curReward.m_price) {
														GDataClassScript.Instance.showNote ("金币不够");
														Destroy (gunObj);
														return true;
												}
												GDataClassScript.Instance.m_coinsCount -= (long)m_curReward.m_price;
												GDataClassScript.Instance.updateUI ();
												GDataClassScript.Instance.saveLog ("buy", m_curReward.m_index, null);
										}
										if (gunObj) {
												setupItem (gunObj);
										}
										Destroy (m_curReward.gameObject);
										m_curReward = null;
										return true;
								}

								// Character exchange: the coin check is done as for guns. This
								// player becomes a reward called "oldPlayer" whose receiver offers
								// "Exchange" so it can be taken back, and the reward's parent
								// becomes the new "Player". The map and camera are pointed at it
								// and its UI and stats are rebuilt, while the old player is put in
								// wait mode. newPlayerObj is only used for the price check and is
								// destroyed.
								if (m_curReward.m_type == "player") {
										GameObject mapObj = GameObject.Find ("MapEditor");
										if (m_rm == null && mapObj) {
												m_rm = mapObj.GetComponent<ResManagerScript> ();
										}
										GameObject newPlayerObj = m_rm.makeObjectByLid (m_curReward.m_index);
										if (m_curReward.m_onShop && m_curReward.m_price != 0) {
												if (GDataClassScript.Instance.m_coinsCount < m_curReward.m_price) {
														GDataClassScript.Instance.showNote ("金币不够");
														Destroy (newPlayerObj);
														return true;
												}
												GDataClassScript.Instance.m_coinsCount -= (long)m_curReward.m_price;
												GDataClassScript.Instance.updateUI ();
										}
					
										GameObject tObj = m_curReward.gameObject.transform.parent.gameObject;
										Vector3 pos = tObj.transform.position;
					
										// The old character's layer and tag change first, so its
										// collisions stop acting as the player.
										gameObject.tag = "reward";
										gameObject.layer = LayerMask.NameToLayer ("reward");
										gameObject.name = "oldPlayer";
										m_recvObject.tag = "reward";
										m_recvObject.layer = LayerMask.NameToLayer ("reward");
										m_rigidBody.isKinematic = true;
										ShowTextDlgScript tempSTD = m_recvObject.GetComponent<ShowTextDlgScript> ();
										if (tempSTD == null) {
												tempSTD = m_recvObject.AddComponent<ShowTextDlgScript> ();
										}
										tempSTD.m_text = "Exchange";
										RewardCommonScript tempRC = m_recvObject.GetComponent<RewardCommonScript> ();
										if (tempRC == null) {
												tempRC = m_recvObject.AddComponent<RewardCommonScript> ();
										}
										tempRC.m_category = "player";
										tempRC.m_type = "player";

										tObj.tag = "Player";
										tObj.layer = LayerMask.NameToLayer ("player");
										tObj.name = "Player";
										tObj.GetComponent<PlayerScript> ().m_rigidBody.isKinematic = false;
										mapObj.GetComponent<AutoMapShowScript> ().m_player = tObj;
										mapObj.GetComponent<AutoMapShowScript> ().m_playerInfo = tObj.GetComponent<PlayerScript> ();
										mapObj.GetComponent<AutoMapShowScript> ().m_playerInfo.relinkUI ();
										mapObj.GetComponent<AutoMapShowScript> ().m_playerInfo.configAttribute ();
										mapObj.GetComponent<AutoMapShowScript> ().m_playerInfo.updateInfo ();
										mapObj.GetComponent<AutoMapShowScript> ().m_playerInfo.m_recvObject.tag = "Player";
										mapObj.GetComponent<AutoMapShowScript> ().m_playerInfo.m_recvObject.layer = LayerMask.NameToLayer ("player");
										Destroy (mapObj.GetComponent<AutoMapShowScript> ().m_playerInfo.m_recvObject.GetComponent<RewardCommonScript> ());
										Camera.main.GetComponent<CameraConMainScript> ().targetObj = tObj;
										toWaitMode ();
										Destroy (newPlayerObj);
										m_curReward = null;
										return true;
								}
								
								// "serverMsg" and "feedback" notes pause time and open a dialog
								// from Resources, parented under the UI root chosen by this
								// object's mode, replacing any dialog already waiting on the
								// camera.
								if (m_curReward.m_type == "note") {
										ShowTextDlgScript tempSTDNote = m_curReward.gameObject.GetComponent<ShowTextDlgScript> ();
										if (tempSTDNote.m_command == "serverMsg") {
												Time.timeScale = 0;
												GameObject newUIMsgItemPre = (GameObject)Resources.Load ("MissionDlg");
												if (newUIMsgItemPre) {
														newUIMsgItemPre = Instantiate (newUIMsgItemPre);
														switch (m_gameMode) {
														case 1:	
																newUIMsgItemPre.transform.parent = GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ().m_RPGGameUI.transform;					
																break;
														default:
																newUIMsgItemPre.transform.parent = GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ().m_gameMode1UI.transform;		
																break;
														}
			
														GDataClassScript.Instance.handleUI (newUIMsgItemPre);
														newUIMsgItemPre.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 0f);
														// Height over width below 1.7333 scales the dialog
														// to 0.8: a 1080-wide, 1920-high screen gives 1.78
														// and keeps scale 1, while 768 by 1024 gives 1.33
														// and shrinks.
														if ((float)Screen.height / (float)Screen.width < 1.7333333333333334f) {
																newUIMsgItemPre.GetComponent<RectTransform> ().localScale = new Vector3 (0.8f, 0.8f, 1);
														} else {
																newUIMsgItemPre.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);				
														}
			
														if (Camera.main.GetComponent<CameraConMainScript> ().m_UINeedtoShow) {
																Destroy (Camera.main.GetComponent<CameraConMainScript> ().m_UINeedtoShow);
														}
														Camera.main.GetComponent<CameraConMainScript> ().m_UINeedtoShow = newUIMsgItemPre;
												}
										}
										if (tempSTDNote.m_command == "feedback") {
												Time.timeScale = 0;
												GameObject newUIMsgItemPre = (GameObject)Resources.Load ("UIFeedbackDlg");
												if (newUIMsgItemPre) {
														newUIMsgItemPre = Instantiate (newUIMsgItemPre);
			
														switch (m_gameMode) {
														case 1:	
																newUIMsgItemPre.transform.parent = GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ().m_RPGGameUI.transform;					
																break;
														default:
																newUIMsgItemPre.transform.parent = GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ().m_gameMode1UI.transform;		
																break;
														}
			
														GDataClassScript.Instance.handleUI (newUIMsgItemPre);
														newUIMsgItemPre.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 0f);
														if ((float)Screen.height / (float)Screen.width < 1.7333333333333334f) {
																newUIMsgItemPre.GetComponent<RectTransform> ().localScale = new Vector3 (0.8f, 0.8f, 1);
														} else {
																newUIMsgItemPre.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);				
														}
			
														if (Camera.main.GetComponent<CameraConMainScript> ().m_UINeedtoShow) {
																Destroy (Camera.main.GetComponent<CameraConMainScript> ().m_UINeedtoShow);
														}
														Camera.main.GetComponent<CameraConMainScript> ().m_UINeedtoShow = newUIMsgItemPre;
												}
										}
								}
					
								return true;
						}
				}
				return false;
		}

	
		/// <summary>
		/// Spawns attack effects and projectiles from the player offset: a muzzle flash when there
		/// is any projectile template, a gun slug that costs MP, and a sword slug with no cost. In
		/// global mode 1 objects are placed through putObjByLid, otherwise cloned; when facing left
		/// they are turned 180 degrees.
		/// </summary>
		public void onFire ()
		{
				if (gunSound) {
						gunSound.Play ();
				}

				// The flash is removed after 5 seconds.
				if (gunfire && (m_slug || m_swordSlug)) {
						GameObject newGameObj = null;
						if (GDataClassScript.Instance.m_gameMode == 1) {
								newGameObj = GDataClassScript.Instance.putObjByLid (gunfire.GetComponent<DrawableItemScript> ().m_lid, new Vector3 (transform.position.x + gunPosAddr.x * faceT, transform.position.y + gunPosAddr.y, transform.position.z + gunPosAddr.z));
						} else {
								newGameObj = (GameObject)Instantiate (gunfire, new Vector3 (transform.position.x + gunPosAddr.x * faceT, transform.position.y + gunPosAddr.y, transform.position.z + gunPosAddr.z), default(Quaternion));
						}
						if (faceT < 0) {
								newGameObj.transform.Rotate (new Vector3 (0, 0, -180));
						}
						newGameObj.SetActive (true);
						Destroy (newGameObj, 5);
				}

				// A gun slug costs a tenth of maximum MP and needs that much left: with max 100,
				// 15 MP fires and leaves 5, while 9 MP fires nothing.
				if (m_slug && m_mp >= m_mpMax / 10) {
						GameObject newSlugObj = null;
						if (GDataClassScript.Instance.m_gameMode == 1) {
								newSlugObj = GDataClassScript.Instance.putObjByLid (m_slug.GetComponent<DrawableItemScript> ().m_lid, new Vector3 (transform.position.x + gunPosAddr.x * faceT, transform.position.y + gunPosAddr.y, transform.position.z + gunPosAddr.z));
						} else {
								newSlugObj = (GameObject)Instantiate (m_slug, new Vector3 (transform.position.x + gunPosAddr.x * faceT, transform.position.y + gunPosAddr.y, transform.position.z + gunPosAddr.z), default(Quaternion));
						}
						if (faceT < 0) {
								newSlugObj.transform.Rotate (new Vector3 (0, 0, 180));
						}
						newSlugObj.name = m_slug.name;

						newSlugObj.layer = LayerMask.NameToLayer ("playerSlug");
						SlugCommonScript nscInfo = newSlugObj.GetComponent<SlugCommonScript> ();
						float speedInfo = nscInfo.m_speed;
						// For slugs with negative resFace, the travel angle is read before the
						// sprite is turned 180, so the image flips while the direction stays.
						if (nscInfo.resFace < 0) {
								nscInfo.m_moveAngle = newSlugObj.transform.eulerAngles.z;
								newSlugObj.transform.Rotate (new Vector3 (0, 0, 180));	
						} else {
								nscInfo.m_moveAngle = newSlugObj.transform.eulerAngles.z;
						}
						nscInfo.m_playerInfo = this;
						nscInfo.m_atk = m_atk;
						nscInfo.m_fireAtt = m_fireAtt;
						nscInfo.m_iceAtt = m_iceAtt;
						nscInfo.m_flashAtt = m_flashAtt;
						nscInfo.m_poisonAtt = m_poisonAtt;
		
						newSlugObj.SetActive (true);
						Debug.Log ("slug obj: " + nscInfo.m_moveAngle);
				
						m_mp -= m_mpMax / 10;
						if (m_mp < 0) {
								m_mp = 0;
						}

						updateInfo ();
				}


				// The sword slug uses its own offset, copies the same attack values and costs no
				// MP.
				if (m_swordSlug) {
						GameObject newSlugObj = null;
						newSlugObj = (GameObject)Instantiate (m_swordSlug, new Vector3 (transform.position.x + m_swordSlugPosAddr.x * faceT, transform.position.y + m_swordSlugPosAddr.y, transform.position.z + m_swordSlugPosAddr.z), default(Quaternion));
						if (faceT < 0) {
								newSlugObj.transform.Rotate (new Vector3 (0, 0, 180));
						}
						newSlugObj.name = m_swordSlug.name;
						newSlugObj.layer = LayerMask.NameToLayer ("playerSlug");
						SlugCommonScript nscInfo = newSlugObj.GetComponent<SlugCommonScript> ();
						float speedInfo = nscInfo.m_speed;
						if (nscInfo.resFace < 0) {
								nscInfo.m_moveAngle = newSlugObj.transform.eulerAngles.z;
								newSlugObj.transform.Rotate (new Vector3 (0, 0, 180));	
						} else {
								nscInfo.m_moveAngle = newSlugObj.transform.eulerAngles.z;
						}
						nscInfo.m_playerInfo = this;
						nscInfo.m_atk = m_atk;
						nscInfo.m_fireAtt = m_fireAtt;
						nscInfo.m_iceAtt = m_iceAtt;
						nscInfo.m_flashAtt = m_flashAtt;
						nscInfo.m_poisonAtt = m_poisonAtt;
						newSlugObj.SetActive (true);
				}
		}

		/// <summary>
		/// Finds the player by the object name "Player", which the character exchange moves to the
		/// new character.
		/// </summary>
		public static PlayerScript getPlayerInfo ()
		{
				GameObject playerObj = GameObject.Find ("Player");
				if (playerObj) {
						return playerObj.GetComponent<PlayerScript> (); 
				}
				return null;
		}

		/// <summary>
		/// Returns the first thing hit on ground, box, dbox or enemy layers along the segment; if
		/// that first hit is the player itself, the result is null even when something lies beyond.
		/// </summary>
		public GameObject getHitGameobject (Vector2 c_start, Vector2 c_end)
		{
				RaycastHit2D rayTest = Physics2D.Linecast (new Vector2 (c_start.x, c_start.y), new Vector2 (c_end.x, c_end.y), (1 << LayerMask.NameToLayer ("ground"))
		                                                       | (1 << LayerMask.NameToLayer ("box")) 
		                                                       | (1 << LayerMask.NameToLayer ("dbox"))
		                                                       | (1 << LayerMask.NameToLayer ("enemy")));
				if (rayTest) {
						if (rayTest.collider.gameObject != gameObject) {
								return rayTest.collider.gameObject;
						}
				}

				return null;
		}
	
		void collisionSlug (GameObject c_obj)
		{

		}

		/// <summary>
		/// Applies damage with no attacker and returns the HP left.
		/// </summary>
		public float unAtk (float c_atk)
		{
				onUnattack (null, c_atk);
				return m_hp;
		}

		/// <summary>
		/// Takes a hit. It is ignored when not running, when invulnerable outside tile mode, or
		/// when already at 0 HP. The inherited configItemEffect receives the hit first. In map mode
		/// 3 the scene's coins are dropped. A surviving player gets knockback and 40 steps of
		/// protection; otherwise the death sequence runs.
		/// </summary>
		public override float onUnattack (GameObject c_other, float c_atk, ItemCommonScript c_slugInfo = null, string c_type = "")
		{
				if (m_runing != 1) {
						return m_hp;
				}
				if (cantRecvATK == true && m_moveByTiled == false) {
						return m_hp;
				}
				if (m_hp <= 0) {
						return m_hp;
				}
				configItemEffect (c_slugInfo, c_atk);

				cantRecvATK = true;
		
				GDataClassScript.Instance.m_commonUnAtkSound.Play ();

				// The map object must exist; its mode decides coin dropping here and the test-mode
				// ending below.
				AutoMapShowScript tempAMS = GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ();
				if (tempAMS.m_mode == 3) {
						GDataClassScript.Instance.saveMapItems (tempAMS.m_userid, tempAMS.m_mapid, (int)(transform.position.x / tempAMS.m_tiledWdith), (int)(transform.position.y / tempAMS.m_tiledHeight), "coinsBag", GDataClassScript.Instance.m_sceneCoinsCount.ToString ());
						int thisCoinsBagCount = (int)GDataClassScript.Instance.m_sceneCoinsCount;
						if (thisCoinsBagCount > 16) {
								thisCoinsBagCount = 16;
						}
						// Up to 16 coin objects fan out at 360/count degrees with integer
						// division, so 7 coins leave at 0, 51, 102 and on to 306. The angle is
						// written to the loaded prefab before each clone, so every copy takes its
						// own angle.
						for (int index = 0; index < thisCoinsBagCount; index++) {
								GameObject newBag = (GameObject)Resources.Load ("item/reward/coinsA");
								MoveByAngleScript tempScript = newBag.GetComponent<MoveByAngleScript> ();
								tempScript.m_moveAngle = 360 / thisCoinsBagCount * index;
								newBag = Instantiate (newBag);
								newBag.transform.position = transform.position;
						}
			
						GDataClassScript.Instance.m_sceneCoinsCount = 0;
						GDataClassScript.Instance.m_coinsBagPuted = true;
						GDataClassScript.Instance.updateUI (); 
				}
	

				// Inertia mode starts and, when a hitting object is known, knockback of length 18
				// follows its travel angle.
				m_useInertia = 1;
				if (c_slugInfo) {
						Vector2 temp = GDataClassScript.Instance.getLinePosByAngle (18, c_slugInfo.m_moveAngle);
						m_speeda = new Vector3 (temp.x, temp.y, 0);
				}
				// Survivors turn red and move to the "superPlayer" layer until the blink ends,
				// outside tile mode only.
				if (m_hp > 0) {
						cantRecvATKCount = 40;
						updateInfo ();
						if (m_moveByTiled == false) {
								SpriteRenderer[] temp1 = gameObject.GetComponentsInChildren<SpriteRenderer> ();
								foreach (SpriteRenderer tempR in temp1) {
										tempR.material.color = new Color (1, 0, 0, 1);
										if (m_moveByTiled == false) {
												gameObject.layer = LayerMask.NameToLayer ("superPlayer");
										}
								}
						}
				} else {
						// Death: HP is clamped to 0, time slows to 0.3, and six destroy effects
						// and the configured smoke burst out. Test map mode 2 shows its end UI and
						// returns before the player is marked dead; otherwise killedT is set, the
						// death animation and game-over UI start and attacks stop.
						m_hp = 0;
		
						updateInfo ();
						Time.timeScale = 0.3f;
						if (m_destroyEffect) {
								for (int index = 0; index < 6; index++) {
										Vector2 pos = new Vector2 ();
										// Random.Range with integers excludes the maximum, so
										// effects land between 1% and 99% across the sprite
										// bounds.
										pos.x = transform.position.x - m_sr.bounds.size.x / 2 + m_sr.bounds.size.x * UnityEngine.Random.Range (1, 100) / 100;
										pos.y = transform.position.y - m_sr.bounds.size.y / 2 + m_sr.bounds.size.y * UnityEngine.Random.Range (1, 100) / 100;
										GameObject newGameObj = (GameObject)Instantiate (m_destroyEffect, new Vector3 (pos.x, pos.y, -1), transform.rotation);
								}
						}
			
						if (m_smoke) {
								for (int index = 0; index < m_smokeCount; index++) {
										Vector2 pos = new Vector2 ();
										pos.x = transform.position.x + m_boundsStart.x + (m_boundsEnd.x - m_boundsStart.x) * UnityEngine.Random.Range (1, 100) / 100;
										pos.y = transform.position.y + m_boundsStart.y + (m_boundsEnd.y - m_boundsStart.y) * UnityEngine.Random.Range (1, 100) / 100;
										GameObject newGameObj = (GameObject)Instantiate (m_smoke, new Vector3 (pos.x, pos.y, -1), transform.rotation);
                                        
										if (m_smokeAutoScale) {
												Vector3 tempS = newGameObj.transform.localScale;
												tempS.x *= UnityEngine.Random.Range (50, 150) / 100f;
												tempS.y = tempS.x;
												newGameObj.transform.localScale = tempS;
										}
										Rigidbody2D tempRi = newGameObj.GetComponent<Rigidbody2D> ();
										if (tempRi == null) {
												tempRi = newGameObj.AddComponent<Rigidbody2D> ();
										}
										tempRi.mass = m_smokeMass;
										tempRi.angularDrag = m_smokeAngularDrag;
										tempRi.gravityScale = m_smokeGravityScale;
										if (m_smokeFixed == true) {
												tempRi.fixedAngle = true;
										}
										// Evenly spaced angles run from start in count equal
										// steps: 0 to 180 with 6 puffs gives 0, 30 and up to 150;
										// when spacing is off, each angle is random.
										float tempAngle = m_smokeFStartAngle + (m_smokeFEndAngle - m_smokeFStartAngle) / m_smokeCount * index;
										if (m_smokeAngleEven == false) {
												tempAngle = UnityEngine.Random.Range (m_smokeFStartAngle, m_smokeFEndAngle);
										}
										Vector2 tempSmokeForce = GDataClassScript.Instance.getLinePosByAngle (UnityEngine.Random.Range (m_smokeFStartForce, m_smokeFEndForce),
			                                                                      tempAngle);
										tempRi.AddForceAtPosition (tempSmokeForce, 
			                                         new Vector2 (transform.position.x, transform.position.y), ForceMode2D.Force);
										if (m_smokeFriction > 0) {
												SimFrictionForceScript newScript = newGameObj.AddComponent<SimFrictionForceScript> ();
												newScript.setForce (m_smokeFriction);
										}
										newGameObj.SetActive (true);
										Destroy (newGameObj, 5);
								}
						}

						// The test-mode return leaves killedT at 0.
						if (tempAMS.m_mode == 2) {
								CameraConMainScript camInfo = Camera.main.GetComponent<CameraConMainScript> ();
								camInfo.showThisUI (tempAMS.m_testModeEndUI);
								return m_hp; 
						}

						killedT = 1;
			
						if (m_ani) {
								m_ani.SetInteger ("status", 5);
						}
						if (m_sword) {
								m_sword.GetComponent<SpriteRenderer> ().enabled = false;
						}
			
						Camera.main.GetComponent<CameraConMainScript> ().onButtonGameOver (null);
						attactT = 0;
			
						m_target = null;
				} 

				return m_hp;
		}

		/// <summary>
		/// A contact faster than 1 relative unit with ground, box or owground plays the hit sound
		/// and throws 10 rain-dust particles along the contact line. Slug or enemy contact then
		/// deals damage, except a stomp from above.
		/// </summary>
		void OnCollisionEnter2D (Collision2D obj)
		{
				if (m_runing != 1) {
						return;	
				}
				if (obj.gameObject.tag != "springItem") {
						if (obj.relativeVelocity.magnitude > 1) {
								if (m_rainDust) {
										if (obj.gameObject.layer == LayerMask.NameToLayer ("ground")
												|| obj.gameObject.layer == LayerMask.NameToLayer ("box")
												|| obj.gameObject.layer == LayerMask.NameToLayer ("owground")) {
												GDataClassScript.Instance.m_commonUnAtkSound.Play ();
												if (m_sr == null) {
														m_sr = GetComponent<SpriteRenderer> ();
												}
												if (m_rainDust) {
														for (int index = 0; index < 10; index++) {
																Vector2 pos = new Vector2 ();
																pos.x = transform.position.x - m_sr.bounds.size.x / 2
																		+ m_sr.bounds.size.x * (UnityEngine.Random.Range (0, 70) / 100f + 0.15f);
																pos.y = obj.contacts [0].point.y;
																GameObject newGameObj = (GameObject)Instantiate (m_rainDust, new Vector3 (pos.x, pos.y, -1), transform.rotation);
																if (UnityEngine.Random.Range (0, 100) > 50) {
																		Vector3 tempScale = newGameObj.transform.localScale;
																		tempScale.x = 8;
																		tempScale.y = 8;
																		newGameObj.transform.localScale = tempScale;
																		newGameObj.GetComponent<Rigidbody2D> ().AddForceAtPosition (new Vector2 (0, UnityEngine.Random.Range (20, 60)),
								                                                                            new Vector2 (transform.position.x + 0.01f, transform.position.y + 0.01f), ForceMode2D.Force);
																} else {
																		Vector3 tempScale = newGameObj.transform.localScale;
																		tempScale.x = 16;
																		tempScale.y = 16;
																		newGameObj.transform.localScale = tempScale;
																		newGameObj.GetComponent<Rigidbody2D> ().AddForceAtPosition (new Vector2 (0,
										                           UnityEngine.Random.Range (10, 40)),
								                                                                            new Vector2 (transform.position.x + 0.01f, transform.position.y + 0.01f), ForceMode2D.Force);
																}
														}
												}
										}
								}
						}
				}

				// When both sides can kick and the player is more than 0.1 above, the contact does
				// no damage, leaving the stomp to testStand; otherwise an object with
				// ItemCommonScript hits with its own info and 0 attack, and anything else deals 1.
				if (obj.gameObject.tag == "slug" || obj.gameObject.tag == "enemy") {
						GameObject tempObj = obj.gameObject;
						ItemCommonScript itemInfo = tempObj.GetComponent<ItemCommonScript> ();
						if (itemInfo) {
								if (m_canKick == 1 && itemInfo.m_canKick == 1) {
										if (transform.position.y - tempObj.transform.position.y > 0.1f) {
												return;
										}
								}
								onUnattack (tempObj, 0, itemInfo);
						} else {
								onUnattack (tempObj, 1, null);
						}
				}
		}

		/// <summary>
		/// Rebuilds the body texture: the base image from m_defImage is copied, each part's region
		/// is overwritten with the equipped item's pixels, the result is swapped onto every part
		/// and sent to other clients. Outside tile mode it does nothing in global mode 2.
		/// </summary>
		public void updateImage ()
		{
				if (m_moveByTiled == false) {
						if (GDataClassScript.Instance.m_gameMode == 2) {
								return;
						}
				}

				Texture2D tex = (Texture2D)Resources.Load (m_defImage);
				if (tex == null) {
						return;
				}
				// A new texture receives the copy so the loaded base asset itself is never
				// painted.
				Texture2D newT = new Texture2D (tex.width, tex.height);
				if (newT) {
						for (int iy = 0; iy < newT.height; iy++) {
				
								for (int ix = 0; ix < newT.width; ix++) {
										Color color = tex.GetPixel (ix, iy);
										newT.SetPixel (ix, iy, color);
								}
						}
			
						newT.filterMode = FilterMode.Point;
						// Arm parts a and c take the body item's pixels and parts b take m_itemHb;
						// all foot parts take m_itemF.
						updateEquipForObject (m_h, newT, m_itemH);
						updateEquipForObject (m_b, newT, m_itemB);
						updateEquipForObject (m_lha, newT, m_itemB);
						updateEquipForObject (m_lhb, newT, m_itemHb);
						updateEquipForObject (m_lhc, newT, m_itemB);
						updateEquipForObject (m_shield, newT, m_itemShield);
						updateEquipForObject (m_rha, newT, m_itemB);
						updateEquipForObject (m_rhb, newT, m_itemHb);
						updateEquipForObject (m_rhc, newT, m_itemB);
						updateEquipForObject (m_f, newT, m_itemF);
						updateEquipForObject (m_lfa, newT, m_itemF);
						updateEquipForObject (m_lfb, newT, m_itemF);
						updateEquipForObject (m_rfa, newT, m_itemF);
						updateEquipForObject (m_rfb, newT, m_itemF);
						newT.Apply ();
				}

				// Every part gets the same combined texture.
				updateImageForObject (m_h, newT);
				updateImageForObject (m_b, newT);
				updateImageForObject (m_lha, newT);
				updateImageForObject (m_lhb, newT);
				updateImageForObject (m_lhc, newT);
				updateImageForObject (m_shield, newT);
				updateImageForObject (m_rha, newT);
				updateImageForObject (m_rhb, newT);
				updateImageForObject (m_rhc, newT);
				updateImageForObject (m_f, newT);
				updateImageForObject (m_lfa, newT);
				updateImageForObject (m_lfb, newT);
				updateImageForObject (m_rfa, newT);
				updateImageForObject (m_rfb, newT);

				sendUpdateImageRPCMessage ();
		}

		/// <summary>
		/// Paints one part's region from the item's texture into c_tex at the same coordinates: the
		/// part sprite's rectangle plus any extra rectScript rectangles. It returns without
		/// painting when the part, item info, resource manager or item texture is missing, so item
		/// textures must share the base texture's layout.
		/// </summary>
		private void updateEquipForObject (GameObject c_obj, Texture2D c_tex, string c_str)
		{
				if (c_obj == null) {
						return;
				}

				Dictionary<string, string> c = GDataClassScript.Instance.getItemInfoBySceneLid (c_str);
				if (c == null) {
						return;
				}
				if (m_rm == null) {
						GameObject mapObj = GameObject.Find ("MapEditor");
						if (mapObj) {
								m_rm = mapObj.GetComponent<ResManagerScript> ();
						}
				}
				if (m_rm == null) {
						return;
				}
				m_rm.loadRes ();
				Texture2D tempT = m_rm.getTexInRes (c ["itemid"].ToString ());
				if (tempT == null) {
						return;
				}
				// The part's current sprite rectangle marks which pixels belong to it.
				Rect tempR = c_obj.GetComponent<SpriteRenderer> ().sprite.textureRect;

				for (int iy = 0; iy < (int)tempR.height; iy++) {
						for (int ix = 0; ix < tempR.width; ix++) {
								Color color = tempT.GetPixel ((int)tempR.x + ix, (int)tempR.y + iy);
								c_tex.SetPixel ((int)tempR.x + ix, (int)tempR.y + iy, color);
						}
				}
				// Extra rectangles extend a part's paint area beyond its sprite.
				rectScript[] temps = c_obj.GetComponents<rectScript> (); 
				foreach (rectScript temp in temps) {
						for (int iy = 0; iy < temp.h; iy++) {
								for (int ix = 0; ix < temp.w; ix++) {
										Color color = tempT.GetPixel (temp.x + ix, temp.y + iy);
										c_tex.SetPixel (temp.x + ix, temp.y + iy, color);
								}
						}
				}
		}



		/// <summary>
		/// Swaps the combined texture onto one part, adding SwappedTextures on first use; the swap
		/// only happens when the player has a head part m_h.
		/// </summary>
		private void updateImageForObject (GameObject c_obj, Texture2D c_tex)
		{
				if (c_obj == null) {
						return;
				}

				if (m_rm == null) {
						GameObject mapObj = GameObject.Find ("MapEditor");
						if (mapObj) {
								m_rm = mapObj.GetComponent<ResManagerScript> ();
						}
				}
				if (m_rm == null) {
						return;
				}
				m_rm.loadRes ();
				if (m_h) {
						SwappedTextures tempST = c_obj.GetComponent<SwappedTextures> ();
						if (tempST == null) {
								tempST = c_obj.AddComponent<SwappedTextures> ();
						}
						tempST.SwapTexture (c_tex);
				}
		}

		/// <summary>
		/// Encodes the drawable item's texture as PNG and sends it through the PhotonView. A copy
		/// of the same size and format, loaded from the raw data, is what gets encoded.
		/// </summary>
		public void sendUpdateImageRPCMessage ()
		{
				if (m_itemInfo == null) {
						return;
				}
				Texture2D newSTex2D = m_itemInfo.m_tex;
				if (newSTex2D == null) {
						return;
				}
				Texture2D newSTex2DT = new Texture2D (newSTex2D.width, newSTex2D.height, newSTex2D.format, newSTex2D.mipmapCount > 1);
				newSTex2DT.LoadRawTextureData (newSTex2D.GetRawTextureData ());	
				newSTex2DT.Apply ();
				byte[] bytes = newSTex2DT.EncodeToPNG ();
				PhotonView tempPV = GetComponent<PhotonView> ();
				if (tempPV) {
						tempPV.RPC ("updateImageRPC", null, new object[] { bytes });
				}
		}

		/// <summary>
		/// Photon RPC target: the 1x1 texture is resized by LoadImage to the PNG's size, given
		/// point filtering and stored as the item's texture.
		/// </summary>
		[PunRPC]
		public void updateImageRPC (byte[] c_byte)
		{
				Texture2D tex = new Texture2D (1, 1);
				tex.LoadImage (c_byte);
				tex.filterMode = FilterMode.Point;
				tex.Apply ();
				m_itemInfo.m_tex = tex;
		}

		/// <summary>
		/// Equips an item object, or a fresh one built from the item's itemid when c_sceneLid is
		/// given. The slot matching the reward type receives c_sceneLid, so a call without a lid
		/// leaves the slot null. It returns the lid that was in that slot, or the left gun's lid
		/// for guns, and null when nothing matches. Image, stats and HUD are refreshed after.
		/// </summary>
		public string setupItem (GameObject c_obj, string c_sceneLid = null)
		{
				if (m_rm == null) {
						m_rm = GameObject.Find ("MapEditor").GetComponent<ResManagerScript> ();
				}
				Dictionary<string, string> c = GDataClassScript.Instance.getItemInfoBySceneLid (c_sceneLid);
				if (c_obj == null && c == null) {
						return null;
				}
				string tempR = null;
				GameObject tempObj = c_obj;
				// With a scene lid, the passed object is ignored in favour of the newly built one.
				if (c_sceneLid != null) {
						tempObj = m_rm.makeObjectByLid (c ["itemid"].ToString ());
				}
				if (tempObj.tag == "reward") {
						RewardCommonScript tempInfo = tempObj.GetComponent<RewardCommonScript> ();
						DrawableItemScript tempDis = tempObj.GetComponent<DrawableItemScript> ();
						if (tempInfo && tempDis) {
								if (tempInfo.m_type == "clothes_h" || tempInfo.m_type == "helmet") {
										tempR = m_itemH;
										m_itemH = c_sceneLid;
								}
								if (tempInfo.m_type == "clothes_b") {
										tempR = m_itemB;
										m_itemB = c_sceneLid;
								}
								if (tempInfo.m_type == "clothes_ha") {
										tempR = m_itemHa;
										m_itemHa = c_sceneLid;
								}
								if (tempInfo.m_type == "clothes_hb") {
										tempR = m_itemHb;
										m_itemHb = c_sceneLid;
								}
								if (tempInfo.m_type == "clothes_f") {
										tempR = m_itemF;
										m_itemF = c_sceneLid;
								}
								if (tempInfo.m_type == "weapon" || tempInfo.m_type == "torch" || tempInfo.m_type == "axe" || tempInfo.m_type == "sword") {
										tempR = m_itemSword;
										m_itemSword = c_sceneLid;
										m_itemSwordInfo = tempInfo;
										if (tempInfo.m_slugLid != null && tempInfo.m_slugLid.Length > 0) {
												m_slug = m_rm.makeObjectByLid (tempInfo.m_slugLid);
												if (m_slug) {
														float tempSize = m_slug.transform.localScale.x;
														m_slug.layer = LayerMask.NameToLayer ("playerSlug");
														m_slug.name = "playerSlug";
														m_slug.transform.parent = transform;
														m_slug.transform.localScale = new Vector3 (tempSize, tempSize, 1);
														gunPosAddr = tempInfo.m_slugAddr;
												}
										} else {
												m_slug = null;
										}
										if (m_swordBase) {
												tempObj.transform.parent = m_swordBase.transform;
												tempObj.transform.eulerAngles = m_swordBase.transform.eulerAngles;
												tempObj.transform.localPosition = new Vector3 (0, 0, 0);
												if (faceT < 0) {
														Vector3 tempSca = tempObj.transform.localScale;
														tempSca.x = Mathf.Abs (tempSca.x);
														tempObj.transform.localScale = tempSca;
												}
												tempObj.name = "PlayerSword";
												tempObj.tag = "Player";
												tempObj.layer = LayerMask.NameToLayer ("player");
												Destroy (tempObj.GetComponent<Rigidbody2D> ());
												tempObj.SetActive (true);
												if (m_sword) {
														if (m_sword != m_defSword) {
																Destroy (m_sword);
														}
												}
												if (m_defSword) {
														m_defSword.SetActive (false);
												}
												m_sword = tempObj;
										}
								}
					

								// Guns are handled only in "sfGame": the new gun goes to the right
								// hand and the old right gun moves to the left. m_gun is nulled
								// first so setupGunToRight does not destroy it; setupGunToLeft
								// destroys the previous left gun.
								if (tempInfo.m_type == "gun" && GDataClassScript.Instance.m_curGame == "sfGame") {
										tempR = m_itemLeftGun;
										GameObject tempLeftGunObj = m_gun;
										string tempLeftGunLid = m_itemGun;
										m_gun = null;
										setupGunToRight (tempObj, c_sceneLid);
										setupGunToLeft (tempLeftGunObj, tempLeftGunLid);
								}
						
								if (tempInfo.m_type == "shield") {
										tempR = m_itemShield;
										m_itemShield = c_sceneLid;
								}
						}
				}
				// Stats are rebuilt without reloading HP from PlayerPrefs.
				updateImage ();
				configAttribute (false);
				updateInfo ();
				return tempR;
		}

		/// <summary>
		/// Trigger contact: slugs and enemies deal damage as in OnCollisionEnter2D, except objects
		/// named "active" or "attack", and then switches, rewards and vehicles are handled for
		/// every trigger.
		/// </summary>
		void OnTriggerEnter2D (Collider2D other)
		{
				if (m_runing != 1) {
						return;	
				}
				GameObject tempObj = other.gameObject;
				if (other.gameObject.tag == "slug" || other.gameObject.tag == "enemy") {
						// These two names end the whole call, so CustOnTriggerEnter2D is skipped
						// for them.
						if (other.gameObject.name == "active") {
								return;
						}
						if (other.gameObject.name == "attack") {
								return;
						}
						ItemCommonScript itemInfo = tempObj.GetComponent<ItemCommonScript> ();
						if (itemInfo) {
								if (m_canKick == 1 && itemInfo.m_canKick == 1) {
										if (transform.position.y - tempObj.transform.position.y > 0.1f) {
												return;
										}
								}
								onUnattack (tempObj, 0, itemInfo);
						} else {
								onUnattack (tempObj, 1, null);
						}
				}
				CustOnTriggerEnter2D (other);
		}

		/// <summary>
		/// Routes a touched reward. Player, scene-reward and npc categories become m_curReward
		/// (closing the previous reward's dialog). Everything else counts toward the "get" mission,
		/// plays the pickup sound and is handled by index and type: key, button-confirmed pickups,
		/// instant food, bag items, equipment, currency, save point and level end, with an optional
		/// effect and removal.
		/// </summary>
		public void getReward (GameObject c_obj)
		{
				if (m_toolbar == null) {
						GameObject itembar = GameObject.Find ("UIItemMenu");
						if (itembar) {
								m_toolbar = itembar.GetComponent<UIToolBarScript> ();
						}
				}
				RewardCommonScript tempReward = c_obj.GetComponent<RewardCommonScript> ();
				if (tempReward) {
						// These categories wait for a button press in onUseReward instead of being
						// picked up.
						if (tempReward.m_category == "player" || tempReward.m_category == "sceneReward" || tempReward.m_category == "npc") {
								if (m_curReward && m_curReward != tempReward) {
										if (m_curReward.GetComponent<ShowTextDlgScript> ()) {
												m_curReward.GetComponent<ShowTextDlgScript> ().closeDlg ();
										}
								}
								m_curReward = tempReward;
								return;
						}
						// Mission progress is counted before the bag-full check, so a pickup
						// refused for space still counts.
						MissionScript.runMisson ("get", tempReward.m_index, (int)tempReward.m_count);
						GDataClassScript.Instance.m_eatCoinsSound.Play ();
						// The key lights the key icon, sets m_haveKey and, for auto icons, flies
						// to the player and deletes itself; it is not added to the bag.
						if (tempReward.m_index == "lgrkey") {
								GDataClassScript.Instance.showSceneNote ("Find the entrance to the next stage");
								m_haveKey = true;
								GameObject keyImage = GameObject.Find ("KeyImage");
								if (keyImage) {
										keyImage.GetComponent<Image> ().color = new Color (1, 1, 1, 1);
								}

								if (tempReward.m_showType == "autoIcon") {
										if (tempReward.gameObject.transform.parent) {
												GameObject cObj = tempReward.gameObject.transform.parent.gameObject;
												tempReward.gameObject.transform.parent = null;
												Destroy (cObj);
										}
										tempReward.gameObject.GetComponent<Animator> ().enabled = false;
										tempReward.gameObject.GetComponent<BoxCollider2D> ().enabled = false;
										tempReward.gameObject.AddComponent<AutoHideAndDeleteScript> ().setTime (40);
										moveToObjScript tempMP = tempReward.gameObject.AddComponent<moveToObjScript> ();
										tempMP.m_dest = gameObject;
										tempMP.m_len = 0.6f;
										tempMP.m_autoDel = true;
								}
								return;
						}
						// Shop guns and pick mode 1 wait for a button press.
						if (GDataClassScript.Instance.m_dontPutGunToBag && tempReward.m_type == "gun") {
								m_curReward = tempReward;
								return;
						}
						if (tempReward.m_pickMode == 1) {
								m_curReward = tempReward;
								return;
						}
						if (tempReward.m_type == "quickFood") {
								useItme (c_obj.GetComponent<RewardCommonScript> ());
								updateInfo ();
								Destroy (c_obj);
								return;
						}
						// Everything except money and the listed coin indexes goes to the bag
						// first; a full bag shows a note and ends the pickup, leaving the reward
						// in place.
						if (tempReward.m_category != "money" 
						    && tempReward.m_index != "lgr1" && tempReward.m_index != "lgrsomeCoins" 
						    && tempReward.m_index != "lgr4") {
								// A non-null answer from isCanAddItem means the item cannot be
								// added.
								if (GDataClassScript.Instance.isCanAddItem (tempReward.m_index, 12, null, null, null, 1) != null) {
										GDataClassScript.Instance.showNote (GDataClassScript.Instance.m_lng.getStr ("Your bag is full"));
										return;
								}
								if (GDataClassScript.Instance.m_dontPutGunToBag == false || tempReward.m_type != "gun") {
										if (m_toolbar) {
												string itemid = GDataClassScript.Instance.addItem (tempReward.m_index, tempReward.m_category, tempReward.m_type, tempReward.m_t);
												m_toolbar.tryAdd (itemid);
												m_toolbar.Relist (true);
										}
								}
								if (tempReward.m_playSound && tempReward.m_sound) {
										tempReward.m_sound.Play ();
								}
						}
						// Auto-icon rewards lose their collider and animation, fly 0.6 units from
						// the player and delete themselves after 40.
						if (tempReward.m_showType == "autoIcon") {
								tempReward.gameObject.GetComponent<BoxCollider2D> ().enabled = false;
								tempReward.gameObject.GetComponent<Animator> ().enabled = false;
								tempReward.gameObject.AddComponent<AutoHideAndDeleteScript> ().setTime (40);
								if (tempReward.gameObject.transform.parent) {
										GameObject cObj = tempReward.gameObject.transform.parent.gameObject;
										tempReward.gameObject.transform.parent = null;
										Destroy (cObj);
								}
								moveToObjScript tempMP = tempReward.gameObject.AddComponent<moveToObjScript> ();
								tempMP.m_dest = gameObject;
								tempMP.m_len = 0.6f;
								tempMP.m_autoDel = true;
						}
						// Worn items and weapons are equipped from the picked object itself; a gun
						// is rebuilt from its index instead.
						if (tempReward.m_type == "clothes_h" || tempReward.m_type == "helmet") {
								setupItem (c_obj);
						}
						if (tempReward.m_type == "clothes_b") {
								setupItem (c_obj);
						}
						if (tempReward.m_type == "clothes_ha") {
								setupItem (c_obj);
						}
						if (tempReward.m_type == "clothes_hb") {
								setupItem (c_obj);
						}
						if (tempReward.m_type == "clothes_f") {
								setupItem (c_obj);
						}
						if (tempReward.m_type == "weapon") {
								setupItem (c_obj);
						}
						if (GDataClassScript.Instance.m_dontPutGunToBag == false && tempReward.m_type == "gun") {
								RewardCommonScript tempGunRewardInfo = c_obj.GetComponent<RewardCommonScript> ();
								if (tempGunRewardInfo) {
										if (m_rm == null) {
												GameObject tempmapobj = GameObject.Find ("MapEditor");
												if (tempmapobj) {
														m_rm = tempmapobj.GetComponent<ResManagerScript> ();
												}
										}
										GameObject newObj = m_rm.makeObjectByLid (tempGunRewardInfo.m_index);
										if (newObj) {
												setupItem (newObj);
										}
								}
						}
						if (tempReward.m_type == "shield") {
								setupItem (c_obj);
						}

						// Coins go straight to the bank in global modes 1 and up, to bank plus ten
						// times the score in map mode 4, and otherwise to the scene counters,
						// which a death in map mode 3 drops and a level end banks.
						if (tempReward.m_type == "coins"
						    || tempReward.m_index == "lgr1"
						    || tempReward.m_index == "lgrsomeCoins") {
								if (GDataClassScript.Instance.m_gameMode >= 1) {
										GDataClassScript.Instance.m_coinsCount += tempReward.m_count;
								} else if (m_mapInfo.m_mode == 4) {
										GDataClassScript.Instance.m_coinsCount += tempReward.m_count;
										GDataClassScript.Instance.m_scoreCount += tempReward.m_count * 10;
								} else {
										GDataClassScript.Instance.m_sceneCoinsCount += tempReward.m_count;
										GDataClassScript.Instance.m_sceneScoreCount += tempReward.m_count * 10;
								}
								GDataClassScript.Instance.updateUI ();

								// Coins that came from a server map entry also delete that
								// "MapItems" object once it has been fetched.
								if (tempReward.m_serverItemID != null && tempReward.m_serverItemID.Length > 0) {
										AVQuery<AVObject> query = new AVQuery<AVObject> ("MapItems");
										query.GetAsync (tempReward.m_serverItemID).ContinueWith (t => {
												AVObject serverItem = t.Result;
												serverItem.DeleteAsync ();
										});
								}
								if (tempReward.m_canEat && tempReward.m_showType != "autoIcon") {
										Destroy (c_obj);
								}
								updateInfo ();
						}
						// Gems are saved locally at once; fuel also adds to the gem count.
						if (tempReward.m_index == "gems") {
								Debug.Log ("r t1:" + tempReward.m_type + tempReward.m_count);
								GDataClassScript.Instance.m_gemsCount += tempReward.m_count;
								GDataClassScript.Instance.updateUI ();
								GDataClassScript.Instance.saveGemsToLoc ();
								if (tempReward.m_canEat && tempReward.m_showType != "autoIcon") {
										Destroy (c_obj);
								}
								updateInfo ();
						}
						if (tempReward.m_type == "fuel") {
								GDataClassScript.Instance.m_gemsCount += tempReward.m_count;
								GDataClassScript.Instance.updateUI ();
								if (tempReward.m_canEat && tempReward.m_showType != "autoIcon") {
										Destroy (c_obj);
								}
								updateInfo ();
						}
						if (tempReward.m_type == "SavePoint") {
								GDataClassScript.Instance.showNote ("ui", "ui_6");
								m_curReward = tempReward;
						}
						// Reaching the reward box ends the level: time pauses and running stops.
						// Test mode shows its success UI; otherwise the map's success count and
						// difficulty are saved, one gem is given and scene coins and score are
						// banked.
						if (tempReward.m_type == "rewardBox") {
								AutoMapShowScript mapInfo = GameObject.Find ("MapEditor").GetComponent<AutoMapShowScript> ();
								if (mapInfo) {
										Time.timeScale = 0;
										m_runing = 0;
										if (mapInfo.m_mode == 2) {
												CameraConMainScript camInfo = Camera.main.GetComponent<CameraConMainScript> ();
												camInfo.showThisUI (mapInfo.m_testModeSucceedUI);
										} else {
												if (mapInfo.m_infoObj != null) {
														mapInfo.m_infoObj ["successcount"] = mapInfo.m_infoObj.Get<int> ("successcount") + 1;
														int tryCount = mapInfo.m_infoObj.Get<int> ("trycount");
														if (tryCount == 0) {
																tryCount = 1;
														}
														int successCount = mapInfo.m_infoObj.Get<int> ("successcount");
														// Difficulty is successes over tries, with 0 tries
														// counted as 1: 3 successes after 4 tries give 0.75,
														// and the success count already includes this one.
														mapInfo.m_infoObj ["diff"] = (float)successCount / (float)tryCount;
														mapInfo.m_infoObj.SaveAsync ();
												}
												GDataClassScript.Instance.m_gemsCount++;
												GDataClassScript.Instance.m_scoreCount += GDataClassScript.Instance.m_sceneScoreCount;
												GDataClassScript.Instance.m_coinsCount += GDataClassScript.Instance.m_sceneCoinsCount;
												GDataClassScript.Instance.m_sceneScoreCount = 0;
												GDataClassScript.Instance.m_sceneCoinsCount = 0;
												GDataClassScript.Instance.getCoinsFrom (mapInfo.m_userid, 0.1f);
												GDataClassScript.Instance.m_levelSuccessSound.Play ();
												CameraConMainScript camInfo = Camera.main.GetComponent<CameraConMainScript> ();
												camInfo.showThisUI (mapInfo.m_waitIconUI);
										}
								}
						}
						if (tempReward.m_effect) {
								GameObject newEffect = (GameObject)Instantiate (tempReward.m_effect, c_obj.transform.position + new Vector3 (0, 0, -8), transform.rotation);
						}
						if (tempReward.m_canEat && tempReward.m_showType != "autoIcon") {
								Destroy (c_obj);
						}
				}
		}

		/// <summary>
		/// Handles switches, rewards and vehicles on entering a trigger, but only while running.
		/// </summary>
		public void CustOnTriggerEnter2D (Collider2D other)
		{
				if (m_runing != 1) {
						return;
				}
				if (other.tag == "switch") {
						SwitchScript switchInfo = other.gameObject.GetComponent<SwitchScript> ();
						// A switch turns on only when the player holds at least one of its key
						// items.
						if (switchInfo && GDataClassScript.Instance.getItemCount (switchInfo.m_keyLid, true) > 0) {
								switchInfo.trunOn ();
						}
				}
				if (other.tag == "reward") {
						getReward (other.gameObject);
						return;
				}
				// A vehicle that needs no confirmation seats the player at once; otherwise it is
				// remembered and its polygon stops colliding with the player's solid circles, so
				// the player can stand inside it.
				if (other.tag == "vehicle") {
						if (other.gameObject.GetComponentInChildren<VehicleScript> ().m_confirmNeeded == 0) {
								other.gameObject.GetComponentInChildren<VehicleScript> ().seatThis (gameObject);
						} else {
								m_canVehicle = other.gameObject.GetComponentInChildren<VehicleScript> ();
								CircleCollider2D[] circles = GetComponents<CircleCollider2D> ();
								foreach (CircleCollider2D tempC in circles) {
										if (tempC.isTrigger == false) {
												Physics2D.IgnoreCollision (tempC, other.gameObject.GetComponent<PolygonCollider2D> ());
										}
								}
						}
				}
		}

		/// <summary>
		/// Leaving any reward trigger clears the current reward; leaving a vehicle restores
		/// collisions with it and forgets it.
		/// </summary>
		void OnTriggerExit2D (Collider2D other)
		{
				if (m_runing != 1) {
						return;
				}
				if (other.tag == "reward") {
						RewardCommonScript rewardInfo = other.gameObject.GetComponent<RewardCommonScript> ();
						if (rewardInfo) {
								m_curReward = null;
						}
				}
				if (other.tag == "vehicle") {
						m_canVehicle = other.gameObject.GetComponentInChildren<VehicleScript> ();
						CircleCollider2D[] circles = GetComponents<CircleCollider2D> ();
						foreach (CircleCollider2D tempC in circles) {
								if (tempC.isTrigger == false) {
										Physics2D.IgnoreCollision (tempC, other.gameObject.GetComponent<PolygonCollider2D> (), false);
								}
						}
						m_canVehicle = null;
				}
		}

		/// <summary>
		/// Keeps the x scale's size and takes its sign from face: a scale of 2 becomes -2 for -1
		/// and 2 for 1.
		/// </summary>
		public void Flip (float face)
		{
				Vector3 tempScale = transform.localScale;
				tempScale.x = Mathf.Abs (tempScale.x) * face;
				transform.localScale = tempScale;
		}

		void OnBecameVisible ()
		{
		}

		/// <summary>
		/// A player leaving the screen during a scene exit is renamed "FixedPlayer", frozen, kept
		/// through the load and carried into LoadScene at once.
		/// </summary>
		void OnBecameInvisible ()
		{
				if (exitingT != 0) {
						gameObject.name = "FixedPlayer";
						enableRigidbody2D (false);
						DontDestroyOnLoad (gameObject);
						Debug.Log ("start load next scene: " + GDataClassScript.Instance.curScene);
						Application.LoadLevel ("LoadScene");
						exitingT = 0;
				}
		}

		/// <summary>
		/// Turns the player on: the drawable item and map are cached, running starts, and stats are
		/// rebuilt with HP reloaded.
		/// </summary>
		public void startRun ()
		{
				m_itemInfo = gameObject.GetComponent<DrawableItemScript> ();
				GameObject mapObj = GameObject.Find ("MapEditor");
				if (mapObj) {
						m_mapInfo = mapObj.GetComponent<AutoMapShowScript> ();
				}
				m_runing = 1;
				configAttribute (true);
		}

		public void endRun ()
		{
				m_runing = 0;
		}

		/// <summary>
		/// Drops an item lid as a pickup at the player. Its reward data comes from the resource
		/// JSON's "rewardInfo" or, failing that, the registered reward; guns get a "Pick up"
		/// dialog. An icon is placed just in front of the linked object, then the pickup is thrown
		/// with physics.
		/// </summary>
		public void putItem (string c_lid)
		{
				string lid = c_lid;
				GameObject rewardObj = (GameObject)Resources.Load ("RewardBasePre");
				rewardObj = Instantiate (rewardObj);
				RewardCommonScript rewardInfo = rewardObj.AddComponent<RewardCommonScript> ();
				rewardInfo.m_index = c_lid;
				// The JSON fields are read as strings except "level", which is read as an int.
				LitJson.JsonData rewardJson = m_rm.getJson (m_rm.getIndexByLid (lid), "rewardInfo");
				if (rewardJson != null) {
						rewardInfo.m_category = rewardJson ["category"].ToString ();
						rewardInfo.m_type = rewardJson ["type"].ToString ();
						rewardInfo.m_t = rewardJson ["mt"].ToString ();
						rewardInfo.m_level = (int)rewardJson ["level"];
						rewardInfo.m_name = rewardJson ["itemName"].ToString ();
				} else {
						RewardCommonScript resRewardInfo = m_rm.getRewardInfo (lid);
						rewardInfo.m_category = resRewardInfo.m_category;
						rewardInfo.m_type = resRewardInfo.m_type;
						rewardInfo.m_t = resRewardInfo.m_t;
						rewardInfo.m_level = resRewardInfo.m_level;
						rewardInfo.m_name = resRewardInfo.m_name;
				}
				rewardObj.transform.position = new Vector3 (transform.position.x, transform.position.y + 1, 0);
				if (rewardInfo.m_type == "gun") {
						ShowTextDlgScript tempSTD = rewardObj.AddComponent<ShowTextDlgScript> ();
						tempSTD.m_mode = string.Empty;
						tempSTD.m_text = GDataClassScript.Instance.getStr ("Pick up");
				}
				// The icon sits 0.001 in front of the linked object on z and matches its world
				// scale.
				GameObject linkObj = rewardObj.GetComponent<ObjLinkScript> ().m_obj;
				if (linkObj) {
						GameObject iconObj = new GameObject ();
						if (iconObj) {
								iconObj.transform.position = linkObj.transform.position - new Vector3 (0, 0, 0.001f);
								iconObj.transform.localScale = linkObj.transform.lossyScale;
								iconObj.transform.parent = linkObj.transform;
						}
						SpriteRenderer iconSR = iconObj.AddComponent<SpriteRenderer> ();
						iconSR.sprite = m_rm.getIconInResUseInfo (lid);
						if (iconSR.sprite == null) {
								iconSR.sprite = m_rm.getIconInRes (lid);
						}
						rewardObj.name = "RewardBasePre";
				}
				GameObject newObj = rewardObj;
				if (newObj) {
						newObj.transform.position = new Vector3 (transform.position.x, transform.position.y, 0);
						newObj.SetActive (true);
						newObj.SendMessage ("startRun", SendMessageOptions.DontRequireReceiver);
						BoxCollider2D tempBox = newObj.GetComponent<BoxCollider2D> ();
						if (tempBox) {
								tempBox.isTrigger = true;
						}
						Rigidbody2D tempRi = newObj.GetComponent<Rigidbody2D> ();
						if (tempRi == null) {
								tempRi = newObj.AddComponent<Rigidbody2D> ();
						}
						// The throw uses mass 4 and gravity 4, a "dust" layer for 30 before the
						// original layer returns, a simulated ground at the player's height, and a
						// force of 1 to 899 sideways in the facing direction with 4000 upward.
						if (tempRi) {
								if (newObj.tag != "enemy") {
										tempRi.isKinematic = false;
								} else {
										tempRi.isKinematic = false;
								}
								tempRi.mass = 4;
								tempRi.gravityScale = 4;
								AutoSetLayerScript layerScript = newObj.AddComponent<AutoSetLayerScript> ();
								layerScript.setTimer (30, LayerMask.LayerToName (newObj.layer));
								newObj.layer = LayerMask.NameToLayer ("dust");
								SimGroundScript groundScript = newObj.AddComponent<SimGroundScript> ();
								groundScript.setHeight (transform.position.y, 0.5f);
								groundScript.loadShadow ();
								tempRi.AddForceAtPosition (new Vector2 (UnityEngine.Random.Range (1, 900) * faceT, 4000), new Vector2 (transform.position.x, transform.position.y), ForceMode2D.Force);
						}
				}
		}

		public void recvCollisionEnter2D (CollisionScriptItem c_other)
		{
		}

		public void recvCollisionExit2D (CollisionScriptItem c_other)
		{
		}

		/// <summary>
		/// Trigger events forwarded from child colliders. The "attack" child starts excavation on
		/// an ore item whose parent is the target, for the ore's work time, and deals 1 damage to a
		/// targeted box; a ladder turns gravity off.
		/// </summary>
		public void recvTriggerEnter2D (TiggerScriptItem c_other)
		{
				Collider2D other = c_other.m_other;
				if (c_other.m_obj.name == "attack") {
						if (other.tag == "oreItem" && other.gameObject.transform.parent.gameObject == m_targetObj) {
								OreItemScript oreItemInfo = other.gameObject.GetComponent<OreItemScript> ();
								if (oreItemInfo) {
										m_excavateT = oreItemInfo.m_workTime;
								}
						}
						if (other.tag == "box" && other.gameObject == m_targetObj) {
								BoxScript boxInfo = other.gameObject.GetComponent<BoxScript> ();
								if (boxInfo) {
										boxInfo.onUnattack (gameObject, 1, null, string.Empty);
								}
						}
				}
				if (other.tag == "ladder") {
						m_onLadder = other.gameObject;
						m_body.gravityScale = 0;
				}
		}

		/// <summary>
		/// Leaving a reward clears the current one; leaving a ladder sets gravity to a fixed 3,
		/// independent of the per-mode value Start chose.
		/// </summary>
		public void recvTriggerExit2D (TiggerScriptItem c_other)
		{
				Collider2D other = c_other.m_other;
				if (other.tag == "reward") {
						RewardCommonScript rewardInfo = other.gameObject.GetComponent<RewardCommonScript> ();
						if (rewardInfo) {
								m_curReward = null;
						}
				}
				if (other.tag == "ladder") {
						m_onLadder = null;
						m_body.gravityScale = 3;
				}
		}
}
