/*
 * Runs one enemy in a Unity 2D game. FixedUpdate works through a chain of countdowns (freeze,
 * knockback inertia, death, hit reaction, pause, attack hold); while any of them is active it
 * spends the frame on it and returns, and otherwise it moves the enemy according to m_moveType.
 * Physics callbacks and relayed child triggers (recvTriggerEnter2D) wake the enemy, take the
 * player as m_target and start attacks, and animation events call onAttack, onFire, onAniCommand
 * and onAttackEnd to spawn effects and projectiles and to chain the next attack. Damage goes
 * through onUnattack, which lowers m_hp, builds a floating hp bar on the first hit and on death
 * calls deleteThis; onDeleteThis sets up one death style from m_destoryType, and FixedUpdate
 * finishes it through killedT. startRun sets facing, m_startPos and the stats from
 * configAttribute, and movement that uses those values depends on it having run.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyCommonScript : ItemCommonScript {

    /// <summary>
    /// Prefab that onFire clones as the projectile; its SlugCommonScript receives this enemy's
    /// attack values at fire time.
    /// </summary>
    public GameObject m_slug;
    /// <summary>
    /// Spawn offset for muzzle effects and slugs, measured from this enemy (or from the target in
    /// onAttack); x is multiplied by faceT so the offset mirrors with facing, e.g. x = 0.5 gives
    /// +0.5 when faceT is 1 and -0.5 when it is -1.
    /// </summary>
    public Vector3 gunPosAddr = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// Spawn offset for the sword projectile in onFire, mirrored by faceT in the same way as
    /// gunPosAddr.
    /// </summary>
    public Vector3 m_swordSlugPosAddr = new Vector3(0f, 0f, 0f);

    public AudioSource gunSound;
    public AudioSource m_waitSound;
    public AudioSource m_flySound;

    public GameObject gunfire;
    /// <summary>
    /// When true, muzzle effects are turned 180 degrees about z instead of being mirrored through
    /// their scale.
    /// </summary>
    public bool gunfireRotate;

    public GameObject m_gun;
    /// <summary>
    /// Filled in Start from m_gun; startLockAngle, endLockAngle and onFire drive it.
    /// </summary>
    public GunScript m_gunInfo;
    public GameObject m_swordSlug;
    /// <summary>
    /// Floating UI bar that onUnattack creates on the first hit; OnDestroy and onDeleteThis remove
    /// it, and onAttack also removes it when the target it hits drops to zero hp.
    /// </summary>
    public GameObject m_hpBar;
    public GameObject m_rainDust;

    /// <summary>
    /// Direction flag, 0 or 1; when it is 1, normal walking steps against resFace. Type 9 toggles
    /// it after every jump, and types 10 and 11 set it at walls and at the ends of their patrol
    /// range.
    /// </summary>
    public int m_moveBack = 0;

    /// <summary>
    /// Heading in degrees for type 12 wandering; each new waypoint adds a random turn to it.
    /// </summary>
    public float m_targetAngle = 0f;

    /// <summary>
    /// Frames left in a pause; while it is above 0 FixedUpdate does nothing else, and the frame on
    /// which it reaches 1 runs the end-of-pause action for the move type.
    /// </summary>
    private int standT = 0;
    /// <summary>
    /// Counts frames of contact with box or ground colliders; OnCollisionStay2D turns a run of more
    /// than 10 into a pause.
    /// </summary>
    public int m_stayT = 0;
    /// <summary>
    /// Frames the attack pose is held; attack() and the triggers set it to 1000 as a long hold,
    /// which onAttackEnd or the "attackEnd" command ends early.
    /// </summary>
    private int attackT = 0;
    /// <summary>
    /// Frames of hit reaction, during which FixedUpdate only sets the hit animation status and
    /// returns.
    /// </summary>
    private int unattackT = 0;
    /// <summary>
    /// Frames left before a dead enemy removes itself; onDeleteThis chooses the value from
    /// m_destoryType.
    /// </summary>
    private int killedT = 0;
    /// <summary>
    /// Freeze frames. While above 0 the whole FixedUpdate is skipped, base logic included; when it
    /// runs out the animator speed is restored and the value is parked at -1.
    /// </summary>
    private int stillT = 0;

    /// <summary>
    /// True while a type 13 enemy is walking between grid cells.
    /// </summary>
    private bool m_tiledMoving = false;
    /// <summary>
    /// Set by onAttackEnd while a follow-up attack() is pending through Invoke; with m_moveByTiled
    /// it makes startAttack return until attack() clears it.
    /// </summary>
    private bool m_tiledAttackWaiting = false;

    /// <summary>
    /// When true a hit plays the "unattack" animation through unattackT; when false the enemy is
    /// frozen through stillT with the animator stopped.
    /// </summary>
    public bool m_useUnatkAni;
    /// <summary>
    /// If above 0, Start freezes the enemy for this many frames; the onShowAniEnd animation event
    /// can end the freeze early.
    /// </summary>
    public int m_useShowAni;

    [Header("---------------------------")]
    public bool m_showHpBar = true;

    /// <summary>
    /// Ship this enemy rides. Slugs marked m_fixed do not hurt it while it is aboard, and on death
    /// the ship takes 10000 damage.
    /// </summary>
    public EnemyShipScript m_onShip;

    /// <summary>
    /// 1 while an attack is running, 0 once the target is lost.
    /// </summary>
    private int m_attackinScene = 0;
    public bool m_canBreakWhenAttack;
    /// <summary>
    /// Force for the hopping types 7, 8 and 9; types 7 and 8 take the sign of x from faceT, and
    /// type 9 takes it from m_moveBack.
    /// </summary>
    public Vector3 m_jumpForce = new Vector3(10000f, 10000f, 0f);
    /// <summary>
    /// While this is set the enemy waits tagged "dust", and m_runing is left at 0 by startRun; a
    /// solid Player collider entering it wakes the enemy, and the component is then destroyed so
    /// this runs once.
    /// </summary>
    public BoxCollider2D m_activeTrigger;
    /// <summary>
    /// Shot style in onFire: 0 straight, 1 lobbed with m_attForce and the slug speed set to 0, 2
    /// aimed at the player.
    /// </summary>
    public int m_attType = 0;
    /// <summary>
    /// A solid Player collider entering it sets m_target and attackT; leaving clears m_target.
    /// </summary>
    public BoxCollider2D m_attTrigger;
    /// <summary>
    /// Death style chosen in onDeleteThis, handled for values 0 to 5.
    /// </summary>
    public int m_destoryType = 2;

    /// <summary>
    /// Wavelength divisor of the type 4 flight: y = m_startPos.y + cos(360 * dx / m_flyRa) *
    /// m_flyRb, with dx taken from m_startPos.x and the argument in radians; at dx = 0 the defaults
    /// put the enemy 1.3 above its start.
    /// </summary>
    public float m_flyRa = 400f;
    public float m_flyRb = 1.3f;
    /// <summary>
    /// Type 12 uses it as the distance to each new waypoint; types 10 and 11 patrol from
    /// m_startPos.x - m_moveR up to m_startPos.x.
    /// </summary>
    public float m_moveR = 4f;
    public BoxCollider2D m_box2d;

    /// <summary>
    /// Target point for types 12, 13 and 14; for types 12 and 13, (0,0) means no point has been
    /// chosen yet.
    /// </summary>
    public Vector2 m_targetPos = new Vector2(0f,0f);

    /// <summary>
    /// Chase distance for type 12; if it is above 0 and the target is closer than this with a clear
    /// line, the target replaces the waypoint.
    /// </summary>
    public float m_moveToTargetInOtherMode = 0f;

    private float lenRate = 1f;

    /// <summary>
    /// Gun fired once from onDeleteThis when the enemy dies.
    /// </summary>
    public GunScript m_gunWhenDestroy;
    /// <summary>
    /// Length of each pause in frames; type 13 resets it to 30 whenever it plans a step.
    /// </summary>
    public int standTime = 30;

    /// <summary>
    /// Stays true until the first frame the enemy is not standing; after that, type 8 turns around
    /// at the end of each pause.
    /// </summary>
    private bool m_fristOnGround = true;

    /// <summary>
    /// Movement pattern read all through FixedUpdate: 0 stands still, 1/3/5/10/11 walk with wall
    /// and edge checks, 2 walks until it meets a wall, 4 flies on a wave, 6 follows its target,
    /// 7/8/9 hop, 12 wanders in 2D, 13 paths over the tile grid, 14 chases the player directly.
    /// </summary>
    public int m_moveType = 1;

    /// <summary>
    /// Path search for type 13, added to this object the first time a grid plan is made.
    /// </summary>
    public FindWayScript m_findWay;
    public Vector3 m_attForce = new Vector3(160f, 190f, 0f);

    /// <summary>
    /// Type 13 pursues the player only while both tile distances are within this value.
    /// </summary>
    public int m_activeRangeByTiled = 2;

    /// <summary>
    /// Together with m_tiledAttackWaiting, keeps startAttack from starting a new attack while a
    /// follow-up is scheduled.
    /// </summary>
    public bool m_moveByTiled = true;

    /// <summary>
    /// Counted down each FixedUpdate until it reaches -1; the relayed "attack" trigger acts only
    /// when it is at or below 0, and each such attack resets it to m_attackWaitTime.
    /// </summary>
    private int m_attackWaitT = 0;
    public int m_attackWaitTime = 0;

    // Use this for initialization
    void Start() {
        // Runs ItemCommonScript's setup first, before this class changes the tag and stats.
        base.Start();
        if (m_activeTrigger) {
            // A waiting enemy is tagged "dust" until OnTriggerEnter2D or recvTriggerEnter2D wakes
            // it and retags it "enemy".
            gameObject.tag = "dust";
        }

        // Set before configAttribute runs from startRun, so attack = m_atkR * baseR + baseR comes
        // out as 2 * baseR unless something changes it in between.
        m_atkR = 1;

        // Reads DrawableItemScript and sets the starting facing from its m_direction.
        updateItemInfo();
        // Spawn freeze: FixedUpdate skips everything for m_useShowAni frames.
        if (m_useShowAni > 0) {
            stillT = m_useShowAni;
        }

        if (m_gun) {
            m_gunInfo = m_gun.GetComponent<GunScript>();
        }
    }

    void FixedUpdate() {
        // Nothing runs until m_runing is set, by startRun when there is no activation trigger or
        // by one of the wake-up handlers.
        if (m_runing == 0) {
            return;
        }

        // Freeze stage, also used by onUnattack for hit stops: once stillT reaches 0 the animator
        // speed, set to 0 when the hit landed, goes back to 1 and stillT is parked at -1 so this
        // block is skipped from then on.
        if (stillT > 0) {
            stillT--;
            if (stillT == 0) {
                if (m_ani) {
                    m_ani.speed = 1f;
                }
                stillT = -1;
            }
            return;
        }

        // The attack cooldown keeps ticking during every stage below, but not while frozen.
        if (m_attackWaitT >= 0) {
            m_attackWaitT--;
        }

        //----------------------base fun-------------

        base.FixedUpdate();

        //---------------inertia-----------

        if (m_useInertia != 0 && m_inertiaT != 0) {
            // Knockback glide started by onUnattack: horizontal and vertical velocity are
            // multiplied by 0.8 each frame, m_inertiaT counts down to 1 and then waits there until
            // both components are nearly zero; e.g. a speed of 10 falls to about 1.07 after 10
            // frames.
            if (m_inertiaT <= 1) {
                if (Mathf.Abs(m_rigidBody.velocity.x) <= 0.00001f) {
                    if (Mathf.Abs(m_rigidBody.velocity.y) <= 0.00001f) {
                        m_inertiaT = 0;
                        return;
                    }
                }
            }

            if (m_inertiaT > 1) {
                m_inertiaT--;
            }

            Vector2 vRes = m_rigidBody.velocity;
            vRes.x *= 0.8f;
            vRes.y *= 0.8f;

            m_rigidBody.velocity = vRes;
            return;
        }

        // Picked up again in case Start ran before the DrawableItemScript existed.
        if (m_itemInfo == null) {
            m_itemInfo = GetComponent<DrawableItemScript>();
        }

        // Death delay set by onDeleteThis; the hp check below removes the object once it is used
        // up.
        if (killedT > 0) {
            killedT--;
        }
        
        //-------destroy by hp-------------

        if (m_hp <= 0) {

            // Removal with six destroy effects, each at a random point inside the sprite bounds:
            // Random.Range(1, 100) on ints gives 1 to 99, so with a sprite 2 wide the x offset
            // runs from -0.98 to +0.98. Without a sprite renderer all six appear at the centre.
            if (killedT <= 0) {
                if (m_destroyEffect) {
                    for (int i = 0; i < 6; i++) {
                        Vector2 vRes = (Vector2)transform.position;
                        if (m_sRender == null) {
                            m_sRender = GetComponent<SpriteRenderer>();
                        }
                        if (m_sRender) {
                            vRes.x = transform.position.x - m_sRender.bounds.size.x / 2f + (m_sRender.bounds.size.x * Random.Range(1, 100) / 100f);
                            vRes.y = transform.position.y - m_sRender.bounds.size.y / 2f + (m_sRender.bounds.size.y * Random.Range(1, 100) / 100f);
                        }
                        GameObject destoryObj = Instantiate(m_destroyEffect, new Vector3(vRes.x, vRes.y, -1), transform.rotation);
                    }
                }

                Destroy(gameObject);
            }
            else {
                // While the death delay runs, the drawable item is held at animation status 5 and
                // nothing else runs.
                if (m_itemInfo) {
                    m_itemInfo.setAniStatus(5);
                }
            }
            
            return;
        }

        if (m_ani == null) {
            m_ani = GetComponent<Animator>();
        }

        //--------unattack--------------

        if (unattackT > 0) {
            // The reset happens when the count reaches 1, not 0, so the last frame already shows
            // the normal status.
            unattackT--;
            if (unattackT == 1) {
                if (m_ani) {
                    m_ani.SetBool("unattack", false);
                }
                if (m_itemInfo) {
                    m_itemInfo.setAniStatus(0);
                }
            }
            else {
                if (m_itemInfo) {
                    m_itemInfo.setAniStatus(4);
                }
            }
            // The enemy neither moves nor attacks during the hit reaction.
            return;
        }

        //----------------------base check------------

        int onWhere = 0;
        // onWhere comes from isCanWalkOnRound and stops walkers when it is 0; onWhere2 comes from
        // isStand and picks between ground and air animation and starts hop pauses. Game mode 2
        // sets both to 1 without checking.
        int onWhere2 = 0;

        if (GDataClassScript.Instance.m_gameMode == 2) {
            onWhere = 1;
            onWhere2 = 1;
        }
        else {
            if (isCanWalkOnRound()) {
                onWhere = 1;
            }

            if (isStand()) {
                onWhere2 = 1;
            }
        }
        

        // Cleared on the first airborne frame and never set again in this class.
        if (onWhere2 == 0) {
            m_fristOnGround = false;
        }

        //-------template 0-------
        if (standT > 0) {

            // The end-of-pause action runs when the count reaches 1; the next frame takes it to 0
            // and normal movement resumes.
            standT--;
            if (standT == 1) {
                if (m_waitSound) {
                    m_waitSound.Play();
                }

                // Walkers turn around after each pause.
                if (m_moveType == 1 || m_moveType == 2 || m_moveType == 5 || m_moveType==11) {
                    faceT = faceT * -1;
                    Flip(faceT);
                }

                //----------group type 2-----------
                if (m_moveType == 12) {
                    // Reverses the heading and adds a random turn: Range(0, 180) gives 0 to 179,
                    // so the change is +90 to +269 degrees; e.g. heading 0 with a roll of 90
                    // becomes 180.
                    m_targetAngle = m_targetAngle + Random.Range(0, 180) - 90 + 180;
                    m_targetPos = new Vector2(transform.position.x, transform.position.y) + GDataClassScript.Instance.getLinePosByAngle(m_moveR, m_targetAngle);
                }

                if (m_moveType == 7) {
                    // Type 7 turns at a wall, or when it is within 1 unit of the map's left edge
                    // or within 1.8 of its right edge (m_width * m_tiledWdith), and then jumps
                    // only if it is not rising.
                    bool res = isMetGroundOrBox();
                    if (res) {
                        faceT = faceT * -1;
                        Flip(faceT);
                    }
                    else {
                        if (transform.position.x - m_itemInfo.m_map.gameObject.transform.position.x < 1f ||
                            transform.position.x - m_itemInfo.m_map.gameObject.transform.position.x >
                            m_itemInfo.m_map.m_width * m_itemInfo.m_map.m_tiledWdith - 1.8f) {
                            faceT = faceT * -1;
                            Flip(faceT);
                        }
                    }

                    if (m_rigidBody == null) {
                        m_rigidBody = GetComponent<Rigidbody2D>();
                    }

                    if (m_rigidBody.velocity.y <= 0) {
                        // Jumps against faceT; the force is added only while vertical speed is 0
                        // or falling, so a jump is never stacked on one already going up.
                        m_rigidBody.AddForce(new Vector2(m_jumpForce.x * faceT * -1, m_jumpForce.y));
                    }
                }

                if (m_moveType == 8) {
                    // Type 8 turns only once it has been airborne at least once, so its first
                    // landing does not reverse it.
                    if (!m_fristOnGround) {
                        faceT = faceT * -1;
                        Flip(faceT);
                    }

                    if (m_rigidBody == null) {
                        m_rigidBody = GetComponent<Rigidbody2D>();
                    }

                    if (m_rigidBody.velocity.y <= 0) {
                        m_rigidBody.AddForce(new Vector2(m_jumpForce.x * faceT * -1, m_jumpForce.y));
                    }


                }

                if (m_moveType == 9) {
                    if (m_rigidBody == null) {
                        m_rigidBody = GetComponent<Rigidbody2D>();
                    }

                    // Type 9 jumps in alternate directions, with m_moveBack choosing the sign of x
                    // and flipping after every attempt, whether or not the force was applied.
                    if (m_rigidBody.velocity.y <= 0) {
                        if (m_moveBack == 1) {
                            m_rigidBody.AddForce(new Vector2(m_jumpForce.x * -1, m_jumpForce.y));
                        }
                        else {
                            m_rigidBody.AddForce(new Vector2(m_jumpForce.x, m_jumpForce.y));
                        }
                    }

                    if (m_moveBack == 1) {
                        m_moveBack = 0;
                    }
                    else {
                        m_moveBack = 1;
                    }
                }

                if (m_moveType == 10) {
                    // Type 10 takes one extra step at the end of each pause, in the direction
                    // m_moveBack gives.
                    if (m_moveBack == 1) {
                        gameObject.transform.Translate(new Vector3(m_speed * resFace * -1, 0, 0));
                    }
                    else {
                        gameObject.transform.Translate(new Vector3(m_speed * resFace, 0, 0));
                    }
                }
            }
            else if (m_itemInfo) {
                m_itemInfo.setAniStatus(0);
            }

            return;
        }
        
        //-------template 1---------

        if (attackT > 0) {
            // Holds the enemy in place horizontally while gravity still acts, and shows the attack
            // status.
            attackT--;
            if (m_rigidBody != null) {
                m_rigidBody.velocity = new Vector2(0, m_rigidBody.velocity.y);
            }

            if (m_itemInfo) {
                m_itemInfo.setAniStatus(3);
            }

            // Fallback end of the hold if no animation event ends it first; 1000 frames is the
            // length attack() sets.
            if (attackT == 1) {
                if (m_ani) {
                    m_ani.SetBool("attack", false);
                }

                if (m_itemInfo) {
                    m_itemInfo.setAniStatus(0);
                }


            }


            return;
        }

        if (m_moveType == 12) {
            // First waypoint for type 12: 270 plus a random -45 to +44 is added to the heading,
            // then the point is m_moveR away along that angle.
            if (m_targetPos.x == 0f && m_targetPos.y == 0f) {
                m_targetAngle = m_targetAngle + Random.Range(0, 90) - 45 + 270;
                m_targetPos = new Vector2(transform.position.x, transform.position.y) + GDataClassScript.Instance.getLinePosByAngle(m_moveR, m_targetAngle);
            }

            if (m_target && m_moveToTargetInOtherMode > 0f) {
                // The target takes the place of the waypoint only while it is nearer than
                // m_moveToTargetInOtherMode and the straight line to it crosses no solid collider
                // on the ground, box, dbox, bground or enemy layers other than this enemy.
                if (GDataClassScript.Instance.getLineLen(transform.position.x, transform.position.y, m_target.transform.position.x, m_target.transform.position.y) < m_moveToTargetInOtherMode) {

                    RaycastHit2D[] res;
                    Vector2 end = new Vector2();


                    res = Physics2D.LinecastAll(new Vector2(transform.position.x, transform.position.y), new Vector2(m_target.transform.position.x, m_target.transform.position.y),
                        (1 << LayerMask.NameToLayer("ground")) |
                        (1 << LayerMask.NameToLayer("box")) | (1 << LayerMask.NameToLayer("dbox")) | (1 << LayerMask.NameToLayer("bground")) |
                        (1 << LayerMask.NameToLayer("enemy")));

                    float lastLen = 40f;
                    bool isBlocked = false;

                    foreach (RaycastHit2D hit in res) {
                        if (hit) {
                            // Trigger colliders and this enemy's own collider do not block the
                            // line.
                            if (!hit.collider.isTrigger && hit.collider.gameObject!=gameObject) {
                                isBlocked = true;
                           }
                        }

                        if (isBlocked) {
                            break;
                        }
                    }

                    if (!isBlocked) {
                        m_targetPos = new Vector2(m_target.transform.position.x, m_target.transform.position.y);
                    }


                }


            }

            Vector2 cur = new Vector2(transform.position.x, transform.position.y);
            // Within 0.1 of the point counts as arrival: a pause starts, and its last frame picks
            // the next waypoint.
            if (Vector2.Distance(cur, m_targetPos) < 0.1f) {
                if (standT <= 0) {
                    standT = standTime;
                }
            }
            else {
                // Moves m_speed along the angle toward the point each frame, so with m_speed 0.02
                // and a target 4 away arrival takes about 200 frames.
                float anglePos = GDataClassScript.Instance.getLineAngle(transform.position.x, transform.position.y, m_targetPos.x, m_targetPos.y);
                Vector2 movePos = GDataClassScript.Instance.getLinePosByAngle(m_speed, anglePos);
                if (m_mapInfo == null) {
                    m_mapInfo = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
                }

                transform.position += new Vector3(movePos.x, movePos.y, 0);

                // Leaving the map rectangle (tile size times tile count) starts a pause, whose end
                // picks a new waypoint; the step that crossed the edge is kept.
                if (transform.position.x < 0 || transform.position.x >= m_mapInfo.m_tiledWdith * m_mapInfo.m_width ||
                    transform.position.y < 0 || transform.position.y >= m_mapInfo.m_tiledHeight * m_mapInfo.m_height) {
                    standT = standTime;
                    return;
                }
                else {
                    // Faces the target when there is one, otherwise the waypoint.
                    if (m_target) {
                        if (transform.position.x > m_target.transform.position.x) {
                            faceT = -1;
                        }
                        else {
                            faceT = 1;
                        }
                    }
                    else if (m_targetPos.x > transform.position.x) {
                        faceT = 1;
                    }
                    else {
                        faceT = -1;
                    }
                }

                Flip(faceT);
            }
            
            return;
        }

        //-------Tiled mode-----------

        if (m_moveType == 13) {
            // The player is looked up by name every frame; with no "Player" object the enemy does
            // nothing.
            m_target = GameObject.Find("Player");
            if (m_target==null) {
                return;
            }

            // A zero target point means the enemy stands on a cell and must plan its next step.
            if (m_targetPos == new Vector2(0, 0)) {
                standTime = 30;
                if (m_mapInfo == null) {
                    m_mapInfo = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
                }
                Point start = new Point();
                // World positions become tile indices by dividing by tile size and truncating,
                // e.g. x = 3.7 with tiles 0.5 wide gives column 7.
                start.x = (int)(transform.position.x / m_mapInfo.m_tiledWdith);
                start.y = (int)(transform.position.y / m_mapInfo.m_tiledHeight);

                Point end = new Point();
                end.x = (int)(m_target.transform.position.x / m_mapInfo.m_tiledWdith);
                end.y = (int)(m_target.transform.position.y / m_mapInfo.m_tiledHeight);

                Point oldPos = new Point();
                oldPos.x = m_itemInfo.m_startTiledX;
                oldPos.y = m_itemInfo.m_startTiledY;

                int tiledWidth = m_mapInfo.m_width;
                int tiledHeight = m_mapInfo.m_height;

                if (m_findWay == null) {
                    m_findWay = gameObject.AddComponent<FindWayScript>();
                }

                // The grid is indexed [row, column], i.e. [y, x]. The first pass writes 1 for
                // tiles whose m_resSceneIndex is "f" and 0 for every other tile and for empty
                // cells.
                m_findWay.R = new byte[tiledHeight, tiledWidth];
                m_findWay.m_width = tiledWidth;
                m_findWay.m_height = tiledHeight;

                for (int i = 0; i < m_findWay.m_width; i++) {
                    for (int j = 0; j < m_findWay.m_height; j++) {
                        DrawableItemScript placeInfo = m_mapInfo.getTiledInfo(i, j);
                        if (placeInfo) {
                            if (placeInfo.m_resSceneIndex == "f") {
                                m_findWay.R[j, i] = (byte)1;
                            }
                            else {
                                m_findWay.R[j, i] = (byte)0;
                            }
                        }
                        else {
                            m_findWay.R[j, i] = (byte)0;
                        }
                    }
                }

                // The start and player cells are written as 1 whatever lies on them, so the search
                // can begin and end there.
                m_findWay.R[start.y, start.x] = 1;
                m_findWay.R[end.y, end.x] = 1;

                int result = 0;

                // Pursuit needs the player within m_activeRangeByTiled tiles on both axes and a
                // non-null route from FindWay; with range 2 and start (4,4), a player at (6,3)
                // qualifies and one at (7,4) does not.
                if (Mathf.Abs(start.x - end.x) <= m_activeRangeByTiled && Mathf.Abs(start.y - end.y) <= m_activeRangeByTiled && m_findWay.FindWay(start, end) != null) {
                    result = 1;
                }
                else {
                    // Otherwise the grid is rebuilt with tiles "e" and "f" both written as 1, and
                    // a route is looked for back to the spawn tile recorded in m_startTiledX/Y.
                    for (int i = 0; i < m_findWay.m_width; i++) {
                        for (int j = 0; j < m_findWay.m_height; j++) {
                            DrawableItemScript placeInfo = m_mapInfo.getTiledInfo(i, j);
                            if (placeInfo) {
                                if (placeInfo.m_resSceneIndex == "e" || placeInfo.m_resSceneIndex == "f") {
                                    m_findWay.R[j, i] = (byte)1;
                                }
                                else {
                                    m_findWay.R[j, i] = (byte)0;
                                }
                            }
                            else {
                                m_findWay.R[j, i] = (byte)0;
                            }
                        }
                    }


                    m_findWay.R[start.y, start.x] = 1;
                    m_findWay.R[oldPos.y, oldPos.x] = 1;
                    if (m_findWay.FindWay(start, oldPos)!=null) {
                        result = 2;
                    }
                }

                // With neither route the enemy stays put; m_targetPos is still zero, so it plans
                // again next frame.
                if (result==0) {
                    return;
                }
                else {

                    // Looks only at the four orthogonal neighbours inside the map, in the order
                    // left, below, above, right, and acts on the first one that matches.
                    for (int i = start.x - 1; i <= start.x + 1; i++) {
                        for (int j = start.y - 1; j <= start.y + 1; j++) {
                            if (i == start.x && j == start.y) {
                                continue;
                            }

                            if (i != start.x && j != start.y) {
                                continue;
                            }

                            if (i < 0 || i >= m_mapInfo.m_width) {
                                continue;
                            }

                            if (j < 0 || j >= m_mapInfo.m_height) {
                                continue;
                            }

                            // When the player is on a neighbouring cell the enemy attacks instead
                            // of moving, and keeps planning each frame.
                            if (result==1 && i==end.x && j==end.y){
                                PlayerScript playerInfo = m_target.GetComponent<PlayerScript>();
                                if (playerInfo) {
                                    startAttack();
                                } 
                                return;
                            }
                            else if (result==2 && i==oldPos.x && j==oldPos.y) {
                                //go back
                                m_mapInfo.moveItemOnTiled(gameObject, i, j);
                                // Steps to the centre of the chosen cell, e.g. column 3 with tiles
                                // 1 wide gives x = 3.5; moveItemOnTiled runs first so the map
                                // records the new cell before the walk starts.
                                m_targetPos = new Vector2(i * m_mapInfo.m_tiledWdith + m_mapInfo.m_tiledWdith / 2, j * m_mapInfo.m_tiledHeight + m_mapInfo.m_tiledHeight / 2);
                                return;
                            }
                            else if (m_findWay.R[j, i] == 3) {
                                m_mapInfo.moveItemOnTiled(gameObject, i, j);
                                m_targetPos = new Vector2(i * m_mapInfo.m_tiledWdith + m_mapInfo.m_tiledWdith / 2, j * m_mapInfo.m_tiledHeight + m_mapInfo.m_tiledHeight / 2);
                                return;
                            }
                        }
                    }
                }

            }
            else {
                Vector2 cur = new Vector2(transform.position.x, transform.position.y);
                // On arrival the target point goes back to zero, so the next plan runs after the
                // standTime pause.
                if (Vector2.Distance(cur, m_targetPos) < 0.1f) {
                    m_tiledMoving = false;
                    standT = standTime;
                    m_targetPos = new Vector2(0, 0);
                }
                else {
                    m_tiledMoving = true;
                    float anglePos = GDataClassScript.Instance.getLineAngle(transform.position.x, transform.position.y, m_targetPos.x, m_targetPos.y);
                    Vector2 movePos = GDataClassScript.Instance.getLinePosByAngle(m_speed, anglePos);
                    if (m_mapInfo == null) {
                        m_mapInfo = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
                    }

                    // The tile under the next step is checked first, and a water tile starts a
                    // pause without moving.
                    DrawableItemScript itemInfo = m_mapInfo.getTiledInfo((int)((transform.position.x + movePos.x) / m_mapInfo.m_tiledWdith),
                        (int)((transform.position.y + movePos.y) / m_mapInfo.m_tiledHeight));
                    if (itemInfo) {
                        if (itemInfo.m_type == "water") {
                            standT = standTime;
                            return;
                        }
                    }

                    transform.position += new Vector3(movePos.x, movePos.y, 0);
                    // z is set to y / 10, e.g. y = 5 gives z = 0.5, so z rises with height on the
                    // map.
                    transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.y / 10);

                    // Leaving the map starts a pause; the step has already been applied and
                    // m_targetPos is kept.
                    if (transform.position.x < 0 || transform.position.x >= m_mapInfo.m_tiledWdith * m_mapInfo.m_width ||
                        transform.position.y < 0 || transform.position.y >= m_mapInfo.m_tiledHeight * m_mapInfo.m_height) {
                        standT = standTime;
                        return;
                    }

                    if (m_targetPos.x > transform.position.x) {
                        faceT = 1;
                    }
                    else {
                        faceT = -1;
                    }

                    Flip(faceT);
                }
            }
            return;
        }


        
        // Type 14 heads straight for the player's current position every frame, with no obstacle
        // or map-edge checks.
        if (m_moveType == 14) {
            if (m_target == null) {
                m_target = GameObject.Find("Player");
            }

            if (m_target == null) {
                return;
            }

            m_targetPos = m_target.transform.position;

            Vector2 cur = new Vector2(transform.position.x, transform.position.y);
            if (Vector2.Distance(cur, m_targetPos) < 0.1f) {
                standT = standTime;
            }
            else {
                float anglePos = GDataClassScript.Instance.getLineAngle(transform.position.x, transform.position.y, m_targetPos.x, m_targetPos.y);
                Vector2 movePos = GDataClassScript.Instance.getLinePosByAngle(m_speed, anglePos);
                if (m_mapInfo == null) {
                    m_mapInfo = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
                }

                transform.position += new Vector3(movePos.x, movePos.y, 0);
                if (m_target) {
                    if (transform.position.x > m_target.transform.position.x) {
                        faceT = -1;
                    }
                    else {
                        faceT = 1;
                    }
                }
                else if (m_targetPos.x > transform.position.x) {
                    faceT = 1;
                }
                else {
                    faceT = -1;
                }

                Flip(faceT);
            }

            return;
        }

        //---------------norm type---------

        int move = 1;

        // Walking types check for a wall or box ahead and pause on contact; type 10 also flips
        // m_moveBack there.
        if (m_moveType == 1 || m_moveType == 3 || m_moveType == 5 || m_moveType == 10 || m_moveType == 11) {
            bool isMet = isMetGroundOrBox(); 
            if (isMet) {
                move = 0;
                standT = standTime;
                if (m_moveType == 10) {
                    if (m_moveBack == 0) {
                        m_moveBack = 1;
                    }
                    else {
                        m_moveBack = 0;
                    }
                }
            } 
            
            if (!isMet) {
                // Having no ground ahead stops every walker but type 3, which walks on regardless.
                if (onWhere==0 && m_moveType!=3) {
                    move = 0;
                    standT = standTime;
                }

                if (m_moveType == 10) {
                    // Type 10 stays between m_startPos.x - m_moveR and m_startPos.x, e.g. start 10
                    // and radius 4 gives turn points at 6 and 10, with m_moveBack set by which end
                    // was passed.
                    if (transform.position.x < m_startPos.x - m_moveR) {
                        move = 0;
                        standT = standTime;
                        m_moveBack = 1;
                    }

                    if (transform.position.x > m_startPos.x) {
                        move = 0;
                        standT = standTime;
                        m_moveBack = 0;
                    }
                }

                // Type 11 checks only the end of the range on the side it faces.
                if (m_moveType == 11) {
                    if(faceT<0){
                        if (transform.position.x < m_startPos.x - m_moveR) {
                            move = 0;
                            standT = standTime;
                            m_moveBack = 1;
                        }
                    }

                    if (faceT > 0) {
                        if (transform.position.x > m_startPos.x) {
                            move = 0;
                            standT = standTime;
                            m_moveBack = 0;
                        }
                    }
                }

            }
        }

        if (m_moveType == 0) {
            move = 0;
        }

        //no fall down
        if (m_moveType==2) {
            bool isMet = isMetGroundOrBox();

            if (!isMet) {
                move = 1;
            }
            else {
                standT = standTime;
                move = 0;
            }

        }

        // Type 4 always moves; its height is set from the wave formula after the step.
        if (m_moveType == 4) {
            move = 1;
        }


        if (m_moveType == 6) {
            if (m_target) {
                // The angle runs from a point 1 above the target to this enemy, so the step is
                // negated to head the other way; in local space its x part is always made negative
                // and its y part follows the target's height.
                float anglePos = GDataClassScript.Instance.getLineAngle(m_target.transform.position.x, m_target.transform.position.y + 1, transform.position.x, transform.position.y);
                Vector2 movePos = GDataClassScript.Instance.getLinePosByAngle(m_speed, anglePos);
                if (m_target.transform.position.x > transform.position.x) {
                    faceT = 1;
                }
                else {
                    faceT = -1;
                }
                updateFace();

                transform.Translate(new Vector3(Mathf.Abs(movePos.x)*-1f, movePos.y*-1f, 0));
            }
            move = 0;
        }

        // Hoppers never walk; landing on the ground starts a pause, and its last frame makes the
        // jump.
        if (m_moveType == 7 || m_moveType==8 || m_moveType==9) {
            if (onWhere2 == 1) {
                standT = standTime;
            }

            move = 0;
        }

        if (move==1) {
            // Kept so that a step onto water can be undone.
            Vector3 thisPos = transform.position;
            if (m_moveType == 11) {
                // Type 11 ignores m_moveBack and always steps along resFace.
                gameObject.transform.Translate(new Vector3(m_speed * resFace, 0, 0));
            }
            else if (m_moveBack == 1) {
                gameObject.transform.Translate(new Vector3(m_speed * resFace*-1, 0, 0));
            }
            else {
                gameObject.transform.Translate(new Vector3(m_speed * resFace, 0, 0));
            }

            if (m_moveType == 4) {
                // Sets y from the horizontal distance to the start, e.g. dx = 0 gives m_startPos.y
                // + m_flyRb, and z is set to 0.
                transform.position = new Vector3(transform.position.x,
                    m_startPos.y + Mathf.Cos(360 * (transform.position.x - m_startPos.x) / m_flyRa) * m_flyRb, 0);
            }

            if (m_mapInfo == null) {
                m_mapInfo = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
            }

            // On a water tile the horizontal step is undone and a pause starts.
            DrawableItemScript tileInfo = m_mapInfo.getTiledInfo((int)(transform.position.x / m_mapInfo.m_tiledWdith),
                (int)(transform.position.y / m_mapInfo.m_tiledHeight));
            if (tileInfo && tileInfo.m_type=="water") {
                standT = standTime;
                transform.position = thisPos;
            }

            if (m_ani) {
                m_ani.SetBool("walk", true);
            }

            if (m_itemInfo) {
                // On the ground a moving enemy shows status 1; in the air it shows status 2 and
                // its rigidbody velocity is copied into m_curSpeed.
                if (onWhere2 == 1) {
                    m_itemInfo.setAniStatus(1);
                }
                else {
                    m_itemInfo.setAniStatus(2);
                    if (m_rigidBody == null) {
                        m_rigidBody = gameObject.GetComponent<Rigidbody2D>();
                    }
                    if (m_rigidBody) {
                        m_itemInfo.m_curSpeed = m_rigidBody.velocity;
                    }
                }
            }
        }
        else {
            // Same choice when not moving, with idle status 0 on the ground.
            if (m_ani) {
                m_ani.SetBool("walk", false);
            }

            if (m_itemInfo) {
                if (onWhere2 == 1) {
                    m_itemInfo.setAniStatus(0);
                }
                else {
                    m_itemInfo.setAniStatus(2);
                    if (m_rigidBody == null) {
                        m_rigidBody = gameObject.GetComponent<Rigidbody2D>();
                    }
                    if (m_rigidBody) {
                        m_itemInfo.m_curSpeed = m_rigidBody.velocity;
                    }
                }
            }
        }
    }
    
    //----------------by animation------------------

    void onShowAniEnd() {
        Debug.Log("onShowAniEnd");
        // Ends a spawn freeze early: the next FixedUpdate takes stillT to 0 and restores the
        // animator speed.
        stillT = 1;
    }

    /// <summary>
    /// Animation event that turns the enemy around.
    /// </summary>
    void onStandATime(){
        faceT = faceT * -1;
        Flip(faceT);
        Animator ani = GetComponent<Animator>();
    }

    /// <summary>
    /// Melee hit fired by an animation event: the effect is placed at the target's position and
    /// damage goes through the target's onUnattack with attack 0 and this enemy passed as the slug
    /// info.
    /// </summary>
    public void onAttack() {
        if (m_target) {
            ItemCommonScript otherInfo = m_target.GetComponent<ItemCommonScript>();
            if (otherInfo) {

                if (gunfire) {
                    GameObject fireObj1 = Instantiate(gunfire, new Vector3(m_target.transform.position.x + gunPosAddr.x * faceT, m_target.transform.position.y + gunPosAddr.y, transform.position.z + gunPosAddr.z), new Quaternion());
                    // The clone gets the prefab's world scale.
                    fireObj1.transform.localScale = gunfire.transform.lossyScale;

                    // Without gunfireRotate, a left-facing enemy mirrors the effect, through its
                    // own Flip if it has an ItemCommonScript, otherwise by negating its x scale.
                    if (gunfireRotate) {
                        if (faceT > 0) {
                            fireObj1.transform.Rotate(new Vector3(0f, 0f, -180f));
                        }
                        else {
                            fireObj1.transform.Rotate(new Vector3(0f, 0f, 180f));
                        }
                    }
                    else if (faceT < 0) {
                        ItemCommonScript fireItem = fireObj1.GetComponent<ItemCommonScript>();
                        if (fireItem) {
                            fireItem.faceT = faceT;
                            fireItem.Flip(faceT);

                        }
                        else {
                            Vector3 res = fireObj1.transform.localScale;
                            res.x = res.x * -1;
                            fireObj1.transform.localScale = res;
                        }
                    }

                    fireObj1.SetActive(true);
                    // Effect objects are cleaned up after 5 seconds.
                    Destroy(fireObj1, 5f);
                }

                float lastHp = otherInfo.onUnattack(gameObject, 0, this);
                // When the target's remaining hp is 0 or less this enemy drops it.
                if (lastHp<=0) {

                    if (m_hpBar) {
                        Destroy(m_hpBar);
                        m_hpBar = null;
                    }
                    m_target = null;
                }

            }
        }
    }

    public void onAttackEnd() {
        Debug.Log("onAttackEnd");
        // With a target still set, attack() is called again after m_atkSpeed seconds through
        // Invoke, so the method name string has to stay "attack"; meanwhile m_tiledAttackWaiting
        // holds off startAttack.
        if (m_target==null) {
            m_attackinScene = 0;
        }
        else {
            m_tiledAttackWaiting = true;
            Invoke("attack", m_atkSpeed);
        }
        if (m_ani) {
            m_ani.SetInteger("status", 0);
        }

        // Starts the cooldown that gates the relayed "attack" trigger.
        m_attackWaitT = m_attackWaitTime;

        // Releases the attack hold so FixedUpdate moves on next frame.
        attackT = 0;
    }

    public void startAttack() {
        if (m_target == null) {
            return;
        }

        // In grid mode no new attack starts while a follow-up is already scheduled.
        if (m_moveByTiled && m_tiledAttackWaiting) {
            return;
        }

        attack();
    }

    public void attack(){
        if (m_target == null) {
            return;
        }

        // The target has to carry an ItemCommonScript; otherwise it is dropped and no attack
        // starts.
        ItemCommonScript otherInfo = m_target.GetComponent<ItemCommonScript>();
        if (otherInfo) {
            // Holds the attack pose until an animation event ends it, for at most 1000 frames.
            attackT = 1000;
            m_attackinScene = 1;

            if (m_ani == null) {
                m_ani = gameObject.GetComponent<Animator>();
            }
            if (m_ani) {
                // Animator status 3 plays the attack; without an animator the drawable item's
                // attack animation is used if it has one.
                m_ani.SetInteger("status", 3);
            }
            else {
                if (m_itemInfo && m_itemInfo.m_attackAniInfo != null) {
                    m_itemInfo.setAniStatus(3);
                }
            }
        }
        else {
            m_attackinScene = 0;
            m_target = null;
        }
        // Cleared in every case, so startAttack can go ahead again.
        m_tiledAttackWaiting = false;
    }

    public void onAniCommand(string c_command){
        // Commands come from animation events by string, so these names must match the clips
        // exactly, including "destory".
        if (c_command == "attack") {
			onFire ();
        }
		if (c_command == "showAtkEffect") {
            if (gunfire) {
                // Effect placed at the muzzle offset and turned -90 or 90 degrees by facing;
                // unlike onFire it is not destroyed on a timer.
                GameObject fireObj1 = Instantiate(gunfire, new Vector3(transform.position.x + gunPosAddr.x * faceT, transform.position.y + gunPosAddr.y, transform.position.z + gunPosAddr.z), new Quaternion());

                if (faceT > 0) {
                    fireObj1.transform.Rotate(new Vector3(0f, 0f, -90f));
                }
                else {
                    fireObj1.transform.Rotate(new Vector3(0f, 0f, 90f));
                }

                fireObj1.SetActive(true);
            }


		}

        if (c_command == "attackEnd") {
            // The hold is released, then set again to 1000 while a target remains, so the enemy
            // stays in attack pose until the next cycle.
            attackT = 0;
            if (m_target) {
                if (m_itemInfo) {
                    m_itemInfo.setAniStatus(0);
                }

                attackT = 1000;
            }
        }

        if (c_command == "destory"){
            Destroy(gameObject);
        }
    }
    
    public void startLockAngle(){
        if (m_gunInfo) {
            // Hands the current target to the gun so it can track it.
            m_gunInfo.startLockAngle(m_target);
        }
    }

    public void endLockAngle() {
        if (m_gunInfo) {
            m_gunInfo.m_target = null;
            m_gunInfo.endLockAngle();
        }

        // Ending the aim also ends the attack and schedules the next one.
        onAttackEnd();
    }
    /// <summary>
    /// Fires everything this enemy has: the gun script, the shot sound, the muzzle effect, a
    /// projectile slug and a sword projectile, each only if assigned.
    /// </summary>
    public void onFire() {

        if (m_gunInfo) {
            m_gunInfo.fire();
        }

        if (gunSound) {
            gunSound.Play();
        }

        if (gunfire) {
            GameObject fireObj1 = Instantiate(gunfire, new Vector3(transform.position.x + gunPosAddr.x * faceT, transform.position.y + gunPosAddr.y, transform.position.z + gunPosAddr.z), new Quaternion());

            // This effect is turned only when gunfireRotate is set and the enemy faces right; it
            // is not mirrored.
            if (gunfireRotate && faceT > 0) {
                fireObj1.transform.Rotate(new Vector3(0f, 0f, -180f));
            }

            fireObj1.SetActive(true);
            Destroy(fireObj1, 5f);
        }


        if (m_slug) {
            GameObject slugObj = null;
            slugObj = Instantiate(m_slug, new Vector3(transform.position.x + gunPosAddr.x * faceT,
                transform.position.y + gunPosAddr.y, transform.position.z + gunPosAddr.z), new Quaternion());

            slugObj.SetActive(true);

            // Slug prefabs for styles 0 and 1 are turned 180 degrees when facing right, and that
            // turn later becomes their move angle.
            if (m_attType == 0 || m_attType == 1) {
                if (faceT > 0) {
                    slugObj.transform.Rotate(new Vector3(0f, 0f, -180f));
                }
            }

            // The clone keeps the prefab's name instead of Unity's "(Clone)" suffix.
            slugObj.name = m_slug.name;
            float moveSpeed = slugObj.GetComponent<SlugCommonScript>().m_speed;

            SlugCommonScript slugInfo = slugObj.GetComponent<SlugCommonScript>();

            if (m_attType == 1) {
                slugInfo.m_speed = 0;
                Rigidbody2D slugRigid = slugObj.GetComponent<Rigidbody2D>();
                if (slugRigid) {
                    // Style 1 is thrown: the script speed is zeroed and the shot is a force whose
                    // x follows faceT, e.g. (160, 190) facing right.
                    slugRigid.AddForce(new Vector2(faceT * m_attForce.x, m_attForce.y));
                }
            }

            // m_target is replaced with the player found by name on every shot, whatever the
            // style.
            m_target = GameObject.Find("Player");
            if (m_attType == 2 && m_target) {
                // Style 2 aims at a point 1 above the player; 180 is subtracted from the angle
                // before it is applied as a z rotation.
                float go = GDataClassScript.Instance.getLineAngle(slugObj.transform.position.x, slugObj.transform.position.y, m_target.transform.position.x, m_target.transform.position.y + 1);
                go -= 180f;
                slugObj.transform.Rotate(new Vector3(0f, 0f, go));
            }


            // The slug moves along its final z rotation.
            slugInfo.m_moveAngle = slugObj.transform.eulerAngles.z;

            // Damage values are copied at fire time, so later stat changes do not affect shots
            // already flying.
            slugInfo.m_atk = m_atk;
            slugInfo.m_fireAtt = m_fireAtt;
            slugInfo.m_iceAtt = m_iceAtt;
            slugInfo.m_flashAtt = m_flashAtt;
            slugInfo.m_poisonAtt = m_poisonAtt;
		}

	    if (m_swordSlug) {
		    GameObject swordObj = null;
		    swordObj = Instantiate (m_swordSlug, new Vector3 (transform.position.x + m_swordSlugPosAddr.x * faceT,
			    transform.position.y + m_swordSlugPosAddr.y, transform.position.z + m_swordSlugPosAddr.z), new Quaternion ());
		
		    if (faceT > 0) {
			    swordObj.transform.Rotate (new Vector3 (0f, 0f, -180f));
		    }

		    swordObj.name = m_swordSlug.name;
		    // The sword is put on the "enemySlug" layer and is only activated once its values are
		    // set.
		    swordObj.layer = LayerMask.NameToLayer ("enemySlug");
		    SlugCommonScript slugInfo = swordObj.GetComponent<SlugCommonScript> ();
		    float speed = slugInfo.m_speed;

		    slugInfo.m_moveAngle = swordObj.transform.eulerAngles.z;

		    slugInfo.m_atk = m_atk;
		    slugInfo.m_fireAtt = m_fireAtt;
		    slugInfo.m_iceAtt = m_iceAtt;
		    slugInfo.m_flashAtt = m_flashAtt;
		    slugInfo.m_poisonAtt = m_poisonAtt;
		    swordObj.SetActive (true);
	    }
    }
    
    //--------------by collision or trigger--------------------

    void OnCollisionEnter2D(Collision2D obj) {
        GameObject otherObj = obj.collider.gameObject;
        if (m_runing == 0) {
            return;
        }

        // Touching a box, enemy, ground or water starts a pause unless one is already running.
        if (otherObj.tag=="box" || otherObj.tag=="enemy" || 
            otherObj.tag == "ground" || otherObj.tag == "water") {
            if (standT <= 0) {
                standT = standTime;
            }
        }

        if (otherObj.tag == "slug") {
            SlugCommonScript otherSlugInfo = otherObj.GetComponent<SlugCommonScript>();

            // Slugs marked m_fixed do not hurt an enemy on a ship, and slugs with m_attackWhenStay
            // are left to OnCollisionStay2D.
            if (m_onShip && otherSlugInfo && otherSlugInfo.m_fixed) {
                return;
            }

            if (otherSlugInfo && otherSlugInfo.m_attackWhenStay) {
                return;
            }

            if (otherSlugInfo) {
                m_destroyAngle = otherSlugInfo.m_moveAngle;
                m_slugInfo = otherSlugInfo;
                onUnattack(otherObj.gameObject, otherSlugInfo.m_atk, otherSlugInfo);
            }
            else {
                // A "slug"-tagged object without a SlugCommonScript deals 1 damage.
                onUnattack(otherObj.gameObject, 1f, null);
            }
        }

    }

    void OnCollisionStay2D(Collision2D obj) {
        GameObject otherObj = obj.collider.gameObject;
        if (m_runing == 0) {
            return;
        }

        if (otherObj.tag == "box" || otherObj.tag == "enemy" ||
            otherObj.tag == "ground" || otherObj.tag == "water") {
            if (standT <= 0) {
                standT = standTime;
            }
        }

        if (otherObj.tag == "slug") {
            SlugCommonScript otherSlugInfo = otherObj.GetComponent<SlugCommonScript>();

            if (m_onShip && otherSlugInfo && otherSlugInfo.m_fixed) {
                return;
            }

            // Slugs with m_attackWhenStay do damage on every frame of contact.
            if (otherSlugInfo && otherSlugInfo.m_attackWhenStay) {
                m_destroyAngle = otherSlugInfo.m_moveAngle;
                m_slugInfo = otherSlugInfo;
                onUnattack(otherObj.gameObject, otherSlugInfo.m_atk, otherSlugInfo);
            }

        }


        if (otherObj.tag == "box" || otherObj.tag == "ground") {
	        // The count only resets here, so it builds up over any contacts, and the 11th frame
	        // forces a pause.
	        m_stayT++;
	        if (m_stayT>10) {
	            standT = standTime;
		        m_stayT = 0;
	        }

		
	    }
    }

    void OnDestroy() {
        // The hp bar lives under the UI rather than under this object, so it has to be removed by
        // hand.
        if (m_hpBar) {
            Destroy(m_hpBar);
            m_hpBar = null;
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        // Wake-up needs the activation trigger still present, a solid collider tagged "Player",
        // and a drawable item with m_sceneMode above 1.
        if (m_activeTrigger && other.gameObject.tag == "Player" && !other.isTrigger && m_itemInfo && m_itemInfo.m_sceneMode>1) {
            m_runing = 1;
            gameObject.tag = "enemy"; 
            // The trigger component is destroyed and the reference cleared, so this branch runs
            // once.
            Destroy(m_activeTrigger);
            m_activeTrigger = null;

            // Types 5 and 6 take the player as target at once and turn to face it.
            if (m_moveType == 5 || m_moveType == 6) {
                m_target = other.gameObject;
                if (m_target) {
                    if (m_target.transform.position.x > transform.position.x && faceT < 0) {
                        faceT = 1;
                        Flip(faceT);
                    }
                    if (m_target.transform.position.x < transform.position.x && faceT > 0) {
                        faceT = -1;
                        Flip(faceT);
                    }
                }

            }
            return;
        }

        if (m_attTrigger && other.gameObject.tag == "Player" && !other.isTrigger && m_itemInfo && m_itemInfo.m_sceneMode > 1) {
            m_target = other.gameObject;
            if (m_moveType == 5 && m_target) {
                if (m_target.transform.position.x > transform.position.x && faceT < 0) {
                    faceT = 1;
                    Flip(faceT);
                }
                if (m_target.transform.position.x < transform.position.x && faceT > 0) {
                    faceT = -1;
                    Flip(faceT);
                }
            }

            // Holds the attack pose; unlike the relayed trigger, this path does not call
            // startAttack.
            attackT = 1000;
            return;
        }

        if (m_runing == 0) {
            return;
        }

        // Damage from trigger slugs follows the same rules as in OnCollisionEnter2D.
        if (other.tag == "slug") {
            SlugCommonScript slugInfo = other.GetComponent<SlugCommonScript>();

            if (m_onShip && slugInfo.m_fixed) {
                return;
            }

            if (slugInfo && slugInfo.m_attackWhenStay) {
                return;
            }

            if (slugInfo) {
                m_destroyAngle = slugInfo.m_moveAngle;
                m_slugInfo = slugInfo;
                onUnattack(other.gameObject, slugInfo.m_atk, slugInfo);
            }
            else {
                onUnattack(other.gameObject, 1f, null);
            }
        }
    }

    void OnTriggerStay2D(Collider2D other) {
        if (m_runing == 0) {
            return;
        }

        if (other.tag == "slug") {
            SlugCommonScript slugInfo = other.GetComponent<SlugCommonScript>();

            if (m_onShip && slugInfo.m_fixed) {
                return;
            }

            // Slugs with m_attackWhenStay do damage on every frame they overlap.
            if (slugInfo && slugInfo.m_attackWhenStay) {
                m_destroyAngle = slugInfo.m_moveAngle;
                m_slugInfo = slugInfo;
                onUnattack(other.gameObject, slugInfo.m_atk, slugInfo);
            }

        }
    }

    void OnTriggerExit2D(Collider2D other) {
        if (m_attTrigger && other.gameObject.tag == "Player" && !other.isTrigger && m_itemInfo && m_itemInfo.m_sceneMode > 1) {
            // The target is dropped when the player leaves the attack trigger.
            m_target = null;
            return;
        }
    }

    public void recvCollisionEnter2D(CollisionScriptItem c_other) {
    }

    public void recvCollisionExit2D(CollisionScriptItem c_other) {
    }

    /// <summary>
    /// Receives trigger events relayed from child objects, told apart by the object names "active"
    /// and "attack".
    /// </summary>
    public void recvTriggerEnter2D(TiggerScriptItem c_other){
        Collider2D other = c_other.m_other;

        if (c_other.m_obj.name == "active" && other.gameObject.tag == "Player" && !other.isTrigger && m_itemInfo && m_itemInfo.m_sceneMode > 1) {
            m_runing = 1;

            // In game mode 1, with a PhotonView, the activation is sent as a "runCommand" RPC to
            // all clients.
            if (GDataClassScript.Instance.m_gameMode == 1 && GetComponent<PhotonView>()) {
                GetComponent<PhotonView>().RPC("runCommand", PhotonTargets.All, new object[]{"active",""});
            }

            gameObject.tag = "enemy";
            Destroy(m_activeTrigger);
            m_activeTrigger = null;

            if (m_moveType == 5 || m_moveType == 6) {
                m_target = other.gameObject;
                if (m_target) {
                    if (m_target.transform.position.x > transform.position.x && faceT<0) {
                        faceT = 1;
                        Flip(faceT);
                    }
                    if (m_target.transform.position.x < transform.position.x && faceT>0) {
                        faceT = -1;
                        Flip(faceT);
                    }
                }

            }
            return;
        }

        // The attack trigger acts only once the cooldown has run out; the RPC is sent whenever
        // m_userPhotonServer is set, before the player check.
        if (c_other.m_obj.name == "attack" && m_attackWaitT<=0) {

            if (GDataClassScript.Instance.m_userPhotonServer && GetComponent<PhotonView>()) {
                GetComponent<PhotonView>().RPC("runCommand", PhotonTargets.All, new object[] { "active", "" });
            }

            if (other.gameObject.tag == "Player" && !other.isTrigger && m_itemInfo && m_itemInfo.m_sceneMode > 1) {
                m_target = other.gameObject;
                if (m_moveType == 5 && m_target) {
                    if (m_target.transform.position.x > transform.position.x && faceT < 0) {
                        faceT = 1;
                        Flip(faceT);
                    }
                    if (m_target.transform.position.x < transform.position.x && faceT > 0) {
                        faceT = -1;
                        Flip(faceT);
                    }
                }

                // startAttack goes through attack(), which sets attackT to 1000 again; afterwards
                // the cooldown restarts.
                attackT = 1000;
                startAttack();
                m_attackWaitT = m_attackWaitTime;
                return;
            }
        }
    }

    public void recvTriggerExit2D(TiggerScriptItem c_other) {
        Collider2D other = c_other.m_other;

        // The target is dropped when the player leaves the relayed attack trigger.
        if (c_other.m_obj.name == "attack" && other.gameObject.tag == "Player" && !other.isTrigger && m_itemInfo && m_itemInfo.m_sceneMode > 1) {
            m_target = null;
            return;
        }
    }

    /// <summary>
    /// Returns the hp left after the hit; it returns 0 without doing anything while the enemy is
    /// not running or is already dead.
    /// </summary>
    public override float onUnattack(GameObject c_other, float c_atk, ItemCommonScript c_slugInfo = null, string c_type = "") {
        if (m_runing == 0) {
            return 0;
        }

        if (m_hp <= 0) {
            return 0;
        }

        if (c_other && c_other.tag=="slug") {
            if (m_sRender == null) {
                m_sRender = gameObject.GetComponent<SpriteRenderer>();
            }

            if (m_sRender) {
                // Slug hits swap in the white material, with setToWhite set to 6, and play the hit
                // sound.
                m_sRender.material = m_whiteMat;
                setToWhite = 6;
            }

            if (m_unatkSound) {
                m_unatkSound.Play();
            }
        }

        if (m_rigidBody == null) {
            m_rigidBody = GetComponent<Rigidbody2D>();
        }

        if (m_ani == null) {
            m_ani = GetComponent<Animator>();
        }

        // Objects on the "superSlug" layer take 10000 hp; with slug info the hit goes through
        // configItemEffect instead of subtracting c_atk here.
        if (c_other!=null && c_other.layer == LayerMask.NameToLayer("superSlug")) {
            m_hp -= 10000f;
        }
        else if (c_slugInfo){
            configItemEffect(c_slugInfo);
        }
        else {
            m_hp -= c_atk;
        }

        // The bar is built on the first hit: loaded from Resources, put under the main UI, given
        // the level text, placed lenShow above this enemy in 1080-based screen coordinates, and
        // made to follow it with MoveToScriptForUI.
        if (m_showHpBar && m_hpBar == null) {
            GameObject hpBar = (GameObject)Resources.Load("UIEnemyStatusBar");
            hpBar = Instantiate(hpBar);
            if (GDataClassScript.Instance.m_mainUI) {
                hpBar.transform.parent = GDataClassScript.Instance.m_mainUI.transform;
            }

            GDataClassScript.Instance.handleUI(hpBar);

            // Height above the pivot for the bar: m_size.y, or the sprite height when that is 0 or
            // less.
            float lenShow = m_size.y;
            if (m_sRender == null) {
                m_sRender = gameObject.GetComponent<SpriteRenderer>();
            }
            if (lenShow <= 0 && m_sRender) {
                lenShow = m_sRender.bounds.size.y;
            }


            hpBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(GDataClassScript.Instance.gameXtoScreen1080(gameObject.transform.position.x),
                GDataClassScript.Instance.gameYtoScreen1080(gameObject.transform.position.y + lenShow));

            hpBar.GetComponentInChildren<Text>().text = "LV." + m_level.ToString();

            hpBar.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

            MoveToScriptForUI moveToForUI = hpBar.AddComponent<MoveToScriptForUI>();
            moveToForUI.m_followObj = gameObject;
            moveToForUI.m_followAddr = new Vector2(0, lenShow);
            m_hpBar = hpBar;
        }

        if (m_hp <= 0) {
            // Death reports a "clear" mission for this item's m_lid and retags the enemy "dust".
            MissionScript.runMisson("clear", m_itemInfo.m_lid, 1);
            gameObject.tag = "dust";
            if (c_slugInfo && c_slugInfo.m_playerInfo) {
                c_slugInfo.m_playerInfo.m_gunTarget = null;
            }

            // Experience is level squared, e.g. level 5 gives 25; it goes to the slug's
            // m_playerInfo if there is one, and also to the slug itself when its m_itemType is 1.
            m_expReward = m_level * m_level;
            if (m_expReward > 0) {
                if (c_slugInfo && c_slugInfo.m_playerInfo) {
                    c_slugInfo.m_playerInfo.onAddExp(m_expReward);
                }

                if (c_slugInfo && c_slugInfo.m_itemType == 1) {
                    PlayerScript pInfo = (PlayerScript)c_slugInfo;
                    pInfo.onAddExp(m_expReward);
                }
            }

            // deleteThis is called before the bar is set to 0, so the bar is updated only if it
            // still exists afterwards.
            deleteThis();

            if (m_hpBar) {
                m_hpBar.GetComponentInChildren<ProgressUIForCanvasScript>().setProgress(0f, 30);
            }
            // Removes the object after 5 seconds even if the killedT countdown has not done so.
            Destroy(gameObject, 5f);

            // Rewards drop here unless an animation is set to drop them.
            if(!m_showRewardInAni){
                onPutReward();
            }
        }
        else {
            if (c_slugInfo) {
                // Ice values are taken from the slug that hit.
                m_iceAtkforTimer = c_slugInfo.m_iceAtkforTimer;
                m_iceTimer = c_slugInfo.m_iceTimer;
                // A slug with m_break above 0 starts a hit reaction: 100 frames of unattack
                // animation, or a freeze of m_break frames with the animator stopped.
                if (c_slugInfo.m_break > 0) {
                    if (m_useUnatkAni) {
                        unattackT = 100;
                    }
                    else {
                        stillT = c_slugInfo.m_break;
                        if (m_ani) {
                            m_ani.speed = 0f;
                        }
                    }
                }
            }
            else {
                // A hit without slug info uses the same two reactions, with a 6-frame freeze.
                if (m_useUnatkAni) {
                    unattackT = 100;
                }
                else {
                    stillT = 6;
                    if (m_ani) {
                        m_ani.speed = 0;
                    }
                }
            }
            if (c_other && c_other.tag == "slug") {
                // The hit effect appears at the slug's position, or at this enemy when the hit did
                // not come from a slug.
                showUnatkEffect(c_other.transform.position);
            }
            else {
                showUnatkEffect(gameObject.transform.position);
            }

            if (m_ani) {
                m_ani.SetBool("unattack", true);
            }

            if (m_itemInfo) {
                m_itemInfo.setAniStatus(4);
            }

            // This overwrites the 100 set above: with slug info and m_break above 0 the reaction
            // lasts m_break frames, and without slug info it lasts 6. Because stillT is checked
            // first in FixedUpdate, any freeze plays before these frames.
            if (c_slugInfo) {
                if (c_slugInfo.m_break > 0) {
                    unattackT = c_slugInfo.m_break;
                }
            }
            else {
                unattackT = 6;
            }

            if (m_showHpBar && m_hpBar) {
                // Shows the remaining fraction, e.g. 7.5 of 10 gives 0.75.
                m_hpBar.GetComponentInChildren<ProgressUIForCanvasScript>().setProgress(m_hp / m_hpMax, -1);
            }

            // Knockback: a force of length m_wallop along the slug's move angle, then 10 frames of
            // glide in FixedUpdate.
            if (c_slugInfo && c_slugInfo.m_wallop != 0) {
                m_inertiaT = 10;
                m_rigidBody.AddForce(GDataClassScript.Instance.getLinePosByAngle(c_slugInfo.m_wallop, c_slugInfo.m_moveAngle));
                m_inertiaFriction = 0.0004f;
            }

            if (m_unatkSound) {
                // The sound is detached so it can finish playing, then destroyed after 3 seconds;
                // once it is destroyed the reference tests false and the shared hit sound is used
                // instead.
                m_unatkSound.transform.parent = null;
                m_unatkSound.Play();
                Destroy(m_unatkSound.gameObject, 3f);
            }
            else {
                GDataClassScript.Instance.m_commonUnAtkSound.Play();
            }

            if (m_sRender == null) {
                m_sRender = GetComponent<SpriteRenderer>();
            }
        }

        return m_hp;
    }

    public override void onDeleteThis(){

        if (m_hpBar) {
            Destroy(m_hpBar);
            m_hpBar = null;
        }

        // A death gun fires one last time.
        if (m_gunWhenDestroy) {
            m_gunWhenDestroy.fire();
        }

        // Uses the death sound, else the hit sound, else the shared one; the first two are
        // detached so they outlive this object.
        if (m_destroySound) {
            m_destroySound.transform.parent = null;
            m_destroySound.Play();
            Destroy(m_destroySound.gameObject, 3f);
        }
        else if (m_unatkSound) {
            m_unatkSound.transform.parent = null;
            m_unatkSound.Play();
            Destroy(m_unatkSound.gameObject, 3f);
        }
        else {
            GDataClassScript.Instance.m_commonUnAtkSound.Play();
        }


        EnemyManagerCScript enemyManager = GetComponent<EnemyManagerCScript>();
        if (enemyManager) {
            // Takes itself off the enemy manager, if it has one.
            enemyManager.removeFromManager();
        }





        gameObject.layer = LayerMask.NameToLayer("dust");
        if (m_onShip) {
            EnemyShipScript eInfo = m_onShip.GetComponent<EnemyShipScript>();
            // An enemy riding a ship takes the ship down with it, then leaves it and becomes a
            // physics body.
            eInfo.onUnattack(null, 10000f);
            gameObject.transform.parent = null;
            m_rigidBody.isKinematic = false;
        }

        if (m_gun) {
            // The gun is cleared from the field before it is detached.
            GameObject gun = m_gun;
            m_gun = null;

            gun.transform.parent = null;
            // The gun becomes debris: its script is removed, it is moved to "dust", and it gets a
            // light rigidbody with gravity 4.
            GunScript gunInfo = gun.GetComponent<GunScript>();
            if (gunInfo) {
                Destroy(gunInfo);
            }

            gun.tag = "dust";
            gun.layer = LayerMask.NameToLayer("dust");
            Rigidbody2D gunRigid = gun.GetComponent<Rigidbody2D>();
            if (gunRigid == null) {
                gunRigid = gun.AddComponent<Rigidbody2D>();
            }

            gunRigid.mass = 0.3f;
            gunRigid.gravityScale = 4f;

            // Pushed up (angle 90) with a random strength of 200 to 279, applied off-centre at the
            // enemy's position plus (0.5, 0.1) so that it spins.
            Vector2 forceRes = GDataClassScript.Instance.getLinePosByAngle(Random.Range(200, 280), 90);
            gunRigid.AddForceAtPosition(forceRes, new Vector2(transform.position.x + 0.5f, transform.position.y + 0.1f), ForceMode2D.Force);

            // SimGroundScript with a shadow is added to the dropped gun, and the gun is destroyed
            // after 5 seconds.
            gun.AddComponent<SimGroundScript>().setLen(1f, 0.5f);
            gun.GetComponent<SimGroundScript>().loadShadow();

            Destroy(gun, 5f);
        }

        // Style 0 leaves killedT at 0, so the next FixedUpdate removes the object with its destroy
        // effects.
        if (m_destoryType == 0) {
            killedT = 0;
        }

        // Style 1 keeps the body around for 10000 frames, or until the 5-second Destroy in
        // onUnattack.
        if (m_destoryType == 1) {
            killedT = 10000;
        }

        // Style 2 turns into a physics body for 100 frames: rigidbody dynamic, box collider solid,
        // polygon colliders made triggers.
        if (m_destoryType == 2) {
            killedT = 100;

            if (m_rigidBody) {
                m_rigidBody.isKinematic = false;
            }

            if (m_box2d) {
                m_box2d.isTrigger = false;
            }

            PolygonCollider2D[] tmpRes = gameObject.GetComponentsInChildren<PolygonCollider2D>();
            for (int i = 0; i < tmpRes.Length; i++) {
                tmpRes[i].isTrigger = true;
            }
        }

        // Style 3 spawns one effect, outside game mode 2 makes the body solid and pushes it up
        // with 1200, and turns it upside down by making its y scale negative.
        if (m_destoryType == 3) {
            if (m_destroyEffect) {
                Vector2 vRes = (Vector2)gameObject.transform.position;
                GameObject destoryObj = Instantiate(m_destroyEffect, new Vector3(vRes.x, vRes.y, -1), transform.rotation);
            }

            if (GDataClassScript.Instance.m_gameMode != 2) {
                if (m_box2d) {
                    m_box2d.isTrigger = false;
                }

                if (m_rigidBody) {
                    m_rigidBody.isKinematic = false;
                    m_rigidBody.AddForce(new Vector2(0f, 1200f));
                }
            }
            
            Vector3 res = gameObject.transform.localScale;
            res.y = Mathf.Abs(res.y) * -1;
            gameObject.transform.localScale = res;

            killedT = 100;
        }
        // Style 4 does the same as 3, also makes the polygon colliders triggers, and uses the
        // "TransparentFX" layer instead of "dust".
        if (m_destoryType == 4) {
            if (m_destroyEffect) {
                Vector2 vRes = (Vector2)gameObject.transform.position;
                GameObject destoryObj = Instantiate(m_destroyEffect, new Vector3(vRes.x, vRes.y, -1), transform.rotation);
            }

            if (GDataClassScript.Instance.m_gameMode != 2) {
                if (m_box2d) {
                    m_box2d.isTrigger = false;
                }

                PolygonCollider2D[] tmpRes = gameObject.GetComponentsInChildren<PolygonCollider2D>();
                for (int i = 0; i < tmpRes.Length; i++) {
                    tmpRes[i].isTrigger = true;
                }

                if (m_rigidBody) {
                    m_rigidBody.isKinematic = false;
                    m_rigidBody.AddForce(new Vector2(0f, 1200f));
                }
            }

            gameObject.layer = LayerMask.NameToLayer("TransparentFX");

            Vector3 res = gameObject.transform.localScale;
            res.y = Mathf.Abs(res.y) * -1;
            gameObject.transform.localScale = res;

            killedT = 100;
        }
        // Style 5 shows dust and removes itself at once.
        if (m_destoryType == 5) {
            showDust();
            destroyThis();
        }

        // Every style except 4 ends on the "dust" layer.
        if (m_destoryType != 4) {
            gameObject.layer = LayerMask.NameToLayer("dust");
        }

    }

    public override void setModeTo(string c_mode){
        if (c_mode == "quick") {
            // "quick" mode sets the walk height to 3; other modes change nothing.
            m_walkHight = 3f;
        }
    }

	//------

	public static float getLevelR() {
		// Per-level growth factor for attack-type stats in configAttribute.
		return 1.1f;
	}

	public void updateItemInfo() {
		DrawableItemScript itemInfo = gameObject.GetComponent<DrawableItemScript>();
		m_itemInfo = itemInfo;
		// m_direction 0 gives faceT -1; any other value, or no DrawableItemScript, gives 1.
		if (itemInfo && itemInfo.m_direction==0) {
			faceT = -1f;
		}
		else {
			faceT = 1f;
		}

		Flip (faceT);
	}

	public void configAttribute() {
		// hp and mp grow by 1.05 per level from 10, scaled by 1 + the ratio and floored at 1 for
		// hp; e.g. level 10 gives about 16.3, or 24.4 with m_hpR 0.5.
		m_hpMax = Mathf.Pow(1.05f, m_level) * 10f;
		m_hpMax += m_hpMax * m_hpR;
		if (m_hpMax < 1f) {
			m_hpMax = 1f;
		}
		m_hp = m_hpMax;

		m_mpMax = Mathf.Pow(1.05f, m_level) * 10f;
		m_mpMax += m_mpMax * m_mpR;
		m_mp = m_mpMax;

		//speed, atk
		float baseR = Mathf.Pow (getLevelR(), m_level) * 10f * 0.19f;

		m_atk = m_atkR * baseR + baseR;
		m_int = m_intR * baseR;
        m_fireAtt = m_fireAttR * baseR;
        m_flashAtt = m_flashAttR * baseR;
        m_poisonAtt = m_poisonAttR * baseR;
        m_iceAtt = m_iceAttR * baseR;
		// Speed is per-frame distance: 0.02 * (1 + m_speedR), e.g. m_speedR 0.5 gives 0.03.
		m_speed = 0.02f + 0.02f * m_speedR;
	}

	//-----------common fun

	public void startRun() {

		// Sets facing the same way updateItemInfo does.
		DrawableItemScript itemInfo = gameObject.GetComponent<DrawableItemScript>();
		m_itemInfo = itemInfo;
		if (itemInfo && itemInfo.m_direction == 0) {
			faceT = -1f;
		}
		else {
			faceT = 1f;
		}

		Flip(faceT);

        // Without an activation trigger the enemy runs at once; type 13 always runs at once,
        // trigger or not.
        if (m_activeTrigger == null) {
            m_runing = 1;
        }

        if (m_moveType == 13) {
            m_runing = 1;
        }
        
        // The home point for the patrol range of types 10 and 11 and the flight wave of type 4.
        m_startPos = transform.position;

        // Stats are computed last, from the level and ratios in place at this moment.
        configAttribute();
    }

    public void endRun(){
        // Stops FixedUpdate, the collision and trigger damage handlers and onUnattack until the
        // enemy runs again.
        m_runing = 0;
    }    
}
