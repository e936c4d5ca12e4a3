using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Builtins;
using Boo.Lang.Runtime;

/// <summary>
/// Flying insect enemy driven from FixedUpdate as a state machine (wander, pursue, attack with a
/// tell, recoil, dead) on top of hover forces and node-path steering.
/// </summary>
[Serializable]
public class Mosquito : MonoBehaviour
{

	[Header("State")]
	public EnemyType type = EnemyType.MOSQUITO_NORMAL;
	public State state = State.WANDER;

	public NewNodeControl control;

	public float PathCheckInterval = 0.5f;

	[Header("Attributes")]
	public float speed = 30f;
	public float hitPoints = 5;
	public float MovementSmooth = 3.0f;
	public float RotationSmooth = 3.0f;
	public float OrientationSmooth = 10.0f;
	public LayerMask layerMask;

	[Header("Wander")]
	public float AlertRange = 25f;								// Distance of player before checking sight
	public float WanderSpeed = 50f;
	public float WanderRate = 0.5f;								// how often will it change direction
	public float WanderDistance = 35f;							// the position to be projected from its forward position
	public float WanderRadius = 15f;							// The maximum spread of wandering
	public float WanderRotation = 1.0f;							// How fast will a character look towards its destination
	public int WanderTowardsDropShipRate = 5;					// 1 out of X wander attempts will affect drop ship position instead
	int WanderCheck;

	[Header("Pursue")]
	public float PursueRate = 0.5f;					// how often will it change direction
	public float PursueSpeed = 20f;
	public float PursueRotation = 5.0f;				// How fast will a character look towards its destination
	public float WallDistance = 50f;				// how far will it look for walls
	public float WallAvoidanceRate = 0.1f;			// how often will it check for wall
	public LayerMask WallLayermask;					// wall layermask
	public float wallAvoidanceStrength = 320;		// how fast it slides to avoid walls
	float nextWallAvoidance;

	public IOAS_struct IOAS;

	[Header("Attack")]
	public float AttackRange = 30f;					// the range it can melee attack
	public float AttackRate = 0.5f;					// attack rate vs player
	public float DroidAttackRate = 0.5f;			// attack rate vs droid
	public float AttackSpeed = 20f;					// how fast will it move when engaging the player
	public float AttackRotation = 5.0f;				// How fast will a character look towards the player
	public Transform Projectile;					// the projectile that the mossquito will shoot out
	public float ProjectileDamage = 2;
	public Vector2 XOffset = new Vector2(-0.5f, 2f);
	public Vector2 YOffset = new Vector2(-2f, 2f);
	public float tellRotationAmount = 18f;			// how how much will it rotate up and down
	public float tellSpeed = 7.5f;					// How fast will the tell last
	public float attackRecoilForce = 2000f;			// how fast will the projectile push back
	public AttackState attackState = AttackState.SIZEUP;	// the state of the attack
	float tellStartTime;							// the starting time of the tell

	[Header("Seperation")]
	public float MinSperationDist = 10.0f;			// distance to separate from other mosquitos
	public float SeparationForce = 100.0f;			// how much separation force

	[Header("Hover")]
	public LayerMask hoverMask;
	public float floatHeight;				// float height of the mosquito from the ground
	public float bounceDamp = 0.2f;			// when did the mosquito touch the ground during jumping sequence? Apply downward force relative to how far off the ground they were
	public float undulationOffset = 0.5f;	// the little offset that will aolter the up and down motion, usually from a sine wave
	public float undulationSpeed = 2.0f;	// How fast will the mosquito bounce up and down due to the sine wave
	public float TakeOffRate = 10.0f;		// How fast will the mosquito skyrocket when floatHeight < desired height
	public float GravityAmount = 50f;		// How strong the mosquito will be pulled down
	Vector3 groundNormal;					// the normal of the angle to get the mosquito to rotate to
	float nextFloatHeight;
	float maxFloatHeight;

	[Header("Animation")]
	public GameObject AnimatedObj;			// the gameobject to replace with the model selected
	public Renderer BodyObject;				// the renderer of the body for it to lerp between different materials

	[Header("Death")]
	public float HitForce = 20.0f;			// the force sent backwards when the mosquito gets hit
	public Transform[] Gore;				// the array of gib parts that come out when the mosquito dies
	public Transform GemPrefab;				// Gem prefab that we drop on mission
	public float gemDropChanceTerrain = 0.05f;		// these values will be updated on Start() from mission stats
	public float gemDropChanceHive = 0.15f;

	[Header("Debug")]
	public bool DebugMode = false;			// show the debug mode

	GameObject SpawnController;
	Vector3 targetPosition = Vector3.zero;	// the target position of the mosquitos
	Vector3 Gravity = -Vector3.up;
	Vector3 groundPos;
	Vector3 DesiredVelocity;

	Quaternion UpDirection;					// used nowhere (trying to match it up to the floor normal)

	float nextWander;
	float nextPursue;
	float nextAttack;
	float nextStrafe;
	float nextPlayerCheck;					// next time it will check for the player
	float checkTime;						// the amount of time intervals it checks for the player

	Transform targetTransform;				// the transform of the target it is pursuring
	bool targetIsDroid = false;

	Vector3 dir;									// used for steering (direction to move to)
	bool inHive = false;
	ArrayList tempList = new ArrayList();
	Vector3 currNode;
	int nodeIndex;
	List<Vector3> path = new List<Vector3>();

	public int xp = 25;

	int noMovementCounter = 0;

	public virtual void Awake()
	{
	}

	public virtual void Start()
	{
		string mosquitoName = "Mosquito";
		switch (type)
		{
		case EnemyType.MOSQUITO_NORMAL:
			mosquitoName = "Mosquito";
			break;
		case EnemyType.MOSQUITO_ALBINO:
			mosquitoName = "MosquitoAlbino";
			break;
		case EnemyType.MOSQUITO_CHIEF:
			mosquitoName = "MosquitoChief";
			break;
		default:
			break;
		}

		// When stats are found for this type they replace the inspector values for hit points,
		// speed, damage, attack rates, gem chances and xp; otherwise the inspector values stay.
		EnemyStats es = MissionGlobals.GetEnemyInfo(mosquitoName);
		if (es != null) {
			hitPoints = es.hp;
			PursueSpeed = es.speed;
			ProjectileDamage = es.attackDamage;
			AttackRate = es.attackRatePlayer;
			DroidAttackRate = es.attackRateDroid;
			this.gemDropChanceTerrain = es.gemDropChanceTerrain;
			this.gemDropChanceHive = es.gemDropChanceHive;
			this.xp = es.xp;
		}

		// Hover lerps floatHeight toward maxFloatHeight, so this starts it at the inspector height
		// until Hover picks a random one.
		maxFloatHeight = floatHeight;
		// A random start spreads the drop-ship trips across mosquitoes. With a rate of 5 the start
		// is 0 to 4, and Wander heads for the drop ship once the counter reaches 5.
		WanderCheck = UnityEngine.Random.Range(0, WanderTowardsDropShipRate);

		Messenger.use.Listen("gameplay", this); // listens to gloobal gameplay messages

		// An active mission makes it hunt a repair droid first. DroidPursue falls back to the
		// player when no droid exists.
		if (GameController.CurrentMission != MissionState.None)
		{
			DroidPursue();
		}
		else if (GameController.ImmediatePursue)
		{
			PlayerPursue();
		}
		else
		{
			state = State.WANDER;
		}

		Messenger.use.Listen("gameplay", this); // listens to gloobal gameplay messages
	}

	public virtual void AssignPathControl(NewNodeControl newControl) {
		control = newControl;
	}

	public virtual void SetToHiveAI() {
		inHive = true;
	}

	public virtual void AssignSpawner(GameObject spawner) {
		SpawnController = spawner;
	}

	public virtual void FixedUpdate() {
		Vector3 localAngles;

		// Outside gameplay the body is held still and no AI or hover runs.
		if (GameController.State != GameState.GAME) {
			rigidbody.velocity = Vector3.zero;
			return;
		}
		rigidbody.AddForce(Gravity * GravityAmount);

		// If the target has been destroyed, pick a new one by the same rules as Start, so the
		// hive hover and the pursue and attack code below have a transform to read.
		if (targetTransform == null) {
			if (GameController.CurrentMission != MissionState.None) {
				DroidPursue();
			} else if (GameController.ImmediatePursue) {
				PlayerPursue();
			} else {
				state = State.WANDER;
			}
		}
		Hover();

		// During the tell and the shot the pitch is set by PerformTell, so re-aligning here would
		// cancel the warning tilt.
		if (!(state == State.ATTACK && attackState == AttackState.TELL) && !(state == State.ATTACK && attackState == AttackState.ATTACK))
		{
			Vector3 targetNormal = new Vector3();
			Vector3 tarPos = new Vector3();
			RaycastHit targetRayHit = new RaycastHit();
			if (state == State.ATTACK || state == State.PURSUE) {
				tarPos = targetTransform.position;
				if (!inHive) {
					// figure out what the above terrain is look for the terrain
					tarPos.y += 50;
					if (Physics.Raycast(tarPos, -Vector3.up, out targetRayHit, 100, hoverMask))
					{
						tarPos.y = targetRayHit.point.y + 1;
					}
				}
				// A dot product over 0.5 means the target is within about 60 degrees of forward.
				// Only then does it tilt toward the target; otherwise it follows the ground.
				if (Vector3.Dot(transform.forward, (tarPos - transform.position).normalized) > 0.5f) {
					targetNormal = Vector3.Cross(tarPos - transform.position, transform.right);
				} else {
					targetNormal = groundNormal;
				}
			} else {
				targetNormal = groundNormal;
			}

			Quaternion toRot = Quaternion.FromToRotation(transform.up, targetNormal);
			toRot *= transform.rotation;
			transform.rotation = Quaternion.Lerp(transform.rotation, toRot, Time.deltaTime * OrientationSmooth);
			localAngles = transform.localEulerAngles;
			// Roll is forced to zero so the body never banks sideways.
			localAngles.z = 0;
			transform.localEulerAngles = localAngles;
		}

		switch (state)
		{
		case State.WANDER:
			{

				// A new wander destination and path are requested only every WanderRate seconds;
				// between requests it keeps following the current path.
				if (Time.time > nextWander)
				{
					Wander();
				}
				targetIsDroid = false;
				if (GameController.IgnorePlayer == false)
				{
					// The player is noticed by distance alone, with no line-of-sight test.
					if (Vector3.Distance(transform.position, PlayerOsiris.transform.position) < AlertRange)
					{
						targetTransform = PlayerOsiris.transform;
						state = State.PURSUE;
					}
				}

				if (path != null)
				{
					MoveToTarget();
					SteerToTarget();
				}
				break;
			}
		case State.PURSUE:
			// check distance on whether we can `attack`, else head toward full open
			if (Vector3.Distance(transform.position, targetTransform.position) < AttackRange)
			{
				state = State.ATTACK;
				attackState = AttackState.SIZEUP;

				if (targetIsDroid)
				{
					nextAttack = Time.time + UnityEngine.Random.Range(DroidAttackRate / 2, DroidAttackRate);
				}
				else
				{
					nextAttack = Time.time + UnityEngine.Random.Range(AttackRate / 2, AttackRate);
				}
				RotationSmooth = AttackRotation;
			}
			else
			{
				// In a hive it steers straight at the target with wall avoidance instead of using
				// node paths.
				if (inHive)
				{
					targetPosition = targetTransform.position;

					if (Time.time > nextWallAvoidance)
					{
						WallAvoidance();
					}
					SimpleMoveToTarget();
					SteerToTarget();
				}
				else
				{
					if (Time.time > nextPursue)
					{
						Pursue();
					}

					if (path != null)
					{
						MoveToTarget();
						SteerToTarget();
					}
				}
			}
			break;
		case State.ATTACK:
			targetPosition = targetTransform.position;

			if (Time.time > nextStrafe)
			{
				StrafeToTarget();
			}

			SteerToTarget();

			switch (attackState) {
			case AttackState.SIZEUP:
				// The mosquito leaves attack beyond AttackRange and backs off inside AttackRange /
				// 1.5. With 30 that is 20, so between 20 and 30 it only strafes.
				if (Vector3.Distance(transform.position, targetTransform.position) > AttackRange) {
					state = State.PURSUE;
				} else if (Vector3.Distance(transform.position, targetTransform.position) < AttackRange / 1.5f) {
					ScootBack();
				}
				// Even after switching back to pursue this frame, a due attack still starts its
				// tell.
				if (Time.time > nextAttack) {
					StartTell();
				}
				break;
			case AttackState.TELL:
				PerformTell();
				break;
			case AttackState.ATTACK:
				Attack();
				break;
			}

			break;
		case State.RECOIL:
			// does not move during this state
			break;
		case State.DEAD:
			// no movement if dead
			break;
		}
	}

	public virtual void ScootBack() {
		// Heights are zeroed so the push stays horizontal.
		Vector3 selfPos = new Vector3(transform.position.x, 0, transform.position.z);
		Vector3 targetPos = new Vector3(targetTransform.position.x, 0, targetTransform.position.z);
		Vector3 posOffset = UnityEngine.Random.insideUnitSphere * 2;
		posOffset.y = 0;
		// Points away from the target. The up-to-2-unit random offset keeps several mosquitoes
		// from backing off along the same line.
		Vector3 dir = (selfPos + posOffset - targetPos).normalized;
		rigidbody.AddForce(dir * speed);
	}


	public virtual void OnDrawGizmos()
	{
		if (DebugMode)
		{
			if (currNode != null)
			{
				Gizmos.color = Color.green;
				Gizmos.DrawSphere(targetPosition, 0.5f);
			}

			Gizmos.color = Color.cyan;
			Gizmos.DrawSphere(transform.position, 2f);
			Gizmos.DrawRay(transform.position, transform.up * 5);
			Gizmos.color = Color.blue;
			if (targetPosition != null) Gizmos.DrawLine(transform.position, targetPosition);

			switch (state)
			{
			case State.WANDER:
				DebugExtension.DrawCircle(transform.position + transform.forward * WanderDistance, Vector3.up, Color.blue, WanderRadius);
				DebugExtension.DrawCircle(transform.position, Vector3.up, new Color(1.0f, 0.5f, 0, 1), AlertRange);
				break;

			case State.PURSUE:
				DebugExtension.DebugArrow(transform.position, dir, Color.red);
				DebugExtension.DrawCircle(transform.position, Vector3.up, Color.red, AttackRange);
				break;

			case State.ATTACK:
				DebugExtension.DrawCircle(transform.position, Vector3.up, Color.blue, AttackRange);
				break;

			case State.RECOIL:
				break;

			case State.DEAD:
				break;
			}
		}
	}

	public virtual void MoveToTarget()
	{

		if (DebugMode)
		{
			for (int i = 0; i < path.Count - 1; i++)	// Draw Line for Path
			{
				Debug.DrawLine(path[i], path[i + 1], Color.white, 0.01f);
			}
			Debug.DrawRay(transform.position, dir * 5, Color.red);
			Debug.DrawRay(transform.position, transform.forward * 5, Color.blue);
		}

		// Nodes are consumed in order. Within 0.75 units the index advances. After the last node
		// it keeps heading for that last position.
		if (nodeIndex < path.Count)
		{
			currNode = path[nodeIndex];
			if (Vector3.Distance(transform.position, currNode) < 0.75f)
			{
				nodeIndex++;
			}
		}
		// DesiredVelocity from wall avoidance or UpdateDesiredVelocity is added before
		// normalising, so it bends the heading but not the force size.
		Vector3 targetDir = currNode - transform.position + DesiredVelocity;
		targetDir.Normalize();
		// Lerping the direction smooths turns. Higher MovementSmooth turns faster.
		dir = Vector3.Lerp(dir, targetDir, Time.deltaTime * MovementSmooth);
		rigidbody.AddForce(dir * speed);
	}

	public virtual void StrafeToTarget()
	{
		// Strafes come at random 0.5 to 3 second gaps. The sideways force ranges from -100 to 100
		// times speed, so it can be far stronger than normal movement.
		nextStrafe = Time.time + UnityEngine.Random.Range(0.5f, 3f);

		Vector3 move = transform.right * UnityEngine.Random.Range(-100f, 100f);
		rigidbody.AddForce(move * speed);
	}

	public virtual void SimpleMoveToTarget()
	{
		Vector3 targetDir = targetTransform.position - transform.position + DesiredVelocity;
		targetDir.Normalize();
		dir = Vector3.Lerp(dir, targetDir, Time.deltaTime * MovementSmooth);
		Debug.DrawRay(transform.position, dir * speed, new Color(1.0f, 0.0f, 1.0f, 1.0f));
		rigidbody.AddForce(dir * speed);

		// Under 1 unit per second for more than 60 physics steps in a row counts as stuck. It only
		// logs, then resets the count.
		if (rigidbody.velocity.sqrMagnitude < 1f)
		{
			noMovementCounter++;
			if (noMovementCounter > 60)
			{
				print("Stuck");
				noMovementCounter = 0;
			}

		}
		else
		{
			noMovementCounter = 0;
		}
	}


	public virtual void WallAvoidance()
	{
		speed = PursueSpeed;
		RotationSmooth = PursueRotation;
		Vector3 cPosition = transform.position;
		// Runs every WallAvoidanceRate seconds. DesiredVelocity keeps its last value between runs.
		nextWallAvoidance = Time.time + WallAvoidanceRate;
		//Desired Velocity;
		Vector3 desire = Vector3.zero;
		RaycastHit Hit = new RaycastHit();
		Debug.DrawRay(cPosition, transform.forward * WallDistance * 0.5f, Color.green);
		Debug.DrawRay(cPosition, transform.TransformDirection(new Vector3(-0.5f, 0, 0.5f)) * WallDistance, Color.green);
		Debug.DrawRay(cPosition, transform.TransformDirection(new Vector3(0.5f, 0, 0.5f)) * WallDistance, Color.green);
		//-------forward direction-------//
		if (Physics.Raycast(cPosition, transform.forward, out Hit, WallDistance * 0.5f, WallLayermask))
		{
			// Each hit pushes away with strength inverse to distance. A wall 5 units ahead gives
			// 0.2, times 320 strength = 64.
			desire += -transform.forward / Hit.distance;
		}

		//-------left direction-------//
		if (Physics.Raycast(cPosition, transform.TransformDirection(new Vector3(-0.5f, 0, 0.5f)), out Hit, WallDistance, WallLayermask))
		{
			// A wall on the left diagonal pushes right, and a wall on the right diagonal pushes
			// left.
			desire += transform.right / Hit.distance;
		}

		//-------Right direction-------//
		if (Physics.Raycast(cPosition, transform.TransformDirection(new Vector3(0.5f, 0, 0.5f)), out Hit, WallDistance, WallLayermask))
		{
			desire += -transform.right / Hit.distance;
		}
		DesiredVelocity = desire * wallAvoidanceStrength;
		Debug.DrawRay(cPosition, DesiredVelocity, Color.yellow);
	}

	public virtual void UpdateDesiredVelocity(Vector3 force)
	{
		DesiredVelocity = force;
	}

	public virtual void Wander()
	{
		nextWander = Time.time + WanderRate;
		// Every few wanders it targets the object tagged DropShip instead of a random point ahead.
		// That object must exist when this branch runs.
		if (WanderCheck >= WanderTowardsDropShipRate)
		{
			targetPosition = GameObject.FindGameObjectWithTag("DropShip").transform.position;
			WanderCheck = 0;
		}
		else
		{
			// The point is projected WanderDistance ahead plus a random offset up to WanderRadius,
			// then flattened to the current height below.
			targetPosition = transform.position + transform.forward * WanderDistance + UnityEngine.Random.onUnitSphere * WanderRadius;
			WanderCheck++;
		}
		targetPosition.y = transform.position.y;
		speed = WanderSpeed;
		RotationSmooth = WanderRotation;
		SetTarget();
	}

	public virtual void Pursue()
	{
		nextPursue = Time.time + PursueRate;
		// A droid target is kept. Otherwise the target is re-pointed at the player on every pursue
		// tick.
		if (targetIsDroid == false) targetTransform = PlayerOsiris.transform;
		targetPosition = targetTransform.position;
		speed = PursueSpeed;
		RotationSmooth = PursueRotation;
		SetTarget();
	}

	public virtual void StartTell() {
		attackState = AttackState.TELL;
		tellStartTime = Time.time;
		tellStartPitch = transform.localEulerAngles.x;

	}
	float tellStartPitch;
	public virtual void PerformTell() {
		float timeCheck = Time.time - tellStartTime;
		float rotation = tellRotationAmount * Mathf.Sin(timeCheck * tellSpeed);
		// The tilt follows half a sine wave and ends when the sine returns to zero. With tellSpeed
		// 7.5 that is pi / 7.5, about 0.42 seconds. The start pitch is then restored before
		// firing.
		if (rotation <= 0 && timeCheck > 0) {
			attackState = AttackState.ATTACK;
			Vector3 restoredAngles = transform.localEulerAngles;
			restoredAngles.x = tellStartPitch;
			transform.localEulerAngles = restoredAngles;
			return;
		}

		Vector3 angles = transform.localEulerAngles;
		// Subtracting from pitch lifts the nose by up to tellRotationAmount degrees.
		angles.x = tellStartPitch - rotation;
		transform.localEulerAngles = angles;
	}

	public virtual void Attack()
	{
		if (targetIsDroid == true)
		{
			// Later shots come at 0.5 to 1.5 times the rate. With 0.5 that is 0.25 to 0.75
			// seconds.
			nextAttack = Time.time + UnityEngine.Random.Range(DroidAttackRate / 2, DroidAttackRate + DroidAttackRate / 2);
		}
		else
		{
			nextAttack = Time.time + UnityEngine.Random.Range(AttackRate / 2, AttackRate + AttackRate / 2);		// set attack rate
		}

		if (targetIsDroid == false) targetTransform = PlayerOsiris.transform;

		RotationSmooth = AttackRotation;

		Quaternion projRot = transform.rotation;
		Vector3 euler = Vector3.zero;
		// Each shot gets a random angular spread in degrees from XOffset and YOffset, added to the
		// body rotation.
		euler.x = UnityEngine.Random.Range(XOffset.x, XOffset.y);
		euler.y = UnityEngine.Random.Range(YOffset.x, YOffset.y);
		projRot.eulerAngles = projRot.eulerAngles + euler;
		Transform projInst = (Transform)Instantiate(Projectile, transform.position, projRot);
		projInst.gameObject.SendMessage("SetProjectileDamage", ProjectileDamage);
		// Acceleration mode makes the recoil ignore the body's mass.
		rigidbody.AddForce(-transform.forward * attackRecoilForce, ForceMode.Acceleration);
		attackState = AttackState.SIZEUP;
	}

	public virtual void TakeDamage(ArrayList val)
	{
		// Expected layout: 0 source position, 1 heading, 3 damage kind, 4 hit point, 5 damage
		// amount. _Explosion builds this same layout.
		Vector3 position = (Vector3)val[0];
		Vector3 heading = (Vector3)val[1];
		Vector3 hitPos = (Vector3)val[4];          // position of where the hit point on the collider
		Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, heading);
		float dmg = RuntimeServices.UnboxSingle(val[5]);

		LevelManager.FXManager.SendMessage("BloodHit", val, SendMessageOptions.DontRequireReceiver);
		// Being hit while wandering turns it to pursue its current target.
		if (state == State.WANDER) ChangeState(State.PURSUE);

		// Any hit of kind "missile" kills it regardless of hit points.
		if ((string)RuntimeServices.Coerce(val[3], typeof(string)) == "missile") {
			hitPoints = 0;
		} else {
			hitPoints -= dmg;
		}
		if (hitPoints > 0)
		{
			// Survivors are knocked back and given a random twist of up to 60 degrees around world
			// up and right.
			rigidbody.AddForce(-heading * HitForce);
			transform.Rotate(Vector3.up * UnityEngine.Random.Range(-60f, 60f), Space.World);
			transform.Rotate(Vector3.right * UnityEngine.Random.Range(-60f, 60f), Space.World);
		}
		else
		{
			// The hit point is passed as Kill's heading argument, so gore is launched along that
			// vector.
			Kill(hitPos, position);
		}
	}

	public virtual void MonsterHit(ArrayList val)
	{
		Vector3 position = (Vector3)val[0];
		Vector3 heading = (Vector3)val[1];
		Vector3 hitPos = (Vector3)val[4];          // position of where the hit point on the collider
		Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, heading);
		float dmg = RuntimeServices.UnboxSingle(val[5]);

		LevelManager.FXManager.SendMessage("BloodHit", val, SendMessageOptions.DontRequireReceiver);
		if (state == State.WANDER) ChangeState(State.PURSUE);

		if ((string)RuntimeServices.Coerce(val[3], typeof(string)) == "missile") {
			hitPoints = 0;
		} else {
			hitPoints -= dmg;
		}
		if (hitPoints > 0)
		{
			rigidbody.AddForce(-heading * HitForce);
			transform.Rotate(Vector3.up * UnityEngine.Random.Range(-60f, 60f), Space.World);
			transform.Rotate(Vector3.right * UnityEngine.Random.Range(-60f, 60f), Space.World);
		}
		else
		{
			Kill(hitPos, position);
		}
	}

	public virtual void Kill(Vector3 heading, Vector3 position)
	{
		// Guards against several hits in one frame killing it twice, which would award xp and drop
		// loot again.
		if (state == State.DEAD) return;

		state = State.DEAD;
		tempList.Clear();
		tempList.Add(position);
		tempList.Add(heading);
		// The spawner is told before Destroy so its count drops at once.
		if (SpawnController) SpawnController.SendMessage("RemoveMosquito", this);
		LevelManager.FXManager.SendMessage("BigBloodHit", tempList, SendMessageOptions.DontRequireReceiver);

		for (int i = 0; i < Gore.Length; i++)
		{
			Transform GoreInstance = (Transform)Instantiate(Gore[i], transform.position + UnityEngine.Random.insideUnitSphere * 2, Quaternion.identity);
			// The gore force is biased upward by 0.5 and scaled by a random 2000 to 7000.
			Vector3 Force = (heading + new Vector3(0, 0.5f, 0)) * UnityEngine.Random.Range(2000, 7000);
			GoreInstance.localScale = Vector3.one * transform.localScale.x;
			GoreInstance.rigidbody.AddForce(Force);
			GoreInstance.rigidbody.AddExplosionForce(1000, position, 0, 2.0f);
			GoreInstance.rigidbody.AddTorque(UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(-100, 100));
		}

		// Drop Geode!
		float randVal = UnityEngine.Random.value;
		float dropChance;
		if (GameController.mode == ActionMode.Hive) {
			dropChance = 1f - gemDropChanceHive;	
		} else {
			dropChance = 1f - gemDropChanceTerrain;
		}

		// A drop happens when the random value exceeds 1 minus the chance. With a hive chance of
		// 0.15, values above 0.85 drop, about 15% of the time.
		if (randVal > dropChance) {
			Transform GemInstance = (Transform)Instantiate(GemPrefab, transform.position, Quaternion.identity);
			GemInstance.rigidbody.AddForce(Vector3.up * 300);
			GemInstance.rigidbody.AddTorque(UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(-5000, 5000));
		}

		GameController.XPGained += xp;

		Destroy(this.gameObject);
	}

	public virtual void _SetAllMonstersToKill(MessageSetAllMonstersToKill msg) {
		PlayerPursue();
	}

	public virtual void PlayerPursue() {
		targetTransform = PlayerOsiris.transform;
		targetIsDroid = false;
		ChangeState(State.PURSUE);
	}

	public virtual void DroidPursue() {
		targetTransform = GetRandomDroidTarget();
		if (targetTransform == null) {
			PlayerPursue();
		} else {
			targetIsDroid = true;
			ChangeState(State.PURSUE);
		}
	}

	public virtual Transform GetRandomDroidTarget() {
		// With no droids it returns null, and DroidPursue then targets the player.
		if (RepairDroid.DroidList == null || RepairDroid.DroidList.Count <= 0) {
			return null;
		}

		int randInt = UnityEngine.Random.Range(0, RepairDroid.DroidList.Count);
		return RepairDroid.DroidList[randInt].transform;
	}

	public virtual void SteerToTarget()
	{                             // Turn head towards target instead of just normal vector
		Vector3 relative = targetPosition - transform.position;
		float sideOffset = (Vector3.Dot(transform.right, relative));

		// Turn speed grows with how far the target sits to the side, and the sign picks left or
		// right.
		transform.Rotate(transform.up * sideOffset * RotationSmooth * Time.deltaTime, Space.World);
	}

	public virtual void SteerToPrey()
	{                             // Turn head towards target instead of just normal vector
		Vector3 relative = targetTransform.position - transform.position;
		float sideOffset = (Vector3.Dot(transform.right, relative));
	}

	public virtual void PlayerCheck()
	{
		// steer to target, then find floor position of target at the point of the next target

		nextPlayerCheck = Time.time + 1f;
		targetPosition = GetGroundY(targetTransform.position);
		SetTarget();
		ChangeState(State.MOVING);
	}

	public virtual Vector3 GetGroundY(Vector3 targetPos)
	{
		// Find the ground Y pos
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(targetPos + Vector3.up * 10, -Vector3.up, out hit, Mathf.Infinity, hoverMask))
		{
			Debug.DrawLine(targetPos, hit.point, Color.red);
			targetPos = hit.point;
			targetPos.y = targetPos.y + floatHeight;
		}

		return targetPos;
	}

	public virtual void SetTarget()
	{
		path = control.GetDestination(transform.position, targetPosition, IOAS);
		// Following starts at the path's second entry, not its first.
		nodeIndex = 1;
	}

	public virtual void ChangeState(State newState)
	{
		state = newState;
	}

	public virtual void Hover()
	{
		if (!inHive) {
			RaycastHit GroundRay = new RaycastHit();

			if (Physics.Raycast(transform.position + Vector3.up * 100, -Vector3.up, out GroundRay, Mathf.Infinity, hoverMask))
			{
				// The ray starts 100 units above, so distance minus 100 is the height above
				// ground.
				float height = GroundRay.distance - 100;
				float offset = Mathf.Sin(Time.time * undulationSpeed) * undulationOffset;	// offset height based on sine wave
				groundPos = GroundRay.point;

				// use alterSinWave to add a little undulation jumping sequence to the forward motion, also shake it up a bit by recalculating NextAlter
				if (Time.time > nextFloatHeight)
				{
					// Every 1 to 4 seconds a new target height of 20 to 50 is chosen, making it
					// see-saw up and down.
					nextFloatHeight = Time.time + UnityEngine.Random.Range(1.0f, 4.0f);
					maxFloatHeight = UnityEngine.Random.Range(20f, 50f);											// shake floatheight up a bit so the mosquito see-saws to a random height
				}
				floatHeight = Mathf.Lerp(floatHeight, maxFloatHeight, Time.deltaTime * 5);
				// Below the target height the result is positive and pushes up; above it, the push
				// is down. At height 20 with target 30: 10/30 gives about 0.33.
				float dampAmount = -(height - floatHeight) / floatHeight;                                   // bounce different amounts for each time it jumps off the ground
				Vector3 localVelocity = transform.InverseTransformDirection(rigidbody.velocity);          // Get the velocity of the RB and convert it to a local position based on the rotation
				// -Gravity is world up, so this lifts against the constant gravity force added in
				// FixedUpdate.
				Vector3 hoverForce = -Gravity * GravityAmount * (dampAmount * (bounceDamp));
				rigidbody.AddForce(hoverForce);
				Debug.DrawLine(transform.position, GroundRay.point, Color.red);
				groundNormal = GroundRay.normal;
			}
		}
		else 
		{
			// In a hive the height is measured from the target's y instead of terrain, so this
			// branch needs a target transform.
			float height = transform.position.y - targetTransform.position.y;
			float offset = Mathf.Sin(Time.time * undulationSpeed) * undulationOffset;	// offset height based on sine wave
			groundPos = transform.position;
			groundPos.y = targetTransform.position.y;
			floatHeight = Mathf.Lerp(floatHeight, maxFloatHeight, Time.deltaTime * TakeOffRate);
			float dampAmount = 1 - (height - (floatHeight - offset)) / 1;                                   // bounce different amounts for each time it jumps off the ground
			Vector3 localVelocity = transform.InverseTransformDirection(rigidbody.velocity);          // Get the velocity of the RB and convert it to a local position based on the rotation
			// Subtracting local up velocity times bounceDamp damps bobbing around the hover
			// height.
			Vector3 hoverForce = -Gravity * GravityAmount * ( (dampAmount) - localVelocity.y * bounceDamp);
			rigidbody.AddForce(hoverForce);
			groundNormal = Vector3.up;
		}
	}

	public virtual void AssignNodeControl(NewNodeControl newControl)
	{
		control = newControl;
	}

	public virtual void _Explosion(MessageExplosion msg) {
		float dist = Vector3.Distance (transform.position, msg.position);
		if (dist >= msg.radius) return;
		Vector3 hitPosition = transform.position - msg.position + Vector3.up * 5;
		Vector3 normHit = hitPosition.normalized;
		ArrayList packVal = new ArrayList();
		packVal.Add(msg.position);
		packVal.Add(normHit);
		packVal.Add("enemy");
		packVal.Add("bomb");
		packVal.Add(normHit);
		// Damage is 500 times (radius - dist) / radius. At dist 2 and radius 10 that is 400; at the
		// centre it is 500.
		packVal.Add((500f * (msg.radius - dist) / msg.radius));
		TakeDamage(packVal);
	}

	public virtual void ManualRemove()
	{
		Destroy(this.gameObject);
	}

	public virtual void Stop()
	{
		state = State.IDLE;
	}

	public virtual void Main()
	{
	}
}
