/*
 * Drives a crab-type enemy. Start loads stats for its enemy type, and the deferred LateStart
 * gathers the legs and picks a first target. After that, FixedUpdate runs a state machine each
 * physics step. The enemy pushes itself with rigidbody forces along a path of nodes that
 * NewNodeControl returns for m_target, or straight at the player once SetToHiveAI has switched on
 * hive mode. The state methods share path, nodeIndex, speed and dir. Damage, limb loss and death
 * come in as messages: TakeDamage causes a recoil, RemoveLimb builds a ragdoll when two or fewer
 * legs remain, and KillEnemy grants xp and may drop a gem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class MechSpiderControllerJS : MonoBehaviour
{
	public EnemyType type = EnemyType.CRAB_NORMAL;

	public State state = State.IDLE;

	public NewNodeControl control;

	public Renderer[] meshes;

	/// <summary>
	/// Seconds between path rebuilds while pursuing outside a hive, on top of the once-per-second
	/// rebuild that PlayerCheck does.
	/// </summary>
	public float pathCheckInterval = 0.5f;

	public MechSpiderJS mechSpider;

	public float verticalSpeed = 5f;

	public float PursueSpeed = 80f;

	public float attackDamage = 2.5f;

	/// <summary>
	/// Rate at which dir blends toward the wanted heading. PlayerCheck multiplies it by 3 when
	/// avoidance starts and divides it by 2.5 when avoidance ends, so one cycle takes 5 to 15 and
	/// then to 6.
	/// </summary>
	public float SpeedSmooth = 5f;

	public float m_speed_multi = 5f;

	public float turnSpeed = 1.2f;

	public float ArriveDistance = 10f;

	/// <summary>
	/// How far above the body CheckGround starts its downward ray. SetToHiveAI replaces it with
	/// hiveRaycastHeight.
	/// </summary>
	public float raycastHeight = 5f;

	/// <summary>
	/// Height the body hovers above the ground hit point. It is also the base of CheckGround's ray
	/// length (height * 10).
	/// </summary>
	public float height = 4f;

	public LayerMask GroundLayermask;

	public LayerMask hiveLayerMask;

	public LayerMask hiveBoundaryMask;

	public float hiveRaycastHeight = 20f;

	public float WanderDistance = 20f;

	public float WanderRadius = 10f;

	public float WanderRate = 0.5f;

	public float WanderSpeed = 8f;

	public float AlertRange = 40f;

	/// <summary>
	/// Below this distance to the player PURSUE turns into ATTACK, and above it ATTACK falls back
	/// to PURSUE. SetOrientation also uses it to scale the attack tilt.
	/// </summary>
	public float AttackRange = 50f;

	public float AttackRate = 0.8f;

	public float AttackSpeed = 160f;

	public GameObject AttackLeg;

	/// <summary>
	/// When the player is closer than this during ATTACK, a strike is sent and the enemy switches
	/// to RETREAT.
	/// </summary>
	public float HitDistance = 25f;

	/// <summary>
	/// RETREAT lasts until the player is at least this far away.
	/// </summary>
	public float RetreatDistance = 40f;

	public float RetreatSpeed = 160f;

	public float HidingRate = 2f;

	public float HideSpeed = 20f;

	public float HideDistance = 10f;

	public float HitSpeed = 20f;

	/// <summary>
	/// Seconds that TakeDamage holds the enemy in RECOIL before FixedUpdate returns it to PURSUE.
	/// </summary>
	public float HitDuration = 0.2f;

	public float WallDistance = 30f;

	public float WallAvoidanceRate = 0.3f;

	public LayerMask WallLayermask = default(LayerMask);

	/// <summary>
	/// Min (x) and max (y) seconds for the random spit delay that SelectSpitLocation and
	/// ResetTimers set.
	/// </summary>
	public Vector2 SpitRate = new Vector2(1.5f, 4f);

	public float SpitDuration = 2f;

	public Transform SpitPosition;

	public float MinSperationDist = 60f;

	public float SperationRate = 0.5f;

	public float SperationSpeed = 15f;

	public AudioSourcePlayer Sound;

	public AudioClip[] Clip_Growl;

	public AudioClip Clip_Scream;

	public float screamInnerDelay = 0.25f;

	public float growlRate = 10f;

	/// <summary>
	/// Earliest time a new scream may cut off a sound that is still playing.
	/// </summary>
	private float m_timeToNextScream;

	private float m_timeToNextGrowl;

	public Transform GemPrefab;

	public float gemDropChanceTerrain = 0.08f;

	/// <summary>
	/// Chance of a gem drop when killed in hive mode. The terrain value applies in every other
	/// mode.
	/// </summary>
	public float gemDropChanceHive = 0.18f;

	/// <summary>
	/// Replaces the player transform with debugTarget, stops SetTarget from rebuilding the path,
	/// and draws the path and heading lines.
	/// </summary>
	public bool DebugMode;

	public Transform debugTarget;

	private Vector3 targetPosition;

	private Transform playerTarget;

	private Vector3 playerFuturePosition;

	private float HitRecover;

	private float NextHitDirection;

	private float HitDirection;

	private bool Ragdoll;

	private float NewSpeed;

	private Vector3 PreviousPosition;

	private Vector3 CurrentVelocity;

	private Vector3 targetDirection = Vector3.zero;

	private Vector3 groundRotation;

	private float groundHeight;

	private float nextGroundCheck;

	private Vector3 DesiredVelocity;

	private float NextSeparation;

	private float NextWallAvoidance;

	private float nextWander;

	private float nextHide;

	private float nextAttack;

	private float nextSpit;

	private int BestHidingSpot;

	private GameObject SpawnController;

	private ArrayList HidingPositionList = new ArrayList();

	private Vector3 m_target = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Path node being steered to. It keeps the last node once nodeIndex runs past the end of path.
	/// </summary>
	private Vector3 currNode;

	private int nodeIndex;

	private List<Vector3> path = new List<Vector3>();

	private float nextPlayerCheck;

	private float checkTime;

	private Vector3 dir;

	private float speed;

	private Transform testTarget;

	[Header("Legs")]
	public GameObject[] Legs;

	private ArrayList LegsList = new ArrayList();

	[Header("Body Colliders")]
	public Collider[] BodyColliders;

	/// <summary>
	/// Passed to GetDestination with every path request. MoveToward keeps its nextPosition.y level
	/// with the body.
	/// </summary>
	public IOAS_struct IOAS;

	[Header("Collider Control")]
	public bool CollidersEnabled;

	public float CollidersEnabledTime;

	private float CollidersEnabledStartTime;

	public float ColliderCheckInterval = 0.5f;

	private float ColliderCheckTime;

	[Header("Shoot Region")]
	public float RegionAngle = 45f;

	public float RegionDistance = 1000f;

	/// <summary>
	/// Read by PlayerCheck, which turns a non-zero value into a short detour and then clears it.
	/// </summary>
	private Vector3 AvoidanceDirection = Vector3.zero;

	private bool inHive;

	public int xp = 100;

	private bool Avoiding;

	private float AvoidingTime = 0.5f;

	private float StopAvoidingTime;

	public void Awake()
	{
	}

	public void Start()
	{
		string enemyName = "Crab";
		EnableAllColliders();
		switch (type)
		{
		case EnemyType.CRAB_NORMAL:
			enemyName = "Crab";
			break;
		case EnemyType.CRAB_ALBINO:
			enemyName = "CrabAlbino";
			break;
		case EnemyType.CRAB_CHIEF:
			enemyName = "CrabChief";
			break;
		}
		EnemyStats enemyInfo = MissionGlobals.GetEnemyInfo(enemyName);
		if (!RuntimeServices.EqualityOperator(enemyInfo, null))
		{
			int bodyHitPoints = enemyInfo.hp;
			int limbHitPoints = 8;
			// The data is read as "key:value;" pairs. The loop stops one short of the split count,
			// so "LimbHP:12;" splits to ["LimbHP:12", ""] and only the first piece is read. Any
			// pair after the final ';' is not read.
			string[] entries = enemyInfo.enemySpecificData.Split(";"[0]);
			for (int i = 0; i < entries.Length - 1; i++)
			{
				string[] pair = entries[i].Split(":"[0]);
				string key = pair[0];
				if (key == "LimbHP")
				{
					limbHitPoints = UnityBuiltins.parseInt(pair[1]);
				}
			}
			// Body colliders get the enemy's hp, and every other ColliderMaster gets the limb
			// value, which is 8 unless LimbHP overrides it.
			Component[] masters = GetComponentsInChildren(typeof(ColliderMaster));
			int index = 0;
			for (int count = masters.Length; index < count; index++)
			{
				if (((ColliderMaster)masters[index]).IsBody)
				{
					((ColliderMaster)masters[index]).LimbHitPoints = bodyHitPoints;
				}
				else
				{
					((ColliderMaster)masters[index]).LimbHitPoints = limbHitPoints;
				}
			}
			PursueSpeed = enemyInfo.speed;
			attackDamage = enemyInfo.attackDamage;
			AttackRate = enemyInfo.attackRatePlayer;
			gemDropChanceTerrain = enemyInfo.gemDropChanceTerrain;
			gemDropChanceHive = enemyInfo.gemDropChanceHive;
			xp = enemyInfo.xp;
		}
		if (DebugMode)
		{
			// Makes the shared player transform point at debugTarget, so every distance and
			// steering check in this enemy uses it.
			PlayerOsiris.transform = debugTarget;
		}
		// A zero-delay Invoke still runs LateStart later than Start. This gives SetToHiveAI and
		// AssignPathControl a chance to be called first, since LateStart reads inHive and
		// PlayerCheck uses control.
		Invoke("LateStart", 0f);
		Messenger.use.Listen("gameplay", this);
	}

	public void LateStart()
	{
		// LegsList is filled only here. A RemoveLimb before this runs sees an empty list and goes
		// straight to ragdoll.
		GameObject[] legs = Legs;
		int i = 0;
		for (int count = legs.Length; i < count; i++)
		{
			LegsList.Add(legs[i]);
		}
		if (GameController.IgnorePlayer)
		{
			ChangeState(State.IDLE);
			return;
		}
		if (inHive)
		{
			SimplePlayerCheck();
		}
		else
		{
			PlayerCheck();
		}
		ChangeState(State.PURSUE);
	}

	public void AssignPathControl(NewNodeControl newControl)
	{
		control = newControl;
	}

	/// <summary>
	/// Switches the enemy to hive behaviour: ground rays use the hive layer and height, and
	/// FixedUpdate moves straight at the player instead of along NewNodeControl paths.
	/// </summary>
	public void SetToHiveAI()
	{
		inHive = true;
		GroundLayermask = hiveLayerMask;
		raycastHeight = hiveRaycastHeight;
		LegManager legManager = gameObject.GetComponentInChildren(typeof(LegManager)) as LegManager;
		legManager.SetToHiveAI();
	}

	public void FixedUpdate()
	{
		// Height and tilt are corrected before the state switch in every state, RAGDOLL and DEAD
		// included.
		SetBodyHeight();
		SetOrientation();
		switch (state)
		{
		case State.IDLE:
			// In IDLE, moving happens only on the frames when the once-per-second player check
			// runs. IDLE never leaves the state by itself.
			if (!GameController.IgnorePlayer && !(Time.time <= nextPlayerCheck))
			{
				if (inHive) SimplePlayerCheck(); else PlayerCheck();
				if (!RuntimeServices.EqualityOperator(path, null))
				{
					MoveToward();
					SteerToPath();
				}
			}
			break;
		case State.PURSUE:
			// Speed and the AttackMode broadcast are reapplied every step, which undoes what
			// ATTACK or RETREAT set before.
			speed = PursueSpeed;
			gameObject.BroadcastMessage("AttackMode", false);
			if (inHive)
			{
				if (!(Time.time <= nextPlayerCheck))
				{
					SimplePlayerCheck();
				}
				SimpleMoveToward();
				SteerToPath();
			}
			else
			{
				if (!(Time.time <= nextPlayerCheck))
				{
					PlayerCheck();
				}
				// Outside the hive, the path is rebuilt every pathCheckInterval as well as by
				// PlayerCheck.
				if (!(Time.time <= checkTime))
				{
					checkTime = Time.time + pathCheckInterval;
					SetTarget();
				}
				if (!RuntimeServices.EqualityOperator(path, null))
				{
					MoveToward();
					SteerToPath();
				}
			}
			if (!(Time.time <= m_timeToNextGrowl))
			{
				Growl();
			}
			// Both distance checks read the player transform, so PlayerOsiris.transform must be
			// set in every state that reaches them.
			if (!(Vector3.Distance(base.transform.position, PlayerOsiris.transform.position) >= AttackRange))
			{
				ChangeState(State.ATTACK);
			}
			break;
		case State.ATTACK:
			// Attack rebuilds a straight two-node path to the player's current position each step,
			// so the charge follows the player.
			Attack();
			if (inHive)
			{
				SimpleMoveToward();
				SteerToPath();
			}
			else if (!RuntimeServices.EqualityOperator(path, null))
			{
				MoveToward();
				SteerToPath();
			}
			// With HitDistance below AttackRange, at most one of these two transitions can fire in
			// a step. If both fired, RETREAT would win because it is set later.
			if (!(Vector3.Distance(base.transform.position, PlayerOsiris.transform.position) <= AttackRange))
			{
				ChangeState(State.PURSUE);
			}
			if (!(Vector3.Distance(base.transform.position, PlayerOsiris.transform.position) >= HitDistance))
			{
				// The strike point is 3 units in front of the player. Cutting velocity to a fifth
				// stops the charge before the retreat begins.
				gameObject.BroadcastMessage("StrikeTarget", PlayerOsiris.transform.position + PlayerOsiris.transform.forward * 3f);
				base.rigidbody.velocity /= 5f;
				ChangeState(State.RETREAT);
				if (!(UnityEngine.Random.value <= 0.5f))
				{
					Invoke("Growl", 0.4f);
				}
			}
			break;
		case State.RETREAT:
			Retreat();
			if (!RuntimeServices.EqualityOperator(path, null))
			{
				MoveToward();
				SteerToPath();
			}
			if (!(Vector3.Distance(base.transform.position, PlayerOsiris.transform.position) < RetreatDistance))
			{
				// Slowing to a quarter before turning back into ATTACK keeps the retreat speed
				// from carrying into the next charge.
				base.rigidbody.velocity /= 4f;
				ChangeState(State.ATTACK);
			}
			break;
		case State.RECOIL:
			// RECOIL applies no movement force. The body drifts until HitRecover passes.
			if (!(Time.time <= HitRecover))
			{
				ChangeState(State.PURSUE);
			}
			break;
		case State.RAGDOLL:
			break;
		}
	}

	public void Growl()
	{
		// The growl timer is reset only after a clip plays, so a blocked growl is tried again on
		// the next due step.
		if (RuntimeServices.op_Equality(Clip_Growl, null) || Clip_Growl.Length <= 0 || Sound.isPlaying)
		{
			return;
		}
		int clipIndex = UnityEngine.Random.Range(0, Clip_Growl.Length);
		Sound.clip = Clip_Growl[clipIndex];
		Sound.Play();
		m_timeToNextGrowl = Time.time + growlRate;
	}

	public void Attack()
	{
		// The next attack comes after a random delay between half and one and a half times
		// AttackRate. With 0.8 that is 0.4 to 1.2 s.
		nextAttack = Time.time + UnityEngine.Random.Range(AttackRate / 2f, AttackRate + AttackRate / 2f);
		gameObject.BroadcastMessage("AttackMode", true);
		speed = AttackSpeed;
		path.Clear();
		path.Add(base.transform.position);
		path.Add(PlayerOsiris.transform.position);
		nodeIndex = 1;
	}

	public void Retreat()
	{
		gameObject.BroadcastMessage("AttackMode", false);
		speed = RetreatSpeed;
		path.Clear();
		path.Add(base.transform.position);
		// The retreat goal is 100 units straight behind the current facing.
		path.Add(base.transform.forward * -100f + base.transform.position);
		nodeIndex = 1;
	}

	public void SetBodyHeight()
	{
		RaycastHit hitInfo = default(RaycastHit);
		Vector3 origin = base.transform.position;
		// The ray starts 1 unit above the body so that ground at body level is still hit.
		origin.y++;
		if (Physics.Raycast(origin, -Vector3.up, out hitInfo, float.PositiveInfinity, (int)GroundLayermask))
		{
			UnityEngine.Debug.DrawLine(origin, hitInfo.point, Color.white);
			// The body closes a fraction of the gap each step. At deltaTime 0.02 that is 6%.
			float y = Mathf.Lerp(base.transform.position.y, hitInfo.point.y + height, Time.deltaTime * 3f);
			Vector3 position = base.transform.position;
			position.y = y;
			base.transform.position = position;
		}
	}

	public void SetOrientation()
	{
		Vector3 targetUp = default(Vector3);
		// In ATTACK the up vector leans back by pi/3 * (1 - distance/AttackRange). At distance 0
		// that is 60 degrees, and at 25 with a range of 50 it is 30 degrees. Other states aim for
		// world up.
		targetUp = ((state != State.ATTACK) ? Vector3.up : Vector3.RotateTowards(Vector3.up, -base.transform.forward, (float)Math.PI / 3f * (1f - Vector3.Distance(base.transform.position, PlayerOsiris.transform.position) / AttackRange), 0f));
		Quaternion rotation = Quaternion.FromToRotation(base.transform.up, targetUp);
		rotation *= base.transform.rotation;
		// FromToRotation is applied before the current rotation, so only the up axis is corrected
		// and the heading is kept. The Lerp then eases into it.
		base.transform.rotation = Quaternion.Lerp(base.transform.rotation, rotation, Time.deltaTime * 5f);
	}

	public void ChangeState(State newState)
	{
		state = newState;
	}

	public void SimplePlayerCheck()
	{
		nextPlayerCheck = Time.time + 1f;
		playerTarget = PlayerOsiris.transform;
	}

	/// <summary>
	/// The first call after AvoidanceDirection becomes non-zero aims 20 units along it and holds
	/// that target for AvoidingTime. Later calls in that window keep m_target. The first call after
	/// the window ends avoidance without re-aiming, and the one after that aims back at the player.
	/// SetTarget runs every time, so each call rebuilds the path.
	/// </summary>
	public void PlayerCheck()
	{
		nextPlayerCheck = Time.time + 1f;
		playerTarget = PlayerOsiris.transform;
		if (!Avoiding && AvoidanceDirection != Vector3.zero)
		{
			m_target = base.transform.position + AvoidanceDirection.normalized * 20f;
			Avoiding = true;
			StopAvoidingTime = Time.time + AvoidingTime;
			AvoidanceDirection = Vector3.zero;
			SpeedSmooth *= 3f;
		}
		else if (!Avoiding)
		{
			m_target = playerTarget.position;
		}
		else if (!(Time.time < StopAvoidingTime))
		{
			Avoiding = false;
			SpeedSmooth /= 2.5f;
		}
		SetTarget();
	}

	public void EnableAllColliders()
	{
		Collider[] bodyColliders = BodyColliders;
		int i = 0;
		for (int count = bodyColliders.Length; i < count; i++)
		{
			bodyColliders[i].enabled = true;
		}
	}

	public void DisableAllColliders()
	{
		Collider[] bodyColliders = BodyColliders;
		int i = 0;
		for (int count = bodyColliders.Length; i < count; i++)
		{
			bodyColliders[i].enabled = false;
		}
	}

	/// <summary>
	/// True only when the enemy is in front of the aim direction (positive dot), within RegionAngle
	/// of it, and within RegionDistance. With the defaults that is a 45-degree cone out to 1000
	/// units.
	/// </summary>
	public bool IsMonsterInValidRegion()
	{
		Vector3 toMonster = base.transform.position - PlayerOsiris.transform.position;
		Vector3 aimDirection = default(Vector3);
		// In the GAV vehicle the gun's forward is used as the aim, and otherwise the player's
		// forward.
		aimDirection = ((GameController.Vehicle != VehicleState.GAV) ? PlayerOsiris.transform.forward : PlayerOsiris.transform.Find("Mesh/Body/PlayerGun").forward);
		float dot = Vector3.Dot(toMonster, aimDirection);
		float angle = Vector3.Angle(toMonster, aimDirection);
		float distance = Vector3.Distance(base.transform.position, PlayerOsiris.transform.position);
		return !(dot <= 0f) && !(angle > RegionAngle) && !(distance > RegionDistance);
	}

	public bool IsPlayerShooting()
	{
		return PlayerOsiris.isShooting;
	}

	public void SimpleMoveToward()
	{
		// DesiredVelocity is added before normalising, so avoidance forces bend the heading toward
		// the player.
		Vector3 desired = playerTarget.position - base.transform.position + DesiredVelocity;
		desired.Normalize();
		dir = Vector3.Lerp(dir, desired, Time.deltaTime * SpeedSmooth);
		Vector3 boundaryForce = default(Vector3);
		float boundaryStrength = speed * 3f;
		RaycastHit hitInfo = default(RaycastHit);
		if (Physics.Raycast(base.transform.position, dir, out hitInfo, 20f, (int)hiveBoundaryMask))
		{
			// The push-back is inversely proportional to the hit distance. At speed 80 the
			// boundary strength is 240, so a wall 5 units ahead gives 48 against a forward push of
			// 80, and one 2 units ahead gives 120, which reverses the net push.
			boundaryForce = -dir / hitInfo.distance;
		}
		base.rigidbody.AddForce(dir * speed + boundaryForce * boundaryStrength);
	}

	public void MoveToward()
	{
		if (DebugMode)
		{
			int i = 0;
			for (; i < path.Count - 1; i++)
			{
				UnityEngine.Debug.DrawLine(path[i], path[i + 1], Color.white, 0.01f);
			}
		}
		if (nodeIndex < path.Count)
		{
			currNode = path[nodeIndex];
			// The node is flattened to body height so that only horizontal distance decides
			// arrival.
			currNode.y = base.transform.position.y;
			IOAS.nextPosition.y = currNode.y;
			// A node counts as reached within 10 units, and the next one is chosen on the
			// following step.
			if (!(Vector3.Distance(base.transform.position, currNode) >= 10f))
			{
				nodeIndex++;
			}
		}
		Vector3 desired = currNode - base.transform.position + DesiredVelocity;
		desired.Normalize();
		dir = Vector3.Lerp(dir, desired, Time.deltaTime * SpeedSmooth);
		// The rigidbody is destroyed in RemoveLimb, so this check keeps ragdolled enemies from
		// throwing here.
		if ((bool)base.rigidbody)
		{
			base.rigidbody.AddForce(dir * speed);
		}
		if (DebugMode)
		{
			UnityEngine.Debug.DrawRay(base.transform.position, dir * 20f, Color.red);
			UnityEngine.Debug.DrawRay(base.transform.position, base.transform.forward * 20f, Color.blue);
		}
	}

	public void SteerToPath()
	{
		// The turn is toward playerTarget, not toward currNode.
		Vector3 toTarget = playerTarget.position - base.transform.position;
		// toTarget is not normalised, so the turn rate grows with the sideways offset. A target 10
		// units to the right with turnSpeed 1.2 turns about 12 degrees per second.
		float side = Vector3.Dot(base.transform.right, toTarget);
		base.transform.Rotate(base.transform.up * side * turnSpeed * Time.deltaTime, Space.World);
	}

	public void SetTarget()
	{
		if (DebugMode)
		{
			return;
		}
		path = control.GetDestination(base.transform.position, m_target, IOAS);
		// Index 1 skips node 0 of the returned path.
		nodeIndex = 1;
	}

	/// <summary>
	/// Sets a goal from outside and pursues it. While not avoiding, the next PlayerCheck in PURSUE
	/// replaces m_target with the player position.
	/// </summary>
	public void MoveOrder(Vector3 pos)
	{
		m_target = pos;
		SetTarget();
		ChangeState(State.PURSUE);
	}

	public void AssignSpawner(GameObject spawner)
	{
		SpawnController = spawner;
	}

	public void CheckGround()
	{
		nextGroundCheck = Time.time + 0.1f;
		RaycastHit hitInfo = default(RaycastHit);
		Vector3 origin = base.transform.position;
		origin.y += raycastHeight;
		// The ray is limited to height * 10 from raycastHeight above the body. It stores the
		// ground normal and the hover height.
		if (Physics.Raycast(origin, -Vector3.up, out hitInfo, height * 10f, (int)GroundLayermask))
		{
			UnityEngine.Debug.DrawLine(origin, hitInfo.point, Color.white);
			groundRotation = hitInfo.normal;
			groundHeight = hitInfo.point.y + height;
		}
	}

	public void GetCurrentVelocity()
	{
		// The result is displacement since the last call, not per second.
		CurrentVelocity = base.transform.position - PreviousPosition;
		PreviousPosition = base.transform.position;
	}

	public void Wander()
	{
		nextWander = Time.time + WanderRate;
		// The wander goal lies WanderDistance ahead plus a random offset up to WanderRadius,
		// flattened to the body's height.
		targetPosition = base.transform.position + base.transform.forward * WanderDistance + UnityEngine.Random.onUnitSphere * WanderRadius;
		targetPosition.y = base.transform.position.y;
		NewSpeed = WanderSpeed;
	}

	public void UpdateDesiredVelocity(Vector3 force)
	{
		DesiredVelocity = force;
	}

	public void SelectHidingLocation()
	{
		nextHide = Time.time + HidingRate;
		HidingPositionList.Clear();
		int i = 0;
		Transform obstacle;
		float hideOffset;
		Vector3 away;
		for (; i < ObstacleSet.ObstacleList.Count; i++)
		{
			object entry = ObstacleSet.ObstacleList[i];
			if (!(entry is Transform))
			{
				entry = RuntimeServices.Coerce(entry, typeof(Transform));
			}
			obstacle = (Transform)entry;
			// Each spot sits on the far side of an obstacle from the player, pushed past the
			// obstacle's bounds by HideDistance.
			hideOffset = obstacle.renderer.bounds.extents.magnitude + HideDistance;
			away = Vector3.Normalize(obstacle.position - playerTarget.position);
			HidingPositionList.Add(obstacle.position + away * hideOffset);
		}
		// Only spots under 300 units away are accepted. If none is closer, targetPosition is left
		// as it was. The list is built in ObstacleList order, so BestHidingSpot also indexes
		// ObstacleList.
		float bestDistance = 300f;
		BestHidingSpot = 0;
		i = 0;
		float distance;
		for (; i < HidingPositionList.Count; i++)
		{
			distance = Vector3.Distance((Vector3)HidingPositionList[i], base.transform.position);
			if (!(distance >= bestDistance))
			{
				bestDistance = distance;
				BestHidingSpot = i;
			}
		}
		if (bestDistance != 300f)
		{
			targetPosition = (Vector3)HidingPositionList[BestHidingSpot];
			NewSpeed = HideSpeed;
		}
	}

	public void SelectSpitLocation()
	{
		nextSpit = Time.time + UnityEngine.Random.Range(SpitRate.x, SpitRate.y);
		object entry = ObstacleSet.ObstacleList[BestHidingSpot];
		if (!(entry is Transform))
		{
			entry = RuntimeServices.Coerce(entry, typeof(Transform));
		}
		Transform obstacle = (Transform)entry;
		float offset = obstacle.renderer.bounds.extents.magnitude + 10f;
		Vector3 right = Vector3.Normalize(base.transform.TransformDirection(Vector3.right));
		Vector3 toPlayer = Vector3.Normalize(playerTarget.position - base.transform.position);
		float side = Vector3.Dot(right, toPlayer);
		// A negative dot means the player is to the left, so the goal shifts right, toward the
		// side away from the player, by the obstacle size plus 10.
		if (!(side >= 0f))
		{
			targetPosition += base.transform.right * offset;
		}
		else
		{
			targetPosition -= base.transform.right * offset;
		}
	}

	public void GetPlayerPosition()
	{
		// Predicts one second ahead along the player's forward. At 30 units/s forward the guess is
		// 30 units ahead.
		float z = playerTarget.InverseTransformDirection(playerTarget.rigidbody.velocity).z;
		playerFuturePosition = playerTarget.position + playerTarget.forward * z;
	}

	public void PursuePlayer()
	{
		targetPosition = playerFuturePosition;
		NewSpeed = AttackSpeed;
	}

	public void Seek(Vector3 target)
	{
		// Speed eases toward NewSpeed. Within ArriveDistance it is scaled down in proportion, so
		// at 5 of 10 units it is halved.
		speed = Mathf.Lerp(speed, NewSpeed, Time.deltaTime * SpeedSmooth);
		float distance = Vector3.Distance(base.transform.position, target);
		if (!(distance >= ArriveDistance))
		{
			speed *= distance / ArriveDistance;
			Type stateType = typeof(State);
			if (RuntimeServices.EqualityOperator(stateType, "HIDE"))
			{
			}
			else if (RuntimeServices.EqualityOperator(stateType, "SPIT"))
			{
				SpitDuration = Time.time + UnityEngine.Random.Range(0.5f, 1.8f);
				StartCoroutine(Spit());
			}
			else if (RuntimeServices.EqualityOperator(stateType, "ATTACK") && !(UnityEngine.Random.value * 100f <= 95f) && !(Vector3.Distance(base.transform.position, playerTarget.position) >= ArriveDistance))
			{
				StartCoroutine(Spit());
			}
		}
		targetPosition = target;
	}

	public IEnumerator Spit()
	{
		// The spit fires after a random 0.2 to 0.9 s delay.
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 0.9f));
		ArrayList tempList = new ArrayList();
		Vector3 dir = Vector3.Normalize(playerTarget.position - base.transform.position);
		// If the distance is positive the added term is world up * 0.2, which lifts the aim before
		// it is normalised.
		dir += Vector3.Normalize(Vector3.up * Vector3.Distance(playerTarget.position, base.transform.position)) * 0.2f;
		tempList.Add(SpitPosition.position);
		tempList.Add(dir.normalized);
		// The FX handler gets [spawn position, direction]. No receiver is required.
		LevelManager.FXManager.SendMessage("CrabSpit", tempList, SendMessageOptions.DontRequireReceiver);
	}

	public void ApplyMovementForward()
	{
		base.transform.Translate(Vector3.forward * Time.deltaTime * speed);
	}

	public void ApplyMovementStrafe(Vector3 dir)
	{
		base.transform.Translate(dir * Time.deltaTime * speed, Space.World);
	}

	public void StepBack(Vector3 pos, Vector3 dir)
	{
		// Each hit turns the body by up to 50 degrees either way and shoves it along dir 1.5 to 4
		// times HitSpeed scaled by deltaTime.
		base.transform.Rotate(Vector3.up * UnityEngine.Random.Range(-50f, 50f), Space.Self);
		base.transform.Translate(dir * Time.deltaTime * HitSpeed * UnityEngine.Random.Range(1.5f, 4f), Space.World);
	}

	public void RagdollOn()
	{
		// The flag stops RemoveLimb from building the ragdoll a second time.
		Ragdoll = true;
		gameObject.BroadcastMessage("AttackMode", false);
		ChangeState(State.RAGDOLL);
	}

	public void TakeDamage(ArrayList val)
	{
		// val holds [0] hit position, [1] hit direction, [3] hit type and [4] push direction.
		// Index 2 is not read.
		Vector3 pos = (Vector3)val[0];
		Vector3 hitDirection = (Vector3)val[1];
		Vector3 dir = (Vector3)val[4];
		hitDirection.y = 0f;
		Quaternion hitRotation = Quaternion.FromToRotation(Vector3.forward, hitDirection);
		if (!Sound.isPlaying)
		{
			m_timeToNextScream = Time.time + screamInnerDelay;
			Sound.clip = Clip_Scream;
			Sound.Play();
		}
		else if (!(Time.time <= m_timeToNextScream))
		{
			m_timeToNextScream = Time.time + screamInnerDelay;
			Sound.Stop();
			Sound.clip = Clip_Scream;
			Sound.Play();
		}
		if (state == State.WANDER)
		{
			PlayerCheck();
			ChangeState(State.PURSUE);
		}
		object hitTypeEntry = val[3];
		if (!(hitTypeEntry is string))
		{
			hitTypeEntry = RuntimeServices.Coerce(hitTypeEntry, typeof(string));
		}
		string hitType = (string)hitTypeEntry;
		// Any hit that is not "fpsBullet" puts the enemy in RECOIL for HitDuration, which
		// interrupts ATTACK or RETREAT. "fpsBullet" hits only push the body.
		if (state != State.RAGDOLL && hitType != "fpsBullet")
		{
			ChangeState(State.RECOIL);
			HitRecover = Time.time + HitDuration;
			StepBack(pos, dir);
		}
		else if (state != State.RAGDOLL)
		{
			StepBack(pos, dir);
		}
	}

	public void KillEnemy()
	{
		// The DEAD guard makes repeat calls do nothing before Destroy takes effect.
		if (state != State.DEAD)
		{
			state = State.DEAD;
			if ((bool)SpawnController)
			{
				SpawnController.SendMessage("RemoveCrab", this);
			}
			float roll = UnityEngine.Random.value;
			// roll > 1 - chance happens with probability chance. Hive 0.18 gives a threshold of
			// 0.82.
			float threshold = ((GameController.mode == ActionMode.Hive) ? (1f - gemDropChanceHive) : (1f - gemDropChanceTerrain));
			if (roll > threshold)
			{
				Transform gem = (Transform)UnityEngine.Object.Instantiate(GemPrefab, base.transform.position, Quaternion.identity);
				gem.rigidbody.AddForce(Vector3.up * 300f);
				gem.rigidbody.AddTorque(UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(-5000, 5000));
			}
			GameController.XPGained += xp;
			// Destroy takes effect after this frame, so the gem and xp are already granted.
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public void _SetAllMonstersToKill(MessageSetAllMonstersToKill msg)
	{
		// Forces an immediate re-target and pursuit, from any state including RAGDOLL.
		if (inHive) SimplePlayerCheck(); else PlayerCheck();
		ChangeState(State.PURSUE);
	}

	public void RemoveLimb(GameObject currentLimb)
	{
		int index = 0;
		// Legs are matched by name, and only the first match is removed.
		while (index < LegsList.Count)
		{
			object entry = LegsList[index];
			if (!(entry is GameObject))
			{
				entry = RuntimeServices.Coerce(entry, typeof(GameObject));
			}
			GameObject leg = (GameObject)entry;
			if (leg.name == currentLimb.name)
			{
				LegsList.RemoveAt(index);
				break;
			}
			index++;
		}
		// Nothing more happens while more than two legs remain. With six legs, the fourth removal
		// triggers the ragdoll.
		if (LegsList.Count > 2 || Ragdoll)
		{
			return;
		}
		RagdollOn();
		UnityEngine.Object.Destroy(base.rigidbody);
		base.transform.Find("Scorpion_Clean Art").gameObject.animation.Stop();
		for (index = 0; index < BodyColliders.Length; index++)
		{
			if ((bool)BodyColliders[index])
			{
				BodyColliders[index].enabled = true;
				// Only the first three body colliders without a rigidbody become physics parts.
				// Index 0 is processed first, so its rigidbody exists when indices 1 and 2 hinge
				// to it.
				if (index < 3 && !(UnityEngine.Rigidbody)BodyColliders[index].gameObject.GetComponent(typeof(UnityEngine.Rigidbody)))
				{
					BodyColliders[index].isTrigger = false;
					if (index > 0)
					{
						// Adding a HingeJoint also adds a Rigidbody, which the mass and flag
						// settings below rely on.
						BodyColliders[index].gameObject.AddComponent(typeof(HingeJoint));
						((HingeJoint)BodyColliders[index].gameObject.GetComponent(typeof(HingeJoint))).connectedBody = BodyColliders[0].gameObject.rigidbody;
						((HingeJoint)BodyColliders[index].gameObject.GetComponent(typeof(HingeJoint))).useLimits = true;
						JointLimits limits = ((HingeJoint)BodyColliders[index].gameObject.GetComponent(typeof(HingeJoint))).limits;
						limits.min = -30f;
						limits.max = 30f;
						((HingeJoint)BodyColliders[index].gameObject.GetComponent(typeof(HingeJoint))).limits = limits;
						BodyColliders[index].gameObject.rigidbody.mass = 10f;
					}
					else
					{
						BodyColliders[index].gameObject.AddComponent(typeof(UnityEngine.Rigidbody));
						BodyColliders[index].gameObject.rigidbody.mass = 40f;
					}
					BodyColliders[index].gameObject.rigidbody.isKinematic = false;
					BodyColliders[index].gameObject.rigidbody.useGravity = true;
				}
			}
		}
	}

	public void WallAvoidance()
	{
		NextWallAvoidance = Time.time + WallAvoidanceRate;
		Vector3 avoidance = Vector3.zero;
		RaycastHit hitInfo = default(RaycastHit);
		// The sphere of radius WallDistance is swept half that distance along the current motion.
		if (Physics.SphereCast(base.transform.position, WallDistance, CurrentVelocity.normalized, out hitInfo, WallDistance * 0.5f, WallLayermask.value) && !(hitInfo.distance >= WallDistance))
		{
			avoidance += hitInfo.point - base.transform.position;
			Vector3 reflected = Vector3.Reflect(avoidance, hitInfo.normal);
			Vector3 side = Vector3.Cross(CurrentVelocity, base.transform.up).normalized;
			float sideFactor = Mathf.Abs(Vector3.Dot(side, hitInfo.point - base.transform.position) / WallDistance);
			// The new goal blends the reflected direction with the current heading by sideFactor:
			// 0 means fully reflected and 1 means keep going. It is placed WallDistance * 3 past
			// the hit point, 90 units with the defaults.
			targetPosition = hitInfo.point + Vector3.Normalize(reflected * (1f - sideFactor) + CurrentVelocity.normalized * sideFactor) * (WallDistance * 3f);
			targetPosition.y = base.transform.position.y;
			ResetTimers();
			UnityEngine.Debug.DrawLine(base.transform.position, hitInfo.point, Color.red);
			UnityEngine.Debug.DrawRay(hitInfo.point, reflected, Color.green);
		}
		// The sum stays zero when nothing is hit, so DesiredVelocity keeps its value.
		DesiredVelocity += avoidance;
	}

	public void ResetTimers()
	{
		// Pushes every decision timer forward, so a wall detour is not overridden at once.
		NextWallAvoidance = Time.time + WallAvoidanceRate;
		nextAttack = Time.time + AttackRate;
		nextHide = Time.time + HidingRate;
		nextWander = Time.time + WanderRate;
		nextSpit = Time.time + UnityEngine.Random.Range(SpitRate.x, SpitRate.y);
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		if (!RuntimeServices.EqualityOperator(targetPosition, null))
		{
			Gizmos.DrawWireSphere(targetPosition, 3f);
		}
		Gizmos.DrawRay(base.transform.position, CurrentVelocity.normalized * 30f);
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(base.transform.position, WallDistance);
		Gizmos.color = Color.blue;
		// DesiredVelocity is drawn as a point at that world position, not relative to the body.
		Gizmos.DrawSphere(DesiredVelocity, 2f);
		Gizmos.DrawRay(base.transform.position, Vector3.Cross(CurrentVelocity, base.transform.up).normalized * 30f);
		for (int i = 0; i < HidingPositionList.Count; i++)
		{
			Vector3 center = (Vector3)HidingPositionList[i];
			Gizmos.DrawSphere(center, 2f);
		}
		if (DebugMode && !RuntimeServices.EqualityOperator(currNode, null))
		{
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(currNode, 2f);
		}
	}

	/// <summary>
	/// Removes the enemy without notifying the spawner, granting xp or rolling for a gem.
	/// </summary>
	public void ManualRemove()
	{
		UnityEngine.Object.Destroy(gameObject);
	}

	public void Stop()
	{
		state = State.IDLE;
	}

	public void Main()
	{
	}
}
