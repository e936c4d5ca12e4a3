/*
 * Scene tests that build small Unity object graphs in code, advance EngineHost a set number of
 * frames, and check what world weapons, the radar, world HUD markers, text tickers and settings
 * sliders leave behind. Targets carry a HitLog that records the messages SendMessage delivers to
 * them, so damage payloads can be read back by index. The helpers create collider boxes, inactive
 * prefabs to be cloned, and a LevelManager whose FXManager child is in place after one step. One
 * test changes the static GameController.mode and sets it back to Surface at its end.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class Job28to30WorldTests : SceneTest
{
	// Records the messages the world weapons and widgets send to a target.
	public class HitLog : MonoBehaviour
	{
		/// <summary>
		/// Only MonsterHit and TakeDamage payloads are kept here, while names logs every message in
		/// arrival order, so effect messages such as BloodHit and DirtHit show up in names alone.
		/// In these payloads element 2 matches the damage sent, element 3 is the weapon's lowercase
		/// name, and element 5 is a float that shrinks with distance from a blast.
		/// </summary>
		public List<ArrayList> hits = new List<ArrayList>();
		public List<string> names = new List<string>();
		/// <summary>
		/// These handlers are private and are reached only by name through SendMessage, which is
		/// why nothing else calls them.
		/// </summary>
		void MonsterHit(ArrayList v) { hits.Add(v); names.Add("MonsterHit"); }
		void TakeDamage(ArrayList v) { hits.Add(v); names.Add("TakeDamage"); }
		void BloodHit(ArrayList v) { names.Add("BloodHit"); }
		void DirtHit(ArrayList v) { names.Add("DirtHit"); }
	}

	/// <summary>
	/// The BoxCollider gives raycasts and overlap checks something to strike, and the tag lets a
	/// test mark a box as an enemy, a droid or dirt.
	/// </summary>
	static GameObject Box(string name, Vector3 at, string tag = "Untagged")
	{
		GameObject g = new GameObject(name);
		g.tag = tag;
		g.transform.position = at;
		g.AddComponent<BoxCollider>();
		return g;
	}

	static HitLog Enemy(Vector3 at)
	{
		return Box("Beetle", at, "Enemy").AddComponent<HitLog>();
	}

	/// <summary>
	/// The object starts inactive, so components added to it do not run Awake until the test calls
	/// SetActive(true) after wiring their fields.
	/// </summary>
	static GameObject Prefab(string name)
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		return g;
	}

	static int Count(string name)
	{
		// Instantiate names each copy with a "(Clone)" suffix, so counting that name counts the
		// spawned copies.
		return Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
	}

	static HitLog FXManager()
	{
		GameObject level = new GameObject("LevelManager");
		// The FXManager child has to exist before LevelManager is added. The Job35 test shows that
		// LevelManager.FXManager resolves to this child.
		new GameObject("FXManager").transform.parent = level.transform;
		level.AddComponent<LevelManager>();
		// One step lets LevelManager start up. The HitLog is then added to the object it
		// published, so effect messages sent to the level FX manager land in the returned log.
		EngineHost.Step();
		return LevelManager.FXManager.AddComponent<HitLog>();
	}

	[Fact]
	public void Job28_BombBlastHitsEnemiesInItsRadiusOnce()
	{
		// The spawner is disabled and only holds the enemy lists. Each enemy goes into a different
		// list, so the test expects the blast to search all three.
		SpawnEvent spawner = Make<SpawnEvent>();
		spawner.enabled = false;
		// With a blast radius of 50, near sits at 10 and is in range, far sits at 60 and is out of
		// range, and hidden sits at 20 with the wall at -10 on the line between it and the bomb.
		HitLog near = Enemy(new Vector3(10, 0, 0)), far = Enemy(new Vector3(0, 0, 60)), hidden = Enemy(new Vector3(-20, 0, 0));
		Box("Wall", new Vector3(-10, 0, 0));
		spawner.EnemyListBeetle.Add(near.transform);
		spawner.EnemyListMosquito.Add(far.transform);
		spawner.EnemyListCrab.Add(hidden.transform);

		GameObject bomb = Prefab("Bomb");
		bomb.AddComponent<Rigidbody>().useGravity = false;
		MeshRenderer r = bomb.AddComponent<MeshRenderer>();
		r.materials = new[] { new Material((Shader)null), new Material((Shader)null) };
		Bomb b = bomb.AddComponent<Bomb>();
		b.bombRenderer = r;
		b.tickTime = 0.5f;
		b.explosion = new GameObject("Blast");
		bomb.SetActive(true);

		// Ten frames is too early for the 0.5 s fuse. Twenty frames later, the single hit shows
		// the blast went off exactly once.
		EngineHost.Step(10);
		Assert.Empty(near.hits);
		EngineHost.Step(20);

		ArrayList hit = Assert.Single(near.hits);
		Assert.Equal("bomb", hit[3]);
		Assert.Equal(400f, (float)hit[5], 3);    // 500 * (50 - 10) / 50
		Assert.Empty(far.hits);
		Assert.Empty(hidden.hits);    // behind the wall
		Assert.False(r.enabled);
		Assert.Equal(1, Count("Blast(Clone)"));
		EngineHost.Step(150);
		// Unity's == treats a destroyed object as null, so this checks that the bomb removed
		// itself some time after exploding.
		Assert.True(bomb == null);
	}

	[Fact]
	public void Projectile_HittingJustBeforeItsFuseExplodesOnce()
	{
		FXManager();
		Make<NoiseMovement>();
		GameObject wall = Box("Wall", new Vector3(0, 0, 20));
		wall.transform.localScale = new Vector3(10, 10, 1);
		// The limb stands at z 15, in front of the wall at z 20, and forwards hits to RootJoint.
		// The one MonsterHit therefore arrives in the root's log.
		HitLog beetle = Make<HitLog>("BeetleRoot");
		LimbCollider limb = Make<LimbCollider>("Limb");
		limb.transform.position = new Vector3(0, 0, 15);
		limb.RootJoint = beetle.gameObject;

		GameObject missile = new GameObject("Missile");
		missile.AddComponent<SphereCollider>();
		Projectile p = missile.AddComponent<Projectile>();
		missile.rigidbody.useGravity = false;
		p.missileRenderer = missile.AddComponent<MeshRenderer>();
		p.explosion = new GameObject("Blast");
		p.Speed = 100;
		// -1 sets every bit, so the projectile's checks cover all layers.
		p.layerMask = -1;
		p.destroyDelay = 1f;
		p.SetTargetDestination(wall.transform.position);

		EngineHost.Step(60);

		// The test expects one blast and a missile that stopped short of the wall. It also expects
		// the rigidbody to be switched to kinematic so the missile stays put afterwards.
		Assert.Equal(1, Count("Blast(Clone)"));
		Assert.True(missile.transform.position.z < 20);
		Assert.Equal("MonsterHit", Assert.Single(beetle.names));
		Assert.True(missile.rigidbody.isKinematic);
	}

	[Fact]
	public void Job28_ExplosionHurtsLimbsNearItsCentreMost()
	{
		FXManager();
		HitLog root = Make<HitLog>("CrabRoot");
		// Both limbs share one root, so the root log gets two hits, and the assertion expects them
		// in the order the limbs were created.
		foreach (float z in new[] { 5f, 45f })
		{
			LimbCollider limb = Make<LimbCollider>("Limb");
			limb.transform.position = new Vector3(0, 0, z);
			limb.RootJoint = root.gameObject;
		}
		EngineHost.Step();
		new MessageExplosion(Vector3.zero, 50);
		// Messages created with new are delivered on a later step, as the Job31 bus test shows, so
		// the hit needs this step before it can be read.
		EngineHost.Step();
		Assert.Equal(new[] { 450f, 50f }, root.hits.Select(h => (float)h[5]));    // 500 * (50 - distance) / 50
	}

	[Fact]
	public void Bullet_DamagesADroidAndDirtShowsItsEffect()
	{
		HitLog fx = FXManager();
		HitLog droid = Box("Droid", new Vector3(0, 0, 10), "Droid").AddComponent<HitLog>();
		Box("Ground", new Vector3(0, 0, -10), "Dirt");

		// Shot 0 keeps the default +z forward and flies into the droid at z 10. Shot 1 is turned
		// to -z and flies into the Dirt-tagged ground.
		Bullet[] shots = new Bullet[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject g = new GameObject("Bullet");
			// Unity raises trigger events only if one side has a rigidbody. The kinematic body
			// gives the trigger collider that without any physics push.
			g.AddComponent<Rigidbody>().isKinematic = true;
			g.AddComponent<SphereCollider>().isTrigger = true;
			shots[i] = g.AddComponent<Bullet>();
			shots[i].speed = 60;
			shots[i].SendMessage("SetProjectileDamage", 7f);
		}
		shots[1].transform.forward = new Vector3(0, 0, -1);

		EngineHost.Step(15);

		ArrayList hit = Assert.Single(droid.hits);
		Assert.Equal(7f, hit[2]);
		Assert.Equal("bullet", hit[3]);
		// The droid draws no BloodHit, so the FX manager should log only the DirtHit from the
		// second shot.
		Assert.Equal(new[] { "DirtHit" }, fx.names);
		Assert.True(shots[0] == null && shots[1] == null);
	}

	/// <summary>
	/// Builds the radar with the child names it is laid out around. The blip pool sits under
	/// Enemies, and RadarRadius 2 sets the scale the expected blip positions rely on.
	/// </summary>
	static Transform[] Radar(int icons)
	{
		GameObject radar = new GameObject("Radar");
		foreach (string n in new[] { "Background", "Radar_DropShip", "Radar_HiveExit", "Enemies", "Droids", "Metal", "Gas" })
			new GameObject(n).transform.parent = radar.transform;
		Transform[] pool = new Transform[icons];
		for (int i = 0; i < icons; i++)
			(pool[i] = new GameObject("Blip").transform).parent = radar.transform.Find("Enemies");
		radar.AddComponent<NewRadarSystem>().RadarRadius = 2;
		return pool;
	}

	static void AssertAt(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " got " + actual);
	}

	[Fact]
	public void Job29_EnemyRightOfThePlayerShowsABlipOnTheRight()
	{
		GameController.mode = ActionMode.Surface;
		PlayerOsiris.Initialize(new GameObject("Player").transform);
		Transform beetle = new GameObject("Beetle").transform;
		beetle.position = new Vector3(500, 0, 0);
		NewRadarSystem.EnemyTransformList = new List<Transform> { beetle };
		Transform[] blips = Radar(3);

		// Two frames let the radar start and then place its blips. The test expects one blip per
		// living enemy, with the unused pool entries switched off.
		EngineHost.Step(2);

		Assert.True(blips[0].gameObject.activeSelf);
		AssertAt(new Vector3(1, 0, 0.1f), blips[0].localPosition);    // 500 of 1000 on a radius of 2
		Assert.False(blips[1].gameObject.activeSelf || blips[2].gameObject.activeSelf);
	}

	[Fact]
	public void Radar_InTheHiveTurnsWithThePlayerAndSkipsDeadAndChildEnemies()
	{
		GameController.mode = ActionMode.Hive;
		Transform player = new GameObject("Player").transform;
		// With a yaw of 90 the player faces +x, so its right is -z. The crab at z -100 therefore
		// lies on the player's right.
		player.eulerAngles = new Vector3(0, 90, 0);
		PlayerOsiris.Initialize(player);
		GameObject dead = new GameObject("Dead");
		Transform leg = new GameObject("Leg").transform, crab = new GameObject("Crab").transform;
		leg.parent = crab;
		crab.position = new Vector3(0, 0, -100);
		NewRadarSystem.EnemyTransformList = new List<Transform> { dead.transform, leg, crab };
		// The dead enemy is destroyed and the leg is a child of the crab. The test expects the
		// radar to skip both, leaving one blip for the crab.
		Object.Destroy(dead);
		Transform[] blips = Radar(2);

		EngineHost.Step(2);

		AssertAt(new Vector3(1, 0, 0.1f), blips[0].localPosition);    // 100 of 200, on the player's right
		Assert.False(blips[1].gameObject.activeSelf);
		// mode is static, so it is put back to Surface for the tests that follow.
		GameController.mode = ActionMode.Surface;
	}

	static WorldHUD Marker(Transform target, out SpriteText label)
	{
		// Mission_GUI stays inactive, so this GameController never wakes. GameController.Me is set
		// by hand, and the test expectations pair SUCCESS with green and WARNING with red from
		// HUD_Color.
		GameObject mission = new GameObject("Mission_GUI");
		mission.SetActive(false);
		GameController.Me = mission.AddComponent<GameController>();
		GameController.Me.HUD_Color = new[] { Color.white, Color.green, Color.red, Color.clear };
		GameController.CurrentGameCamera = Make<Camera>("GameCamera");
		Camera gui = Make<Camera>("GUICamera");
		gui.orthographic = true;
		// The GUI camera is offset to x 100, so a mapping done with the wrong camera would miss
		// the expected position.
		gui.transform.position = new Vector3(100, 0, 0);
		GameController.GUICamera = gui;
		label = Make<SpriteText>("Label");
		label.gameObject.AddComponent<MeshRenderer>();
		GameObject hud = new GameObject("HUD");
		hud.AddComponent<MeshRenderer>();
		WorldHUD w = hud.AddComponent<WorldHUD>();
		w.Text_Info = label;
		w.target = target;
		return w;
	}

	[Fact]
	public void Job30_WorldHUDShowsItsStateColourAndDistance()
	{
		Transform node = new GameObject("MineralNode").transform;
		node.position = new Vector3(0, 0, 20);
		SpriteText label;
		WorldHUD hud = Marker(node, out label);
		hud.SendMessage("SetHUDState", HUDState.SUCCESS);
		hud.SendMessage("SetHUDText", "type: MINERAL\namount: 5");
		hud.SendMessage("SetAdditionalData", HUDAdditionalData.DISTANCE);

		EngineHost.Step();

		// The distance line reads 20.00m because the node is 20 units straight ahead of the game
		// camera at the origin.
		Assert.Equal("type: MINERAL\namount: 5\ndist: 20.00m", label.Text);
		Assert.Equal(Color.green, label.Color);
		Assert.True(hud.renderer.enabled);
		Vector3 screen = GameController.CurrentGameCamera.WorldToScreenPoint(node.position);
		// The marker is expected at the node's screen point from the game camera, turned back into
		// world space by the GUI camera at a depth of 15.
		AssertAt(GameController.GUICamera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 15)), hud.transform.position);
	}

	[Fact]
	public void WorldHUD_HidesBehindTheCameraAndInsideDungeonsThenComesBack()
	{
		Transform node = new GameObject("GasNode").transform;
		node.position = new Vector3(0, 0, 20);
		SpriteText label;
		WorldHUD hud = Marker(node, out label);
		hud.SendMessage("SetHUDText", "gas");
		hud.SendMessage("SetHUDState", HUDState.WARNING);
		EngineHost.Step();
		Assert.True(hud.renderer.enabled);

		// Moving the node behind the camera should hide the marker and clear its label.
		node.position = new Vector3(0, 0, -20);
		EngineHost.Step();
		Assert.False(hud.renderer.enabled);
		Assert.Equal("", label.Text);

		node.position = new Vector3(0, 0, 20);
		// While inside a dungeon the state is forced to OFF. After exiting, the test expects the
		// earlier WARNING state to come back, with the red colour and both renderers on.
		new MessageEnterDungeon();
		EngineHost.Step();
		Assert.Equal(HUDState.OFF, hud.State);
		Assert.False(hud.renderer.enabled || label.renderer.enabled);

		new MessageExitDungeon();
		EngineHost.Step(2);
		Assert.Equal(HUDState.WARNING, hud.State);
		Assert.True(hud.renderer.enabled && label.renderer.enabled);
		Assert.Equal(Color.red, label.Color);
	}

	[Theory]
	[InlineData(TickerType.CountUp, 0f, 2.5f, "0,1.0,2.0,2.5")]      // snaps to the end value
	[InlineData(TickerType.CountDown, 3f, 0.5f, "0,2.0,1.0,0.5")]    // snaps to the end value too
	public void TextTicker_StepsToItsEndValueThenStops(TickerType type, float from, float to, string shown)
	{
		SpriteText text = Make<SpriteText>("Timer");
		GameObject g = Prefab("Ticker");
		TextTicker ticker = g.AddComponent<TextTicker>();
		ticker.TextObj = text;
		ticker.type = type;
		ticker.TextStartValue = from;
		ticker.TextEndValue = to;
		ticker.DecimalPoints = 1;
		ticker.TickRate = 0.05f;
		ticker.StartOnLevelLoad = true;
		g.SetActive(true);
		List<string> seen = new List<string> { text.Text };
		// Each pass reads the label before the step in the loop's increment, so seen collects
		// every distinct value in the order it appeared. The text left by the final step is never
		// read.
		for (int i = 0; i < 30; i++, EngineHost.Step())
			if (seen.Last() != text.Text) seen.Add(text.Text);
		Assert.Equal(shown, string.Join(",", seen));
		Assert.False(ticker.TickerActive);
	}

	[Fact]
	public void SliderUpdate_ShowsTheSavedSettingAndDebugKeysChangeItWithinScale()
	{
		PlayerPrefs.SetInt("Settings:Brightness", 95);
		UISlider[] sliders = new UISlider[2];
		for (int i = 0; i < 2; i++)
		{
			SliderUpdate s = Make<SliderUpdate>("Slider" + i);
			s.Slider = sliders[i] = s.gameObject.AddComponent<UISlider>();
			s.GameStateName = i == 0 ? "Settings:Brightness" : "Settings:Contrast";
			s.DebugKeyIncrease = "up";
			s.DebugKeyDecrease = "down";
		}
		// The saved Brightness of 95 shows as 0.95. Contrast has no saved value, so the test
		// expects 50 to be shown and also written back to PlayerPrefs.
		EngineHost.Step(2);
		Assert.Equal(0.95f, sliders[0].Value, 4);
		Assert.Equal("50", sliders[1].Text);
		Assert.Equal(50, PlayerPrefs.GetInt("Settings:Contrast"));

		// One press of the up key adds 10 per slider. Contrast goes from 50 to 60, while
		// Brightness would reach 105 and stops at 100, which is a slider value of 1.
		Input.SetKey(KeyCode.UpArrow, true);
		EngineHost.Step();
		Assert.Equal(100, PlayerPrefs.GetInt("Settings:Brightness"));
		Assert.Equal(1f, sliders[0].Value);
		Assert.Equal("60", sliders[1].Text);
	}
}
