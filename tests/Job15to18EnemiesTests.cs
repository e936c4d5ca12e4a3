/*
 * Adds the crab and giant beetle builders and the tests for jobs 15 to 18 to the same partial
 * class, reusing Level, StepUntil, Shot, Hit and the shared fields. Both rigs stand on four feet
 * placed at Corners and lifted along StepCurve. They carry limb hit boxes from Limb, whose
 * LimbCollider is given its limb as RootJoint. Boss, SpawnedCrab and HiveCrab each build a level
 * and wait for the spawner to put out one enemy, which the tests then hurt, move or message. The
 * tests from the chunk test on build their objects without Level.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 15-18: the giant beetle, the crab, hit boxes and limbs, turret and scorpion.
public partial class Job12to18EnemiesTests
{
	/// <summary>
	/// Foot height over one step: 0 at the start, a peak of 1 halfway, and 0 again at the end.
	/// </summary>
	static readonly AnimationCurve StepCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
	/// <summary>
	/// Foot offsets 6 to each side, with +z ahead and -x to the left: index 0 front-left, 1
	/// front-right, 2 back-left, 3 back-right. Indices 0 and 2 are the left pair.
	/// </summary>
	static readonly Vector3[] Corners = { new Vector3(-6, 0, 6), new Vector3(6, 0, 6), new Vector3(-6, 0, -6), new Vector3(6, 0, -6) };

	// A limb (or the body) with its hit box, as ColliderMaster and Collider (LimbCollider) sit in the rigs.
	static ColliderMaster Limb(GameObject owner, string name, int id, bool body)
	{
		// The limb object sits under the owner with its own ColliderMaster; ControllerObj links it
		// to the enemy root.
		GameObject limb = Obj(name, Vector3.zero, owner.transform);
		ColliderMaster m = limb.AddComponent<ColliderMaster>();
		m.LimbID = id;
		m.IsBody = body;
		m.ControllerObj = owner;
		m.MeshObj = Obj("Mesh", Vector3.zero, limb.transform);
		// The hit box is a trigger BoxCollider on a child named "Hit".
		// crab.transform.Find("Body/Hit") relies on these names.
		Shape<BoxCollider>(Obj("Hit", Vector3.zero, limb.transform), true).gameObject.AddComponent<LimbCollider>().RootJoint = limb;
		return m;
	}

	static Transform CrabPrefab()
	{
		GameObject g = Enemy("Crab");
		// The crab root has a body with drag 2 but no collider of its own.
		Body(g, 2);
		MechSpiderControllerJS c = g.AddComponent<MechSpiderControllerJS>();
		// Both masks are 1, so its rays see only the terrain.
		c.GroundLayermask = c.hiveLayerMask = 1;
		c.Sound = g.AddComponent<AudioSourcePlayer>();
		c.SpitPosition = g.transform;
		c.GemPrefab = Gem();
		Add<Animation>("Scorpion_Clean Art", g.transform);
		LegManager legs = Add<LegManager>("LegManager", g.transform);
		legs.body = g.transform;
		legs.layermask = legs.hiveLayerMask = 1;
		legs.offsetIntoGround = 0;
		legs.yOffset = StepCurve;
		legs.offset = Corners;
		// One array of 3 per foot is shared by both fields; the strike test replaces both together
		// with 1000s.
		legs.maxDistance = legs.attackDistance = new[] { 3f, 3f, 3f, 3f };
		// For each corner, a one-segment LegController at height 3 and a foot target at that
		// corner. The lambda returns the foot, so target lists the feet in Corners order.
		legs.target = Corners.Select(o =>
		{
			LegController leg = Add<LegController>("Leg", legs.transform, new Vector3(0, 3, 0));
			leg.legSegment = new[] { leg.transform };
			leg.offset = new Vector3[1];
			return leg.target = Add<MeshRenderer>("Foot", legs.transform, o).transform;
		}).ToArray();
		// Legs[i] is a limb with LimbID i; the body limb below also has ID 0 but is marked IsBody.
		c.Legs = Enumerable.Range(0, 4).Select(i => Limb(g, "Leg" + i, i, false).gameObject).ToArray();
		Limb(g, "Body", 0, true);
		// Three trigger spheres in the order Head, Thorax, Tail; Job16 reads the first one's body
		// and the second one's hinge.
		c.BodyColliders = new[] { "Head", "Thorax", "Tail" }.Select(n => (Collider)Shape<SphereCollider>(Obj(n, Vector3.zero, g.transform), true)).ToArray();
		return Prefab(g);
	}

	static Transform BossPrefab()
	{
		GameObject g = Enemy("GiantBeetle");
		Shape<SphereCollider>(g, true).radius = 4;
		// Radius 4, drag 2 and mass 10.
		Body(g, 2).mass = 10;
		GiantBeetle b = g.AddComponent<GiantBeetle>();
		b.GroundLayermask = 1;
		b.Sound = g.AddComponent<AudioSource>();
		b.Sand = Add<ParticleSystem>("Sand", g.transform);
		// Head and torso are one transform 4 ahead; the tail hangs under the hips, 6 behind the
		// root.
		b.headBone = b.torsoBone = Obj("Head", new Vector3(0, 2, 4), g.transform).transform;
		b.hipBone = Obj("Hips", new Vector3(0, 2, -2), g.transform).transform;
		b.tailBone = Obj("Tail", new Vector3(0, 2, -6), b.hipBone).transform;
		// The body limb carries the boss's hit box and is marked isBeetle.
		b.collisonMaster = Limb(g, "Body", 0, true);
		b.collisonMaster.isBeetle = true;
		BeetleLegManager legs = b.legController = Add<BeetleLegManager>("Legs", g.transform);
		legs.body = legs.root = g.transform;
		legs.layermask = 1;
		legs.yOffset = StepCurve;
		legs.offset = Corners;
		// Each per-leg array has four entries, one per corner. minDistance and maxDistance share
		// one array of 2s, and the two tilt fields share one zero array.
		legs.groundOffset = new float[4];
		legs.currentDistance = new float[4];
		legs.minDistance = legs.maxDistance = new[] { 2f, 2f, 2f, 2f };
		legs.tiltWeight = legs.tiltAmount = new Vector3[4];
		legs.target = Corners.Select(o => Add<MeshRenderer>("Foot", legs.transform, o).transform).ToArray();
		// For each foot: a turn of 30° about y, a one-segment LegController aimed at it, and an
		// IkLimb with a Hand child that targets the same foot. ikLeg[i] therefore pairs with
		// target[i].
		legs.ikLeg = legs.target.Select(t =>
		{
			t.rotation = Quaternion.Euler(0, 30, 0);
			LegController leg = Add<LegController>("Leg", legs.transform, new Vector3(0, 3, 0));
			leg.legSegment = new[] { leg.transform };
			leg.offset = new Vector3[1];
			leg.target = t;
			IkLimb ik = Add<IkLimb>("Ik", legs.transform);
			ik.hand = Obj("Hand", Vector3.zero, ik.transform).transform;
			ik.target = t;
			return ik;
		}).ToArray();
		return Prefab(g);
	}

	GiantBeetle Boss()
	{
		// Builds the boss level and waits up to the default 900 frames for the giant beetle.
		Level(MissionType.BOSS_SURFACE);
		Assert.True(StepUntil(() => spawner.EnemyListGiantBeetle.Count > 0));
		return spawner.EnemyListGiantBeetle[0].GetComponent<GiantBeetle>();
	}

	[Fact]
	public void Job15_GiantBeetleHurtsThePlayerLosesBossHealthToHitsAndDiesToTheWin()
	{
		GiantBeetle boss = Boss();
		EngineHost.Step(30);
		// After 30 frames the player is placed on the boss, and a hit must be logged within 10
		// frames.
		player.position = boss.transform.position; // the player runs into it
		Assert.True(StepUntil(() => log.hits.Count > 0, 10));
		Assert.Equal("Giant", log.hits[0].enemyType);
		LimbCollider hitBox = boss.GetComponentInChildren<LimbCollider>();
		// One shot of 10 on the boss's hit box leaves BossHealth at 0.9.
		hitBox.SendMessage("TakeDamage", Shot(hitBox.transform.position, 10f));
		EngineHost.Step();
		Assert.Equal(0.9f, GameController.BossHealth, 3);
		// Nine more in the same frame make ten shots of 10 in all. One step later the boss is
		// gone, its list is empty, the surface counts as cleared and big blood has played.
		for (int i = 0; i < 9; i++) hitBox.SendMessage("TakeDamage", Shot(hitBox.transform.position, 10f));
		EngineHost.Step();
		Assert.True(boss == null);
		Assert.Empty(spawner.EnemyListGiantBeetle);
		Assert.True(SpawnEvent.SurfaceCleared);
		Assert.True(fx.bloodBig.particleCount > 0);
	}

	// Blown up before any other hit, the boss still bleeds where it stood.
	[Fact]
	public void GiantBeetleBlownUpOutrightBleedsWhereItStood()
	{
		GiantBeetle boss = Boss();
		EngineHost.Step();
		Vector3 at = boss.transform.position;
		// BroadcastMessage reaches the root and every child. The bomb hit lands 4 behind with 400
		// damage, yet the big blood must appear at the recorded position, not at the hit point.
		boss.BroadcastMessage("MonsterHit", new ArrayList { at + new Vector3(0, 0, -4), Vector3.forward, "enemy", "bomb", Vector3.forward, 400f });
		EngineHost.Step();
		Assert.True(boss == null);
		Assert.Equal(at, fx.bloodBig.transform.position);
	}

	// An alert from a hit neighbour leaves the boss in its attack: it sizes up, tells, and its
	// charge starts by backing away from the player.
	[Fact]
	public void GiantBeetleAlertedKeepsAttackingAndBacksOffBeforeItsCharge()
	{
		GiantBeetle boss = Boss();
		EngineHost.Step(5);
		// The alert is raised by constructing the message at the boss's position.
		new MessageAlertNeighbors(boss.transform.position);
		Assert.True(StepUntil(() => boss.isAttacking, 150));
		Assert.Equal(State.ATTACK, boss.state);
		Vector3 before = boss.transform.position - player.position;
		// After 45 more frames it is still attacking and more than 4 farther from the player than
		// before.
		EngineHost.Step(45);
		Assert.True(boss.isAttacking);
		Assert.True((boss.transform.position - player.position).magnitude > before.magnitude + 4);
		// the back-off lasts 2 s, then the charge runs through the player
		Assert.True(StepUntil(() => Vector3.Dot(boss.transform.position - player.position, before) < 0, 30));
	}

	[Fact]
	public void GiantBeetleLegsStayOnTheGroundNearTheirSpotsAndTheLimbsFollowTheFeet()
	{
		GiantBeetle boss = Boss();
		BeetleLegManager legs = boss.legController;
		bool[] turned = new bool[4];   // each hand is turned to its foot as the foot lands
		// The increment steps one frame after each check, over 90 frames; |= keeps each flag once
		// its hand and foot have faced the same way within 0.1°.
		for (int f = 0; f < 90; f++, EngineHost.Step())
			for (int i = 0; i < 4; i++) turned[i] |= Vector3.Angle(legs.target[i].forward, legs.ikLeg[i].hand.forward) < 0.1f;
		for (int i = 0; i < 4; i++)
		{
			Transform foot = legs.target[i];
			Assert.True(foot.parent == null);
			// The spot is the corner offset turned by the boss's rotation and added to its
			// position. Compared on XZ, each foot must lie within 8 of it and no longer be
			// parented.
			Vector3 spot = boss.transform.position + boss.transform.TransformDirection(Corners[i]);
			Assert.True(Vector3.Distance(new Vector3(foot.position.x, 0, foot.position.z), new Vector3(spot.x, 0, spot.z)) < 8);
			Assert.True(turned[i]);
		}
		// Each LegController's forward must point at its target within 1°.
		foreach (LegController leg in boss.GetComponentsInChildren<LegController>())
		{
			Vector3 foot = leg.target.position - leg.transform.position;
			Assert.True(Vector3.Angle(leg.transform.forward, foot) < 1);
		}
	}

	// The surface level with one crab, which the spawner has put out.
	MechSpiderControllerJS SpawnedCrab()
	{
		// Stored in PlayerPrefs before the level is built; HiveCrab does the same.
		PlayerPrefs.SetInt("MissionSuccess", 2);
		Level(MissionType.CLEAR_AREA);
		spawner.surfaceCrabLimit = 1;
		Assert.True(StepUntil(() => spawner.EnemyListCrab.Count > 0));
		MechSpiderControllerJS crab = spawner.EnemyListCrab[0].GetComponent<MechSpiderControllerJS>();
		return crab;
	}

	[Fact]
	public void Job16_CrabPursuesStrikesRetreatsLosesLegsIntoRagdollAndDies()
	{
		MechSpiderControllerJS crab = SpawnedCrab();
		bool retreated = false;
		// retreated accumulates with |=, so the wait ends only once the crab has retreated in some
		// frame and a strike has been logged, within 3000 frames.
		Assert.True(StepUntil(() => (retreated |= crab.state == State.RETREAT) && log.hits.Count > 0, 3000));
		Assert.Equal("Crab", log.hits[0].enemyType);
		Assert.Equal(crab.attackDamage, log.hits[0].damage);
		// 8 damage on each of the first two legs. A leg starts with 8 points, as the shielded leg
		// in Job17 keeps, so each one drops to zero.
		foreach (GameObject leg in crab.Legs.Take(2)) Hit(leg.GetComponentInChildren<LimbCollider>(), 8);
		EngineHost.Step(2);
		// Two frames later the crab is a ragdoll: leg 0 hidden, the Head sphere's body at mass 40,
		// and Thorax hinged to it.
		Assert.Equal(State.RAGDOLL, crab.state);
		Assert.False(crab.Legs[0].activeSelf);
		Assert.Equal(40f, crab.BodyColliders[0].rigidbody.mass);
		Assert.Equal(crab.BodyColliders[0].rigidbody, crab.BodyColliders[1].GetComponent<HingeJoint>().connectedBody);
		// 20 damage on the body's hit box kills the crab and gives 100 XP.
		Hit(crab.transform.Find("Body/Hit"), 20);
		EngineHost.Step();
		Assert.True(crab == null);
		Assert.Empty(spawner.EnemyListCrab);
		Assert.Equal(100, GameController.XPGained);
	}

	MechSpiderControllerJS HiveCrab(float distance, bool ignorePlayer)
	{
		PlayerPrefs.SetInt("MissionSuccess", 2);
		// One infested point straight ahead at the given distance, tagged CrabSpawn, with room for
		// one crab.
		Level(MissionType.SURVIVE_HIVE, true, ignorePlayer, new Vector3(0, 0, distance));
		spawner.infestedSpawnPoints[0].gameObject.tag = "CrabSpawn";
		spawner.hiveCrabLimit = 1;
		Assert.True(StepUntil(() => spawner.EnemyListCrab.Count > 0));
		return spawner.EnemyListCrab[0].GetComponent<MechSpiderControllerJS>();
	}

	[Fact]
	public void CrabStrikePlantsBothStrikingLegsOnTheGround()
	{
		MechSpiderControllerJS crab = HiveCrab(20, false);
		LegManager legs = crab.GetComponentInChildren<LegManager>();
		legs.maxDistance = legs.attackDistance = new[] { 1000f, 1000f, 1000f, 1000f }; // only the strike moves them
		crab.RetreatSpeed = 0; // and it strikes once
		player.position = new Vector3(0, 3, 0);
		// Up to 60 frames for the strike to end in retreat, then 15 more. The striking feet are
		// indices 0 and 2, the left pair, and both must stand at ground height 0.
		Assert.True(StepUntil(() => crab.state == State.RETREAT, 60));
		EngineHost.Step(15);
		Assert.Equal(0f, legs.target[0].position.y, 3);
		Assert.Equal(0f, legs.target[2].position.y, 3);
	}

	[Fact]
	public void IdleHiveCrabWithoutPathNodesWakesToTheKillOrder()
	{
		MechSpiderControllerJS crab = HiveCrab(60, true);
		// 60 away with the player ignored, the crab stays idle through 10 frames.
		EngineHost.Step(10);
		Assert.Equal(State.IDLE, crab.state);
		GameController.IgnorePlayer = false; // what GameController's kill-all key does before sending
		// The kill order is raised by constructing the message; 5 frames later the crab must be
		// pursuing.
		new MessageSetAllMonstersToKill();
		EngineHost.Step(5);
		Assert.Equal(State.PURSUE, crab.state);
	}

	// A limb's hit box adds its bonus to the (float) damage, a shielded one only sparks; the limb
	// keeps the rest of its points, the crab recoils, and at zero the limb and its mesh are hidden.
	[Fact]
	public void Job17_LimbHitBoxesDamageTheirLimbWithBonusAndShieldedOnesDoNot()
	{
		MechSpiderControllerJS crab = HiveCrab(60, true); // idle, so only the hits change its state
		EngineHost.Step(10);
		// The first leg gets a bonus of 2; the second is shielded.
		LimbCollider bonus = crab.Legs[0].GetComponentInChildren<LimbCollider>(), shield = crab.Legs[1].GetComponentInChildren<LimbCollider>();
		bonus.BonusDamage = 2;
		shield.shielded = true;
		// SendMessage runs at once, so the points are read without a step. 3 + 2 = 5 off 8 leaves
		// 3, while the shielded leg keeps all 8 despite 100 damage and shows sparks.
		Hit(bonus, 3f);
		Hit(shield, 100f);
		Assert.Equal(3, crab.Legs[0].GetComponent<ColliderMaster>().LimbHitPoints);
		Assert.Equal(8, crab.Legs[1].GetComponent<ColliderMaster>().LimbHitPoints);
		Assert.True(fx.spark.particleCount > 0);
		Assert.Equal(State.RECOIL, crab.state);
		// The second hit of 3 + 2 = 5 is more than the 3 left, so the leg and its mesh are hidden.
		Hit(bonus, 3f);
		Assert.False(crab.Legs[0].activeSelf);
		Assert.False(crab.Legs[0].GetComponent<ColliderMaster>().MeshObj.activeSelf);
	}

	// The debug destroy-limb message (one-based) kills that limb: it and its mesh are hidden.
	[Fact]
	public void Job17_DestroyLimbMessageKillsThatLimb()
	{
		MechSpiderControllerJS crab = HiveCrab(60, true);
		EngineHost.Step(10);
		// Limb 2, counted from one, is Legs[1]; Legs[0] must stay active.
		new MessageDestroyLimb(2);
		EngineHost.Step();
		Assert.False(crab.Legs[1].activeSelf);
		Assert.False(crab.Legs[1].GetComponent<ColliderMaster>().MeshObj.activeSelf);
		Assert.True(crab.Legs[0].activeSelf);
	}

	[Fact]
	public void ChunkIsPushedByHitsAndTakesItsParentDownAfterItsHits()
	{
		GameObject parent = Obj("Wreck", Vector3.zero);
		cl chunk = Add<cl>("Chunk", parent.transform);
		Body(chunk.gameObject, 0);
		// Three hits against 3 hit points: the first with 1000 damage, then two with 0. The parent
		// must survive the second and be gone after the third, and the first must leave the body
		// moving toward -z.
		chunk.hitPoints = 3;
		chunk.Parent = parent;
		EngineHost.Step();
		Hit(chunk, 1000);
		EngineHost.Step();
		Assert.True(chunk.rigidbody.velocity.z < 0);
		Hit(chunk, 0);
		EngineHost.Step();
		Assert.True(parent != null);
		Hit(chunk, 0);
		EngineHost.Step();
		Assert.True(parent == null);
	}

	[Fact]
	public void AttachedCollidersFollowTheirTargetsOnlyWhileFiring()
	{
		GameObject crab = Obj("Crab", Vector3.zero);
		AttachObject attach = crab.AddComponent<AttachObject>();
		attach.ColliderContainer = Obj("Colliders", Vector3.zero);
		attach.ColliderObj = new[] { Obj("Hit", Vector3.zero, attach.ColliderContainer.transform).transform };
		attach.Target = new[] { Obj("Bone", new Vector3(5, 0, 0), crab.transform).transform };
		attach.Target[0].rotation = Quaternion.Euler(0, 90, 0);
		// The bone is turned 90° about y, so its (0,0,2) offset points along +x, and the collider
		// is expected at 5 + 2 = 7 on x with the bone's rotation.
		attach.Offset = new[] { new Vector3(0, 0, 2) };
		Gun gun = Make<Gun>();
		// The shoot button invokes ZoomOn on a Gun; clicking it is the only thing that turns the
		// colliders on here.
		UIButton shoot = Make<UIButton>("Button_Shoot");
		shoot.scriptWithMethodToInvoke = gun;
		shoot.methodToInvoke = "ZoomOn";
		InputManager.shootButtonDown = false;
		EngineHost.Step();
		// Before the click the container stays inactive.
		Assert.False(attach.ColliderContainer.activeSelf);
		shoot.Click();
		EngineHost.Step();
		Assert.True(attach.ColliderContainer.activeSelf);
		Assert.True(Vector3.Distance(new Vector3(7, 0, 0), attach.ColliderObj[0].position) < 0.001f);
		Assert.Equal(attach.Target[0].rotation, attach.ColliderObj[0].rotation);
		// shootButtonDown is static, so it is cleared again and later tests start without firing.
		InputManager.shootButtonDown = false;
	}

	[Fact]
	public void AttachedColliderOfARemovedLimbIsNoLongerMoved()
	{
		GameObject crab = Obj("Crab", Vector3.zero);
		AttachObject attach = crab.AddComponent<AttachObject>();
		attach.ColliderContainer = Obj("Colliders", Vector3.zero);
		attach.ColliderObj = new[] { "Leg0", "Leg1" }.Select(n => Obj(n, Vector3.zero, attach.ColliderContainer.transform).transform).ToArray();
		attach.Target = new[] { Obj("Bone0", new Vector3(5, 0, 0), crab.transform).transform, Obj("Bone1", new Vector3(-5, 0, 0), crab.transform).transform };
		attach.Offset = new Vector3[2];
		EngineHost.Step();
		crab.SendMessage("RemoveLimb", attach.ColliderObj[1].gameObject);   // as a killed limb tells its controller
		// Firing is set directly through the static flag this time.
		InputManager.shootButtonDown = true;
		EngineHost.Step();
		// Leg0 follows its bone to (5,0,0), while the removed Leg1 stays at the origin instead of
		// moving to (-5,0,0).
		Assert.Equal(new Vector3(5, 0, 0), attach.ColliderObj[0].position);
		Assert.Equal(Vector3.zero, attach.ColliderObj[1].position);
		InputManager.shootButtonDown = false;
	}

	[Fact]
	public void HealthBarFollowsItsEnemyGrowsWithCameraDistanceAndGoesWithIt()
	{
		Camera cam = Make<Camera>("Main Camera");
		cam.tag = "MainCamera";
		GameObject bug = Obj("Bug", new Vector3(0, 0, 25));
		EnemyHealth bar = Make<EnemyHealth>("Bar");
		bar.target = bug.transform;
		// With a zero offset the bar sits exactly on the bug, 25 ahead of the camera.
		bar.offset = new Vector3(0, 0, 0);
		EngineHost.Step();
		Assert.Equal(bug.transform.position, bar.transform.position);
		// The bar's scale at that distance is 0.6.
		Assert.Equal(0.6f, bar.transform.localScale.x, 3);
		Object.Destroy(bug);
		// Two frames after the bug is destroyed, the bar is gone too.
		EngineHost.Step(2);
		Assert.True(bar == null);
	}

	[Fact]
	public void EnemyReticleShowsTheDistanceAndLightsWhenTheGunAimsAtIt()
	{
		GameObject p = Obj("Player", Vector3.zero);
		Obj("PlayerGun", Vector3.zero, p.transform);
		EnemyRedicle reticle = Make<EnemyRedicle>();
		reticle.gameObject.AddComponent<MeshRenderer>();
		reticle.TestMesh = reticle.gameObject.AddComponent<TextMesh>();
		reticle.CameraGUI = Make<Camera>("GUI Camera");
		reticle.CameraMain = Make<Camera>("Main Camera");
		// The target is 42.4 ahead, and the text must read 42 M with the fraction dropped.
		reticle.Target = Obj("Bug", new Vector3(0, 0, 42.4f)).transform;
		EngineHost.Step();
		Assert.Equal("42 M", reticle.TestMesh.text);
		Assert.True(reticle.renderer.enabled);
		// Moved off to the side at (30,0,0), the reticle's renderer turns off.
		reticle.Target.position = new Vector3(30, 0, 0);
		EngineHost.Step();
		Assert.False(reticle.renderer.enabled);
	}

	[Fact]
	public void Job18_TurretIdlesUntilAnEnemyComesThenTurnsAndFires()
	{
		Turret turret = Make<Turret>();
		// A trigger sphere of radius 30.
		Shape<SphereCollider>(turret.gameObject, true).radius = 30;
		turret.gunBase = Obj("GunBase", Vector3.zero, turret.transform).transform;
		turret.bulletTarget = Obj("Muzzle", new Vector3(0, 2, 0), turret.gunBase).transform;
		turret.bulletPrefab = Obj("Shell", Vector3.zero).transform;
		EngineHost.Step();
		// After one frame with no enemy, the gun base has already turned away from identity.
		Assert.NotEqual(Quaternion.identity, turret.gunBase.rotation);
		GameObject bug = Obj("Bug", new Vector3(10, 0, 0));
		bug.tag = "Enemy";
		Shape<SphereCollider>(bug, false);
		// The bug is 10 away, inside the radius. It has a kinematic body because Unity reports
		// trigger contacts only when one side has a Rigidbody, and the turret has none.
		Body(bug, 0).isKinematic = true;
		EngineHost.Step(80);
		Assert.Equal(State.ATTACK, turret.state);
		// After 80 frames it is attacking and has fired exactly two shells.
		Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Shell(Clone)"));
		EngineHost.Step(70);
		// After 70 more frames the gun base's up axis is nearly at right angles to the bug's
		// position vector (10,0,0): their dot product stays under 1.
		Assert.True(Mathf.Abs(Vector3.Dot(turret.gunBase.up, bug.transform.position)) < 1);
	}

	[Fact]
	public void Job18_VehicleGunShotsKillTheScorpion()
	{
		VehicleScene.Boarded();
		Transform gun = VehicleScene.Vehicle.GunScript.transform;
		GameObject parent = new GameObject("ScorpionRoot");
		// The scorpion body is 30 ahead of the vehicle's gun, under a separate root.
		GameObject body = Obj("Scorpion", gun.position + gun.forward * 30, parent.transform);
		body.tag = "Enemy";
		body.AddComponent<SphereCollider>().radius = 3;
		body.AddComponent<Scorpion>().Parent = parent;
		// With Fire held, the root must be destroyed within 300 frames.
		Input.SetButton("Fire", true);
		Assert.True(StepUntil(() => parent == null, 300));
	}

	[Fact]
	public void ScorpionWalksAlongTheGround()
	{
		Ground();
		// A body named GAV, 100 ahead.
		Body(Obj("GAV", new Vector3(0, 0, 100)), 0);
		Scorpion s = Make<Scorpion>();
		s.transform.position = new Vector3(0, 3, 0);
		s.GroundFeeler = s.transform;
		// All three eyes and the ground feeler are the scorpion's own transform.
		s.EnemyEye = new[] { s.transform, s.transform, s.transform };
		s.layerMaskGround = 1;
		EngineHost.Step(90);
		Assert.True(Vector3.Distance(Vector3.zero, new Vector3(s.transform.position.x, 0, s.transform.position.z)) > 10);
		// After 90 frames it must be more than 10 from its start on XZ, and its height, rounded to
		// one decimal, must be 0, so y stays within ±0.05 of the ground.
		Assert.Equal(0f, s.transform.position.y, 1);
	}
}
