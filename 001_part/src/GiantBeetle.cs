/*
 * Drives a hovering beetle enemy that follows the ground and runs a per-physics-step state machine
 * against the player, or against debugTarget when DebugMode is on. IDLE switches to PURSUE inside
 * AlertRange, and PURSUE switches to ATTACK inside AttackRange. ATTACK cycles through its own
 * sub-states: SIZEUP strafes around the target, TELL wobbles and backs off for 0.75 s, and
 * ATTACKING runs the Attack coroutine until it hands control back to SIZEUP. Each FixedUpdate
 * calls Hover first, which samples the ground and stores the normal that OrientToGround then uses;
 * GetState follows, and TestColliders switches body colliders on only while the player aims at the
 * beetle and shoots. The movement helpers share targetPosition, dir, speed, nextAttack and
 * isAttacking, so a value set in one state carries over into the next.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class GiantBeetle : MonoBehaviour {
	[Header("State")]
	public EnemyType type = EnemyType.GIANTBEETLE;
	public State state = State.IDLE;
	public AttackState attackState = AttackState.SIZEUP;
	public NewNodeControl control;
	public KingBeetleAttackState attackType = KingBeetleAttackState.ARMSWING;
	public BeetleLegManager legController;
	public ColliderMaster collisonMaster;
	[Header("Life")]
	public int HitPoints = 100;
	public float attackDamage = 2.5f;
	public float speed = 10.0f;		//Speed towards node
	public float SpeedSmooth = 5.0f;
	public float MovementSmooth = 3.0f;
	public float RotationSmooth = 3.0f;
	public float turnSpeed = 1.2f;	//Speed for turning around walls
	public float ArriveDistance = 8f;	//ArriveDistance to node
	public float raycastHeight = 5.0f;	//Height for overhead raycast
	public float GroundHeight = -0.4f;		//Height off the ground
	public LayerMask GroundLayermask;	//Layer to hover over
	public float undulationSpeed = 2f;
	public float undulationOffset = 2f;
	public Vector3 stepOffsetNormal = Vector3.zero;
	//GENERAL
	[Header("General")]
	public float GroundRotationSpeed = 10.0f;
	//WANDER
	[Header("Wander")]
	public float AlertRange = 25.0f;	//Range in which the AI is alerted
	public float WanderSpeed = 50.0f;		//Speed of the AI when wandering
	public float WanderRate = 0.5f;		//Rate of wander if player is near
	public float WanderDistance = 35.0f;	//Distance to node centre for wander point
	public float WanderRadius = 15.0f;	//Radius of wander circle
	public float WanderRotation = 1.0f;	//Rotation in which AI turns
	//PURSUE
	[Header("Pursue")]
	public float PursueRate = 0.5f;
	public float PursueSpeed = 20.0f;
	public float PursueRotation = 5.0f;
	//ATTACK
	[Header("Attack")]
	public float AttackRange = 30.0f;	//Range in which the AI attacks
	public float TackleSpeed = 30.0f; //Tackle attack speed
	public float HitDistance = 5.0f;
	public float anticDistance = 5.0f;
	public float AttackSpeed = 35.0f;	//Speed of the AI when attacking
	public float RetreatSpeed = 15.0f;
	public float AttackRotation = 7.0f; //Rotation speed when attacking
	public float AttackRate = 1.0f;
	/// <summary>
	/// 0 means the beetle pauses; otherwise it is +1 or -1 from Pow(-1, n) with n in 1..9, so -1
	/// (odd n) comes up 5 times in 9.
	/// </summary>
	private int m_strafeDir;
	private float m_nextStrafeChange;
	public bool isAttacking = false;
	/// <summary>
	/// Time at which TELL began; the wobble curves and the 0.75 s limit are measured from it.
	/// </summary>
	private float m_tellStartTime;

	public IOAS_struct IOAS;

	//COLLISION
	[Header("Collision")]
	public Collider[] BodyColliders;
	public Collider[] AttackColliders;
	public bool CollidersEnabled = false;
	public float CollidersEnabledTime;
	private float CollidersEnabledStartTime;
	public float ColliderCheckTime;
	public float ColliderCheckInterval = 0.5f;
	//EVADE
	public float EvadeRate = 1.0f;
	public float EvadeDistance = 300.0f;
	//HIDE
	public float HidingRate = 2.0f;
	public float HideSpeed = 20.0f;
	public float HideDistance = 5.0f;
	//HIT
	public float HitSpeed = 20.0f;		//Speed at which to jump back when hit
	public float HitDuration = 0.2f;	//Duration of jump
	//AVOID
	public float WallDistance = 30.0f;	//Distance from wall to start avoiding obstacle
	public float WallAvoidanceRate = 0.3f;
	public LayerMask WallLayermask;		//Mask for obstacle wall layer
	public float MinSperationDist = 60.0f;	//Min separation distance
	public float SperationRate = 0.5f;
	public float SperationSpeed = 15.0f;
	//SOUNDS
	public AudioSource Sound;
	public AudioClip Clip_Scream;
	//OTHER
	public Transform[] Gore;		//Gore spawn to use when monster killed
	public ParticleSystem Sand;
	//BONES
	public Transform headBone;
	public Transform torsoBone;
	public Transform tailBone;
	public Transform hipBone;
	public Transform[] sockets;
	public Transform[] rootObjects;
	public Transform[] rootSockets;
	/// <summary>
	/// Static, so all beetles share one value and whichever instance last got a ground hit in Hover
	/// wrote it.
	/// </summary>
	[NonSerialized] public static float BodyGroundY;
	private float nextSandCheck = 0;
	 	
	private float NewSpeed;
	private Vector3 targetPosition;
	//Player
	public Transform playerTarget;
	private Vector3 playerFuturePosition;
	private Transform m_TargetPlayer;
	//Misc Variables
	private float HitRecover = 0.0f;
	public float RegionAngle = 45f;
	public float RegionDistance = 1000f;
	//DEBUG
	[Header("Debug")]
	public bool DebugMode = false;
	public Transform debugTarget;
	private Transform testTarget;
	//MOVEMENT
	private Vector3 dir;
	private Vector3 currNode;
	private int nodeIndex;
	private List<Vector3> path = new List<Vector3>();
	private Vector3 DesiredVelocity = Vector3.zero;
	private float nextWander;
	private float nextPursue;
	private float nextAttack;
	private float nextEvade;
	private float nextHide;
	private Quaternion groundRotation;
	private Vector3 groundNormal;
	private Vector3 previousPos;
	private GameObject SpawnController;
	private Transform[] m_bones = new Transform[2];
	private ArrayList HidingPositionList = new ArrayList();
	private ArrayList StructurePositionList = new ArrayList();
	/// <summary>
	/// Wobble angle applied on the previous step, kept so TELL rotates only by the change each
	/// step.
	/// </summary>
	private float m_lastValue;

	/// <summary>
	/// Draws only in DebugMode: the current target and a line to it, plus the AttackRange circle
	/// while pursuing or attacking.
	/// </summary>
	public virtual void OnDrawGizmos() {
		if (DebugMode) {
			if (currNode != null) {
				Gizmos.color = Color.green;
				Gizmos.DrawSphere(targetPosition, 2f);
			}
			//head target
			Gizmos.color = Color.blue;
			if (targetPosition != null)
				Gizmos.DrawLine(transform.position, targetPosition);

			switch (state) {
			case State.PURSUE:
				DebugExtension.DebugArrow(transform.position, dir, Color.red, 0f, true);
				DebugExtension.DrawCircle(transform.position, Vector3.up, Color.red, AttackRange);
				break;
			case State.ATTACK:
				DebugExtension.DrawCircle(transform.position, Vector3.up, Color.blue, AttackRange);
				break;
			}
		}
	}
	// Use this for initialization
	public virtual void Start () {
		// Reparents the tail to its grandparent so it stops following its old parent;
		// AlignRootArms needs rootSockets to be at least as long as rootObjects.
		tailBone.parent = tailBone.parent.parent;
		AlignRootArms();
		// collisonMaster starts with the same hit points as the beetle.
		collisonMaster.LimbHitPoints = HitPoints;
		//hit colliders
		m_bones[0] = torsoBone;
		m_bones[1] = tailBone;
		Messenger.use.Listen("gameplay", this);
	}
	
	public virtual void AssignPathControl(NewNodeControl newControl) {
		control = newControl;
	}

	/// <summary>
	/// Order matters: Hover refreshes groundNormal before OrientToGround reads it, and movement in
	/// GetState then works from the updated pose.
	/// </summary>
	public virtual void FixedUpdate()
	{
		Hover();
		OrientToGround();
		GetState();
		TestColliders();
	}

	public virtual void OrientToGround() {
		// FromToRotation times the current rotation gives a pose whose up matches the ground
		// normal with heading kept; at a 0.02 s step and speed 10 the lerp covers 20% of the gap.
		Quaternion toRot = Quaternion.FromToRotation(transform.up, groundNormal);
		toRot *= transform.rotation;
		transform.rotation = Quaternion.Lerp(transform.rotation, toRot, Time.deltaTime * GroundRotationSpeed);
	}

	public virtual void AlignRootArms() {
		for(int i = 0; i < rootObjects.Length; i++) {
			rootObjects[i].parent = rootSockets[i];
		}
	}

	public virtual void GetState() {
		switch (state) {
			case State.IDLE:
				// Every target lookup uses this pattern: the player in normal play, debugTarget in
				// DebugMode.
				targetPosition = DebugMode == false ? PlayerOsiris.transform.position : debugTarget.position;
				SteerToTarget();
				var headDir = targetPosition - headBone.position;
				var headRot = Quaternion.LookRotation(headDir);
				headBone.rotation = Quaternion.Lerp(headBone.rotation, headRot, Time.deltaTime * 4);

			if (Vector3.Distance(transform.position, DebugMode == false ? PlayerOsiris.transform.position : debugTarget.position) < AlertRange)
					ChangeState(State.PURSUE);
			break;

		case State.PURSUE:
			headDir = targetPosition - headBone.position;
			headRot = Quaternion.LookRotation(headDir);
			headBone.rotation = Quaternion.Lerp(headBone.rotation, headRot, Time.deltaTime * 4);

			Pursue();
			// ChangeState does not end this step, so the rest of the PURSUE branch still runs once
			// after switching to ATTACK.
			if (Vector3.Distance(transform.position, DebugMode == false ? PlayerOsiris.transform.position : debugTarget.position) < AttackRange)
					ChangeState(State.ATTACK);
			if (!isAttacking)
					ApplyMovement();

				SteerToTarget();

				if (path != null)
					MoveToTarget();

				// Attack triggers turn on only within a quarter of AttackRange, for example 7.5
				// units at the default 30.
				if (Vector3.Distance(transform.position, DebugMode == false ? PlayerOsiris.transform.position : debugTarget.position) < (AttackRange / 4)) {
					ToggleAttackTriggers(true);
				} else {
					ToggleAttackTriggers(false);
				}
			break;

		case State.ATTACK:
			targetPosition = DebugMode == false ? PlayerOsiris.transform.position : debugTarget.position;

			headDir = targetPosition - headBone.position;
			headRot = Quaternion.LookRotation(headDir);

			// In STOMP the body keeps its heading while the head still aims at the target.
			if (attackType != KingBeetleAttackState.STOMP) {
				SteerToTarget();
			}
			switch (attackState) {

			case AttackState.SIZEUP:
					headBone.rotation = Quaternion.Lerp(headBone.rotation, headRot, Time.deltaTime * 4);
					Strafe();

					// Leaving needs more than 1.5 times AttackRange (45 at 30) while entering
					// needs less than 30, so the state does not flicker at the edge.
					if (Vector3.Distance(transform.position, DebugMode == false ? PlayerOsiris.transform.position : debugTarget.position) > (AttackRange * 1.5f)) {
						ChangeState(State.PURSUE);
					}

					// ChangeState set nextAttack to entry time plus AttackRate, so SIZEUP lasts at
					// least AttackRate seconds.
					if (Time.time > nextAttack) {
						attackState = AttackState.TELL;
						m_tellStartTime = Time.time;
						m_lastValue = 0;
					}

				break;
			case AttackState.TELL:
					Vector3 dirToTarget = (targetPosition - transform.position).normalized;
					Vector3 axis = Vector3.Cross(dirToTarget, Vector3.up);

					// Backs straight away from the target at speed divided by 1.25.
					ApplyMovementStrafe(-dirToTarget / 1.25f);
					// Over 0.75 s the wobble frequency rises from 3 to 10 while its size falls
					// from 15 to 5 degrees; SmoothStep clamps past the end.
					float rSpeed = Mathf.SmoothStep(3.0f, 10.0f, (Time.time - m_tellStartTime) / 0.75f);
					float mag = Mathf.SmoothStep(15.0f, 5.0f, (Time.time - m_tellStartTime) / 0.75f);
					float wobble = Mathf.Sin((Time.time - m_tellStartTime) * rSpeed) * mag;
					// Only the difference is applied, so total yaw since TELL began equals the
					// current wobble; going from 4 to 6 degrees turns 2.
					float wobbleDelta = wobble - m_lastValue;
					m_lastValue = wobble;

					transform.Rotate(Vector3.up * wobbleDelta);

					if (Time.time >= (m_tellStartTime + 0.75f)) {
						// StartCoroutine runs Attack up to its first yield at once, and that sets
						// attackState to ATTACKING, so TELL does not start a second one.
						StartCoroutine(Attack());
					}
					break;
				case AttackState.ATTACK:
					if (!isAttacking && Time.time > nextAttack) {
						StartCoroutine(Attack());
					}
					break;
				case AttackState.ATTACKING:
					break;
				}
			break;

		case State.RECOIL:
				if (Time.time > HitRecover)
					ChangeState(State.PURSUE);
			break;
		}
	}

	public virtual void AssignSpawner(GameObject spawner) {
		SpawnController = spawner;
	}

	/// <summary>
	/// Only entering ATTACK resets the sub-state to SIZEUP and schedules the first attack; other
	/// states change nothing else.
	/// </summary>
	public virtual void ChangeState(State newState) {
		state = newState;

		if(state == State.ATTACK) {
			nextAttack = Time.time + AttackRate;
			attackState = AttackState.SIZEUP;
		}
	}

	/// <summary>
	/// Writes speed and RotationSmooth, which ApplyMovement and SteerToTarget read; they keep these
	/// values after PURSUE ends.
	/// </summary>
	public virtual void Pursue() {
		nextPursue = Time.time + PursueRate;
		targetPosition = DebugMode == false ? PlayerOsiris.transform.position : debugTarget.position;
		speed = PursueSpeed;
		RotationSmooth = PursueRotation;
	}

	/// <summary>
	/// Backs up for about two seconds, moving once per 0.2 s wait, sends StartStomp to the leg
	/// controller, then lunges and returns to SIZEUP.
	/// </summary>
	public virtual IEnumerator Attack() {
		isAttacking = true;
		attackState = AttackState.ATTACKING;
		ToggleAttackTriggers(true);
		targetPosition = DebugMode == false ? PlayerOsiris.transform.position : debugTarget.position;
		// The lunge point is 50 units past the target along the facing at the start, so the beetle
		// overshoots the player.
		Vector3 attackUntilTarget = targetPosition + transform.forward * 50;
		Vector3 startPos = transform.position;
		Vector3 tellTPos = transform.position - transform.forward * 50;
		float lTime = 0.0f;
		while (lTime < 2.0f) {
			lTime += 0.2f;   // each wait below takes 0.2 s
			transform.Translate(-Vector3.forward * Time.deltaTime * speed);
			yield return new WaitForSeconds(0.2f);
		}
		yield return new WaitForSeconds(0.01f);
		legController.SendMessage("StartStomp", 1.5f);

		while (Vector3.Distance(transform.position, attackUntilTarget) > HitDistance) {
			// Lerp keeps covering a share of the remaining gap (60% per step at TackleSpeed 30 and
			// 0.02 s), so HitDistance is what ends the loop.
			transform.position = Vector3.Lerp(transform.position, attackUntilTarget, Time.deltaTime * TackleSpeed);
			yield return new WaitForSeconds(0);
		}


		isAttacking = false;
		ToggleAttackTriggers(false);

		// Restores the trigger collider and light mass that OnTriggerEnter changed on contact.
		GetComponent<Collider>().isTrigger = true;
		rigidbody.mass = 10f;
		nextAttack = Time.time + AttackRate;
		attackState = AttackState.SIZEUP;
		yield break;
	}

	public virtual void ToggleAttackTriggers(bool active) {
		for (int i = 0; i < AttackColliders.Length; i++) {
			AttackColliders[i].enabled = active;
		}
	}

	public virtual void ArmSwing() {
	}

	/// <summary>
	/// Three phases: ease back 120 units while tilting the head 30 degrees, charge to the target,
	/// then return to the start, broadcasting RunningForward at each change.
	/// </summary>
	public virtual IEnumerator Tackle() {
		RotationSmooth = AttackRotation;
		print("tackle");

		targetPosition = DebugMode == false ? PlayerOsiris.transform.position : debugTarget.position;
		Vector3 targetVec = targetPosition;
		Vector3 startPos = transform.position;
		Vector3 tellTPos = transform.position - transform.forward * 120;
		// The charge stays at the starting height, whatever the target's height.
		targetVec.y = startPos.y;
		
		Vector3 sHead = headBone.eulerAngles;

		BroadcastMessage("RunningForward", false);

		while (Vector3.Distance(transform.position, tellTPos) > anticDistance) {
			headBone.eulerAngles = Vector3.Lerp(headBone.eulerAngles, new Vector3(sHead.x, sHead.y, sHead.z - 30f), Time.deltaTime * RetreatSpeed * 3);
			transform.position = Vector3.Lerp(transform.position, tellTPos, Time.deltaTime * RetreatSpeed);
			yield return new WaitForSeconds(0);
		}

		BroadcastMessage("RunningForward", true);

		while (Vector3.Distance(transform.position, targetVec) > HitDistance) {
			transform.position = Vector3.Lerp(transform.position, targetVec, Time.deltaTime * TackleSpeed);
			yield return new WaitForSeconds(0);
		}

		// Snaps to exact positions because the lerp loops stop within HitDistance.
		transform.position = targetVec;
		BroadcastMessage("RunningForward", false);

		while (Vector3.Distance(transform.position, startPos) > HitDistance) {
			headBone.eulerAngles = Vector3.Lerp(headBone.eulerAngles, sHead, Time.deltaTime * RetreatSpeed * 3);
			transform.position = Vector3.Lerp(transform.position, startPos, Time.deltaTime * RetreatSpeed * 2);
			yield return new WaitForSeconds(0);
		}

		headBone.eulerAngles = sHead;
		transform.position = startPos;
		isAttacking = false;
		GetComponent<Collider>().isTrigger = true;
		rigidbody.mass = 10f;
		// StopSand runs 0.25 s later through Invoke, by name.
		Invoke("StopSand", 0.25f);
		nextAttack = Time.time + AttackRate;
		yield break;
	}

	/// <summary>
	/// Ends a stomp at once: clears isAttacking, restores trigger and mass, switches attackType to
	/// ARMSWING and schedules the next attack.
	/// </summary>
	public virtual void Stomp() {
		RotationSmooth = 0;
		print("asgag");
		isAttacking = false;
		GetComponent<Collider>().isTrigger = true;
		rigidbody.mass = 10f;
		Invoke("StopSand", 0.25f);
		attackType = KingBeetleAttackState.ARMSWING;
		nextAttack = Time.time + AttackRate;
	}

	/// <summary>
	/// Once enabled, colliders stay on for CollidersEnabledTime before a recheck; while off, a
	/// recheck runs every ColliderCheckInterval seconds.
	/// </summary>
	public virtual void TestColliders() {
		if (CollidersEnabled) {
			if (Time.time > CollidersEnabledStartTime + CollidersEnabledTime)
				ManageColliders();
		}
		else if (!CollidersEnabled) {
			if (Time.time > ColliderCheckTime) {
				ColliderCheckTime = Time.time + ColliderCheckInterval;
				ManageColliders();
			}
		}
	}

	public virtual void ManageColliders() {
		// Colliders need both conditions; a passing recheck restarts the enabled window.
		if (IsMonsterInValidRegion() && IsPlayerShooting()) {
			EnableAllColliders();
			CollidersEnabled = true;
			CollidersEnabledStartTime = Time.time;
		}
		else {
			DisableAllColliders();
			CollidersEnabled = false;
		}
	}

	public virtual void EnableAllColliders() {
		foreach (Collider c in BodyColliders) {
			c.enabled = true;
		}
	}

	public virtual void DisableAllColliders() {
		foreach (Collider c in BodyColliders) {
			c.enabled = false;
		}
	}

	/// <summary>
	/// True only when the beetle lies ahead of the player's aim (the gun's forward in a GAV,
	/// otherwise the player's forward), within RegionAngle and RegionDistance; for example 100
	/// units away at 30 degrees passes and at 50 degrees fails.
	/// </summary>
	public virtual bool IsMonsterInValidRegion() {
		Transform target;
		target = DebugMode == false ? PlayerOsiris.transform : debugTarget;

		Vector3 targetDir = transform.position - target.position;
		Vector3 forward;
		if (GameController.Vehicle == VehicleState.GAV) {
			forward = PlayerOsiris.transform.Find("Mesh/Body/PlayerGun").forward;
		} else
			forward = target.forward;
		float dot = Vector3.Dot(targetDir, forward);
		float angle = Vector3.Angle(targetDir, forward);

		float distance = Vector3.Distance(transform.position, target.position);

		return (dot <= 0 || angle > RegionAngle || distance > RegionDistance) ? false : true;
	}

	public virtual bool IsPlayerShooting() {
		return PlayerOsiris.isShooting;
	}

	public virtual void PlayAnim() {
	}
	public virtual void StopAnim() {
		GetComponent<Animation>().Stop();
	}

	/// <summary>
	/// The first path entry is the start node, so following begins at index 1.
	/// </summary>
	public virtual void SetTarget() {
		path = control.GetDestination(transform.position, targetPosition, IOAS);
		nodeIndex = 1;  //first index is our node
	}

	//move to a destination
	public virtual void MoveToTarget() {
		// Path nodes only advance nodeIndex within 5 units; the force direction comes from
		// targetPosition plus DesiredVelocity.
		if (DebugMode) {
			for(int i = 0; i < path.Count - 1; i++) {
				Debug.DrawLine(path[i], path[i + 1], Color.white, 0.01f);
			}
			Debug.DrawRay(transform.position, dir * 5f, Color.red);
			Debug.DrawRay(transform.position, transform.forward * 5f, Color.blue);
		}

		//Main func for moving toward node
		if(nodeIndex < path.Count) {
			currNode = path[nodeIndex];
			if (Vector3.Distance(transform.position, currNode) < 5)
				nodeIndex++;
		}

		Vector3 targetDir = targetPosition - transform.position;
		targetDir += DesiredVelocity;
		targetDir.Normalize();

		//Smooth transition into direction
		dir = Vector3.Lerp(dir, targetDir, Time.deltaTime * MovementSmooth);
		rigidbody.AddForce(dir * speed);
	}

	/// <summary>
	/// The dot with transform.right is positive for a target on the right and grows with sideways
	/// distance, so yaw speed is proportional and unclamped; a target dead ahead or behind gives no
	/// turn.
	/// </summary>
	public virtual void SteerToTarget() {
		Vector3 vectorToTarget = targetPosition - transform.position;
		float dot = Vector3.Dot(transform.right, vectorToTarget);
		transform.Rotate(transform.up * dot * RotationSmooth * Time.deltaTime, Space.World);
	}

	public virtual void Strafe() {
		// Alternates between 1–2 s of sideways movement and 0.2–0.7 s pauses with m_strafeDir at
		// 0.
		if (Time.time >= m_nextStrafeChange) {
			if (m_strafeDir == 0) {
				m_strafeDir = (int)Mathf.Pow(-1, UnityEngine.Random.Range(1, 10));
				m_nextStrafeChange = Time.time + UnityEngine.Random.Range(1.0f, 2.0f);
			} else {
				m_strafeDir = 0;
				m_nextStrafeChange = Time.time + UnityEngine.Random.Range(0.2f, 0.7f);
			}
		}

		Vector3 normal;
		Vector3 direction = targetPosition - transform.position;
		float dist = direction.magnitude;
		direction = direction.normalized;
		normal = Vector3.Cross(direction, Vector3.up);
		// Keeps the distance near AttackRange: at 45 of 30 the factor 0.5 closes in, at 15 it is
		// -0.5 and backs off, and from 27 to 33 it is zeroed.
		float factor = dist/ AttackRange - 1f;
		if (Mathf.Abs(factor) < 0.1f) factor = 0;
		Vector3 targetDir = (normal * m_strafeDir) + (direction * factor);
		targetDir += DesiredVelocity;
		targetDir.Normalize();

		dir = Vector3.Lerp(dir, targetDir, Time.deltaTime * MovementSmooth);

		// Moves by the unsmoothed targetDir; the smoothed dir only feeds gizmos and later
		// MoveToTarget calls.
		ApplyMovementStrafe(targetDir);
	}

	/// <summary>
	/// Stores the extra offset that MoveToTarget and Strafe add to their direction.
	/// </summary>
	public virtual void UpdateDesiredVelocity(Vector3 force) {
		DesiredVelocity = force;
	}

	public virtual void GetGroundY() {
		//Get ground target
		RaycastHit hit;
		// Casts down from 20 units above the target; on a miss targetPosition.y is left as it was.
		Vector3 startPos = targetPosition;
		startPos.y += 20;
		if(Physics.Raycast(startPos, -Vector3.up, out hit, Mathf.Infinity, GroundLayermask)) {
			Debug.DrawLine(startPos, hit.point, Color.white);
			targetPosition.y = hit.point.y + GroundHeight;
		}
	}
	
	public virtual void GetPlayerPosition() {
		// Local forward speed times the player's forward gives a point about one second ahead;
		// playerTarget needs a Rigidbody.
		float forwardSpeed = playerTarget.InverseTransformDirection(playerTarget.GetComponent<Rigidbody>().velocity).z;
		playerFuturePosition = playerTarget.position + playerTarget.forward * forwardSpeed;
		targetPosition = playerTarget.position;
		m_TargetPlayer = DebugMode == false ? PlayerOsiris.transform : debugTarget;
		NewSpeed = AttackSpeed;
		
		GetGroundY();
	}

	//staying above the ground - taking the terrain into account
	public virtual void Hover() {
		RaycastHit hit;
		Vector3 startPos = transform.position;
		startPos.y += raycastHeight;
		if (Physics.Raycast(startPos, -Vector3.up, out hit, raycastHeight * 2, GroundLayermask)) {
			Debug.DrawLine(startPos, hit.point, Color.white);

			// Sine bob of plus or minus undulationOffset with period 2π divided by
			// undulationSpeed, about 3.14 s at 2.
			float yOffset = Mathf.Sin(Time.time * undulationSpeed) * undulationOffset;
			float smoothY = Mathf.Lerp(transform.position.y, hit.point.y + GroundHeight + yOffset, Time.deltaTime * 3);
			transform.position = new Vector3(transform.position.x, smoothY, transform.position.z);
			BodyGroundY = hit.point.y;
			//orientate pyramid to ground
			Debug.DrawRay(hit.point, hit.normal * 15, Color.green);

			groundRotation = Quaternion.FromToRotation(transform.up, hit.normal);
			// stepOffsetNormal tilts the target up-vector sideways (x) and forward (z) from the
			// ground normal.
			groundNormal = (hit.normal + (transform.right * stepOffsetNormal.x + transform.forward * stepOffsetNormal.z)).normalized;
		}
	}

	public virtual void ApplyMovement() {
		transform.Translate(Vector3.forward * Time.deltaTime * speed);
	}

	/// <summary>
	/// Moves in world space, unlike ApplyMovement, which moves along local forward.
	/// </summary>
	public virtual void ApplyMovementStrafe(Vector3 dir) {
		transform.Translate(dir * Time.deltaTime * speed, Space.World);
	}

	public virtual void StepBack(Vector3 pos, Vector3 dir) {
		// A 50/50 roll picks a slight forward-right or forward-left vector to turn toward while
		// being knocked along dir.
		float roll = UnityEngine.Random.value * 100;
		Vector3 backVector;
		if (roll <= 50)
			backVector = transform.TransformDirection(new Vector3(0.005f, 0, 0.005f));
		else
			backVector = transform.TransformDirection(new Vector3(-0.005f, 0, 0.005f));

		Quaternion rot = Quaternion.FromToRotation(transform.forward, backVector);
		// groundRotation keeps the product, so repeated calls build on it until Hover overwrites
		// it.
		groundRotation *= rot;
		transform.rotation = Quaternion.Slerp(transform.rotation, groundRotation, Time.deltaTime);
		transform.Translate(dir * Time.deltaTime * HitSpeed * UnityEngine.Random.Range(0.8f, 1.2f), Space.World);
	}

	//Steers transform (pyramid) to new targetPosition
	public virtual void ApplySteering() {
		Quaternion lookRot = Quaternion.LookRotation(targetPosition - transform.position);
		// Multiplies onto groundRotation rather than replacing it; Hover resets it each step it
		// finds ground.
		groundRotation *= lookRot;
		transform.rotation = Quaternion.Slerp(transform.rotation, groundRotation, Time.deltaTime * turnSpeed);
	}

	public virtual void ApplySteeringStrafe(Vector3 lookTargetPos) {
		Quaternion lookRot = Quaternion.LookRotation(lookTargetPos - transform.position);
		groundRotation *= lookRot;
		transform.rotation = Quaternion.Slerp(transform.rotation, groundRotation, Time.deltaTime * turnSpeed);
	}

	//Collision detection
	public virtual void OnTriggerEnter(Collider other) {
		// Player contact makes the collider solid and the mass 100 until an attack ends; damage is
		// full while attacking and a quarter otherwise (0.625 at 2.5).
		if (other.CompareTag("Player") || other.CompareTag("FPSPlayer")) {
			GetComponent<Collider>().isTrigger = false;
			rigidbody.mass = 100;
			if (isAttacking)
				new MessagePlayerHit((other.transform.position - transform.position).normalized, attackDamage, "Giant", 20);
			else 
				new MessagePlayerHit((other.transform.position - transform.position).normalized, attackDamage / 4f, "Giant", 20);
		}
	}

	public virtual void TakeDamage(ArrayList val) {
		// Expects a Vector3 at indexes 0, 1 and 4 and a string at 3; other types make the casts
		// throw.
		Vector3 dir = (Vector3)val[0];
		Vector3 camRot = (Vector3)val[1];
		Vector3 hitPoint = (Vector3)val[4];
		camRot.y = 0;
		Quaternion lookQuat = Quaternion.FromToRotation(Vector3.forward, camRot);
		tempList.Clear();
		tempList.Add(dir);
		tempList.Add(hitPoint);
		string weaponName = (string)val[3];
	}

	public virtual void _Explosion(MessageExplosion msg) {
		//Check if boulder radius hits AI
		if(Vector3.Distance(transform.position, msg.position) < msg.radius) {
			KillEnemy();
		}
	}

	/// <summary>
	/// Sets the hide timer to now when within the message radius.
	/// </summary>
	public virtual void _Proximity(MessageProximity msg) {
		if(Vector3.Distance(transform.position, msg.position) < msg.radius) {
			nextHide = Time.time;
		}
	}

	public virtual void _AlertNeighbors(MessageAlertNeighbors msg) {
		// Uses the beetle's own AlertRange, not a radius from the message.
		if(Vector3.Distance(transform.position, msg.position) < AlertRange) {
			nextHide = Time.time;
		}
	}

	//DESTROY settings
	public virtual void KillEnemy() {
		// SpawnController is only set through AssignSpawner. The spawner is told before the object
		// is destroyed.
		if (SpawnController) SpawnController.SendMessage("RemoveGiantBeetle", this);
		// tempList is not cleared here, so the effect gets any entries TakeDamage left, then
		// position and up.
		tempList.Add(transform.position);
		tempList.Add(Vector3.up);
		LevelManager.FXManager.SendMessage("BigBloodHit", tempList, SendMessageOptions.DontRequireReceiver);
		for(int i = 0; i < Gore.Length; i++) {
			// Each gore piece spawns within 5 units and receives an integer explosion force from
			// 2000 to 4999, with upward modifier 20.
			Transform gore = (Transform)Instantiate(Gore[i], transform.position + UnityEngine.Random.insideUnitSphere * 5, Quaternion.identity);
			gore.rigidbody.AddExplosionForce(UnityEngine.Random.Range(2000, 5000), transform.position, 0, 20.0f);
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Scratch list shared by TakeDamage and KillEnemy.
	/// </summary>
	private ArrayList tempList = new ArrayList();

	public virtual void StopSand() {
		Sand.Stop();
	}

	public virtual void ManualRemove() {
		Destroy(gameObject);
	}

	/// <summary>
	/// Sets IDLE directly, bypassing ChangeState.
	/// </summary>
	public virtual void Stop() {
		state = State.IDLE;
	}

	public virtual void Main() {
	}
}
