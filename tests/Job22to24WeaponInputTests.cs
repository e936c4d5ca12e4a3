/*
 * Checks weapons and input: the boarded hovercraft's gun with its heat and lock-on, the
 * heat-seeking and GAV missiles, vehicle damage, fire and repair, desktop and touch stick input,
 * saved sensitivity, on-foot bow firing and reloading, and the hive flashlight. Vehicle tests
 * reuse VehicleScene.Boarded, foot tests start a CLEAR_HIVE mission through OnFoot, and the input
 * tests build bare InputManager and InputManagerFPS objects that Levels fills in. Input is set
 * through the test Input class, and state is read after EngineHost.Step advances frames, so each
 * assertion sees the last stepped frame. Missile builds an inactive projectile template that the
 * game clones when it fires.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Job22to24WeaponInputTests : SceneTest
{
	/// <summary>
	/// Counts the active Transforms in the scene with the given name, for example blast or missile
	/// clones.
	/// </summary>
	static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

	/// <summary>
	/// Builds a Touch for the test input with a finger id, a screen position and a phase.
	/// </summary>
	static Touch Finger(int id, float x, float y, TouchPhase phase)
	{
		return new Touch { fingerId = id, position = new Vector2(x, y), phase = phase };
	}

	// A missile prefab (the camera shake its blast needs is made with it).
	static Projectile Missile()
	{
		new GameObject("CameraShake").AddComponent<NoiseMovement>();
		GameObject missile = new GameObject("Missile");
		// Left inactive so it serves only as a template; the fired clones are the ones that run.
		missile.SetActive(false);
		missile.AddComponent<Rigidbody>().useGravity = false;
		missile.AddComponent<SphereCollider>().radius = 0.5f;
		Projectile p = missile.AddComponent<Projectile>();
		p.Speed = 200;
		p.missileRenderer = missile.AddComponent<MeshRenderer>();
		// The explosion is a separate inactive object named MissileBlast, so its clones are
		// counted as MissileBlast(Clone).
		p.explosion = new GameObject("MissileBlast");
		p.explosion.SetActive(false);
		return p;
	}

	// The foot mission with the bow, keyboard controls, and the foot reticle as the level has it (no overheat slider).
	static GameController OnFoot(bool touch = false)
	{
		GUIControllerGarage.VehicleEquipped = EVehicle.NULL;
		GUIControllerGarage.WeaponEquipped = EWeapon.BRACIUM_BOW;
		GUIControllerGarage.GameType = MissionType.NULL;
		if (touch) EngineHost.Platform = RuntimePlatform.Android;
		GameController gc = Levels.Mission(MissionType.CLEAR_HIVE);
		gc.ShowTouchUI = touch;
		Transform foot = gc.RedicleManager.transform.Find("Foot Panel");
		// Destroy is deferred, so these sliders are gone only after the frames stepped below.
		Object.Destroy(foot.Find("Slider Overheat").gameObject);
		Object.Destroy(foot.Find("Slider HitDistance").gameObject);
		EngineHost.Step(70);   // the weapon is taken 2 s after the start
		return gc;
	}

	[Fact]
	public void Job22_HeldFireShootsEnemyAheadLocksOnHeatsGunAndSpendsAmmo()
	{
		GameController gc = VehicleScene.Boarded();
		Transform gun = VehicleScene.Vehicle.GunScript.transform;
		// The beetle is placed 40 units straight ahead of the gun, so held fire hits it without
		// any aiming.
		Beetle beetle = ((Transform)Object.Instantiate(Levels.BeetlePrefab, gun.position + gun.forward * 40, Quaternion.identity)).GetComponent<Beetle>();
		int hp = beetle.HitPoints;
		float z = beetle.transform.position.z;
		Input.SetButton("Fire", true);
		EngineHost.Step(15);
		Assert.True(beetle.HitPoints < hp);
		Assert.True(beetle.transform.position.z > z);   // each hit pushes it away from the gun
		Assert.Same(beetle.transform, PlayerOsiris.lockOnTarget);
		// The hovercraft starts here with 480 rounds, so any drop shows that shots were spent.
		Assert.True(GameController.PlayerAmmo < 480);
		// GunOverheat falls from 1 as the gun heats. Below 1 means heat has built up, and after 30
		// idle frames it must be back at 1.
		Assert.True(GameController.GunOverheat < 1);
		Assert.True(Gun.burstSpread > 0);
		Assert.Equal(RedicleState.FIRING, gc.HoverRedicle.state);
		Assert.Equal(Color.red, gc.HoverRedicle.RedicleMaterial.color);   // locked on

		Input.SetButton("Fire", false);
		EngineHost.Step(30);
		Assert.Equal(1f, GameController.GunOverheat);
	}

	[Fact]
	public void Job22_OverheatedGunHoldsFireUntilFullyCooled()
	{
		GameController gc = VehicleScene.Boarded();
		Gun gun = VehicleScene.Vehicle.GunScript;
		// With half heat per shot and a cool rate of 1, two shots overheat the gun (480 down to
		// 478 rounds), and it stays silent while cooling even with Fire held.
		gun.heatPerShot = 0.5f;
		gun.coolRate = 1;
		Input.SetButton("Fire", true);
		EngineHost.Step(8);
		Assert.Equal(478f, GameController.PlayerAmmo);   // two shots overheat it
		EngineHost.Step(15);
		Assert.Equal(478f, GameController.PlayerAmmo);
		// Partway through cooling, the gauge must sit between 0.5 and 0.99 with no shots fired, so
		// the gun waits for a full cool.
		Assert.InRange(GameController.GunOverheat, 0.5f, 0.99f);
		EngineHost.Step(20);
		Assert.True(gc.replenishFlash.activeSelf);   // FinishedCooling
		Assert.True(GameController.PlayerAmmo < 478f);
	}

	[Fact]
	public void Job22_HeatSeekerFromUseItemHitsShortlyBeforeItsFuseAndExplodesOnce()
	{
		Projectile p = Missile();
		p.HeatSeekingMissile = true;
		// Fixed turn rate of 5, a 1 second fuse, and a mask of layer 8 only, so the rock is the
		// only thing that counts as a hit.
		p.minTurnRate = p.maxTurnRate = 5;
		p.timeOut = 1;
		p.layerMask = 1 << 8;
		GameObject rock = new GameObject("Rock");
		rock.layer = 8;
		rock.transform.position = new Vector3(0, 0, 30);
		// The rock is a 200 by 200 wall, 4 thick, centred 30 units along z.
		rock.AddComponent<BoxCollider>().size = new Vector3(200, 200, 4);
		// setup runs before the hovercraft spawns, so the special count of 4 and the heat seeker
		// apply to this mission's vehicle.
		VehicleScene.Boarded(frames: 90, setup: gc =>
		{
			GUIControllerGarage.VehicleSpecials = new Vector2(4, 0);
			VehicleController prefab = Levels.HoverPrefab.GetComponent<VehicleController>();
			prefab.canUseHeatSeekingMissile = true;
			prefab.MissileHeatSeeking = p;
		});

		Levels.Buttons["SpecialItem"].Click();
		EngineHost.Step(20);   // hits the rock within 0.7 s of a 1 s fuse
		Assert.Equal(1, Count("MissileBlast(Clone)"));
		EngineHost.Step(30);
		// Counting again after the fuse would have run out shows that the hit leaves no second,
		// timed-out blast.
		Assert.Equal(1, Count("MissileBlast(Clone)"));
	}

	[Fact]
	public void Job22_GavMissilesCountDownOnTheHudFlyToAWallOrBeetleAndStopAtZero()
	{
		Projectile p = Missile();
		p.blastRadius = 10;
		// The mask covers the Default layer and the Enemy layer, so both the wall and the beetle
		// can stop a missile.
		p.layerMask = 1 | 1 << LayerMask.NameToLayer("Enemy");
		GameController gc = VehicleScene.Boarded(EVehicle.GAV, frames: 30, setup: g =>
		{
			VehicleController prefab = g.GAVPrefab.GetComponent<VehicleController>();
			prefab.canUseMissile = true;
			prefab.Missile = p.transform;
			// Both launch points are the gun itself and two missiles are loaded, so the HUD counts
			// 2/2, then 1/2, then 0/2.
			prefab.MissileLaunchPoints = new[] { prefab.GunScript.transform, prefab.GunScript.transform };
			prefab.GunScript.missiles = prefab.GunScript.missilesMax = 2;
		});
		Transform gun = VehicleScene.Vehicle.GunScript.transform;
		GameObject wall = new GameObject("Wall");
		wall.transform.position = gun.position + gun.forward * 60;
		wall.AddComponent<BoxCollider>().size = new Vector3(40, 40, 2);
		Beetle beetle = ((Transform)Object.Instantiate(Levels.BeetlePrefab, gun.position + gun.forward * 30, Quaternion.identity)).GetComponent<Beetle>();

		// GunToggle switches the GAV gun over to missiles before Fire is held.
		Levels.Buttons["GunToggle"].Click();
		Input.SetButton("Fire", true);
		EngineHost.Step(25);   // the first flies over the beetle to the wall
		Assert.Equal("1/2", gc.GAV_Text_Ammo.Text);
		// The blast lands at 59 units: the wall's centre is at 60 and its box is 2 deep, so its
		// near face is at 59.
		Assert.Equal(gun.position + gun.forward * 59, Object.FindObjectsOfType<Transform>().Single(t => t.name == "MissileBlast(Clone)").position);
		// Aiming 2 units above the beetle's base sends the second missile into it.
		gun.LookAt(beetle.transform.position + Vector3.up * 2);
		EngineHost.Step(30);
		Assert.True(beetle.HitPoints <= 0);
		Assert.Equal("0/2", gc.GAV_Text_Ammo.Text);
		EngineHost.Step(40);
		// With Fire still held after both are spent, only the two fired clones exist, so nothing
		// launches at zero.
		Assert.Equal(2, Count("Missile(Clone)"));
	}

	[Fact]
	public void Job22_HitsSetVehicleOnFireOnceThenWreckExplodesUprightOverNothing()
	{
		GameController gc = VehicleScene.Boarded();
		VehicleController vc = VehicleScene.Vehicle;
		// Damage of 88 and then 1 must leave exactly one fire effect under the body, not one per
		// hit.
		new MessagePlayerHit(Vector3.forward, 88, "Beetle", 0);
		EngineHost.Step();
		new MessagePlayerHit(Vector3.forward, 1, "Beetle", 0);
		EngineHost.Step();
		Assert.Equal(1, VehicleScene.Body.Cast<Transform>().Count(t => t.name == "fire(Clone)"));

		// With the terrain collider off there is nothing below the wreck, and the explosion must
		// still spawn unrotated.
		GameObject.Find("Terrain").GetComponent<Collider>().enabled = false;
		new MessagePlayerHit(Vector3.forward, 20, "Beetle", 0);
		EngineHost.Step();
		Assert.Equal("KILLED IN ACTION", gc.text_EndTitle.Text);
		Assert.True(vc.explosionSound.isPlaying);
		Transform blast = Object.FindObjectsOfType<Transform>().Single(t => t.name == "Explosion(Clone)");
		Assert.Equal(Quaternion.identity, blast.rotation);
		Assert.False(vc.HoverControl.enabled);
	}

	[Fact]
	public void Job22_WreckAsksForRepairAndDroidRepairRestoresIt()
	{
		GameController gc = VehicleScene.Boarded();
		VehicleController vc = VehicleScene.Vehicle;
		VehicleScene.DockInDropship(vc);
		// Armour 20 of 100 and an empty tank make this a damaged vehicle that the repair panel
		// offers.
		vc.Armour.x = 20;
		vc.Fuel.x = 0;
		gc.FPSPlayer.transform.position = VehicleScene.Body.position + new Vector3(4, 0, 0);
		EngineHost.Step(2);
		Assert.Equal("Repair Vehicle Panel", gc.BuildManager.CurrentPanel.name);
		Assert.Same(vc.gameObject, GameController.CurrentDamagedVehicle);

		GameController.CurrentDamagedVehicle.SendMessage("ApplyRepair", 10);   // as the repair droid does
		// ApplyRepair with 10 raises armour from 20 to 50 and fuel from 0 to 25, and brings the
		// hover control back.
		Assert.Equal(new Vector2(50, 100), vc.Armour);
		Assert.Equal(new Vector2(25, 100), vc.Fuel);
		Assert.True(vc.operational);
		Assert.True(vc.HoverControl.enabled);
	}

	[Fact]
	public void Job23_KeysAndMouseDriveSticksAndFireOnDesktop()
	{
		// No mission runs here, so the static game state is set by hand, and the death and lock-on
		// flags are cleared so they can't carry over.
		GameController.State = GameState.GAME;
		GameController.IsPlayerDead = false;
		PlayerOsiris.isLockedOn = false;
		Levels.Fill(Make<InputManager>());
		Levels.Fill(Make<InputManagerFPS>());
		EngineHost.Step();
		Input.SetAxis("Move Vertical", 1);
		Input.SetAxis("Look Horizontal", -0.5f);
		// Keyboard look and mouse look are both set. InputManager takes the keyboard's -0.5, while
		// InputManagerFPS adds half the mouse: -0.5 + 0.4 = -0.1.
		Input.SetAxis("Mouse Horizontal", 0.8f);
		Input.SetButton("Mouse Fire", true);
		Input.SetButton("Special Fire", true);
		EngineHost.Step();
		Assert.Equal(new Vector2(0, 1), InputManager.LeftThumbStickVector);
		Assert.Equal(-0.5f, InputManager.RightThumbStickVector.x);
		Assert.True(InputManager.Firing && InputManager.FiringSpecial && PlayerOsiris.isShooting);
		Assert.Equal(new Vector2(0, 1), InputManagerFPS.LeftThumbStickVector);
		Assert.Equal(-0.1f, InputManagerFPS.RightThumbStickVector.x, 3);   // the mouse counts half
		Assert.True(InputManagerFPS.Firing && InputManagerFPS.FiringSpecial);
	}

	[Fact]
	public void Job23_TouchHalvesMoveAndLookAndLiftingTheRightFingerStopsFiring()
	{
		EngineHost.Platform = RuntimePlatform.Android;
		GameController.State = GameState.GAME;
		GameController.IsPlayerDead = false;
		PlayerOsiris.isLockedOn = false;
		InputManager im = Levels.Fill(Make<InputManager>());
		// A left touch scale of 0.01 turns the left finger's 50-pixel rise into a stick value of
		// 0.5.
		im.LeftTouchScale = new Vector2(0.01f, 0.01f);
		InputManagerFPS fps = Levels.Fill(Make<InputManagerFPS>());
		fps.RightTouchScale = im.RightTouchScale;
		UIButton shoot = Make<UIButton>();
		shoot.scriptWithMethodToInvoke = Make<Gun>();
		shoot.methodToInvoke = "ZoomOn";
		EngineHost.Step();
		// Finger 0 starts on the left and finger 1 on the right. On the next frame they move 50
		// pixels up and 100 pixels right.
		Input.SetTouches(Finger(0, 200, 200, TouchPhase.Began), Finger(1, 900, 300, TouchPhase.Began));
		EngineHost.Step();
		Input.SetTouches(Finger(0, 200, 250, TouchPhase.Moved), Finger(1, 1000, 300, TouchPhase.Moved));
		EngineHost.Step(2);
		Assert.Equal(new Vector2(0, 0.5f), InputManager.LeftThumbStickVector);
		// The right finger's 100-pixel move times the default sensitivity of 0.0052 gives 0.52.
		Assert.Equal(100 * 0.0052f, InputManager.RightThumbStickVector.x, 4);   // the default sensitivity
		Assert.Equal(100 * 0.0052f, InputManagerFPS.RightThumbStickVector.x, 4);

		shoot.Click();
		EngineHost.Step();
		Assert.True(InputManager.Firing && PlayerOsiris.isShooting);
		// While firing, the same move counts as 50 pixels: 50 × 0.0052 = 0.26.
		Assert.Equal(50 * 0.0052f, InputManager.RightThumbStickVector.x, 4);   // aiming is finer while firing
		// Lifting both fingers must stop firing, clear the shoot button state and zero the right
		// stick.
		Input.SetTouches(Finger(0, 200, 250, TouchPhase.Ended), Finger(1, 1000, 300, TouchPhase.Ended));
		EngineHost.Step(2);
		Assert.False(InputManager.Firing || InputManager.shootButtonDown);
		Assert.Equal(Vector2.zero, InputManager.RightThumbStickVector);
	}

	[Fact]
	public void Job23_FixedThumbstickKnobStaysOnItsBackgroundWhenTheLeftTouchStartsThere()
	{
		EngineHost.Platform = RuntimePlatform.Android;
		GameController.State = GameState.GAME;
		GameController.IsPlayerDead = false;
		InputManager im = Levels.Fill(Make<InputManager>());
		im.FixedThumbstick = true;
		im.GUICam.orthographic = true;
		im.ThumbStickButtonBG.transform.position = new Vector3(-3, -1, 5);
		EngineHost.Step();
		Vector3 bg = im.GUICam.WorldToScreenPoint(im.ThumbStickButtonBG.transform.position);
		// The touch begins at the background's own screen point, so the knob must stay at the
		// background's world x and y, -3 and -1.
		Input.SetTouches(Finger(0, bg.x, bg.y, TouchPhase.Began));
		EngineHost.Step();
		Assert.Equal(-3f, im.ThumbStickButton.transform.position.x, 3);
		Assert.Equal(-1f, im.ThumbStickButton.transform.position.y, 3);
	}

	[Fact]
	public void Job23_SensitivitySetInPauseIsSavedAndReadByTheNextMission()
	{
		GameController gc = VehicleScene.Boarded(frames: 90);
		Levels.Buttons["PauseButton"].Click();
		// Opening the pause menu writes the current sensitivity, which is 0.0052 by default.
		Assert.Equal(0.0052f, PlayerPrefs.GetFloat("GameplaySettings:Sensitivity"));
		// A slider value of 1 becomes a sensitivity of 0.01, which is saved on resume and applied
		// to the foot input's right touch scale.
		gc.Slider_Sensitivity.Value = 1;
		Levels.Buttons["ResumeButton"].Click();
		Assert.Equal(0.01f, PlayerPrefs.GetFloat("GameplaySettings:Sensitivity"), 5);
		Assert.Equal(0.01f, InputManagerFPS.Instance.RightTouchScale.x, 5);

		// After EngineHost.Reset, a new InputManager reads the saved 0.01 from PlayerPrefs, and
		// GetSensitivity reports it as slider value 1.
		EngineHost.Reset();
		InputManager next = Levels.Fill(Make<InputManager>());
		Assert.Equal(0.01f, next.RightTouchScale.x, 5);
		Assert.Equal(1f, InputManager.GetSensitivity(), 3);
	}

	[Fact]
	public void Job24_OnFootTheSticksWalkAndTurnAndFireKillsABeetleThenReloads()
	{
		GameController gc = OnFoot();
		Transform player = gc.FPSPlayer.transform;
		Assert.Equal(0f, player.position.y, 3);   // fallen from the spawn point onto the ground
		Input.SetAxis("Move Vertical", 1);
		Input.SetAxis("Look Horizontal", 1);
		EngineHost.Step(15);
		Input.SetAxis("Move Vertical", 0);
		Input.SetAxis("Look Horizontal", 0);
		// Fifteen frames of walking forward while turning must leave the player 3 to 4 units from
		// the origin and facing 90 degrees round.
		Assert.InRange(player.position.magnitude, 3f, 4f);
		Assert.Equal(90f, player.eulerAngles.y, 1);

		// A beetle comes at the player, who keeps it in the sights with Fire held.
		Input.SetButton("Fire", true);
		// Waits up to 600 frames for the first beetle, then puts it 15 units in front of the
		// player.
		for (int i = 0; i < 600 && SpawnEvent.Me.EnemyListBeetle.Count == 0; i++) EngineHost.Step();
		SpawnEvent.Me.EnemyListBeetle[0].position = player.position + player.forward * 15;
		// Fire stays held and the camera tracks the beetle until the HUD's carried rounds leave
		// 240 (5 clips of 48), which happens once the clip empties and reloads to 192 (4 × 48).
		for (int i = 0; i < 600 && gc.FPS_Text_Ammo.Text == "240"; i++)
		{
			if (SpawnEvent.Me.EnemyListBeetle.Count > 0)
				gc.fpsCam.transform.LookAt(SpawnEvent.Me.EnemyListBeetle[0].position + Vector3.up);
			EngineHost.Step();
			// By the tenth frame, rounds must be spent, the camera shaking and the reticle circle
			// grown.
			if (i == 10) Assert.True(GameController.PlayerAmmo < 48 && gc.fpsCam.GetComponent<vp_FPSCamera>().shake && gc.FPSRedicleCircle.localScale.x > 0.5f);
		}
		Assert.True(gc.enemyKills > 0);
		Assert.Equal("BUGS LEFT: " + (SpawnEvent.AmountNeedKilled - gc.enemyKills), gc.text_KillCountFPS.Text);
		Assert.Equal("192", gc.FPS_Text_Ammo.Text);   // the clip ran out: 4 of the 5 clips left
		Assert.Equal(48f, GameController.PlayerAmmo);
		Assert.False(gc.fpsCam.GetComponent<vp_FPSCamera>().shake);   // the reload pauses it

		// Part of a clip fired, R and then the foot Reload button top it up: the carried rounds fall by those loaded.
		UIButton reload = gc.VehicleManager.CurrentPanel.Find("Button_Reload").GetComponent<UIButton>();
		int carried = 192;
		// Each pass fires the clip down to 40 or fewer and then reloads, first with R and then
		// with the Reload button. Carried rounds drop by 48 minus those left; for example, 40 left
		// takes 8 off, so 192 becomes 184.
		for (int press = 0; press < 2; press++)
		{
			while (GameController.PlayerAmmo > 40) EngineHost.Step();
			carried -= 48 - (int)GameController.PlayerAmmo;
			if (press == 0) Input.SetKey(KeyCode.R, true); else reload.Click();
			EngineHost.Step();
			Input.SetKey(KeyCode.R, false);
			EngineHost.Step();   // the HUD shows it the next frame
			Assert.Equal(48f, GameController.PlayerAmmo);
			Assert.Equal(carried.ToString(), gc.FPS_Text_Ammo.Text);
			Assert.False(gc.fpsCam.GetComponent<vp_FPSCamera>().shake);
			EngineHost.Step(35);
			Assert.True(gc.fpsCam.GetComponent<vp_FPSCamera>().shake);   // the pause is over
		}
	}

	[Fact]
	public void Job24_WithNoReserveLeftReloadLeavesAPartClipAsItIs()
	{
		InternalDataController.LoadDataIfNotLoaded();
		PlayerStats bow = MissionGlobals.GetPlayerInfo("BRACIUM_BOW");
		int[] clips = bow.numClips;
		bow.numClips = new[] { 1 };   // a weapon data row with a single clip: nothing in reserve
		// The try/finally restores the shared weapon data, so other tests see the normal clip
		// list.
		try
		{
			GameController gc = OnFoot();
			Input.SetButton("Fire", true);
			while (GameController.PlayerAmmo > 40) EngineHost.Step();
			Input.SetButton("Fire", false);
			float left = GameController.PlayerAmmo;
			Input.SetKey(KeyCode.R, true);
			EngineHost.Step(2);
			// With no reserve, R leaves the part-used clip as it was, and the HUD's carried text
			// still reads 48.
			Assert.Equal(left, GameController.PlayerAmmo);
			Assert.Equal("48", gc.FPS_Text_Ammo.Text);
		}
		finally
		{
			bow.numClips = clips;
		}
	}

	[Fact]
	public void Job24_FootShootButtonFiresOnTouchUntilTheRightFingerLifts()
	{
		GameController gc = OnFoot(true);
		// Tapping the shoot button starts firing, and a right-side finger that begins and then
		// ends stops it.
		gc.VehicleManager.CurrentPanel.Find("Button_Shoot").GetComponent<UIButton>().Click();
		EngineHost.Step();
		Assert.True(InputManagerFPS.Firing);
		Input.SetTouches(Finger(3, 900, 300, TouchPhase.Began));
		EngineHost.Step();
		Input.SetTouches(Finger(3, 900, 300, TouchPhase.Ended));
		EngineHost.Step(2);
		Assert.False(InputManagerFPS.Firing);
	}

	[Fact]
	public void Job24_FlashlightTakesTheHiveColourAndTurnsWithTheCamera()
	{
		FlashLight light = null;
		// The level hook builds the flashlight while Hive_Mine loads, with four colours; the hive
		// then shows the third, red.
		EngineHost.RegisterLevel("Hive_Mine", () =>
		{
			GameController gc = Levels.Mission(MissionType.CLEAR_HIVE);
			GameObject g = new GameObject("FlashLight");
			g.SetActive(false);
			g.AddComponent<Light>();
			light = g.AddComponent<FlashLight>();
			light.lightColor = new[] { Color.blue, Color.green, Color.red, Color.yellow };
			light.fpsCam = gc.fpsCam.camera;
			light.target = gc.fpsCam.transform;
			g.SetActive(true);
		});
		GUIControllerGarage.GameType = MissionType.NULL;
		Application.LoadLevel("Hive_Mine");
		EngineHost.Step();
		Assert.Equal(Color.red, light.light.color);
		// The camera turns 90 degrees about y. After 60 frames the light must point almost along
		// +x, with a dot product above 0.9.
		light.fpsCam.transform.rotation = Quaternion.Euler(0, 90, 0);
		EngineHost.Step(60);
		Assert.True(Vector3.Dot(light.transform.forward, Vector3.right) > 0.9f);
	}
}
