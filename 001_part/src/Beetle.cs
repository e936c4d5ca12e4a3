/*
 * Drives one beetle enemy as a state machine that FixedUpdate runs through GetState, switching on
 * state (SPAWN, WANDER, PURSUE, ATTACK, RECOIL) and, inside ATTACK, on attackState, which steps
 * through size-up, tell, lunge, an optional stick to the helmet camera, recovery and delay. The
 * planners (Wander, Pursue, WallAvoidance, PerformTell) write the shared fields targetPosition,
 * speed, RotationSmooth and DesiredVelocity. The movers (MoveToTarget along a NewNodeControl path,
 * or SimpleMoveToTarget straight at the target in hive mode) and SteerToTarget read those fields
 * and push the rigidbody. Hover holds the body at GroundHeight above the ground layer, and
 * OrientToGround tilts it to the hit normal. Damage arrives as positional ArrayList messages
 * (TakeDamage, MonsterHit, _Explosion), drops the beetle into RECOIL and ends in Kill, which
 * spawns gore, may drop a gem, adds xp and destroys the object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Beetle : MonoBehaviour {
    [Header("State")]
    public EnemyType type = EnemyType.BEETLE_NORMAL;
    /// <summary>
    /// Start overwrites this with SPAWN, so the inspector value only matters before Start runs.
    /// </summary>
    public State state = State.WANDER;
    /// <summary>
    /// SetTarget calls GetDestination on this, so it must be assigned (normally through
    /// AssignPathControl) before WANDER or non-hive PURSUE replans.
    /// </summary>
    public NewNodeControl control;
    /// <summary>
    /// Start switches light probes off on each renderer, and Stick/UnStick move every mesh between
    /// the GUI and Enemy layers.
    /// </summary>
    public Renderer[] meshes;

    [Header("Life")]
    public int HitPoints = 100;
    public float attackDamage = 2.5f;
    public float HitForce = 100f;
    /// <summary>
    /// Shared by every mover as the force magnitude; Wander, Pursue and WallAvoidance overwrite it,
    /// and Seek eases it toward NewSpeed.
    /// </summary>
    public float speed = 10f;
    public float SpeedSmooth = 5f;
    public float MovementSmooth = 3f;
    public float RotationSmooth = 3f;
    public float turnSpeed = 1.2f;
    /// <summary>
    /// Seek scales speed down inside this radius, for example to half at 4 units when it is 8.
    /// </summary>
    public float ArriveDistance = 8f;
    /// <summary>
    /// Ground rays start this far above the pivot so they begin above the surface; SpawnDirt's ray
    /// is six times as long, 30 units with the default of 5.
    /// </summary>
    public float raycastHeight = 5f;
    /// <summary>
    /// Added to the ground hit height in Hover and GetGroundY, so the negative default keeps the
    /// pivot slightly below the surface.
    /// </summary>
    public float GroundHeight = -0.4f;
    public LayerMask GroundLayermask;
    [Header("General")]
    public float GroundRotationSpeed = 10;
    [Header("Wander")]
    public float AlertRange = 25f;
    public float WanderSpeed = 50f;
    /// <summary>
    /// Seconds between Wander replans; each replan requests a new path.
    /// </summary>
    public float WanderRate = 0.5f;
    public float WanderDistance = 35f;
    public float WanderRadius = 15f;
    public float WanderRotation = 1f;
    [Header("Pursue")]
    public float PursueRate = 0.5f;
    public float PursueSpeed = 20f;
    public float PursueRotation = 5f;
    [Header("Attack")]
    public float AttackRange = 30f;
    public float HitDistance = 5f;
    public float AttackSpeed = 35f;
    public float RetreatSpeed = 15f;
    public float AttackRotation = 7f;
    /// <summary>
    /// Replaced from stats in Start; CaveAttack uses it as the wait before the DELAY substate may
    /// start a new attack.
    /// </summary>
    public float AttackRate = 2f;
    public bool isAttacking = false;
    /// <summary>
    /// Lunge force applied in Acceleration mode by CaveAttack; UnStick uses half of it to throw the
    /// beetle off the helmet.
    /// </summary>
    public float explosionForce = 10000f;
    public float bounceOffForce = 80f;

    public float tellRotationAmount = 30f; //length of the beetles tell in degrees
    public float tellRotationSpeed = 40f; //speed of the beetles tell rotation
    public float tellDecayRate = 2.5f; //exp decay rate of the beetles tell rotation

    public float sizeUpTime = 1f; //Time the beetle waits before starting the attack sequence

    /// <summary>
    /// Only read while state is ATTACK; ChangeState resets it to SIZEUP on each entry into ATTACK.
    /// </summary>
    public AttackState attackState = AttackState.SIZEUP;
    /// <summary>
    /// These and the stick fields below hold absolute Time.time deadlines, compared against
    /// Time.time in GetState.
    /// </summary>
    float timeUntilRecover;
    float timeToRecover;
    float nextDirtSpawn;
    float tellStartTime;
    float timeToSizeUp;

    public float stickToHelmetTime = 3.0f;
    public float stickHurtRate = 0.8f;
    public float stickHurtDamage = 0.5f;
    float m_nextStickHurtTime;
    float m_timeToUnstick;
    Vector3 m_stickVector;

    /// <summary>
    /// Passed unchanged to control.GetDestination in SetTarget.
    /// </summary>
    public IOAS_struct IOAS;

    public float EvadeRate = 1f;
    public float EvadeDistance = 300f;
    public float HidingRate = 2f;
    public float HideSpeed = 20f;
    public float HideDistance = 5f;
    public float HitSpeed = 20f;
    public float HitDuration = 0.2f;
    /// <summary>
    /// The forward wall ray in WallAvoidance uses half this length and the two diagonal rays the
    /// full length.
    /// </summary>
    public float WallDistance = 50.0f;
    public float WallAvoidanceRate = 0.1f;
    public LayerMask WallLayermask;
    public float wallAvoidanceOriginHeight = 5.0f;
    public float wallAvoidanceStrength = 320.0f;
    public float wallAvoidanceSmooth = 25.0f;
    public float MinSperationDist = 10f;
    public float SperationRate = 0.2f;
    public float SperationSpeed = 8f;
    public AudioSourcePlayer Sound;
    public AudioClip Clip_Scream;
    public Transform[] Gore;
    public ParticleSystem Sand;
    public Transform GemPrefab;
    /// <summary>
    /// Probabilities from 0 to 1; Kill picks the hive or terrain value from GameController.mode.
    /// </summary>
    public float gemDropChanceTerrain = 0.04f;
    public float gemDropChanceHive = 0.14f;


    float nextSandCheck;
    bool dead = false;
    float NewSpeed;
    /// <summary>
    /// Allocates the lists in the constructor so the Clear and Add calls in Kill,
    /// SelectHidingLocation and SelectStructureLocation never meet null.
    /// </summary>
    public Beetle() {
        tempList = new System.Collections.ArrayList();
        path = new List<Vector3>();
        HidingPositionList = new System.Collections.ArrayList();
        StructurePositionList = new System.Collections.ArrayList();
    }
    Vector3 targetPosition;
    Transform playerTarget;
    Vector3 playerFuturePosition;
    float HitRecover;
    System.Collections.ArrayList tempList;
    [Header("Debug")]
    public bool DebugMode = false;
    /// <summary>
    /// Editor gizmos, drawn only while DebugMode is set: the current target, plus range circles for
    /// the active state.
    /// </summary>
    public virtual void OnDrawGizmos() {
        if (DebugMode) {
            if (currNode != null) {
                Gizmos.color = Color.green;
                Gizmos.DrawSphere(targetPosition, 0.5f);
            }
            Gizmos.color = Color.blue;
            if (targetPosition != null) Gizmos.DrawLine(this.transform.position, targetPosition);
            switch(state) {
            case State.WANDER:
                DebugExtension.DrawCircle(this.transform.position + this.transform.forward * WanderDistance, Vector3.up, Color.blue, WanderRadius);
                DebugExtension.DrawCircle(this.transform.position, Vector3.up, new Color(1, 0.5f, 0), AlertRange);
                break;
            case State.PURSUE:
                DebugExtension.DebugArrow(this.transform.position, dir, Color.red, 0);
                DebugExtension.DrawCircle(this.transform.position, Vector3.up, Color.red, AttackRange);
                break;
            case State.ATTACK:
                DebugExtension.DrawCircle(this.transform.position, Vector3.up, Color.blue, AttackRange);
                break;
            case State.RECOIL:
                break;
            case State.DEAD:
                break;
            }
        }
    }
    public virtual void Awake() {}
    Vector3 dir = Vector3.zero;
    // Use this for initialization
    public virtual void Start() {
        // Maps the enemy type to the stats key, and any type not listed keeps "Beetle".
        string beetleType = "Beetle";
        switch(type) {
        case EnemyType.BEETLE_NORMAL:
            beetleType = "Beetle";
            break;
        case EnemyType.BEETLE_ALBINO:
            beetleType = "BeetleAlbino";
            break;
        case EnemyType.BEETLE_CHIEF:
            beetleType = "BeetleChief";
            break;
        }
        // When the lookup returns null, the inspector values for hit points, speed, damage, rates
        // and xp stay in force.
        EnemyStats stats = MissionGlobals.GetEnemyInfo(beetleType);
        if (stats != null) {
            HitPoints = stats.hp;
            PursueSpeed = stats.speed;
            attackDamage = stats.attackDamage;
            AttackRate = stats.attackRatePlayer;
            gemDropChanceTerrain = stats.gemDropChanceTerrain;
            gemDropChanceHive = stats.gemDropChanceHive;
            xp = stats.xp;
        }
        state = State.SPAWN;
        // Both branches assign false, so light probes end up off on every mesh whatever the level.
        for (int i = 0; i < meshes.Length; i++) {
            if (LevelManager.HiveLevel) meshes[i].useLightProbes = false;
            else meshes[i].useLightProbes = false;
        }
        // In hive levels the sand is stopped and emission disabled; PlaySand also refuses to start
        // it there.
        if (LevelManager.HiveLevel) {
            StopSand();
            Sand.enableEmission = false;
        }
        Sand.startColor = FXManager.LevelSurfaceColor;
        PlaySand();
        // Kept kinematic until the first SPAWN tick whose downward ray finds something, so physics
        // does not act while the beetle is still being placed.
        rigidbody.isKinematic = true;
        dead = false;
        Messenger.use.Listen("gameplay",this);
    }
    Vector3 currNode;
    int nodeIndex = 0;
    List<Vector3> path;
    /// <summary>
    /// Points the target at the player and enters PURSUE; the SPAWN case calls it once ground is
    /// found.
    /// </summary>
    public virtual void PlayerPursue() {
        targetPosition = PlayerOsiris.transform.position;
        ChangeState(State.PURSUE);
    }
    public virtual void AssignPathControl(NewNodeControl newControl) {
        control = newControl;
    }
    bool inHive = false;
    /// <summary>
    /// Makes PURSUE use direct movement with WallAvoidance in place of path following.
    /// </summary>
    public virtual void SetToHiveAI() {
        inHive = true;
    }
    public virtual void FixedUpdate() {
        // Kill sets dead before destroying the object, so no state logic runs after death.
        if (dead) return;
        GetState();
    }
    /// <summary>
    /// Skipped during a lunge, when CaveAttack has cleared the rotation constraints and the
    /// rigidbody owns rotation. Otherwise the body turns from its current up to groundNormal by a
    /// lerp factor of deltaTime times GroundRotationSpeed, which is 0.2 of the remaining turn per
    /// call at 10 and 0.02 s.
    /// </summary>
    public virtual void OrientToGround() {
        if (state == State.ATTACK && attackState == AttackState.ATTACKING) return;
        Quaternion toRot = Quaternion.FromToRotation(this.transform.up, groundNormal);
        toRot *= this.transform.rotation;
        transform.rotation = Quaternion.Lerp(this.transform.rotation, toRot, Time.deltaTime * GroundRotationSpeed);
    }
    Quaternion groundRotation;
    Vector3 groundNormal;
    Vector3 previousPos;
    public virtual void GetState() {
        switch(state) {
        case State.SPAWN:
            // Lifts the beetle 0.1 units per tick until a downward ray with no mask or length
            // limit hits any collider, then releases physics and starts pursuing.
            this.transform.position = new Vector3(transform.position.x, this.transform.position.y + 0.1f, transform.position.z);
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(this.transform.position, -Vector3.up, out hit)) {
                rigidbody.isKinematic = false;
                PlayerPursue();
            }
            break;
        case State.WANDER:
            Hover();
            OrientToGround();
            // The empty branch means Wander replans only after nextWander; in between the beetle
            // keeps following the current path.
            if (Time.time <= nextWander) {

            } else {
                Wander();
            }
            if (Vector3.Distance(transform.position, PlayerOsiris.transform.position) < AlertRange) {
                ChangeState(State.PURSUE);
            }
            if (path != null) {
                MoveToTarget();
                SteerToTarget();
            }
            break;
        case State.PURSUE:
            Hover();
            OrientToGround();
            // playerTarget is set here and read by CheckWanderRange, Evade, SelectHidingLocation
            // and GetPlayerPosition, which therefore depend on a PURSUE tick having run first.
            playerTarget = PlayerOsiris.transform;
            // Beyond 500 units the beetle drops back to WANDER.
            CheckWanderRange();
            if (inHive) {
                // Wall rays are throttled to once per WallAvoidanceRate, and DesiredVelocity keeps
                // its last value between calls.
                if (Time.time > nextWallAvoidance) WallAvoidance();
                SimpleMoveToTarget();
                SteerToTarget();
                if (Vector3.Distance(transform.position, PlayerOsiris.transform.position) < AttackRange) ChangeState(State.ATTACK); //vector3.distance is slower than sqrMagnitude, but better at knowing we are close
            } else {
                if (Time.time <= nextPursue) {

                } else {
                    Pursue();
                }
                if (Vector3.Distance(transform.position, PlayerOsiris.transform.position) < AttackRange) {
                    ChangeState(State.ATTACK); //vector3.distance is slower than sqrMagnitude, but better at knowing we are close
                }
                if (path != null) {
                    MoveToTarget();
                    SteerToTarget();
                }
            }
            break;
        case State.ATTACK:
            Hover();
            OrientToGround();
            switch(attackState) {
            // Sizing up strafes sideways while turning toward the player; once sizeUpTime has
            // passed since entering ATTACK, StartTell begins the telegraph.
            case AttackState.SIZEUP:
                targetPosition = PlayerOsiris.transform.position;
                Strafe();
                SteerToTarget();
                if (Vector3.Distance(transform.position, PlayerOsiris.transform.position) > AttackRange) {
                    ChangeState(State.PURSUE);
                }
                if (Time.time > timeToSizeUp) StartTell();
                break;
            case AttackState.TELL:
                PerformTell();
                break;
            // CaveAttack runs a single time because it switches the substate to ATTACKING.
            case AttackState.ATTACK:
                CaveAttack();
                break;
            // The lunge lasts one second (the deadline set in CaveAttack), throwing dirt every
            // 0.125 s while near the ground.
            case AttackState.ATTACKING:
                if (Time.time > nextDirtSpawn) SpawnDirt();
                if (Time.time > timeUntilRecover) Recover();
                break;
            // Update_Stick keeps the beetle pinned to the helmet camera until m_timeToUnstick.
            case AttackState.STICK:
                Update_Stick();
                if (Time.time > m_timeToUnstick) UnStick();
                break;
            // Keeps turning toward the player for the 0.5 s Recover allows, then waits in DELAY.
            case AttackState.RECOVERING:
                targetPosition = PlayerOsiris.transform.position;
                if (Time.time > nextDirtSpawn) SpawnDirt();
                SteerToTarget();
                if (Time.time > timeToRecover) {
                    attackState = AttackState.DELAY;
                }
                break;
            case AttackState.DELAY:
                // Re-entering ATTACK through ChangeState resets the substate to SIZEUP and
                // restarts the size-up timer.
                if (Time.time > nextAttack) ChangeState(State.ATTACK);
                break;
            }
            break;
        // StepBack's push lasts 0.1 s, after which velocity is zeroed each tick; after HitDuration
        // the beetle returns to PURSUE.
        case State.RECOIL:
            Hover();
            OrientToGround();
            if (Time.time <= stepBackTime) {

            } else {
                if (!rigidbody.isKinematic) rigidbody.velocity = Vector3.zero;
            }
            if (Time.time > HitRecover) {
                ChangeState(State.PURSUE);
            }
            break;
        }
    }
    GameObject SpawnController;
    /// <summary>
    /// Used for the ReSpawnEnemy request in Hover and the RemoveBeetle notice in Kill.
    /// </summary>
    public virtual void AssignSpawner(GameObject spawner) {
        SpawnController = spawner;
    }

    /// <summary>
    /// Entering ATTACK, including the ATTACK-to-ATTACK call from DELAY, resets the substate and
    /// stops sand; any other state restarts sand through PlaySand.
    /// </summary>
    public virtual void ChangeState(State newState) {
        state = newState;
        if (state == State.ATTACK) {
            attackState = AttackState.SIZEUP;
            timeToSizeUp = Time.time + sizeUpTime;
            StopSand(); //only stop it once. if loop, forces it to replay the sand enable anim.
        } else {
            PlaySand();
        }
    }
    float nextWander;
    float nextWallAvoidance;
    float nextAttack;
    /// <summary>
    /// Picks a point WanderDistance ahead plus a random offset up to WanderRadius, flattened to the
    /// beetle's height. For example, 35 ahead with a radius of 15 gives a point 20 to 50 units
    /// forward. SelectStructureLocation may then replace it with a nearby structure before the path
    /// is requested.
    /// </summary>
    public virtual void Wander() {
        nextWander = Time.time + WanderRate;
        targetPosition = this.transform.position + this.transform.forward * WanderDistance + UnityEngine.Random.onUnitSphere * WanderRadius;
        targetPosition.y = this.transform.position.y;
        SelectStructureLocation();
        speed = WanderSpeed;
        RotationSmooth = WanderRotation;
        SetTarget();
    }
    float nextPursue;
    public virtual void Pursue() {
        // Making the collider a trigger sends contact with the player to OnTriggerEnter rather
        // than OnCollisionEnter.
        SphereCollider coll = this.collider as SphereCollider;
        coll.isTrigger = true;
        nextPursue = Time.time + PursueRate;
        targetPosition = PlayerOsiris.transform.position;
        speed = PursueSpeed;
        RotationSmooth = PursueRotation;
        SetTarget();
    }
    public virtual void SpawnDirt() {
        // Returns at once in hive levels; elsewhere it throttles to at most eight spawns per
        // second.
        if (LevelManager.HiveLevel) return;
        nextDirtSpawn = Time.time + 0.125f;
        RaycastHit hit;
        hit = new RaycastHit();
        Vector3 pos = transform.position;
        pos.y += raycastHeight;
        if (Physics.Raycast(pos, -Vector3.up, out hit, raycastHeight * 6, GroundLayermask)) {
            // Dirt is sent only when the ground hit lies within 2 units of the pivot, so an
            // airborne lunge spawns none.
            if (Vector3.Distance(this.transform.position, hit.point) < 2) {
                System.Collections.ArrayList dirtList = new System.Collections.ArrayList();
                dirtList.Add(hit.point);
                dirtList.Add(hit.normal);
                // FXManager receives a two-item list of hit point then normal.
                LevelManager.FXManager.SendMessage("DirtHitBeetle", dirtList);
            }
        }
    }
    /// <summary>
    /// Eases the height toward the ground by a factor of deltaTime times 15 and stores the ground
    /// normal for OrientToGround. With no ground below, it asks the spawner to respawn this beetle.
    /// </summary>
    public virtual void Hover() {
        RaycastHit hit;
        hit = new RaycastHit();
        Vector3 pos = transform.position;
        pos.y += raycastHeight;
        if (Physics.Raycast(pos, -Vector3.up, out hit, Mathf.Infinity, GroundLayermask)) {
            Debug.DrawLine(pos, hit.point, Color.white);
            float heightLerp = Mathf.Lerp(this.transform.position.y, hit.point.y + GroundHeight, Time.deltaTime * 15);
            this.transform.position = new Vector3(transform.position.x, heightLerp, transform.position.z);
            Debug.DrawRay(hit.point, hit.normal * 15, Color.green);
            groundRotation = Quaternion.FromToRotation(transform.up, hit.normal);
            groundNormal = hit.normal;
            // The Hive_Hallway scene skips the sand colour refresh below.
            if (Application.loadedLevelName == "Hive_Hallway") return;
            if (hit.collider.CompareTag("Terrain")) {
                if (Time.time > nextSandCheck) {
                    nextSandCheck = Time.time + 1.5f;
                    // At most every 1.5 s, and only when quality is not HIGH, the sand colour is
                    // refreshed from the level surface colour.
                    if (DevicePrefs.Quality != "HIGH") Sand.startColor = FXManager.LevelSurfaceColor;
                }
            }
        } else {
            if (SpawnController) SpawnController.SendMessage("ReSpawnEnemy", this.gameObject);
        }
    }
    public virtual void Seek(Vector3 target) {
        // Speed eases toward NewSpeed, and sand plays above 2 and stops below 2.
        speed = Mathf.Lerp(speed, NewSpeed, Time.deltaTime * SpeedSmooth);
        var toTarget = Vector3.Distance(this.transform.position, target);
        if (speed > 2 && Sand.isStopped) {
            Sand.Play();
        }
        if (speed < 2 && Sand.isPlaying) {
            Sand.Stop();
        }
        animation.CrossFade("Walk");
        // Inside ArriveDistance, speed is scaled by distance over ArriveDistance for evade, wander
        // and hide, for example times 0.25 at 2 units of 8. In ATTACK, closer than 5 units, the
        // player is hit, the beetle switches to EVADE, and the next attack is set 0.5 to 2
        // AttackRates away, 1 to 4 s with a rate of 2.
        if (toTarget < ArriveDistance) {
		    switch(state) {
            case State.EVADE:
                speed *= toTarget / ArriveDistance;
                animation.CrossFade("Dance");
                // EVADE turns back into ATTACK only once nextAttack has passed and no wall push is
                // active.
                if (Time.time <= nextAttack || DesiredVelocity != Vector3.zero) {
				} else {
                    ChangeState(State.ATTACK);
                }
                break;
		    case State.ATTACK:
                if (toTarget >= 5) {
				    break;
                }
                else{
                    new MessagePlayerHit(this.transform.position, attackDamage, "Beetle", 20);
                    ChangeState(State.EVADE);
                    nextAttack = Time.time + UnityEngine.Random.Range(AttackRate * 0.5f, AttackRate * 2);
                    break;
                }
		    case State.WANDER:
                speed *= toTarget / ArriveDistance;
                break;
            case State.HIDE:
                speed *= toTarget / ArriveDistance;
                break;
		    }
        } else {
		    switch(state) {
            case State.EVADE:
                // While evading outside ArriveDistance, the next attack keeps being pushed into
                // the future.
                nextAttack = Time.time + UnityEngine.Random.Range(AttackRate * 0.5f, AttackRate * 2);
                break;
            case State.ATTACK:
                break;
            case State.WANDER:
                break;
            case State.HIDE:
                break;
		    }
        }
        targetPosition = target;
    }
    public virtual void ApplyMovement() {
        this.transform.Translate(Vector3.forward * Time.deltaTime * speed);
    }
    public virtual void ApplyMovementStrafe(Vector3 dir) {
        this.transform.Translate(dir * Time.deltaTime * speed, Space.World);
    }
    float stepBackTime;
    /// <summary>
    /// Yaws the beetle by 25 to 70 degrees. The integer Range(1, 3) returns 1 or 2, so the sign is
    /// -1 or +1. A kinematic body only turns; otherwise the hit normal pushes it for 0.1 s.
    /// </summary>
    public  virtual void StepBack(Vector3 pos, Vector3 dir) {
        float angle = UnityEngine.Random.Range(25f, 70f);
        float direction = Mathf.Pow(-1, UnityEngine.Random.Range(1, 3));
        transform.Rotate(Vector3.up * angle * direction, Space.Self);
        if (rigidbody.isKinematic) return;
        rigidbody.velocity = Vector3.zero;
        rigidbody.AddForce(dir * HitForce, ForceMode.Acceleration);
        stepBackTime = Time.time + 0.1f;
    }
    public virtual void Strafe() {
        // The integer Range(0, 2) gives 0 or 1, mapped to -1 or +1, so a side is chosen at random
        // each tick and the lerp on dir smooths the jitter. The force is half the current speed.
        Vector3 targetDir = this.transform.right * (UnityEngine.Random.Range(0, 2) * 2 - 1);
        targetDir.Normalize();
        dir = Vector3.Lerp(dir, targetDir, Time.deltaTime * MovementSmooth);
        rigidbody.AddForce(dir * speed / 2);
    }
    public virtual void StartTell() {
        // Records when the tell began, for PerformTell's phases.
        attackState = AttackState.TELL;
        tellStartTime = Time.time;
        SpawnDirt();
    }
    public virtual void PerformTell() { //'tell' that the player is being attacked
        // For the first 0.7 s the heading wobbles with an angle of tellRotationAmount times sin(t
        // times tellRotationSpeed) times exp(-t times tellDecayRate). At t = 0.2 with the defaults
        // this is 30 times sin(8) times exp(-0.5), about 18 degrees. From 0.7 to 1.0 s it re-aims
        // at the player, then it hands over to the lunge.
        float elapsedTime = Time.time - tellStartTime;
        if (elapsedTime < 0.7f) {
            targetPosition = PlayerOsiris.transform.position;
            Vector3 tellVec = (targetPosition - this.transform.position);

            // With a maxMagnitudeDelta of 0 the length is unchanged, and a negative angle rotates
            // the vector away from the right axis.
            tellVec = Vector3.RotateTowards(tellVec, this.transform.right, Mathf.Deg2Rad * tellRotationAmount * Mathf.Sin(elapsedTime * tellRotationSpeed) * Mathf.Exp(-elapsedTime * tellDecayRate), 0f);

            // The rotation applied is the projection of the wobbled vector on the right axis, in
            // degrees, not just its sign.
            float sign = Vector3.Dot(this.transform.right, tellVec);
            this.transform.Rotate(this.transform.up * sign, Space.World);
        } else if(elapsedTime < 1.0f){ //correct the angle while past the tell sec
            SteerToTarget();
        } else {
            attackState = AttackState.ATTACK;
        }
    }
    public virtual void CaveAttack() {
        // A solid collider lets OnCollisionEnter see the player during the lunge, and clearing the
        // constraints lets the body tumble.
        SphereCollider coll = this.collider as SphereCollider;
        coll.isTrigger = false;
        rigidbody.constraints = RigidbodyConstraints.None;
        nextAttack = Time.time + AttackRate;
        timeUntilRecover = Time.time + 1;
        // Aims at the player position last stored by PerformTell, flattened, then tilted 15
        // degrees upward and scaled to explosionForce.
        Vector3 attackVec = (targetPosition - this.transform.position);
        attackVec.y = 0;
        Vector3 forceVec = Vector3.RotateTowards(attackVec, Vector3.up, Mathf.Deg2Rad * 15, 0f).normalized * explosionForce;
        rigidbody.AddForce(forceVec, ForceMode.Acceleration);
        attackState = AttackState.ATTACKING;
    }
    public virtual void Recover() {
        // Returns to a trigger collider with rotation frozen, and keeps turning toward the player
        // for 0.5 s.
        SphereCollider coll = this.collider as SphereCollider;
        coll.isTrigger = true;
        rigidbody.constraints = (RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ);
        timeToRecover = Time.time + 0.5f;
        attackState = AttackState.RECOVERING;
    }
    /// <summary>
    /// stick is a direction in the camera's local space. The beetle is moved to the GUI layer and
    /// placed 6.5 units out along that direction from the helmet camera. It hurts the player every
    /// stickHurtRate for stickToHelmetTime seconds.
    /// </summary>
    public virtual void Stick(Vector3 stick) {
        m_stickVector = stick;
        m_nextStickHurtTime = Time.time + stickHurtRate;
        m_timeToUnstick = Time.time + stickToHelmetTime;
        attackState = AttackState.STICK;
        SphereCollider coll = this.collider as SphereCollider;
        coll.isTrigger = true;
        rigidbody.constraints = (RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ);
        for (int i = 0; i < meshes.Length; i++) meshes[i].gameObject.layer = LayerMask.NameToLayer("GUI");
        this.transform.position = GameController.Me.HelmetFPSCamera.transform.position + GameController.Me.HelmetFPSCamera.transform.TransformDirection(m_stickVector) * 6.5f;
        this.transform.forward = Vector3.up;
        this.transform.up = GameController.Me.HelmetFPSCamera.transform.TransformDirection(m_stickVector);
    }
    public virtual void Update_Stick() {
        // Re-pins the pose each tick so the beetle follows the helmet camera as it moves.
        this.transform.position = GameController.Me.HelmetFPSCamera.transform.position + GameController.Me.HelmetFPSCamera.transform.TransformDirection(m_stickVector) * 6.5f;
        this.transform.forward = Vector3.up;
        this.transform.up = GameController.Me.HelmetFPSCamera.transform.TransformDirection(m_stickVector);
        if (Time.time >= m_nextStickHurtTime) {
            m_nextStickHurtTime = Time.time + stickHurtRate;
            // The zero direction and last argument of 0 differ from the lunge hit, which passes a
            // direction and 20.
            new MessagePlayerHit(Vector3.zero, stickHurtDamage, "Beetle", 0);
        }
    }
    public virtual void UnStick() {
        // Restores the Enemy layer, places the beetle 2 units in front of the main camera, throws
        // it forward with half explosionForce, then runs Recover, which freezes rotation again.
        for (int i = 0; i < meshes.Length; i++) meshes[i].gameObject.layer = LayerMask.NameToLayer("Enemy");
        this.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 2;
        this.transform.forward = Vector3.up;
        this.transform.up = Camera.main.transform.forward;
        SphereCollider coll = this.collider as SphereCollider;
        rigidbody.constraints = RigidbodyConstraints.None;
        Vector3 forceVec = Camera.main.transform.forward * explosionForce / 2f;
        rigidbody.AddForce(forceVec, ForceMode.Acceleration);
        Recover();
    }
    public virtual void PlaySand() {
        // Does nothing in hive levels or when the sand is already playing, so repeated calls do
        // not restart the effect.
        if (!Sand.isPlaying && !LevelManager.HiveLevel) Sand.Play();
    }
    public virtual void StopSand() {
        Sand.Stop();
    }
    public virtual void PlayAnim() {
        if (!this.animation.IsPlaying("Walk")) this.animation.CrossFade("Walk");
    }
    public virtual void StopAnim() {
        this.animation.Stop();
    }
    Vector3 DesiredVelocity = Vector3.zero;
    /// <summary>
    /// Casts three rays from wallAvoidanceOriginHeight above the pivot: forward at half
    /// WallDistance, and forward-left and forward-right at full length. Each hit adds a push scaled
    /// by one over the hit distance, pushing back for the front ray and toward the opposite side
    /// for a diagonal. For example, a left hit at 10 units adds right/10, which is 32 units of
    /// DesiredVelocity at a strength of 320. No hits leave DesiredVelocity at zero.
    /// </summary>
    public virtual void WallAvoidance() {
        targetPosition = PlayerOsiris.transform.position;
        speed = PursueSpeed;
        RotationSmooth = wallAvoidanceSmooth;
        Vector3 pos = transform.position;
        pos.y += wallAvoidanceOriginHeight;
        nextWallAvoidance = Time.time + WallAvoidanceRate;
        Vector3 push = Vector3.zero;
        RaycastHit hit;
        hit = new RaycastHit();
        Debug.DrawRay(pos, this.transform.forward * WallDistance * 0.5f, Color.green);
        Debug.DrawRay(pos, this.transform.TransformDirection(new Vector3(-0.5f, 0, 0.5f)) * WallDistance, Color.green);
        Debug.DrawRay(pos, this.transform.TransformDirection(new Vector3(0.5f, 0, 0.5f)) * WallDistance, Color.green);
        if (Physics.Raycast(pos, this.transform.forward, out hit, WallDistance * 0.5f, WallLayermask)) {
            push += - this.transform.forward / hit.distance;
        }
        if (Physics.Raycast(pos, this.transform.TransformDirection(new Vector3(-0.5f, 0, 0.5f)), out hit, WallDistance, WallLayermask)) {
            push += transform.right / hit.distance;
        }
        if (Physics.Raycast(pos, this.transform.TransformDirection(new Vector3(0.5f, 0, 0.5f)), out hit, WallDistance, WallLayermask)) {
            push += -transform.right / hit.distance;
        }
        DesiredVelocity = push * wallAvoidanceStrength;
        Debug.DrawRay(pos, DesiredVelocity, Color.yellow);
        GetGroundY();
    }
    public virtual void SetTarget() {
        // nodeIndex starts at 1, so MoveToTarget never steers toward path[0].
        path = control.GetDestination(this.transform.position, targetPosition, IOAS);
        nodeIndex = 1;
    }
    public virtual void MoveToTarget() {
        if (DebugMode) {
            for (int i = 0; i < path.Count - 1; i++) {
                Debug.DrawLine(path[i], path[i + 1], Color.white, 0.01f);
            }
            Debug.DrawRay(transform.position, dir * 5, Color.red);
            Debug.DrawRay(transform.position, transform.forward * 5, Color.blue);
        }
        // Advances to the next node within 0.75 units on the flattened plane. Once the index
        // passes the end, currNode keeps the last node.
        if (nodeIndex < path.Count) {
            currNode = path[nodeIndex];
            currNode.y = this.transform.position.y;
            if (Vector3.Distance(this.transform.position, currNode) < 0.75f) {
                nodeIndex++;
            }
        }
        // The wall push is added before normalising, so a strong push can outweigh the path
        // direction.
        Vector3 targetDir = (currNode - this.transform.position + DesiredVelocity);
        targetDir.Normalize();
        dir = Vector3.Lerp(dir, targetDir, Time.deltaTime * MovementSmooth);
        rigidbody.AddForce(dir * speed);
    }
    int noMovementCounter = 0;
    public virtual void SimpleMoveToTarget() {
        Vector3 targetDir = (targetPosition - this.transform.position + DesiredVelocity);
        targetDir.Normalize();
        dir = Vector3.Lerp(dir, targetDir, Time.deltaTime * MovementSmooth);
        Debug.DrawRay(this.transform.position, dir * speed, new Color(1,0,1));
        rigidbody.AddForce(dir * speed);
        // A squared velocity under 1 means moving slower than 1 unit per second; the counter wraps
        // to 0 after passing 60 such ticks.
        if (rigidbody.velocity.sqrMagnitude < 1) {
            noMovementCounter++;
            if (noMovementCounter > 60) noMovementCounter = 0;
        }
        else noMovementCounter = 0;
    }
    public virtual void SteerToTarget() {
        // Turns about the beetle's up axis at a rate proportional to the sideways offset of the
        // target: offset 10 with RotationSmooth 5 turns 50 degrees per second. A positive offset,
        // target to the right, turns right.
        Vector3 toTarget = targetPosition - this.transform.position;
        float sideOffset = Vector3.Dot(this.transform.right, toTarget);
        transform.Rotate(this.transform.up * sideOffset * RotationSmooth * Time.deltaTime, Space.World);
    }
    public virtual void UpdateDesiredVelocity(Vector3 force) {
        // Lets outside code set the offset that MoveToTarget, SimpleMoveToTarget and Seek read.
        DesiredVelocity = force;
    }
    float nextEvade;
    public virtual void Evade() {
        nextEvade = Time.time + EvadeRate;
        // Aims EvadeDistance away from the player along the line through the beetle; this needs
        // playerTarget set.
        targetPosition = playerTarget.position + Vector3.Normalize(transform.position - playerTarget.position) * EvadeDistance;
        GetGroundY();
        NewSpeed = HideSpeed;
    }
    /// <summary>
    /// Casts down from 20 units above the target and snaps the target height to the ground plus
    /// GroundHeight; with no hit the height is left unchanged.
    /// </summary>
    public virtual void GetGroundY() {
        RaycastHit hit;
        hit = new RaycastHit();
        Vector3 pos = targetPosition;
        pos.y += 20;
        if (Physics.Raycast(pos, -Vector3.up, out hit, Mathf.Infinity, GroundLayermask)) {
            Debug.DrawLine(pos, hit.point, Color.white);
            targetPosition.y = hit.point.y + GroundHeight;
        }
    }
    float nextHide;
    System.Collections.ArrayList HidingPositionList;
    System.Collections.ArrayList StructurePositionList;
    public virtual void SelectHidingLocation() {
        nextHide = Time.time + HidingRate;
        HidingPositionList.Clear();
        // Each obstacle yields a point on its far side from the player, pushed out by its render
        // bounds extents plus HideDistance.
        for(int i = 0; i < ObstacleSet.ObstacleList.Count; i++) {
            Transform tempObStransform = ObstacleSet.ObstacleList[i] as Transform;
            float hideOffset = tempObStransform.renderer.bounds.extents.magnitude + HideDistance;
            Vector3 toObStNorm = Vector3.Normalize(tempObStransform.position - playerTarget.position);
            HidingPositionList.Add(tempObStransform.position + toObStNorm * hideOffset);
        }
        // 300 acts both as the search limit and as the marker for "nothing found", in which case
        // the beetle evades at wander speed.
        float closestDist = 300f;
        int closestIndex = new int();
        for (int h = 0; h < HidingPositionList.Count; h++) {
            float tempDist = Vector3.Distance((Vector3)HidingPositionList[h], transform.position);
            if (tempDist < closestDist) {
                closestDist = tempDist;
                closestIndex = h;
            }
        }
        if (closestDist == 300f) {
            ChangeState(State.EVADE);
            NewSpeed = WanderSpeed;
        } else {
            targetPosition = (Vector3)HidingPositionList[closestIndex];
            GetGroundY();
            NewSpeed = HideSpeed;
        }
    }
    /// <summary>
    /// Replaces the wander target with the nearest structure within 150 units. Within 10 units it
    /// also sends that structure 4 damage on each Wander call.
    /// </summary>
    public virtual void SelectStructureLocation() {
        StructurePositionList.Clear();
        for (int i = 0; i < StructureSet.StructureList.Count; i++) {
            Transform tempstructransform = (Transform)StructureSet.StructureList[i];
            StructurePositionList.Add(tempstructransform.position);
        }
        float closestStruct = 150.0f;
        int closestIndex = new int();
        for (int h = 0; h < StructurePositionList.Count; h++) {
            float tempstructdist = Vector3.Distance((Vector3)StructurePositionList[h], transform.position);
            Debug.DrawLine(transform.position, (Vector3)StructurePositionList[h], Color.cyan);
            if (tempstructdist < closestStruct) {
                closestStruct = tempstructdist;
                closestIndex = h;
            }
        }
        if (closestStruct < 150.0f) {
            targetPosition = (Vector3)StructurePositionList[closestIndex];
            GetGroundY();
            if (closestStruct < 10) {
                Transform tmpTransform = (Transform)StructureSet.StructureList[closestIndex];
                tmpTransform.gameObject.SendMessage("TakeDamage", 4f);
            }
        }
    }
    public virtual void CheckEvadeRange() {
        if (Vector3.Distance(transform.position, playerTarget.position) < AlertRange) {
            ChangeState(State.EVADE);
        }
    }
    public virtual void CheckWanderRange() {
        // 500 units is the fixed leash distance for PURSUE.
        if (Vector3.Distance(transform.position, playerTarget.position) > 500) {
            ChangeState(State.WANDER);
        }
    }
    public virtual void GetPlayerPosition() {
        // The predicted point is the player's position plus its forward axis times its local
        // forward speed, one second ahead. targetPosition itself still takes the current position.
        float localZVel = playerTarget.InverseTransformDirection(playerTarget.rigidbody.velocity).z;
        playerFuturePosition = playerTarget.position + playerTarget.forward * localZVel;
        targetPosition = playerTarget.position;
        NewSpeed = AttackSpeed;
        GetGroundY();
    }
    Transform testTarget;
    /// <summary>
    /// The look rotation is composed into the stored groundRotation field, and the beetle slerps
    /// toward the result at turnSpeed.
    /// </summary>
    public virtual void ApplySteering() {
        Quaternion lookRot = Quaternion.LookRotation(targetPosition - this.transform.position);
        groundRotation *= lookRot;
        transform.rotation = Quaternion.Slerp(this.transform.rotation, groundRotation, Time.deltaTime * turnSpeed);
    }
    public virtual void ApplySteeringStrafe(Vector3 lookTargetPos) {
        Quaternion lookRot = Quaternion.LookRotation(lookTargetPos - this.transform.position);
        groundRotation *= lookRot;
        transform.rotation = Quaternion.Slerp(this.transform.rotation, groundRotation, Time.deltaTime * turnSpeed);
    }
    public virtual void OnCollisionEnter(Collision col) {
        // Only a lunge in progress reacts. Velocity is reflected with its vertical part kept
        // non-negative and scaled by bounceOffForce, and the player is hit along the
        // beetle-to-player direction.
        if (state == State.ATTACK && attackState == AttackState.ATTACKING) {
            if (col.collider.CompareTag("Player") || col.collider.CompareTag("FPSPlayer")) {
                Vector3 bounceVec = -this.rigidbody.velocity;
                bounceVec.y = Mathf.Abs(bounceVec.y); //make sure we don't bounce into the ground
                this.rigidbody.AddForce(bounceVec * bounceOffForce, ForceMode.Acceleration);
                new MessagePlayerHit((col.transform.position - transform.position).normalized, attackDamage, "Beetle", 20);
                if (col.collider.CompareTag("FPSPlayer")) {
                    Vector3 attackDir = (transform.position - Camera.main.transform.position).normalized;
                    // A dot product above 0.5 means the beetle is within about 60 degrees of the
                    // camera's view direction; only then does it stick, using the flattened
                    // direction expressed in camera space.
                    if (Vector3.Dot(Camera.main.transform.forward, attackDir) > 0.5f) {
                        attackDir.y = 0;
                        attackDir.Normalize();
                        Stick(Camera.main.transform.InverseTransformDirection(attackDir));
                    }
                }
            }
        }
    }
    public virtual void OnTriggerEnter(Collider other) {
        // Reached while the collider is a trigger, so any ATTACK substate other than the lunge can
        // hurt on contact.
        if (state == State.ATTACK) {
            if (other.CompareTag("Player") || other.CompareTag("FPSPlayer")) {
                new MessagePlayerHit((other.transform.position - this.transform.position).normalized, attackDamage, "Beetle", 20);
            }
        }
    }
    /// <summary>
    /// Expects [0] hit position, [1] heading, [3] weapon name, [4] surface normal and [5] damage;
    /// [2] is not read. A "missile" kills outright. Otherwise damage is truncated through the int
    /// cast, so 100 minus 12.7 leaves 87.
    /// </summary>
    public virtual void TakeDamage(ArrayList val) {
        Vector3 pos = (Vector3)val[0];
        Vector3 heading = (Vector3)val[1];
        Vector3 normal = (Vector3)val[4];
        float damage = Convert.ToSingle(val[5]);
        heading.y = 0;
        Quaternion quat = Quaternion.FromToRotation(Vector3.forward, heading);
        LevelManager.FXManager.SendMessage("BloodHit", val, SendMessageOptions.DontRequireReceiver);
        // No scream while already recoiling, so rapid hits do not stack screams.
        if (state != State.RECOIL) Sound.PlayOneShot(Clip_Scream);
        string weaponName = val[3] as string;
        if (weaponName == "missile") HitPoints = 0;
        else HitPoints = (int)(HitPoints - damage);
        ChangeState(State.RECOIL);
        HitRecover = Time.time + HitDuration;
        new MessageAlertNeighbors(this.transform.position);
        // The normal drives the push-back, and Kill runs after StepBack has been applied.
        StepBack(pos, normal);
        if (HitPoints <= 0) Kill(normal, pos);
    }
    /// <summary>
    /// Same as TakeDamage except that a beetle still in SPAWN takes the damage but stays in SPAWN,
    /// without a scream, recoil or step back.
    /// </summary>
    public virtual void MonsterHit(ArrayList val) {
        Vector3 pos = (Vector3)val[0];
        Vector3 heading = (Vector3)val[1];
        Vector3 normal = (Vector3)val[4];
        float damage = Convert.ToSingle(val[5]);
        heading.y = 0;
        Quaternion quat = Quaternion.FromToRotation(Vector3.forward, heading);
        LevelManager.FXManager.SendMessage("BloodHit", val, SendMessageOptions.DontRequireReceiver);
        if (state != State.SPAWN && state != State.RECOIL) Sound.PlayOneShot(Clip_Scream);
        string weaponName = val[3] as string;
        if (weaponName == "missile") HitPoints = 0;
        else HitPoints = (int)(HitPoints - damage);
        if (state != State.SPAWN) {
            ChangeState(State.RECOIL);
            HitRecover = Time.time + HitDuration;
        }
        new MessageAlertNeighbors(this.transform.position);
        if (state != State.SPAWN) StepBack(pos, normal);
        if (HitPoints <= 0) Kill(normal, pos);
    }
    public virtual void _Explosion(MessageExplosion msg) {
        float distance = Vector3.Distance(this.transform.position, msg.position);
        print(distance + " " + msg.radius);
        if (distance < msg.radius) {
            // The heading gets an upward bias of 5 units and fills both the heading and normal
            // slots, so StepBack pushes the beetle away from the blast and upward.
            Vector3 heading = (transform.position - msg.position + Vector3.up * 5).normalized;
            System.Collections.ArrayList dammsg = new System.Collections.ArrayList();
            dammsg.Add(msg.position);
            dammsg.Add(heading);
            dammsg.Add("enemy");
            // "bomb" is not "missile", so explosion damage follows the falloff rather than killing
            // outright.
            dammsg.Add("bomb");
            dammsg.Add(heading);
            // Explosion damage is 500 times the distance left to the edge over radius, so it falls
            // toward the edge: 500 at the centre and 250 at half the radius.
            dammsg.Add(500 * (msg.radius - distance) / msg.radius);
            TakeDamage(dammsg);
        }
    }
    public int xp = 50;
    public virtual void Kill(Vector3 heading, Vector3 position) {
        // Both guards make repeated calls harmless; setting dead also stops FixedUpdate for any
        // frames before destruction.
        if (state == State.DEAD) return;
        state = State.DEAD;
        if (dead) return;
        dead = true;
        // FXManager receives position then heading.
        tempList.Clear();
        tempList.Add(position);
        tempList.Add(heading);
        // SpawnController is only set through AssignSpawner; a beetle without a spawner has no
        // list to leave.
        if (SpawnController) SpawnController.SendMessage("RemoveBeetle", this);
        LevelManager.FXManager.SendMessage("BigBloodHit", tempList, SendMessageOptions.DontRequireReceiver);
        int length = Gore.Length;
        // Each gore prefab spawns within 2 units, scaled to the beetle's x scale, and is thrown
        // along the heading with 0.5 up. The integer Range gives a force of 2000 to 6999, plus an
        // explosion force and a random spin.
        for (int i = 0; i < length; i++) {
            Transform gore = Instantiate(Gore[i], this.transform.position + UnityEngine.Random.insideUnitSphere * 2, Quaternion.identity) as Transform;
            gore.localScale = Vector3.one * this.transform.localScale.x;
            Vector3 force = (heading + new Vector3(0, 0.5f, 0)) * UnityEngine.Random.Range(2000, 7000);
            gore.rigidbody.AddForce(force);
            gore.rigidbody.AddExplosionForce(1000, position, 0, 2);
            gore.rigidbody.AddTorque(UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(-100, 100));
        }
        float randVal = UnityEngine.Random.value;
        // A gem drops when the random value exceeds one minus the chance: with 0.04 the bound is
        // 0.96, about a 4 percent drop.
        float bound = 1 - (GameController.mode == ActionMode.Hive ? gemDropChanceHive : gemDropChanceTerrain);
        if (randVal > bound) {
            Transform gem = Instantiate(GemPrefab, this.transform.position + Vector3.up * 3, Quaternion.identity) as Transform;
            gem.rigidbody.AddForce(Vector3.up * 300);
            gem.rigidbody.AddTorque(UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(-5000, 5000));
        }
        GameController.XPGained += xp;
        Destroy(this.gameObject);
    }
    /// <summary>
    /// Destroys the beetle without gore, gem, xp or spawner notice.
    /// </summary>
    public virtual void ManualRemove() {
        Destroy(this.gameObject);
    }
    public virtual void Stop() {
        // GetState has no IDLE case, so the beetle stops acting while FixedUpdate keeps running.
        state = State.IDLE;
    }
    public virtual void Main() {}
}
