/*
 * Runs the mission built by Levels and checks its start, HUD gauges and pause, the player's hits
 * and deaths with their end titles and tips, and the pickups and special items. Mission sets the
 * static garage choices the mission reads and builds it. It can turn the enemy spawner off so only
 * the test's own events happen, and then steps past the start. Hit sends a player-hit message, and
 * Clone drops a prefab at a position and steps twice so its contact can register.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 7-9 on the example's surface mission: its start and HUD, the player hurt and killed, pickups and specials.
public class Job07to09MissionTests : SceneTest
{
	/// <summary>
	/// The mission's game controller, set by Mission; most checks read its HUD fields.
	/// </summary>
	GameController gc;

	// The mission as the garage leaves it, run past its start (spawn and boarding, the 2 s settle, the banner).
	void Mission(MissionType garageType, Vector2 fpsSpecials = default, Vector2 vehicleSpecials = default, bool enemies = false, int frames = 90)
	{
		// Every garage static is set, not only the ones a test passes, so values from an earlier
		// test never reach the mission.
		GUIControllerGarage.GameType = garageType;
		GUIControllerGarage.VehicleEquipped = EVehicle.NULL;
		GUIControllerGarage.WeaponEquipped = EWeapon.NULL;
		GUIControllerGarage.FPSSpecials = fpsSpecials;
		GUIControllerGarage.VehicleSpecials = vehicleSpecials;
		GUIControllerGarage.RewardForMission = 0;
		PlayerOsiris.SetShaking(false);
		gc = Levels.Mission();
		// With the spawner off no enemies appear, so armour, ammo and kills change only through
		// the test's own calls.
		Levels.Spawner.enabled = enemies;
		// The default of 90 frames takes the mission past its start; smaller counts let a test act
		// during it.
		EngineHost.Step(frames);
	}

	/// <summary>
	/// Looked up on each use from the vehicle the mission spawned.
	/// </summary>
	static VehicleController Vehicle { get { return GameController.NewVehicle.GetComponent<VehicleController>(); } }

	/// <summary>
	/// Damage from straight ahead, followed by one step so the controller applies it.
	/// </summary>
	static void Hit(float damage)
	{
		new MessagePlayerHit(Vector3.forward, damage, "Beetle", 0);
		EngineHost.Step();
	}

	static Transform Clone(Transform prefab, Vector3 at)
	{
		// Two steps give the physics time to report the overlap before the caller checks the
		// result.
		Transform t = (Transform)Object.Instantiate(prefab, at, Quaternion.identity);
		EngineHost.Step(2);
		return t;
	}

	[Fact]
	public void Job07_MissionStartBoardsVehicleShowsBannerFollowsGaugesAndPauses()
	{
		Mission(MissionType.SURVIVE_AREA, enemies: true);

		Assert.Equal(MissionType.SURVIVE_AREA, gc.gameType);
		Assert.Equal(VehicleState.HOVER, GameController.Vehicle);
		Assert.Same(GameController.NewVehicle.GetComponent<VehicleController>().VehicleTransform, PlayerOsiris.transform);
		Assert.Equal("SURVIVE", gc.Text_Warning.Text);
		Assert.Equal("Hover Panel", gc.VehicleManager.CurrentPanel.name);
		Assert.True(SoundManager.CurrentSoundtrack.isPlaying);
		Assert.StartsWith("SurfaceMusic", SoundManager.CurrentSoundtrack.name);

		// Setting x to 20% of y is expected to put the fuel slider near 0.2 and show the low-fuel
		// warning; the range allows for fuel burnt during the step.
		Vehicle.Fuel.x = Vehicle.Fuel.y * 0.2f;
		EngineHost.Step();
		Assert.InRange(gc.Hover_Slider_Fuel.Value, 0.19f, 0.2f);
		Assert.True(gc.Hover_LowFuel_Warning.activeSelf);

		// Pausing sets timeScale to 0 and shows the pause panel; resuming restores 1 and the main
		// panel.
		Levels.Buttons["PauseButton"].Click();
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(GameState.PAUSED, GameController.State);
		Assert.Equal("Pause Panel", gc.PanelManager.CurrentPanel.name);
		Levels.Buttons["ResumeButton"].Click();
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(GameState.GAME, GameController.State);
		Assert.Equal("Main Panel", gc.PanelManager.CurrentPanel.name);
	}

	// With no garage choice the level's debug type is used and handed back to the garage; a hive type starts on foot.
	[Theory]
	[InlineData(MissionType.NULL, MissionType.CLEAR_AREA, VehicleState.HOVER, "CLEAR AREA", "SurfaceMusic")]
	[InlineData(MissionType.CLEAR_HIVE, MissionType.CLEAR_HIVE, VehicleState.FOOT, "CLEAR HIVE", "HiveMusic")]
	public void Job07_MissionTypeChoosesVehicleBannerAndSoundtrack(MissionType garage, MissionType played, VehicleState vehicle, string banner, string music)
	{
		Mission(garage);

		Assert.Equal(played, gc.gameType);
		Assert.Equal(played, GUIControllerGarage.GameType);
		Assert.Equal(vehicle, GameController.Vehicle);
		Assert.Equal(vehicle == VehicleState.FOOT, LevelManager.HiveLevel);
		Assert.Equal(banner, gc.Text_Warning.Text);
		Assert.StartsWith(music, SoundManager.CurrentSoundtrack.name);
	}

	[Fact]
	public void Job07_PauseIsIgnoredUntilTheStartHasFinished()
	{
		// Ten frames is before the start has finished, so the pause click has no effect.
		Mission(MissionType.CLEAR_AREA, frames: 10);

		Levels.Buttons["PauseButton"].Click();

		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("Main Panel", gc.PanelManager.CurrentPanel.name);
	}

	[Fact]
	public void Job07_OxygenOnFootWarnsLowThenHurts()
	{
		Mission(MissionType.CLEAR_HIVE, frames: 3);
		// Raising breath use to 10 drains the oxygen within a few dozen frames.
		gc.PlayerBreathConsumption = 10;

		// The warning must appear within 30 frames, with the slider between 0.1 and 0.25 and the
		// alarm playing, before any armour is lost.
		for (int i = 0; i < 30 && !gc.FPS_LOW02_Warning.activeSelf; i++) EngineHost.Step();
		Assert.InRange(gc.FPS_Slider_Oxygen.Value, 0.1f, 0.25f);
		Assert.True(gc.O2LevelsLowSFX.isPlaying);
		Assert.Equal(100f, GameController.PlayerArmor);
		// Three more frames empty the oxygen, and armour then starts to fall.
		EngineHost.Step(3);
		Assert.Equal(0f, gc.FPS_Slider_Oxygen.Value);
		Assert.True(GameController.PlayerArmor < 100f);
	}

	[Fact]
	public void Job08_PlayerHitDropsArmourShakesHudAndDeathShowsEndTitleAndTip()
	{
		Mission(MissionType.CLEAR_AREA);
		// The HUD transform is placed at (1,2,3) so the shake shows as movement away from that
		// point and back.
		GameObject shaker = new GameObject("GUIShake");
		GUIShake shake = shaker.AddComponent<GUIShake>();
		shake.noiseController = shaker.AddComponent<NoiseMovement>();
		shake.GUIToShake = new[] { new GameObject("HUD").transform };
		Vector3 rest = shake.GUIToShake[0].position = new Vector3(1, 2, 3);
		gc.VehicleHitSFX = new[] { gc.VehicleHitSFX[0] };   // fewer than SoundTrack, which once bounded the index (GameController.cs:1441)
		EngineHost.Step();

		// 30 damage from 100 leaves 70; the single hit sound plays its clip and a hit flash
		// appears, but 70 does not raise the damage alert.
		Hit(30);
		EngineHost.Step(3);
		Assert.Equal(70f, GameController.PlayerArmor);
		Assert.Same(gc.VehicleHitSFX[0].clip, gc.VehicleHitSFX[0].lastOneShotClip);
		Assert.NotNull(GameObject.Find("HitFlashObj(Clone)"));
		Assert.NotEqual(rest, shake.GUIToShake[0].position);
		Assert.False(gc.DamageAlert[0].activeSelf);
		EngineHost.Step(20);
		Assert.Equal(rest, shake.GUIToShake[0].position);

		// 60 more leaves 10 and raises the alert; a further 20 goes below zero and kills.
		Hit(60);
		Assert.True(gc.DamageAlert[0].activeSelf);
		Hit(20);
		Assert.True(GameController.IsPlayerDead);
		Assert.True(gc.MonsterPlayerDieSFX.isPlaying);
		Assert.True(gc.deathbg.activeSelf);
		// After 60 frames the end panel shows the death title, and the tip is passed on through
		// ReturnStatus.
		EngineHost.Step(60);
		Assert.Equal("End Panel", gc.PanelManager.CurrentPanel.name);
		Assert.Equal("KILLED IN ACTION", gc.text_EndTitle.Text);
		Assert.Equal("Watch your gauges.", LoadingSceneController.ReturnStatus);
		Assert.True(gc.btn_EndRetry.gameObject.activeSelf);

		// Confirm goes through the loading screen: the test waits for it, checks that it shows the
		// tip, then waits up to 300 frames for the garage.
		Levels.RegisterAll();
		LoadingSceneController.LevelToLoad = Levels.MissionName;   // as the loading screen left it
		gc.btn_EndConfirm.Click();
		for (int i = 0; i < 30 && Levels.LoadingScreen == null; i++) EngineHost.Step();
		EngineHost.Step();
		Assert.Equal("Watch your gauges.", Levels.LoadingScreen.textDescription.Text);
		for (int i = 0; i < 300 && Application.loadedLevelName != Levels.GarageName; i++) EngineHost.Step();
		Assert.Equal(Levels.GarageName, Application.loadedLevelName);
	}

	// The title comes from the survival or regular list of the gauge that ran out; only a regular death offers Retry.
	[Theory]
	[InlineData(MissionType.SURVIVE_AREA, "ammo", "SURVIVAL AMMO", "Keep moving.", false)]
	[InlineData(MissionType.CLEAR_AREA, "fuel", "REGULAR FUEL", "Watch your gauges.", true)]
	[InlineData(MissionType.CLEAR_HIVE, "oxygen", "REGULAR OXYGEN", "Watch your gauges.", true)]
	public void Job08_EmptyGaugeDeathTakesTitleAndTipFromItsList(MissionType type, string gauge, string title, string tip, bool retry)
	{
		Mission(type);
		// Entry 0 of each list gets a known string; the expected titles show that entry 0 is the
		// one chosen.
		gc.SurvivalAmmo[0] = "SURVIVAL AMMO";
		gc.RegularFuelDeath[0] = "REGULAR FUEL";
		gc.RegularOxygenDeath[0] = "REGULAR OXYGEN";

		// Each row empties one gauge: ammo set to 0, fuel cut to a thousandth, or oxygen drained
		// fast with 50 damage per breath.
		if (gauge == "ammo") GameController.PlayerAmmo = 0;
		if (gauge == "fuel") Vehicle.Fuel.x = 0.001f;
		if (gauge == "oxygen") { gc.PlayerBreathConsumption = 100; gc.PlayerDamagePerBreath = 50; }
		EngineHost.Step(90);

		Assert.True(GameController.IsPlayerDead);
		Assert.Equal(title, gc.text_EndTitle.Text);
		Assert.Equal(tip, LoadingSceneController.ReturnStatus);
		Assert.Equal(retry, gc.btn_EndRetry.gameObject.activeSelf);
		Assert.True(gc.btn_EndConfirm.gameObject.activeSelf);
	}

	[Fact]
	public void Job09_PickupsGemsAndSpecialItemRefillCountAndSpend()
	{
		// Three ammo specials are bought and one is equipped; vehicle slots 1 and 2 make the item
		// container and cycle button show.
		PlayerPrefs.SetInt("Special:Ammo purchased.", 3);
		GUIControllerGarage.equippedAmmoCount = 1;
		Mission(MissionType.CLEAR_AREA, vehicleSpecials: new Vector2(1, 2));
		Vector3 at = PlayerOsiris.transform.position;

		// From 10 fuel a pickup is expected to refill PlayerFuel to between 99 and 100 and play
		// its sound.
		Vehicle.Fuel.x = 10;
		Transform fuel = Clone(Levels.Spawner.Fuel, at);
		Assert.InRange(GameController.PlayerFuel, 99f, 100f);
		Assert.True(SoundManager.Instance.soundFXs.First(s => s.name == "PickUp_FUEL").isPlaying);
		EngineHost.Step(8);
		// The pickup removes itself within eight more frames.
		Assert.True(fuel == null);

		// A gem is taken at once: it is gone after Clone's two steps and counted on every gems
		// text.
		Transform gem = Clone(Levels.BeetlePrefab.GetComponent<Beetle>().GemPrefab, at);
		Assert.True(gem == null);
		Assert.Equal(1, GameController.LevelGems);
		Assert.All(gc.Text_GemsGathered, t => Assert.Equal("1", t.Text));

		Assert.True(gc.itemContainer.activeSelf);
		Assert.True(gc.button_CycleThroughItems.gameObject.activeSelf);
		// Using the ammo item from 5 ammo fills it to 480 and lowers the bought count from 3 to 2.
		// It also clears saved slot 1 and the equipped count, and leaves only the second item, so
		// the cycle button hides.
		GameController.PlayerAmmo = 5;
		gc.button_UseItem.Click();
		Assert.Equal(480f, GameController.PlayerAmmo);
		Assert.Equal(2, PlayerPrefs.GetInt("Special:Ammo purchased."));
		Assert.Equal(0, PlayerPrefs.GetInt("Preferences:SpecialItemV:1", -1));
		Assert.Equal(0, GUIControllerGarage.equippedAmmoCount);
		Assert.True(gc.vItemIcons[1].activeSelf);
		Assert.False(gc.button_CycleThroughItems.gameObject.activeSelf);
	}

	[Fact]
	public void Job09_HealthPickupRestoresArmourToMaximumAndAmmoPickupAddsOneClip()
	{
		Mission(MissionType.CLEAR_AREA);
		Hit(30);
		// An ammo prefab turned into a health pickup is expected to restore armour to the maximum
		// after 30 damage.
		Transform health = (Transform)Object.Instantiate(Levels.Spawner.Ammo, PlayerOsiris.transform.position, Quaternion.identity);
		health.GetComponent<Pickups>().type = PickupType.HEALTH;
		EngineHost.Step(2);
		Assert.Equal(GameController.PlayerArmorMax, GameController.PlayerArmor);

		GameController.PlayerAmmo = 100;
		// Placed 3 units to the side, the pickup is still taken: 100 ammo gains one clip.
		Clone(Levels.Spawner.Ammo, PlayerOsiris.transform.position + Vector3.right * 3);
		Assert.Equal(100f + gc.PlayerClipSize, GameController.PlayerAmmo);
	}

	// GameController.cs:713 once tested slot two for slot one's heat-seeker.
	[Fact]
	public void Job09_VehicleSpecialTheVehicleCannotFireIsDroppedFromSlotOne()
	{
		// Slot one's special 4 cannot be fired by this vehicle, so it is cleared to 0 while slot
		// two keeps 1; with one item left the cycle button hides.
		Mission(MissionType.CLEAR_AREA, vehicleSpecials: new Vector2(4, 1));

		Assert.Equal(0, gc.specialItemOne);
		Assert.Equal(1, gc.specialItemTwo);
		Assert.True(gc.vItemIcons[0].activeSelf);
		Assert.False(gc.button_CycleThroughItems.gameObject.activeSelf);
	}

	[Fact]
	public void Job09_EmptyAmmoUsesTheAmmoSpecialInsteadOfDying()
	{
		// With one ammo special in slot one, running out of ammo spends it instead of killing the
		// player. Ammo goes to 480, none are left, the slot is cleared and the container is
		// hidden.
		PlayerPrefs.SetInt("Special:Ammo purchased.", 1);
		Mission(MissionType.CLEAR_AREA, vehicleSpecials: new Vector2(1, 0));

		GameController.PlayerAmmo = 0;
		EngineHost.Step();

		Assert.False(GameController.IsPlayerDead);
		Assert.Equal(480f, GameController.PlayerAmmo);
		Assert.Equal(0, PlayerPrefs.GetInt("Special:Ammo purchased."));
		Assert.Equal(0, gc.specialItemOne);
		Assert.False(gc.itemContainer.activeSelf);
	}

	[Fact]
	public void Job09_FatalHitOnFootUsesTheMedkitSpecialInsteadOfDying()
	{
		// A hit of 1000 on foot spends the medkit instead of killing, which restores full armour.
		PlayerPrefs.SetInt("Special:Medkit purchased.", 1);
		Mission(MissionType.CLEAR_HIVE, fpsSpecials: new Vector2(3, 0));

		Hit(1000);

		Assert.False(GameController.IsPlayerDead);
		Assert.Equal(GameController.PlayerArmorMax, GameController.PlayerArmor);
		Assert.Equal(0, PlayerPrefs.GetInt("Special:Medkit purchased."));
		Assert.Equal(0, gc.specialItemOne);
	}

	[Fact]
	public void Job09_EmptyOxygenUsesTheO2SpecialWithoutHurting()
	{
		PlayerPrefs.SetInt("Special:O2 purchased.", 1);
		Mission(MissionType.CLEAR_HIVE, fpsSpecials: new Vector2(4, 0));
		// Breath use of 100 empties the oxygen in one step; the O2 special is spent and armour
		// stays at 100.
		gc.PlayerBreathConsumption = 100;

		EngineHost.Step();

		Assert.Equal(100f, GameController.PlayerArmor);
		Assert.Equal(0, PlayerPrefs.GetInt("Special:O2 purchased."));
		Assert.Equal(0, gc.specialItemOne);
	}

	[Fact]
	public void Job09_OnFootCycleThenThrowBombSpendsThePurchasedBomb()
	{
		// Foot slots 2 and 4 light icons 1 and 3, one less than the special number; cycling twice
		// comes back to the first.
		PlayerPrefs.SetInt("Special:Bomb purchased.", 2);
		GUIControllerGarage.equippedBombCount = 1;
		Mission(MissionType.CLEAR_HIVE, fpsSpecials: new Vector2(2, 4));

		Assert.True(gc.itemIcons[1].activeSelf);
		gc.button_CycleThroughItems.Click();
		Assert.True(gc.itemIcons[3].activeSelf);
		Assert.False(gc.itemIcons[1].activeSelf);
		gc.button_CycleThroughItems.Click();
		Assert.True(gc.itemIcons[1].activeSelf);

		// Throwing spends one of the two bombs and clears saved slot 1 and the equipped count, and
		// the bomb flies along the player's forward direction; icon 3 then shows.
		gc.button_FPSUseItem.Click();
		EngineHost.Step();
		GameObject thrown = GameObject.Find("Bomb(Clone)");
		Assert.NotNull(thrown);
		Assert.True(Vector3.Dot(thrown.rigidbody.velocity, PlayerOsiris.transform.forward) > 0);
		Assert.Equal(1, PlayerPrefs.GetInt("Special:Bomb purchased."));
		Assert.Equal(0, PlayerPrefs.GetInt("Preferences:SpecialItemF:1", -1));
		Assert.Equal(0, GUIControllerGarage.equippedBombCount);
		Assert.True(gc.itemIcons[3].activeSelf);
	}

	[Fact]
	public void Job09_PickupIsTakenOnceThoughASecondBodyEntersBeforeItGoes()
	{
		Mission(MissionType.CLEAR_AREA);
		GameController.PlayerAmmo = 100;
		// A second kinematic body is placed on the pickup; ammo still rises by exactly one clip,
		// so an extra overlap before removal grants nothing.
		Transform ammo = Clone(Levels.Spawner.Ammo, PlayerOsiris.transform.position + Vector3.right * 3);
		GameObject droid = new GameObject("Droid");
		droid.AddComponent<Rigidbody>().isKinematic = true;
		droid.AddComponent<SphereCollider>();
		droid.transform.position = ammo.position;
		EngineHost.Step(2);
		Assert.Equal(100f + gc.PlayerClipSize, GameController.PlayerAmmo);
	}
}
