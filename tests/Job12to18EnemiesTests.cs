/*
 * Builds a mission level in code and drives it frame by frame to check the enemy spawner and the
 * beetle and mosquito enemies. Level fills the shared fields player, log, spawner, gc and fx.
 * After that a test may change spawner limits or prefab settings before any frame runs. StepUntil
 * then advances EngineHost until a condition holds or a frame budget runs out. Every enemy part
 * sits on layer 9 while the terrain stays on layer Default and every ground mask is 1, so ground
 * rays see only the terrain. Hits reach enemies as "TakeDamage" messages carrying Shot's
 * ArrayList, and hits on the player are read back from PlayerHitLog.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Receives what the enemies send the player on the "gameplay" channel.
public class PlayerHitLog : MonoBehaviour
{
	/// <summary>
	/// Kept in arrival order; the tests read hits[0] for the enemy type and damage of the first hit
	/// logged.
	/// </summary>
	public List<MessagePlayerHit> hits = new List<MessagePlayerHit>();
	/// <summary>
	/// Appends every message with no filtering, so a test sees each hit sent on the channel.
	/// </summary>
	public void _PlayerHit(MessagePlayerHit m) { hits.Add(m); }
}

// Records the separation pushes and hits an object is sent.
public class MessageLog : MonoBehaviour
{
	/// <summary>
	/// Holds Vector3 pushes and ArrayList hits in one list, so readers cast each entry to what they
	/// expect, as the separation test does with its last entry.
	/// </summary>
	public List<object> got = new List<object>();
	/// <summary>
	/// Each of the three methods only records its argument; a GameObject carrying this component
	/// answers these message names with no other effect from this class.
	/// </summary>
	public void UpdateDesiredVelocity(Vector3 v) { got.Add(v); }
	public void TakeDamage(ArrayList val) { got.Add(val); }
	public void DirtHitCrab(ArrayList val) { got.Add(val); }
}

// Jobs 12-14 (spawning, beetle, mosquito) and the level the enemy tests share; 15-18 in Job15to18EnemiesTests.cs.
public partial class Job12to18EnemiesTests : SceneTest
{
	/// <summary>
	/// Set by Level; the Job12 test instead takes gc and spawner from Levels.
	/// </summary>
	Transform player;
	PlayerHitLog log;
	SpawnEvent spawner;
	GameController gc;
	FXManager fx;

	/// <summary>
	/// Creates the named object through Obj at pos (the origin by default) under parent and returns
	/// the newly added component of type T.
	/// </summary>
	static T Add<T>(string name, Transform parent, Vector3 pos = default(Vector3)) where T : Component
	{
		return Obj(name, pos, parent).AddComponent<T>();
	}

	/// <summary>
	/// Adds a collider of type T and sets whether it is a trigger; callers set its size or radius
	/// on the returned value.
	/// </summary>
	static T Shape<T>(GameObject g, bool trigger) where T : Collider
	{
		T c = g.AddComponent<T>();
		c.isTrigger = trigger;
		return c;
	}

	/// <summary>
	/// Gravity is off, so these bodies keep the height they are put at unless code moves them; drag
	/// differs per builder.
	/// </summary>
	static Rigidbody Body(GameObject g, float drag)
	{
		Rigidbody r = g.AddComponent<Rigidbody>();
		r.useGravity = false;
		r.drag = drag;
		return r;
	}

	/// <summary>
	/// Every enemy root carries the "Enemy" tag and layer 9, the same layer Prefab later gives to
	/// all of its children.
	/// </summary>
	static GameObject Enemy(string name)
	{
		GameObject g = Obj(name, Vector3.zero, null, false);
		g.tag = "Enemy";
		g.layer = 9;
		return g;
	}

	// The level around the enemies, as a mission scene holds it: terrain (layer Default), the player,
	// LevelManager with its FXManager, path nodes, the mission's GameController (its HUD update left
	// off), and the spawner with its separation control and prefabs. Hive levels spawn at `points`.
	void Level(MissionType type, bool hive = false, bool ignorePlayer = false, params Vector3[] points)
	{
		// These are static, so each level sets them again before it is built rather than
		// inheriting values from an earlier test.
		GUIControllerGarage.GameType = type;
		GameController.State = GameState.GAME;
		GameController.Vehicle = VehicleState.FOOT;
		PlayerOsiris.isShooting = false;
		InputManager.shootButtonDown = false;
		RepairDroid.DroidList = null; // no droids in these levels

		Ground();

		GameObject p = Obj("Player", new Vector3(0, 1, 0));
		p.tag = "Player";
		p.layer = 1; // not ground for the enemies' rays
		// A solid sphere of radius 2 with a kinematic body, so physics forces do not push the
		// player around.
		Shape<SphereCollider>(p, false).radius = 2;
		Body(p, 0).isKinematic = true;
		player = p.transform;
		PlayerOsiris.Initialize(player);
		log = p.AddComponent<PlayerHitLog>();
		// Registered before any enemy exists, so even the first hit of a test is logged.
		Messenger.use.Listen("gameplay", log);

		// Built with Obj's last argument false and switched on with SetActive only once every FX
		// field is filled, so its components find those fields already set when they are
		// activated.
		GameObject lm = Obj("Level", Vector3.zero, null, false);
		lm.AddComponent<LevelManager>().isHiveLevel = hive;
		fx = Add<FXManager>("FXManager", lm.transform);
		// Dirt, spit and crab dirt share one ParticleSystem; the bullet test reads its position
		// through fx.dirt. The blood and big-blood pairs below likewise share one system each.
		fx.dirt = fx.spit = fx.dirtCrab = Add<ParticleSystem>("dirt", fx.transform);
		fx.spark = Add<ParticleSystem>("spark", fx.transform);
		fx.pebbles = Add<ParticleSystem>("pebbles", fx.transform);
		fx.blood = fx.bloodCE = Add<ParticleSystem>("blood", fx.transform);
		fx.bloodBig = fx.bloodBigCE = Add<ParticleSystem>("bloodBig", fx.transform);
		// All six sound fields point at the same transform.
		fx.Sound_BloodHit = fx.Sound_BloodHitBig = fx.Sound_DirtHit = fx.Sound_RockHit = fx.Sound_Spit = fx.Sound_CrabWalk = Obj("sfx", Vector3.zero).transform;
		lm.SetActive(true);

		// Built the same way as the Level object; its enabled flag is cleared before activation,
		// and Unity runs neither Start nor Update on a disabled component.
		GameObject g = Obj("GameController", Vector3.zero, null, false);
		gc = g.AddComponent<GameController>();
		gc.button_UseItem = Add<UIButton>("use", g.transform);
		gc.button_FPSUseItem = Add<UIButton>("fpsUse", g.transform);
		gc.btn_EndConfirm = Add<UIButton>("confirm", g.transform);
		gc.btn_EndRetry = Add<UIButton>("retry", g.transform);
		gc.itemContainer = Obj("items", Vector3.zero, g.transform);
		gc.Text_Warning = Add<SpriteText>("warning", g.transform);
		gc.text_WaveFPS = Add<SpriteText>("wave", g.transform);
		// HiveCrab passes true here, and the idle hive crab test then expects its crab to stay
		// IDLE.
		gc.IgnorePlayerUntilReady = ignorePlayer;
		gc.Levelfx = Obj("LevelUp", Vector3.zero).transform;
		gc.enabled = false;
		g.SetActive(true);

		GameObject s = Obj("SpawnEvent", Vector3.zero, null, false);
		spawner = s.AddComponent<SpawnEvent>();
		spawner.NodeControl = Add<NewNodeControl>("Nodes", null);
		spawner.SeparationControl = Obj("Separation", Vector3.zero);
		spawner.SeparationControl.AddComponent<SeparationController>();
		// Mask 1 selects only layer Default, where the terrain sits, and leaves out layer 9.
		spawner.mask = 1;
		// HiveSurvivalWaitsItsSpawnTimeBetweenSpawns relies on this half-second gap.
		spawner.spawnTime = 0.5f;
		// One transform per given point, in the same order; with no points the array is empty.
		// Hive tests index into it by position.
		spawner.infestedSpawnPoints = points.Select(v => Obj("Infested", v).transform).ToArray();
		spawner.Fuel = Obj("Fuel", Vector3.zero).transform;
		spawner.Ammo = Obj("Ammo", Vector3.zero).transform;
		spawner.PlayerO2 = Obj("O2", Vector3.zero).transform;
		// The boss test compares the giant beetle's ground position with this point.
		spawner.bossSpawnPoint = Obj("BossSpawn", new Vector3(0, 0, 20)).transform;
		spawner.prefab_normalBeetle = BeetlePrefab();
		spawner.prefab_normalMosquito = MosquitoPrefab();
		spawner.prefab_normalCrab = CrabPrefab();
		spawner.prefab_giantBeetle = BossPrefab();
		s.SetActive(true);
	}

	static void Ground()
	{
		// The box is 200 high and centred 100 below the origin, so its top face lies at y = -100 +
		// 100 = 0. The leg and bullet tests expect feet and dirt at that height.
		GameObject ground = Obj("Terrain", Vector3.zero);
		ground.tag = "Terrain";
		BoxCollider box = Shape<BoxCollider>(ground, false);
		box.size = new Vector3(4000, 200, 4000);
		box.center = new Vector3(0, -100, 0);
	}

	// Every part of an enemy sits on the Enemy layer, out of the ground rays.
	static Transform Prefab(GameObject g)
	{
		// The true argument also includes inactive children, so every part, the root included,
		// moves to layer 9.
		foreach (Transform t in g.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = 9;
		return g.transform;
	}

	static Transform Gem()
	{
		// An object with a Rigidbody that each enemy builder assigns as its GemPrefab.
		GameObject g = Obj("Gem", Vector3.zero, null, false);
		g.AddComponent<Rigidbody>();
		return g.transform;
	}

	static Transform BeetlePrefab()
	{
		// Trigger sphere of radius 2 and drag 1; the ground mask 1 lets its rays see only the
		// terrain.
		GameObject g = Enemy("Beetle");
		Shape<SphereCollider>(g, true).radius = 2;
		Body(g, 1);
		Beetle b = g.AddComponent<Beetle>();
		b.GroundLayermask = 1;
		b.Sound = g.AddComponent<AudioSourcePlayer>();
		b.Sand = Add<ParticleSystem>("Sand", g.transform);
		b.GemPrefab = Gem();
		return Prefab(g);
	}

	static Transform BulletPrefab()
	{
		// Not passed through Prefab, so the bullet keeps the layer Obj gives it; it is a kinematic
		// trigger sphere of radius 0.5.
		GameObject g = Obj("Bullet", Vector3.zero, null, false);
		Shape<SphereCollider>(g, true).radius = 0.5f;
		Body(g, 0).isKinematic = true;
		g.AddComponent<Bullet>();
		return g.transform;
	}

	static Transform MosquitoPrefab()
	{
		// Drag 2, hover mask 1 for the terrain and a float height of 5; it fires the bullet prefab
		// above.
		GameObject g = Enemy("Mosquito");
		Shape<SphereCollider>(g, true).radius = 1;
		Body(g, 2);
		Mosquito m = g.AddComponent<Mosquito>();
		m.hoverMask = 1;
		m.floatHeight = 5;
		m.Projectile = BulletPrefab();
		m.GemPrefab = Gem();
		return Prefab(g);
	}

	static ArrayList Shot(Vector3 at, float damage, string kind = "bullet")
	{
		// Elements in order: hit point, direction (forward), the string "enemy", the kind, a
		// normal facing back along the direction, and the damage as a float last. Shot(p, 25) puts
		// 25f at index 5.
		return new ArrayList { at, Vector3.forward, "enemy", kind, -Vector3.forward, damage };
	}

	static void Hit(Component target, float damage)
	{
		// SendMessage runs TakeDamage on every component of the target's GameObject that has one,
		// with a shot aimed at the target's own position.
		target.gameObject.SendMessage("TakeDamage", Shot(target.transform.position, damage));
	}

	bool StepUntil(System.Func<bool> done, int frames = 900)
	{
		// The condition is checked before each step, so a condition that is already true costs no
		// frames, and at most `frames` steps run. The final done() reports whether it held by the
		// end, so a caller can assert on it or, as the Job12 loop does, stop.
		for (int i = 0; i < frames && !done(); i++) EngineHost.Step();
		return done();
	}

	static int Pickups()
	{
		return Object.FindObjectsOfType<Transform>().Count(t => t.name == "Fuel(Clone)" || t.name == "Ammo(Clone)");
	}

	// The example's surface mission: its spawner keeps the live beetles within the caps it drew, and
	// the kills it needs bring the mission's win.
	[Fact]
	public void Job12_MissionSpawnerSpawnsWithinItsCapsAndCountsKillsToTheWin()
	{
		// Uses the example's own mission built by Levels rather than Level, with no vehicle
		// equipped.
		GUIControllerGarage.VehicleEquipped = EVehicle.NULL;
		gc = Levels.Mission(MissionType.CLEAR_AREA);
		spawner = Levels.Spawner;
		int kills = 0, most = 0;
		// Each round waits up to 600 frames for a beetle, lets 30 more frames pass, records the
		// largest live count, then hits the first beetle. The loop ends on SurfaceCleared or when
		// no beetle appears in time.
		while (!SpawnEvent.SurfaceCleared && StepUntil(() => spawner.EnemyListBeetle.Count > 0, 600))
		{
			EngineHost.Step(30);
			most = Mathf.Max(most, spawner.EnemyListBeetle.Count);
			// 1000 damage, then one step; kills counts rounds, one per beetle hit, and must end
			// equal to the mission's kill target.
			Hit(spawner.EnemyListBeetle[0], 1000);
			EngineHost.Step();
			kills++;
		}
		Assert.Equal(SpawnEvent.AmountNeedKilled, kills);
		// The live count seen in each round must stay between one and the cap the spawner drew.
		Assert.InRange(most, 1, spawner.MaxAllowedBeetle);
		EngineHost.Step(30);
		Assert.Equal("MISSION COMPLETE", gc.text_EndTitle.Text);
		Assert.Empty(spawner.EnemyListBeetle);
	}

	[Fact]
	public void SurvivalSurfaceKillsStartTheNextWaveAndSpawningResumes()
	{
		Level(MissionType.SURVIVE_AREA);
		// At most 2 live beetles; the loop below makes at most 30 kills.
		spawner.surfaceBeetleLimit = 2;
		for (int i = 0; i < 30 && !SpawnEvent.SurfaceCleared && StepUntil(() => spawner.EnemyListBeetle.Count > 0, 300); i++)
		{
			Hit(spawner.EnemyListBeetle[0], 1000);
			EngineHost.Step();
		}
		// Once the wave's kills are in, the HUD shows the second wave and the kill target is set
		// back to surfaceKillsRequired.
		Assert.Equal("WAVE: 2", gc.text_WaveFPS.Text);
		Assert.Equal(spawner.surfaceKillsRequired, SpawnEvent.AmountNeedKilled);
		// A new beetle must appear within 300 frames, and the surface no longer counts as cleared.
		Assert.True(StepUntil(() => spawner.EnemyListBeetle.Count > 0, 300));
		Assert.False(SpawnEvent.SurfaceCleared);
	}

	[Fact]
	public void BossMissionSpawnsOnlyTheGiantBeetleAtItsPoint()
	{
		Level(MissionType.BOSS_SURFACE);
		spawner.surfaceBeetleLimit = 2;
		Assert.True(StepUntil(() => spawner.EnemyListGiantBeetle.Count > 0));
		Vector3 at = spawner.EnemyListGiantBeetle[0].position;
		// Only XZ is compared. Precision 0 rounds both values to whole numbers, so a distance of
		// 0.4 passes and 0.6 fails.
		Assert.Equal(0f, Vector3.Distance(new Vector3(at.x, 0, at.z), spawner.bossSpawnPoint.position), 0);
		EngineHost.Step(300);
		// 300 frames later the giant beetle is still the only enemy counted.
		Assert.Equal(1, spawner.CurrentEnemyCount());
	}

	// EnterHive removes the surface enemies through "ManualRemove" and places the pickups again;
	// each placing puts at most one pickup on a node.
	[Theory]
	[InlineData(MissionType.CLEAR_AREA)]
	[InlineData(MissionType.BOSS_SURFACE)]
	public void EnteringTheHiveRemovesSurfaceEnemiesAndReplacesPickups(MissionType type)
	{
		Level(type);
		spawner.surfaceBeetleLimit = 2;
		// Three nodes, each 50 from the origin, and both pickup range bounds at 2.
		Transform[] nodes = { Obj("Node", new Vector3(50, 0, 0)).transform, Obj("Node", new Vector3(-50, 0, 0)).transform, Obj("Node", new Vector3(0, 0, 50)).transform };
		spawner.surfaceSpawnNodes = nodes;
		spawner.surfacePickUpRanges = new Vector2(2, 2);
		Assert.True(StepUntil(() => spawner.CurrentEnemyCount() > 0));
		List<Transform> enemies = spawner.EnemyListBeetle.Concat(spawner.EnemyListGiantBeetle).ToList();
		// The first call removes the enemies. One step lets Destroy complete, after which Unity's
		// == reports the destroyed transforms as null.
		SpawnEvent.Me.SendMessage("EnterHive");
		EngineHost.Step();
		Assert.All(enemies, e => Assert.True(e == null));
		// Each later call is checked on its own: the transforms present before it are removed from
		// those after it, leaving what it placed.
		for (int i = 0; i < 20; i++)
		{
			Transform[] before = Object.FindObjectsOfType<Transform>();
			SpawnEvent.Me.SendMessage("EnterHive");
			List<Vector3> placed = Object.FindObjectsOfType<Transform>().Except(before).Select(t => t.position).ToList();
			// Distinct merges equal positions, so two pickups on one node would count as one;
			// exactly two new spots must follow each call.
			Assert.Equal(2, placed.Distinct().Count());
		}
	}

	[Fact]
	public void HiveSurvivalSpawnsHalfSizeBeetlesAtTheNearestPointsAndSplitsCountsOverTriggers()
	{
		// Four points: three within 30 of the player and one 500 away.
		Level(MissionType.SURVIVE_HIVE, true, false, new Vector3(20, 0, 0), new Vector3(0, 0, 25), new Vector3(-30, 0, 0), new Vector3(500, 0, 0));
		spawner.hiveBeetleLimit = 2;
		// Three triggers taking 30%, 30% and 0% of the overall kills.
		spawner.hive.spawnTriggers = new[] { 0.3f, 0.3f, 0f }.Select(f => { HiveSpawnTrigger t = Add<HiveSpawnTrigger>("Trigger", null); t.percentageOfOverall = f; return t; }).ToArray();
		Assert.True(StepUntil(() => spawner.EnemyListBeetle.Count > 0));
		int need = SpawnEvent.AmountNeedKilled;
		// The first two counts are the truncated 30% and the last takes the rest. With need 10,
		// (int)(10 * 0.3f) = 3, giving 3, 3 and 10 - 6 = 4.
		Assert.Equal(new[] { (int)(need * 0.3f), (int)(need * 0.3f), need - 2 * (int)(need * 0.3f) }, spawner.hive.spawnTriggers.Select(t => t.GetSpawnCount()));
		foreach (Transform b in spawner.EnemyListBeetle)
		{
			// Y is dropped, so only the beetle's ground spot must lie within 5.01 of one of the
			// first three points; the point at 500 must not be used.
			Assert.True(spawner.infestedSpawnPoints.Take(3).Any(s => Vector3.Distance(new Vector3(b.position.x, 0, b.position.z), s.position) <= 5.01f));
			// Half scale, allowing 0.1 either way.
			Assert.InRange(b.localScale.x, 0.4f, 0.6f);
		}
	}

	[Fact]
	public void HiveSpawnTriggerSpawnsAtItsPointOnceThePlayerWalksIn()
	{
		// The only infested point lies 300 away, so a beetle near (0,0,80) can only come from the
		// trigger's point.
		Level(MissionType.SURVIVE_HIVE, true, false, new Vector3(-300, 0, 0));
		spawner.hiveBeetleLimit = 4;
		spawner.prefab_albinoBeetle = spawner.prefab_chiefBeetle = spawner.prefab_normalBeetle;   // the trigger picks any kind of beetle
		HiveSpawnTrigger trigger = Add<HiveSpawnTrigger>("Trigger", null, new Vector3(0, 0, 50));
		// A trigger box of side 6 centred at (0,0,50); the walker placed at (0,1,50) starts inside
		// it.
		Shape<BoxCollider>(trigger.gameObject, true).size = Vector3.one * 6;
		trigger.spawnPoints = new[] { Obj("Point", new Vector3(0, 0, 80)).transform };
		spawner.hive.spawnTriggers = new[] { trigger };
		GameObject walker = Obj("FPSPlayer", new Vector3(0, 1, 50));   // the player walks in before the spawner's start delay ends
		walker.tag = "FPSPlayer";
		walker.AddComponent<CharacterController>();
		// each enemy is looked at in the frame it appears, before it moves off
		HashSet<Transform> seen = new HashSet<Transform>();
		bool atPoint = false;
		// Where(seen.Add) lets each transform through only the first time it is listed, so every
		// enemy is measured once, in its first frame. The |= keeps atPoint true once any of them
		// stood within 5.01 of the trigger's point.
		StepUntil(() => atPoint |= spawner.EnemyListBeetle.Concat(spawner.EnemyListAlbinoBeetle).Concat(spawner.EnemyListChiefBeetle).Where(seen.Add).ToList()
			.Any(e => Vector3.Distance(new Vector3(e.position.x, 0, e.position.z), trigger.spawnPoints[0].position) <= 5.01f), 200);
		Assert.True(atPoint);
	}

	[Fact]
	public void BeetleFallenOutOfTheLevelComesBackAndCanBeKilled()
	{
		Level(MissionType.CLEAR_AREA);
		spawner.surfaceBeetleLimit = 2;
		Assert.True(StepUntil(() => spawner.EnemyListBeetle.Count > 0));
		Beetle beetle = spawner.EnemyListBeetle[0].GetComponent<Beetle>();
		EngineHost.Step();
		// Waits for the beetle to leave its spawn state before it is moved.
		Assert.True(StepUntil(() => beetle.state != State.SPAWN));
		beetle.transform.position = new Vector3(0, -500, 0);   // under the ground: no ground below it
		// Within 300 frames it must be back above y = -20 and out of the spawn state.
		Assert.True(StepUntil(() => beetle.state != State.SPAWN && beetle.transform.position.y > -20, 300));
		// At most ten hits of 25, one per frame; the loop stops as soon as the beetle is
		// destroyed.
		for (int i = 0; i < 10 && beetle != null; i++)
		{
			Hit(beetle, 25);
			EngineHost.Step();
		}
		Assert.True(beetle == null);
		// Only this one kill is counted.
		Assert.Equal(1, gc.enemyKills);
	}

	[Fact]
	public void WanderingBeetleHeadsForANearStructureAndDamagesIt()
	{
		Level(MissionType.CLEAR_AREA);
		// With the spawner off, the hand-placed beetle is the only enemy.
		spawner.enabled = false;
		GameObject set = Obj("Structures", Vector3.zero, null, false);
		set.AddComponent<StructureSet>();
		// The tower at (500,0,500) belongs to a StructureSet that is switched on only after the
		// structure's fields are set.
		GameObject tower = Obj("Tower", new Vector3(500, 0, 500), set.transform);
		BaseStructure structure = tower.AddComponent<BaseStructure>();
		structure.DamageFX = Obj("Fire", Vector3.zero, null, false).transform;
		structure.DamageLocation = structure.transform;
		structure.DamageTarget = tower;
		set.SetActive(true);
		// More than 500 from the player: it gives up the pursuit and wanders.
		Transform t = (Transform)Object.Instantiate(spawner.prefab_normalBeetle, new Vector3(440, 0, 500), Quaternion.identity);
		// Gives the beetle the level's node control by message.
		t.SendMessage("AssignPathControl", spawner.NodeControl);
		Beetle beetle = t.GetComponent<Beetle>();
		t.rigidbody.drag = 3;   // as the example's beetle: it slows enough to circle within 10 of the tower
		Assert.True(StepUntil(() => beetle.state == State.WANDER));

		// Up to 900 frames for the tower's hit points to drop below 20 while the beetle keeps
		// wandering.
		Assert.True(StepUntil(() => structure.HitPoints < 20, 900));
		Assert.Equal("Damage", tower.tag);   // on fire
		Assert.Equal(State.WANDER, beetle.state);

		// The player comes within its alert range: it takes up the pursuit, here straight into an attack.
		player.position = beetle.transform.position + new Vector3(20, 1, 0);
		// Two frames must be enough for it to switch.
		EngineHost.Step(2);
		Assert.Contains(beetle.state, new[] { State.PURSUE, State.ATTACK });
	}

	[Fact]
	public void SeparationPushesCloseBeetlesApart()
	{
		Level(MissionType.SURVIVE_HIVE, true, false, new Vector3(20, 0, 0));
		spawner.hiveBeetleLimit = 4;
		// Added to the prefab, so each spawned beetle is a copy carrying a MessageLog that records
		// its separation pushes.
		spawner.prefab_normalBeetle.gameObject.AddComponent<MessageLog>();
		Assert.True(StepUntil(() => spawner.EnemyListBeetle.Count >= 2));
		Transform a = spawner.EnemyListBeetle[0], b = spawner.EnemyListBeetle[1];
		EngineHost.Step(15);
		// The last entry is cast to Vector3; nothing in this test sends the ArrayList messages.
		Vector3 push = (Vector3)a.GetComponent<MessageLog>().got.Last();
		// A positive dot means a's push points away from b; its length must be 10 to two decimals.
		Assert.True(Vector3.Dot(push, a.position - b.position) > 0);
		Assert.Equal(10f, push.magnitude, 2);
	}

	[Fact]
	public void Job13_BeetleHuntsBitesAndDiesOutOfTheSpawnerList()
	{
		Level(MissionType.CLEAR_AREA);
		spawner.surfaceBeetleLimit = 2;
		Assert.True(StepUntil(() => spawner.EnemyListBeetle.Count > 0));
		Transform beetle = spawner.EnemyListBeetle[0];
		// Waits for the first bite to be logged.
		Assert.True(StepUntil(() => log.hits.Count > 0));
		Assert.Equal("Beetle", log.hits[0].enemyType);
		Assert.Equal(2.5f, log.hits[0].damage);
		// At most ten hits of 25, one per frame.
		for (int i = 0; i < 10 && beetle != null; i++)
		{
			Hit(beetle, 25);
			EngineHost.Step();
		}
		Assert.True(beetle == null);
		Assert.False(spawner.EnemyListBeetle.Contains(beetle));
		Assert.Equal(1, gc.enemyKills);
		// The single beetle kill adds 50 XP, the same amount as in the spawner-less test below.
		Assert.Equal(50, GameController.XPGained);
	}

	[Fact]
	public void BeetleWithoutASpawnerDiesAndGivesItsXp()
	{
		Level(MissionType.CLEAR_AREA);
		spawner.enabled = false;
		// Placed by hand 100 ahead with the spawner off, so no spawner list holds it.
		Transform beetle = (Transform)Object.Instantiate(spawner.prefab_normalBeetle, new Vector3(0, 0, 100), Quaternion.identity);
		EngineHost.Step();
		Hit(beetle, 1000);
		EngineHost.Step();
		Assert.True(beetle == null);
		Assert.Equal(50, GameController.XPGained);
	}

	// An explosion hurts most at its centre: the beetle it goes off on dies, one near the edge lives.
	[Fact]
	public void ExplosionKillsTheBeetleAtItsCentreAndSparesOneAtItsEdge()
	{
		Level(MissionType.CLEAR_AREA);
		spawner.surfaceBeetleLimit = 2;
		Assert.True(StepUntil(() => spawner.EnemyListBeetle.Count > 0));
		Transform near = spawner.EnemyListBeetle[0];
		// 490 along x from the first beetle, against the 500 given to MessageExplosion.
		Transform far = (Transform)Object.Instantiate(spawner.prefab_normalBeetle, near.position + new Vector3(490, 0, 0), Quaternion.identity);
		// The explosion is raised by constructing the message; the instance is not kept.
		new MessageExplosion(near.position, 500);
		EngineHost.Step();
		Assert.True(near == null);
		Assert.True(far != null);
	}

	[Fact]
	public void BeetleSizingUpStrafesBothWays()
	{
		Level(MissionType.SURVIVE_HIVE, true, false, new Vector3(20, 0, 0));
		spawner.hiveBeetleLimit = 2;
		// Set on the prefab, so spawned beetles keep sizing up for a long time.
		spawner.prefab_normalBeetle.GetComponent<Beetle>().sizeUpTime = 100;
		spawner.prefab_normalBeetle.rigidbody.drag = 20; // its pace follows its push
		Assert.True(StepUntil(() => spawner.EnemyListBeetle.Count > 0 && spawner.EnemyListBeetle[0].GetComponent<Beetle>().state == State.ATTACK));
		Transform beetle = spawner.EnemyListBeetle[0];
		// 60 frames pass before sampling starts.
		EngineHost.Step(60);
		float left = 0, right = 0;
		// left and right start at 0 and move only when a side speed of that sign is seen, so both
		// signs must occur within the 150 frames.
		for (int i = 0; i < 150; i++)
		{
			EngineHost.Step();
			// Velocity projected on the beetle's right axis: negative is a move to its left,
			// positive a move to its right.
			float side = Vector3.Dot(beetle.rigidbody.velocity, beetle.right);
			left = Mathf.Min(left, side);
			right = Mathf.Max(right, side);
		}
		Assert.True(left < 0 && right > 0, left + " " + right);
	}

	[Fact]
	public void BeetleLegLastSegmentStandsOnTheGroundNearItsTarget()
	{
		Ground();
		// Leg root at height 4, 30 ahead; its foot child sits at (2,2,30), and the ground top lies
		// at y = 0.
		BeetleLegController leg = Add<BeetleLegController>("Leg", null, new Vector3(0, 4, 30));
		Transform foot = Obj("Foot", new Vector3(2, 2, 30), leg.transform).transform;
		leg.legSegment = new[] { leg.transform, foot };
		// The target starts at ground height, 3 to the side, as a child of the leg.
		leg.target = Add<MeshRenderer>("Target", leg.transform, new Vector3(3, 0, 30)).transform;
		// One shared zero array of two entries, one per segment.
		leg.offset = leg.extendedOffset = new Vector3[2];
		leg.layermask = 1;
		leg.minDistance = 10;
		EngineHost.Step();
		// After one frame the last segment rests on the ground to three decimals, and the target
		// has been detached from the leg.
		Assert.Equal(0f, foot.position.y, 3);
		Assert.True(leg.target.parent == null);
	}

	// The stomp of the boss's charge lifts the feet higher for its given time, not for one frame.
	[Fact]
	public void GiantBeetleStompLastsItsGivenTime()
	{
		BeetleLegManager legs = Boss().legController;
		// Waits for the charge's stomp to raise the step height to 8.
		Assert.True(StepUntil(() => legs.stepHeight == 8));
		EngineHost.Step(15);
		// 15 frames later the height is still 8.
		Assert.Equal(8f, legs.stepHeight);
		EngineHost.Step(15);   // 1.5 on the stomp clock, which runs at twice real time
		Assert.Equal(6f, legs.stepHeight);
	}

	// Moved off its feet, the idle boss takes one step with each leg: one landing each.
	[Fact]
	public void GiantBeetleLegTakesOneStepAtATime()
	{
		Level(MissionType.BOSS_SURFACE);
		player.position = new Vector3(0, 1, 2000);   // straight ahead, out of its alert range
		Assert.True(StepUntil(() => spawner.EnemyListGiantBeetle.Count > 0));
		Transform boss = spawner.EnemyListGiantBeetle[0];
		// Records every UpdateDesiredVelocity, TakeDamage or DirtHitCrab message sent to the
		// FXManager's object.
		MessageLog landings = fx.gameObject.AddComponent<MessageLog>();
		EngineHost.Step(30);
		// After 30 frames to settle, the log is cleared, so only entries after the move are
		// counted.
		landings.got.Clear();
		boss.position += new Vector3(0, 0, 10);
		EngineHost.Step(60);
		// Four legs, four entries.
		Assert.Equal(4, landings.got.Count);
	}

	[Fact]
	public void Job14_MosquitoFliesInShootsThePlayerAndDies()
	{
		Level(MissionType.SURVIVE_HIVE, true, false, new Vector3(0, 0, 20));
		spawner.hiveMosquitoLimit = 2;
		Assert.True(StepUntil(() => spawner.EnemyListMosquito.Count > 0));
		Transform t = spawner.EnemyListMosquito[0];
		Mosquito m = t.GetComponent<Mosquito>();
		// The start spot shows that the mosquito moved more than 1 before its first shot landed.
		Vector3 start = m.transform.position;
		Assert.True(StepUntil(() => log.hits.Count > 0));
		Assert.True(Vector3.Distance(m.transform.position, start) > 1);
		Assert.Equal("Bullet", log.hits[0].enemyType);
		Assert.Equal(m.ProjectileDamage, log.hits[0].damage);
		// 5 damage kills it, and it leaves the mosquito list.
		Hit(m, 5);
		EngineHost.Step();
		Assert.True(m == null);
		Assert.False(spawner.EnemyListMosquito.Contains(t));
	}

	[Fact]
	public void ExplosionKillsTheMosquitoAtItsCentreAndSparesOneAtItsEdge()
	{
		Level(MissionType.SURVIVE_HIVE, true, false, new Vector3(0, 0, 20));
		spawner.hiveMosquitoLimit = 2;
		Assert.True(StepUntil(() => spawner.EnemyListMosquito.Count > 0));
		Transform near = spawner.EnemyListMosquito[0];
		// 499 along x, against the 500 given to the explosion.
		Transform far = (Transform)Object.Instantiate(spawner.prefab_normalMosquito, near.position + new Vector3(499, 0, 0), Quaternion.identity);
		new MessageExplosion(near.position, 500);
		EngineHost.Step();
		Assert.True(near == null);
		Assert.True(far != null);
	}

	[Fact]
	public void MosquitoHoldsStillOutsideGameplay()
	{
		Level(MissionType.SURVIVE_HIVE, true, false, new Vector3(0, 0, 20));
		spawner.hiveMosquitoLimit = 2;
		Assert.True(StepUntil(() => spawner.EnemyListMosquito.Count > 0));
		Transform m = spawner.EnemyListMosquito[0];
		GameController.State = GameState.CINEMA;
		// One step after the switch, then the position is read and must not change over 30 frames,
		// with no hit logged.
		EngineHost.Step();
		Vector3 at = m.position;
		EngineHost.Step(30);
		Assert.Equal(at, m.position);
		Assert.Empty(log.hits);
	}

	// A bullet hurts a droid with its damage, throws dirt where it hits terrain, and flies on
	// through enemies.
	[Fact]
	public void BulletHurtsDroidsStopsAtTerrainAndPassesEnemies()
	{
		Level(MissionType.CLEAR_AREA);
		// The droid is 40 ahead at height 10. The bug, 20 ahead, is a 10×10×1 box with the Enemy
		// tag and layer, standing between the first bullet and the droid.
		GameObject droid = Obj("Droid", new Vector3(0, 10, 40));
		droid.tag = "Droid";
		Shape<SphereCollider>(droid, false).radius = 2;
		Body(droid, 0).isKinematic = true;
		MessageLog hits = droid.AddComponent<MessageLog>();
		GameObject bug = Enemy("Bug");
		bug.transform.position = new Vector3(0, 10, 20);
		Shape<BoxCollider>(bug, false).size = new Vector3(10, 10, 1);
		Body(bug, 0).isKinematic = true;
		bug.SetActive(true);
		Transform prefab = BulletPrefab();
		// One bullet faces +z toward the bug and the droid; the other, at z = -10, faces straight
		// down at the ground.
		Transform atDroid = (Transform)Object.Instantiate(prefab, new Vector3(0, 10, 0), Quaternion.identity);
		Transform atGround = (Transform)Object.Instantiate(prefab, new Vector3(0, 10, -10), Quaternion.LookRotation(-Vector3.up));
		atDroid.gameObject.SetActive(true);
		atGround.gameObject.SetActive(true);
		// Only the bullet aimed at the droid is given damage 3.
		atDroid.SendMessage("SetProjectileDamage", 3f);
		EngineHost.Step(20);
		// Both bullets must be gone within 20 frames.
		Assert.True(atDroid == null && atGround == null);
		// Single requires exactly one message at the droid; its index 2 holds 3 and index 3
		// "bullet".
		ArrayList val = (ArrayList)hits.got.Single();
		Assert.Equal(3f, val[2]);
		Assert.Equal("bullet", val[3]);
		// The dirt must appear where the downward bullet met the ground: z = -10, at a height
		// between -4 and 0.5.
		Assert.Equal(-10f, fx.dirt.transform.position.z, 3);
		Assert.InRange(fx.dirt.transform.position.y, -4f, 0.5f);
	}

	[Fact]
	public void HiveSurvivalWaitsItsSpawnTimeBetweenSpawns()
	{
		Level(MissionType.SURVIVE_HIVE, true, false, new Vector3(20, 0, 0), new Vector3(0, 0, 25), new Vector3(-30, 0, 0));
		spawner.hiveBeetleLimit = 4;
		Assert.True(StepUntil(() => spawner.EnemyListBeetle.Count > 0));
		EngineHost.Step(5);   // the next spawn is at least half the 0.5 s spawn time away
		Assert.Single(spawner.EnemyListBeetle);
	}
}
