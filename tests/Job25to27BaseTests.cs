/*
 * Tests for the repair droid, resource nodes, base structures, garage door and hive entrance, run
 * on the surface mission scene one engine frame at a time through EngineHost.Step. Most tests call
 * Mission first, which writes the saved mission state before the level is built, and then assemble
 * their props with the static builders below. Each builder wires a component's fields, and the
 * builders that pass false to Obj call SetActive(true) only at the end. The tests then assert on
 * droid states, PlayerPrefs keys, HUD text and the panels the build and teleport managers open.
 * Storage limits and the droid list are static and shared across tests, so Dispose resets them.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 25-27: the repair droid, the base structures and the hive entrance, on the example's surface mission.
public class Job25to27BaseTests : SceneTest, IDisposable
{
	GameController gc;

	/// <summary>
	/// Hides the base Dispose with new, runs it, and then restores the shared statics. Tests set
	/// the storage limits to 10, 0 or 1000, and droids join the static RepairDroid.DroidList, so
	/// without this reset one test's values would leak into the next.
	/// </summary>
	public new void Dispose()
	{
		base.Dispose();
		BaseGlobals.RawMetalStorageAvailable = BaseGlobals.RawGasStorageAvailable = 50;
		RepairDroid.DroidList = null;
	}

	static T Add<T>(GameObject g) where T : Component
	{
		return g.AddComponent<T>();
	}

	/// <summary>
	/// Steps at most frames times and checks done before each step. The final done() call means a
	/// condition first met on the last frame still counts. If done is already true, no frame runs.
	/// If it never holds with frames at 300, exactly 300 steps run and false is returned.
	/// </summary>
	static bool Until(Func<bool> done, int frames = 300)
	{
		for (int i = 0; i < frames && !done(); i++) EngineHost.Step();
		return done();
	}

	// The surface mission with the level's saved state, its spawner kept quiet, and the HUD's radar the builder leaves out.
	void Mission(MissionState state)
	{
		// The key must be written before Levels.Mission builds the level, because the Job25
		// theories show the mission state and build triggers follow this saved value.
		PlayerPrefs.SetInt("MissionState1-1-1", (int)state);
		GUIControllerGarage.GameType = MissionType.NULL;
		GUIControllerGarage.VehicleEquipped = EVehicle.NULL;
		gc = Levels.Mission();
		// With the spawner disabled, no enemies enter the scene and interfere with droid timing or
		// the hive test.
		Levels.Spawner.enabled = false;
		// The radar and its named child slots are built before NewRadarSystem is added, and the
		// object is activated only after that.
		GameObject radar = Obj("Radar", Vector3.zero, null, false);
		foreach (string n in new[] { "Background", "Radar_DropShip", "Radar_HiveExit", "Enemies", "Droids", "Metal", "Gas" })
			Obj(n, Vector3.zero, radar.transform);
		Add<NewRadarSystem>(radar);
		radar.SetActive(true);
	}

	// A trigger sphere on layer Ignore Raycast, so hover and ground rays pass it.
	static GameObject Zone(string name, Vector3 at, float radius, Transform parent = null)
	{
		GameObject g = Obj(name, at, parent);
		g.layer = 2;
		SphereCollider c = Add<SphereCollider>(g);
		c.radius = radius;
		c.isTrigger = true;
		return g;
	}

	// The world marker the level gives a droid, node, structure or hive door.
	static GameObject Hud(Transform target)
	{
		// The marker takes the target's position when it is built, and its Info SpriteText child
		// is the one whose HUDInfo string the tests compare.
		GameObject g = Obj("HUD", target.position, null, false);
		Add<MeshRenderer>(g);
		WorldHUD h = Add<WorldHUD>(g);
		h.target = target;
		h.Text_Info = Add<SpriteText>(Obj("Info", Vector3.zero, g.transform));
		Add<MeshRenderer>(h.Text_Info.gameObject);
		g.SetActive(true);
		return g;
	}

	static WorldHUD Marker(GameObject hud)
	{
		return hud.GetComponent<WorldHUD>();
	}

	static AudioSourcePlayer Sound(GameObject g)
	{
		// Each player gets its own child object holding an AudioSource with an empty clip, so the
		// droid's fixing and moving sounds never share a source.
		GameObject s = Obj("Sound", g.transform.position, g.transform);
		Add<AudioSource>(s).clip = new AudioClip();
		return Add<AudioSourcePlayer>(s);
	}

	// A droid parked in the dropship, as the level holds it.
	static RepairDroid Droid()
	{
		// The droid starts at z -58, near the crate stack at z -60 that receives its deliveries.
		GameObject g = Obj("Droid", new Vector3(0, 3, -58), null, false);
		g.tag = "Droid";
		Add<SphereCollider>(g).radius = 1;
		Add<Rigidbody>(g).drag = 10;
		RepairDroid d = Add<RepairDroid>(g);
		d.floatHeight = 3;
		d.hoverMask = 1;
		d.m_speed_multi = d.bcp_speed = 150;
		d.miningRate = d.harvestRate = d.repairRate = 0.2f;
		// A hold of 10 matches the metal storage of 10 set in the first test, so a single delivery
		// fills storage and the droid goes idle.
		d.mineMaxHold = d.harvestMaxHold = 10;
		// With 100 hit points, the shooting test's 85 damage leaves 15, which gives the warning
		// state, and the following 20 goes below zero.
		d.hitPoints = 100;
		d.control = Levels.Nodes;
		d.InsideDropshipTrigger = Add<InsideDropship>(g);
		d.audioSourceFixing = Sound(g);
		d.audioSourceMoving = Sound(g);
		d.HUD = Hud(g.transform);
		Levels.Fill(d);
		g.SetActive(true);
		return d;
	}

	// A build trigger around its resource or structure, with the droid's work path as its children.
	static BuildTrigger Trigger(string name, BuildType type, Component resource)
	{
		// The trigger takes its resource's position with radius 10. For a node at (20,0,-5), the
		// two crumbs land at (12,0,-13) and (28,0,-13).
		Vector3 at = resource.transform.position;
		GameObject g = Zone(name, at, 10);
		Obj("Crumb", at + new Vector3(-8, 0, -8), g.transform);
		Obj("Crumb", at + new Vector3(8, 0, -8), g.transform);
		BuildTrigger t = Add<BuildTrigger>(g);
		t.type = type;
		t.ResourceObject = resource.gameObject;
		return t;
	}

	static MineralNode Metal(Vector3 at)
	{
		// The node name doubles as the save key: tests read PlayerPrefs "MetalA 1-1-1" for the
		// amount left.
		GameObject g = Obj("MetalA", at, null, false);
		MineralNode n = Add<MineralNode>(g);
		n.Capacity = 100;
		// Capacity 100 at 25 per piece exactly fills the four ore pieces. The theory shows 30 left
		// displays two pieces, so a part piece still shows.
		n.ResourcesPerObject = 25;
		n.MetalObject = Enumerable.Range(0, 4).Select(i => Obj("Ore", at, g.transform)).ToArray();
		n.HUD = Hud(g.transform);
		g.SetActive(true);
		return n;
	}

	static GasNode Gas(Vector3 at)
	{
		GameObject g = Obj("GasA", at, null, false);
		GasNode n = Add<GasNode>(g);
		n.Capacity = 100;
		n.ParticleObject = Add<ParticleSystem>(Obj("Vent", at, g.transform));
		n.HUD = Hud(g.transform);
		g.SetActive(true);
		return n;
	}

	// A structure with its damage smoke and the outer trigger that tells it the player is near.
	static StructureController Structure(LocationType type, Vector3 at)
	{
		// Built active, unlike the other builders.
		GameObject g = Obj("Structure", at);
		StructureController s = Add<StructureController>(g);
		s.Type = type;
		// A maximum of 20 means one UpdateHealth(20) tick fully repairs the structure. In
		// DESTROY_ALL it starts at 20 hit points.
		s.hitPointsMax = 20;
		s.DamageParticles = Enumerable.Range(0, 3).Select(i => Add<ParticleSystem>(Obj("Smoke", at, g.transform))).ToArray();
		s.HUD = Hud(g.transform);
		// The outer trigger's radius of 40 is wider than the build trigger's 10. Its Parent field
		// points back at the structure object.
		Add<OuterTrigger>(Zone("OuterTrigger", at, 40, g.transform)).Parent = g;
		return s;
	}

	static GameObject Art(string name, Vector3 at)
	{
		GameObject g = Obj(name, at);
		Add<MeshRenderer>(g);
		return g;
	}

	static HiveTrigger HiveDoor(HiveManager m, Vector3 at, LocationType to, Vector3 arrival)
	{
		// The door's radius of 5 sits under the manager, so GetComponentsInChildren returns the
		// doors in the order Hives creates them.
		GameObject g = Zone("HiveDoor", at, 5, m.transform);
		HiveTrigger t = Add<HiveTrigger>(g);
		t.HiveID = 1;
		t.TeleportLocation = to;
		t.TeleportPoint = Obj("Arrival", arrival).transform;
		t.HUD = Hud(g.transform);
		Add<OuterTrigger>(Zone("OuterTrigger", at, 30, g.transform)).Parent = g;
		return t;
	}

	// The level's hive manager: surface and hive scenery, fog and light, hive 1's entrance and its exit.
	static HiveManager Hives()
	{
		GameObject g = Obj("HiveManager", Vector3.zero, null, false);
		HiveManager m = Add<HiveManager>(g);
		m.Terrain = Art("TerrainArt", Vector3.zero);
		m.Dropship = Art("DropshipArt", Levels.DropShip.transform.position);
		m.Hive = new[] { Art("HiveArt", new Vector3(0, -500, 0)) };
		// A box 10 tall centred at y -500 puts its top at -495. The entrance's arrival point lies
		// on that floor, and so does the exit at (30,-495,0).
		Add<BoxCollider>(m.Hive[0]).size = new Vector3(200, 10, 200);   // the hive floor, at -495
		m.TerrainLight = Add<Light>(Obj("Sun", Vector3.zero));
		m.HiveLight = Add<Light>(Obj("Glow", Vector3.zero));
		m.TerrainFog = Color.white;
		m.HiveFog = Color.red;
		// The entrance is created first, so it is index 0 and the exit is index 1. This is the
		// order the hive test relies on when picking them out.
		HiveDoor(m, new Vector3(60, 0, -20), LocationType.MINE, new Vector3(0, -495, 0));
		HiveDoor(m, new Vector3(30, -495, 0), LocationType.TERRAIN, new Vector3(60, 2, 0));
		g.SetActive(true);
		return m;
	}

	// The player's vehicle driven to a spot.
	static void DriveTo(Vector3 p)
	{
		// The vehicle is placed 4 units above p and given 3 frames for trigger enters to register.
		// Tests drive away and back when they need a fresh enter on the same trigger.
		PlayerOsiris.transform.position = p + Vector3.up * 4;
		EngineHost.Step(3);
	}

	[Fact]
	public void Job25_DroidFollowsMinesHandsInAndTakesTheNextJob()
	{
		Mission(MissionState.DESTROY_ALL);
		// Metal storage equals the droid's hold, while gas storage is large, so mining ends after
		// one delivery and harvesting continues.
		BaseGlobals.RawMetalStorageAvailable = 10;
		BaseGlobals.RawGasStorageAvailable = 1000;
		RepairDroid droid = Droid();
		MineralNode metal = Metal(new Vector3(20, 0, -5));
		Trigger("MetalDeposit", BuildType.MINERAL, metal);
		GasNode gas = Gas(new Vector3(-20, 0, -5));
		Trigger("GasVent", BuildType.GAS, gas);
		GameObject stack = Obj("CrateStack", new Vector3(0, 0, -60), null, false);
		CrateStack crates = Add<CrateStack>(stack);
		crates.metalCrates = new[] { Obj("Crate", Vector3.zero, stack.transform) };
		crates.gasBarrels = new[] { Obj("Barrel", Vector3.zero, stack.transform) };
		stack.SetActive(true);
		// 120 frames with no orders are enough for the droid to leave the dropship and follow the
		// vehicle to within 30 units.
		EngineHost.Step(120);
		Assert.Equal(State.FOLLOW, droid.state);
		Assert.True(Vector3.Distance(droid.transform.position, PlayerOsiris.transform.position) < 30);

		DriveTo(metal.transform.position);
		Assert.Equal("Mine Panel", gc.BuildManager.CurrentPanel.name);
		Levels.Buttons["SetToMine"].Click();
		Assert.True(Until(() => droid.state == State.MINING));
		Assert.True(Until(() => droid.state == State.RETURNING));
		// The mined amount is saved under the node's key as it changes, so the node and
		// PlayerPrefs agree.
		Assert.True(metal.RemainingResources < 100 && metal.RemainingResources == PlayerPrefs.GetInt("MetalA 1-1-1"));
		Assert.True(Until(() => droid.state == State.IDLE, 600)); // the delivery filled the storage
		Assert.True(crates.metalCrates[0].activeSelf && GameController.LevelMinerals > 10);
		Assert.Equal("" + GameController.LevelMinerals, gc.Text_MineralsGathered[0].Text);
		Assert.Equal("Droid 1\nprogram: AWAIT ORDERS", Marker(droid.HUD).HUDInfo);

		DriveTo(gas.transform.position);
		Levels.Buttons["SetToHarvest"].Click();
		Assert.True(Until(() => droid.state == State.HARVESTING));
		// Gas storage of 1000 lets the droid deliver and keep its harvest job. One more frame
		// after the barrel appears shows it heading out again rather than going idle.
		Assert.True(Until(() => crates.gasBarrels[0].activeSelf, 900));
		EngineHost.Step();
		Assert.Equal(State.PURSUE, droid.state); // back for more: the first job's end is not carried over
		Assert.Equal("Droid 1\nprogram: FIND TARGET", Marker(droid.HUD).HUDInfo);
	}

	[Fact]
	public void Job25_OrderForAnotherNodeWaitsUntilTheRunningJobEnds()
	{
		Mission(MissionState.DESTROY_ALL);
		BaseGlobals.RawMetalStorageAvailable = 1000;
		RepairDroid droid = Droid();
		// A hold this large keeps the droid at node a, so the test can check that a second order
		// does not pull it away.
		droid.mineMaxHold = 1000; // mines on without going back
		MineralNode a = Metal(new Vector3(20, 0, -5)), b = Metal(new Vector3(-20, 0, -5));
		Trigger("MetalDeposit", BuildType.MINERAL, a);
		Trigger("MetalDepositB", BuildType.MINERAL, b);
		EngineHost.Step(30);
		DriveTo(a.transform.position);
		Levels.Buttons["SetToMine"].Click();
		Assert.True(Until(() => droid.state == State.MINING));

		DriveTo(b.transform.position);
		Levels.Buttons["SetToMine"].Click();
		// Node a keeps dropping and b stays at its full 100, so the order for b is not taken while
		// a's job runs.
		float left = a.RemainingResources;
		EngineHost.Step(60);
		Assert.Equal(State.MINING, droid.state);
		Assert.True(a.RemainingResources < left);
		Assert.Equal(100, b.RemainingResources);
	}

	[Fact]
	public void Job25_HarvestStoppedOnTheWayBackEndsInTheDropship()
	{
		Mission(MissionState.DESTROY_ALL);
		BaseGlobals.RawGasStorageAvailable = 1000;
		RepairDroid droid = Droid();
		GasNode gas = Gas(new Vector3(-20, 0, -5));
		Trigger("GasVent", BuildType.GAS, gas);
		EngineHost.Step(30);
		DriveTo(gas.transform.position);
		Levels.Buttons["SetToHarvest"].Click();
		// Waits for the droid to carry its first load back, then stops the job mid-return. The
		// droid still completes the trip and ends idle.
		Assert.True(Until(() => droid.state == State.RETURNING, 600));
		droid.SendMessage("StopHarvesting");
		Assert.True(Until(() => droid.state != State.RETURNING, 900));
		Assert.Equal(State.IDLE, droid.state);
		Assert.Equal("Droid 1\nprogram: AWAIT ORDERS", Marker(droid.HUD).HUDInfo);
	}

	[Fact]
	public void Job25_DroidShotWarnsAtLowHealthThenDiesAndLeavesTheList()
	{
		Mission(MissionState.DESTROY_ALL);
		RepairDroid droid = Droid();
		GameObject g = droid.gameObject;
		EngineHost.Step(30);
		int killed = BaseGlobals.DroidsKilled;
		// The droid has 100 hit points: 85 damage leaves 15 and the warning checks, then 20
		// destroys it. After that, the Unity null check on the destroyed droid skips the loop's
		// state checks.
		foreach (float damage in new[] { 85f, 20f })
		{
			GameObject b = Obj("Bullet", g.transform.position + new Vector3(0, 0, -6), null, false);
			Add<SphereCollider>(b).isTrigger = true;
			Add<Bullet>(b);
			b.SetActive(true);
			b.SendMessage("SetProjectileDamage", damage); // as the mosquito's gun arms it
			EngineHost.Step(4);
			// The bullet is removed as soon as it hits, so the destroyed-object null check passes.
			Assert.True(b == null);
			if (droid != null)
			{
				Assert.True(droid.hitPoints == 15 && droid.isGettingAttacked);
				Assert.Equal("15", Marker(droid.HUD).HUDHitPoints);
				Assert.Equal(HUDState.WARNING, Marker(droid.HUD).State);
				Assert.True(droid.DamageParticles.All(p => p.isPlaying));
			}
		}
		// Both the test's reference and the kill count are checked, and the droid's object must no
		// longer be in the shared list.
		Assert.True(droid == null);
		Assert.DoesNotContain(g, RepairDroid.DroidList);
		Assert.Equal(killed + 1, BaseGlobals.DroidsKilled);
	}

	[Fact]
	public void Job25_KilledDroidFreesTheVehicleRepairForTheNextDroid()
	{
		Mission(MissionState.DESTROY_ALL);
		// Round two needs a fresh droid to take the same vehicle repair. That only works if
		// killing the first droid released its assignment.
		foreach (int round in new[] { 1, 2 })
		{
			RepairDroid droid = Droid();
			EngineHost.Step(30);
			new MessageBuildLocation("Hovercraft", new Vector3(20, 0, -5), BuildType.REPAIR); // as a wrecked vehicle sends it
			EngineHost.Step();
			Levels.Buttons["RepairVehicle"].Click();
			EngineHost.Step();
			Assert.Equal(State.PURSUE, droid.state);
			// The third element, 500, far exceeds the droid's 100 hit points, so one message
			// destroys it.
			droid.SendMessage("TakeDamage", new System.Collections.ArrayList { Vector3.zero, Vector3.forward, 500f, "bullet" });
			EngineHost.Step();
			Assert.True(droid == null);
		}
	}

	// MissionState's order: structures are repaired in BUILD, mines and vents worked in DESTROY_ALL.
	[Theory]
	[InlineData(MissionState.INIT, false, false)]
	[InlineData(MissionState.BUILD, false, true)]
	[InlineData(MissionState.DESTROY_ALL, true, false)]
	public void Job25_BuildTriggersOpenByTheSavedMissionState(MissionState state, bool mine, bool repair)
	{
		Mission(state);
		BuildTrigger m = Trigger("MetalDeposit", BuildType.MINERAL, Metal(new Vector3(20, 0, -5)));
		BuildTrigger r = Trigger("Site", BuildType.STRUCTURE, Structure(LocationType.FACTORY, new Vector3(-20, 0, -5)));
		// One frame lets the triggers read the mission state and enable or disable their
		// colliders.
		EngineHost.Step();
		Assert.Equal(state, GameController.CurrentMission);
		Assert.Equal(mine, m.collider.enabled);
		Assert.Equal(repair, r.collider.enabled);
	}

	[Fact]
	public void Job25_AssignedNodeOrFullStorageSendsNoFurtherOrder()
	{
		Mission(MissionState.DESTROY_ALL);
		RepairDroid first = Droid(), second = Droid();
		Vector3 a = new Vector3(20, 0, -5), b = new Vector3(-20, 0, -5);
		Trigger("MetalDeposit", BuildType.MINERAL, Metal(a));
		Trigger("MetalDepositB", BuildType.MINERAL, Metal(b));
		EngineHost.Step(30);
		DriveTo(a);
		Levels.Buttons["SetToMine"].Click();
		EngineHost.Step();
		// Both idle droids take the first mining order, so both end up assigned to MetalDeposit.
		Assert.True(first.state == State.PURSUE && second.state == State.PURSUE); // every free droid takes the order

		DriveTo(Vector3.zero);
		// Leaving and re-entering a's trigger gives a fresh enter. No panel opens because the node
		// already has its droids.
		DriveTo(a);
		Assert.Null(gc.BuildManager.CurrentPanel);

		// With no metal storage left, entering b shows the depository warning. Clicking the button
		// then assigns no droid to b, since both still hold MetalDeposit.
		BaseGlobals.RawMetalStorageAvailable = 0;
		DriveTo(b);
		Assert.Equal("NOT ENOUGH SPACE IN DEPOSITORY", gc.Text_Warning.Text);
		Levels.Buttons["SetToMine"].Click();
		EngineHost.Step();
		Assert.True(first.HasBeenAssignedTo("MetalDeposit") && second.HasBeenAssignedTo("MetalDeposit"));
	}

	[Theory]
	[InlineData(MissionState.INIT, 100, 4)]
	[InlineData(MissionState.DESTROY_ALL, 30, 2)]
	public void Job25_NodeKeepsWhatWasMinedUnlessTheLevelStartsOver(MissionState state, int left, int shown)
	{
		// A saved amount of 30 is written before the level starts. INIT overwrites it with the
		// full 100 and saves that back, while DESTROY_ALL keeps 30, which shows two of the four
		// pieces.
		PlayerPrefs.SetInt("MetalA 1-1-1", 30);
		Mission(state);
		MineralNode metal = Metal(new Vector3(20, 0, -5));
		EngineHost.Step();
		Assert.Equal(left, metal.RemainingResources);
		Assert.Equal(left, PlayerPrefs.GetInt("MetalA 1-1-1"));
		Assert.Equal(shown, metal.MetalObject.Count(o => o.activeSelf));
	}

	[Fact]
	public void Job25_NodeWithMoreMetalThanPiecesShowsThemAllAndItsAmount()
	{
		Mission(MissionState.DESTROY_ALL);
		MineralNode metal = Metal(new Vector3(20, 0, -5));
		// The number of pieces shown is capped at the four the node owns, while the HUD still
		// reports the full amount.
		metal.ResourcesPerObject = 10; // 100 left is ten pieces' worth, and the node has four
		EngineHost.Step();
		Assert.Equal(4, metal.MetalObject.Count(o => o.activeSelf));
		Assert.EndsWith("amount: 100", Marker(metal.HUD).HUDInfo);
	}

	[Fact]
	public void Job26_DroidRepairsTheStructureAndWinsTheBuildMission()
	{
		Mission(MissionState.BUILD);
		RepairDroid droid = Droid();
		StructureController garage = Structure(LocationType.FACTORY, new Vector3(20, 0, -5));
		Trigger("Site", BuildType.STRUCTURE, garage);
		EngineHost.Step(30);
		Assert.Equal(StructureState.OFFLINE, garage.State);
		Assert.True(garage.DamageParticles.All(p => p.isPlaying));
		// The default of -1 tells an unset key apart from a saved 0, so this proves the unrepaired
		// state was written at start.
		Assert.Equal(0, PlayerPrefs.GetInt("StructureRepaired1-1-10", -1));

		DriveTo(garage.transform.position);
		Assert.Equal(HUDState.WARNING, Marker(garage.HUD).State);
		Assert.Equal("REPAIR STRUCTURE", gc.Hover_Text_Mission.Text);
		Assert.Equal("Repair Structure Panel", gc.BuildManager.CurrentPanel.name);
		Levels.Buttons["RepairStructure"].Click();
		Assert.True(Until(() => droid.state == State.BUILDING));
		Assert.True(Until(() => garage.State == StructureState.ONLINE));
		// Once the structure is online, the droid has finished building and heads back. The
		// mission state 2 and the repaired flag are saved at once, and the end title follows one
		// frame later.
		Assert.Equal(State.RETURNING, droid.state);
		Assert.Equal(2, PlayerPrefs.GetInt("MissionState1-1-1"));
		Assert.Equal(1, PlayerPrefs.GetInt("StructureRepaired1-1-10"));
		Assert.True(garage.DamageParticles.All(p => !p.isPlaying));
		EngineHost.Step();
		Assert.Equal("MISSION COMPLETE", gc.text_EndTitle.Text);
	}

	[Fact]
	public void Job26_BuildMissionIsWonOnlyOnceEveryStructureIsRepaired()
	{
		Mission(MissionState.BUILD);
		StructureController factory = Structure(LocationType.FACTORY, new Vector3(20, 0, -5));
		StructureController depot = Structure(LocationType.WEAPONS_DEPOT, new Vector3(-20, 0, -5));
		EngineHost.Step(30);
		foreach (StructureController s in new[] { factory, depot })
		{
			// Each tick of 20 brings a structure from offline to full. The saved state only
			// becomes 2, and the end title only appears, after the second structure, the depot, is
			// repaired.
			s.UpdateHealth(20); // a droid's repair tick, as RepairDroid.RepairStructure sends it
			EngineHost.Step();
			Assert.Equal(s == depot, PlayerPrefs.GetInt("MissionState1-1-1") == 2);
			Assert.Equal(s == depot, gc.text_EndTitle.Text == "MISSION COMPLETE");
		}
	}

	[Fact]
	public void Job26_RepairedBaseStartsOnlineAndItsGarageDoorOpensForThePlayerOnFoot()
	{
		Mission(MissionState.DESTROY_ALL);
		StructureController garage = Structure(LocationType.GARAGE, new Vector3(20, 0, -5));
		GameObject d = Obj("Door", new Vector3(20, 0, 5), garage.transform, false);
		Add<BoxCollider>(d).isTrigger = true;
		Animation anim = Add<Animation>(d);
		anim.clip = new AnimationClip();
		anim.AddClip(anim.clip, "Open");
		anim.AddClip(new AnimationClip(), "Close");
		Add<AudioSource>(d).clip = new AudioClip();
		DoorTrigger door = Add<DoorTrigger>(d);
		door.OpenAnimation = "Open";
		door.CloseAnimation = "Close";
		door.Garage = Obj("GarageInside", new Vector3(20, 0, -5));
		d.SetActive(true);
		// The second structure is added after the door is wired. The comment's point is that the
		// garage's online state must not depend on being the only structure.
		Structure(LocationType.FACTORY, new Vector3(-20, 0, -5)); // starts after the garage
		GameObject walker = Obj("Walker", new Vector3(20, 2, 30));
		walker.tag = "FPSPlayer";
		Add<CapsuleCollider>(walker);
		// A kinematic rigidbody on the walker lets its capsule raise trigger events on the door
		// without being moved by physics.
		Add<Rigidbody>(walker).isKinematic = true;
		EngineHost.Step();
		Assert.Equal(StructureState.ONLINE, garage.State);
		Assert.Equal(20f, garage.hitPoints);
		Assert.True(DoorTrigger.DoorActivated && door.collider.enabled);

		// The walker enters, leaves and enters again. On leaving, Close plays but the garage
		// interior stays visible for 31 more frames before hiding, and entering shows it again.
		foreach (Vector3 p in new[] { d.transform.position, new Vector3(20, 2, 30), d.transform.position })
		{
			walker.transform.position = p;
			EngineHost.Step();
			bool inside = p == d.transform.position;
			Assert.True(anim.IsPlaying(inside ? "Open" : "Close") && door.Garage.activeSelf);
			if (!inside) EngineHost.Step(31);
			Assert.Equal(inside, door.Garage.activeSelf);
		}

		// The beetle has no FPSPlayer tag, so its passing raises no Close while the player is
		// still inside, and the interior stays shown.
		GameObject bug = Obj("Beetle", d.transform.position); // passes the door while the player stays inside
		Add<SphereCollider>(bug);
		Add<Rigidbody>(bug).isKinematic = true;
		EngineHost.Step();
		bug.transform.position = new Vector3(20, 2, 30);
		EngineHost.Step();
		Assert.False(anim.IsPlaying("Close"));
		EngineHost.Step(31);
		Assert.True(door.Garage.activeSelf);
	}

	[Fact]
	public void Job26_BeetleBitesSetAStructureOnFireOnce()
	{
		GameObject set = Obj("Structures", Vector3.zero, null, false);
		Add<StructureSet>(set);
		GameObject tower = Obj("Tower", new Vector3(5, 0, 0), set.transform);
		BaseStructure b = Add<BaseStructure>(tower);
		b.DamageFX = Obj("Fire", Vector3.zero, null, false).transform;
		b.DamageLocation = Obj("Top", new Vector3(5, 8, 0), tower.transform).transform;
		b.DamageTarget = tower;
		set.SetActive(true);
		EngineHost.Step();
		Transform bitten = (Transform)StructureSet.StructureList[0];
		// Twenty-one hits of 4 remove 84, taking 100 down to the asserted 16. The tag switches to
		// Damage, and Single fails if the fire effect was cloned more than once.
		for (int i = 0; i < 21; i++) bitten.gameObject.SendMessage("TakeDamage", 4f); // as a beetle's SelectStructureLocation sends it
		Assert.Equal(16f, b.HitPoints);
		Assert.Equal("Damage", tower.tag);
		Transform fire = UnityEngine.Object.FindObjectsOfType<Transform>().Single(t => t.name == "Fire(Clone)");
		Assert.Equal(b.DamageLocation.position, fire.position);
	}

	[Fact]
	public void Job27_PlayerGoesIntoTheClearedSurfacesHiveOnFootAndBackToTheVehicle()
	{
		Mission(MissionState.DESTROY_ALL);
		HiveManager hives = Hives();
		HiveTrigger entrance = hives.GetComponentsInChildren<HiveTrigger>()[0], exit = hives.GetComponentsInChildren<HiveTrigger>()[1];
		EngineHost.Step(60);
		DriveTo(entrance.transform.position);
		// The entrance stays shut, with no panel and its marker off, until SurfaceCleared is set.
		// Driving away and back is needed to trigger a fresh enter.
		Assert.Null(gc.TeleportManager.CurrentPanel); // shut while the surface is infested
		Assert.Equal(HUDState.OFF, Marker(entrance.HUD).State);

		SpawnEvent.SurfaceCleared = true; // the spawner's count of surface kills is met
		DriveTo(Vector3.zero);
		DriveTo(entrance.transform.position);
		Assert.Equal("ENTER HIVE", gc.Hover_Text_Mission.Text);
		Assert.Equal(HUDState.WARNING, Marker(entrance.HUD).State);
		Assert.Equal("Enter Hive Panel", gc.TeleportManager.CurrentPanel.name);
		Levels.Buttons["EnterHive"].Click();
		Assert.True(gc.FadeObj.activeSelf);
		// Twenty frames in, the player is on foot at the hive floor's arrival point, the hive art,
		// light and red fog replace the surface, and the radar targets the exit. The fade clears
		// after 40 more frames.
		EngineHost.Step(20);
		Assert.Equal(ActionMode.Hive, GameController.mode);
		Assert.Equal(VehicleState.FOOT, GameController.Vehicle);
		Assert.Equal(new Vector3(0, -495, 0), gc.FPSPlayer.transform.position);
		Assert.True(hives.Hive[0].renderer.enabled && hives.HiveLight.enabled);
		Assert.False(hives.Terrain.renderer.enabled || hives.TerrainLight.enabled);
		Assert.Equal(Color.red, RenderSettings.fogColor);
		Assert.Same(exit.gameObject, NewRadarSystem.HiveExitTarget);
		EngineHost.Step(40);
		Assert.False(gc.FadeObj.activeSelf);

		// The walk runs from x 0 to the exit trigger at x 30, whose radius is 5. The axis is reset
		// before the asserts so the player stops inside.
		Input.SetAxis("Move Horizontal", 1);   // the stick walks the player sideways into the exit, 30 units to the right
		Assert.True(Until(() => gc.TeleportManager.CurrentPanel != null, 150));
		Input.SetAxis("Move Horizontal", 0);
		Assert.Equal("Exit Hive Panel", gc.TeleportManager.CurrentPanel.name);
		Assert.Equal("HIVE EXIT\nstatus: INFESTED", Marker(exit.HUD).HUDInfo);
		Levels.Buttons["ExitHive"].Click();
		EngineHost.Step(20);
		Assert.Equal(ActionMode.Surface, GameController.mode);
		Assert.Equal(VehicleState.HOVER, GameController.Vehicle);
		// Leaving puts the player back in the hover vehicle within 3 units of the exit's arrival
		// point at (60,2,0), with surface art and white fog restored.
		Assert.True(Vector3.Distance(new Vector3(60, 2, 0), PlayerOsiris.transform.position) < 3);
		Assert.True(hives.Terrain.renderer.enabled && !hives.Hive[0].renderer.enabled);
		Assert.Equal(Color.white, RenderSettings.fogColor);
	}

	[Fact]
	public void Job27_EdgeWarnsAndCullingShowsItsChildrenWhileSomethingIsInside()
	{
		Mission(MissionState.DESTROY_ALL);
		GameObject edge = Obj("Edge", new Vector3(0, 0, 200));
		// The edge is a 400-wide, 4-deep box at z 200. The sphere zone at z 150 lies inside the
		// mission area, so reaching it gives the earlier warning.
		Add<BoxCollider>(edge).size = new Vector3(400, 50, 4);
		Add<LevelEdgeTrigger>(edge);
		Add<LevelEdgeTrigger>(Zone("EdgeZone", new Vector3(0, 0, 150), 10));
		GameObject cull = Zone("Ruins", new Vector3(-100, 0, 0), 20);
		GameObject ruin = Art("Ruin", new Vector3(-100, 0, 0));
		ruin.transform.parent = cull.transform;
		Add<CullingTrigger>(cull);
		EngineHost.Step(60);
		// The culling trigger keeps its child hidden while nothing is inside. Driving in shows the
		// ruin, and moving away hides it again.
		Assert.False(ruin.activeSelf);

		DriveTo(new Vector3(-100, 0, 0));
		Assert.True(ruin.activeSelf);
		DriveTo(new Vector3(0, 0, 150));
		Assert.False(ruin.activeSelf);
		Assert.Equal("Leaving Mission Zone", gc.Text_Warning.Text);
		DriveTo(new Vector3(0, 0, 199));
		Assert.Equal("Boundary Reached", gc.Text_Warning.Text);
	}
}
