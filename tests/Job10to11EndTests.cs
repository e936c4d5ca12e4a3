/*
 * Plays the mission loaded by name and checks kill counting, player levels, survival waves and
 * timer, and how the mission ends. The endings are win pay, death pay, time-out, take-off from the
 * dropship and leaving while paused. Play sets the garage statics with a reward of 600, loads the
 * level, sets the end-screen count speed and survival time, and steps 100 frames past the start.
 * Beetle waits for the spawner's first live beetle, and Hit sends it a missile's damage message.
 * Until steps up to a frame limit and reports whether a condition came true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Kills, levels, waves and the survival timer (job 10); the mission's end, its pay and the ways out (job 11).
public class Job10to11EndTests : SceneTest
{
	GameController gc;

	// The example's surface mission, loaded by name as the loading screen does, then stepped through its start.
	void Play(MissionType type, EVehicle equipped = EVehicle.NULL, int killsRequired = 7, float survivalTime = 120f, int fuel = 500)
	{
		GUIControllerGarage.GameType = type;
		GUIControllerGarage.VehicleEquipped = equipped;
		// The pay checks below are built from this reward of 600.
		GUIControllerGarage.RewardForMission = 600;
		GUIControllerGarage.EquippedVehicleAmmo = GUIControllerGarage.EquippedVehicleArmor = 500;
		GUIControllerGarage.EquippedVehicleFuel = fuel;
		Levels.RegisterAll();
		Application.LoadLevel(Levels.MissionName);
		EngineHost.Step();
		gc = Levels.Game;
		gc.countSpeed = 0.02f;
		gc.survivalStartTime = survivalTime;
		gc.SurvivalTimerLost.AddRange(new[] { "OUT OF TIME", "TIME EXPIRED" });   // the timer draws one of three
		Levels.Spawner.surfaceKillsRequired = killsRequired;
		EngineHost.Step(100);
	}

	// The next live beetle, once the spawner has one.
	static Transform Beetle()
	{
		// Waits up to 600 frames; if no beetle appears, indexing the empty list throws and the
		// test fails there.
		List<Transform> beetles = SpawnEvent.Me.EnemyListBeetle;
		for (int i = 0; i < 600 && beetles.Count == 0; i++) EngineHost.Step();
		return beetles[0];
	}

	// What a vehicle missile sends the beetle it hits.
	static void Hit(Transform beetle)
	{
		// A six-item list ending in 10 damage, followed by one step so the kill is handled.
		beetle.SendMessage("TakeDamage", new ArrayList { beetle.position, Vector3.forward, "enemy", "missile", Vector3.up, 10f });
		EngineHost.Step();
	}

	static bool Until(Func<bool> done, int frames)
	{
		// done() is checked once more after the loop, so a condition met on the last frame still
		// counts.
		for (int i = 0; i < frames && !done(); i++) EngineHost.Step();
		return done();
	}

	bool EndShown() { return gc.btn_EndConfirm.gameObject.activeSelf; }

	[Fact]
	public void Job10_SurvivalKillLevelsUpPaysCreditsAndAddsTime()
	{
		// Level 1 with 5 kills: one more kill levels up, so the level becomes 2, kills reset to 0
		// and the next requirement is 12. The survival kill also pays 10 credits and adds about 5
		// seconds.
		PlayerPrefs.SetInt("PlayerOsiris:Level", 1);
		PlayerPrefs.SetInt("PlayerOsiris:KillCount", 5);
		Play(MissionType.SURVIVE_AREA);
		Transform beetle = Beetle();
		float timer = gc.survivalTimer;
		Hit(beetle);

		Assert.Equal(2, PlayerPrefs.GetInt("PlayerOsiris:Level"));
		Assert.Equal(0, PlayerPrefs.GetInt("PlayerOsiris:KillCount"));
		Assert.Equal("LEVEL 2!", gc.Text_Warning.Text);
		Assert.Equal(12, gc.levelRequirement);
		Assert.Equal(10, gc.survivalCreditsEarned);
		Assert.Equal("BUGS KILLED: 1", gc.text_KillCountHover.Text);
		Assert.InRange(gc.survivalTimer, timer + 4.9f, timer + 5f);
	}

	[Fact]
	public void ClearAreaKillBelowTheSavedLevelsThresholdOnlyCountsDown()
	{
		// At level 2 with 5 kills the next kill makes 6, short of the 12 needed, so there is no
		// level-up; clear-area mode pays no survival credits and counts bugs left down by one.
		PlayerPrefs.SetInt("PlayerOsiris:Level", 2);
		PlayerPrefs.SetInt("PlayerOsiris:KillCount", 5);
		Play(MissionType.CLEAR_AREA);
		Hit(Beetle());

		Assert.Equal(2, PlayerPrefs.GetInt("PlayerOsiris:Level"));
		Assert.Equal(6, PlayerPrefs.GetInt("PlayerOsiris:KillCount"));
		Assert.Equal(12, gc.levelRequirement);
		Assert.Equal(0, gc.survivalCreditsEarned);
		Assert.Equal("BUGS LEFT: " + (SpawnEvent.AmountNeedKilled - 1), gc.text_KillCountHover.Text);
	}

	[Fact]
	public void SurvivalWaveAddsAMinuteAndAGemThatADeathStillBanks()
	{
		// With two kills per wave, up to three hits reach wave 2; the last kill adds about 65 s,
		// consistent with 5 for the kill and a minute for the wave, plus a gem.
		Play(MissionType.SURVIVE_AREA, killsRequired: 2);
		float timer = 0;
		for (int i = 0; i < 3 && gc.text_WaveHover.Text != "WAVE: 2"; i++)
		{
			Transform beetle = Beetle();
			timer = gc.survivalTimer;
			Hit(beetle);
		}
		Assert.Equal("WAVE: 2", gc.text_WaveHover.Text);
		Assert.InRange(gc.survivalTimer, timer + 64.9f, timer + 65f);
		Assert.Equal(1, GameController.LevelGems);
		Assert.True(Until(() => gc.text_Wave.Text == "WAVE 2", 40));

		// A huge hit kills at once; the gem and survival credits are still banked, with no retry
		// and no success recorded.
		new MessagePlayerHit(Vector3.forward, 100000, "Beetle", 20);
		Assert.True(Until(EndShown, 900));
		Assert.Equal("KILLED IN ACTION", gc.text_EndTitle.Text);
		Assert.Equal(gc.survivalCreditsEarned, PlayerPrefs.GetInt("UserStats:Wallet"));
		Assert.Equal(1, PlayerPrefs.GetInt("UserStats:Gems"));
		Assert.False(gc.btn_EndRetry.gameObject.activeSelf);
		Assert.False(PlayerPrefs.HasKey("MissionSuccess"));
	}

	[Fact]
	public void SurvivalTimeOutEndsTheRoundPayingTheCreditsEarned()
	{
		PlayerPrefs.SetInt("UserStats:Wallet", 50);
		// Starting from 10 s, one kill adds 10 credits to the wallet of 50 to make 60; the timer
		// then runs out to 00:00 with a title from SurvivalTimerLost.
		Play(MissionType.SURVIVE_AREA, survivalTime: 10);
		Hit(Beetle());
		Assert.True(Until(EndShown, 900));

		Assert.True(GameController.IsPlayerDead);
		Assert.Equal("00:00", gc.text_SurvivalTimer.Text);
		Assert.Contains(gc.text_EndTitle.Text, gc.SurvivalTimerLost);
		Assert.Equal(60, PlayerPrefs.GetInt("UserStats:Wallet"));
		Assert.False(gc.btn_EndRetry.gameObject.activeSelf);
		Assert.False(PlayerPrefs.HasKey("MissionSuccess"));
	}

	[Fact]
	public void Job11_WinPaysTheRewardCountsASuccessAndConfirmLeaves()
	{
		Play(MissionType.CLEAR_AREA, killsRequired: 2);
		// At most three hits for a two-kill mission, stopping once the win title shows.
		for (int i = 0; i < 3 && gc.text_EndTitle.Text != "MISSION COMPLETE"; i++) Hit(Beetle());
		Assert.True(Until(EndShown, 900));

		Assert.Equal("MISSION COMPLETE", gc.text_EndTitle.Text);
		// The pay is shown with a leading space.
		Assert.Equal(" 600", gc.text_AmountOfPoints.Text);
		Assert.Equal(600, PlayerPrefs.GetInt("UserStats:Wallet"));
		Assert.Equal(1, PlayerPrefs.GetInt("MissionSuccess"));
		Assert.False(gc.btn_EndRetry.gameObject.activeSelf);

		gc.btn_EndConfirm.Click();
		Assert.True(Until(() => Application.loadedLevelName == Levels.LoadingName, 30));
		Assert.True(Until(() => Application.loadedLevelName == Levels.GarageName, 300));
	}

	[Fact]
	public void WinInTheEquippedVehicleLiftsTheCameraThenScoresAWin()
	{
		// Winning in an equipped vehicle lifts the camera 100 to 110 units above the player and
		// turns off its look-at script.
		Play(MissionType.CLEAR_AREA, EVehicle.HOVER_BUZZRO, killsRequired: 2);
		Camera cam = Camera.main;
		for (int i = 0; i < 3 && gc.text_EndTitle.Text != "MISSION COMPLETE"; i++) Hit(Beetle());
		Assert.True(Until(EndShown, 900));

		Assert.InRange(cam.transform.position.y - PlayerOsiris.transform.position.y, 100f, 110f);
		Assert.False(cam.GetComponent<SmoothLookAt>().enabled);
		Assert.Equal("MISSION COMPLETE", gc.text_EndTitle.Text);
		Assert.Equal(600, PlayerPrefs.GetInt("UserStats:Wallet"));
		Assert.Equal(1, PlayerPrefs.GetInt("MissionSuccess"));
	}

	[Fact]
	public void Job11_SurfaceKillWinByTheVehicleGunStaysCompleteWhenTheFuelRunsOut()
	{
		// With 3 fuel the vehicle runs dry soon after the win; while Fire is held, the first
		// beetle is moved in front of the gun every 30 frames so the gun's own shots make the
		// kills.
		Play(MissionType.CLEAR_AREA, EVehicle.HOVER_BUZZRO, killsRequired: 2, fuel: 3);
		Transform gun = VehicleScene.Vehicle.GunScript.transform;
		Input.SetButton("Fire", true);
		for (int i = 0; i < 3000 && !EndShown(); i++)
		{
			if (SpawnEvent.Me.EnemyListBeetle.Count > 0 && i % 30 == 0)
				SpawnEvent.Me.EnemyListBeetle[0].position = gun.position + gun.forward * 30;
			EngineHost.Step();
		}
		Input.SetButton("Fire", false);
		Assert.Equal("MISSION COMPLETE", gc.text_EndTitle.Text);
		int wallet = PlayerPrefs.GetInt("UserStats:Wallet");
		// Once the fuel is gone and 600 more frames pass, the title and wallet must stay as the
		// win left them.
		Assert.True(Until(() => GameController.PlayerFuel <= 0, 3000));
		EngineHost.Step(600);
		Assert.Equal("MISSION COMPLETE", gc.text_EndTitle.Text);
		Assert.Equal(wallet, PlayerPrefs.GetInt("UserStats:Wallet"));
		Assert.False(gc.btn_EndRetry.gameObject.activeSelf);
	}

	[Fact]
	public void DeathPaysAThirdOfHalfTheRewardAndRetryReloadsTheMission()
	{
		// With a reward of 600 the expected death pay is 99, which is shown and added to the
		// wallet; only this kind of death offers Retry.
		Play(MissionType.CLEAR_AREA);
		new MessagePlayerHit(Vector3.forward, 100000, "Beetle", 20);
		Assert.True(Until(EndShown, 900));

		Assert.Equal("KILLED IN ACTION", gc.text_EndTitle.Text);
		Assert.Equal(" 99", gc.text_AmountOfPoints.Text);
		Assert.Equal(99, PlayerPrefs.GetInt("UserStats:Wallet"));
		Assert.False(PlayerPrefs.HasKey("MissionSuccess"));
		Assert.True(gc.btn_EndRetry.gameObject.activeSelf);

		// Retry passes through the loading level with the mission set as the level to load.
		gc.btn_EndRetry.Click();
		Assert.True(Until(() => Application.loadedLevelName == Levels.LoadingName, 30));
		Assert.Equal(Levels.MissionName, LoadingSceneController.LevelToLoad);
	}

	[Fact]
	public void TakeOffFromTheDropshipCountsDownThenClearsTheMission()
	{
		Play(MissionType.CLEAR_HIVE);
		// The foot player placed just above the dropship opens the base panel within ten frames.
		gc.FPSPlayer.transform.position = Levels.DropShip.transform.position + Vector3.up;
		Assert.True(Until(() => gc.BuildManager.CurrentPanel != null && gc.BuildManager.CurrentPanel.name == "Base Panel", 10));

		Levels.Buttons["TakeOff"].Click();
		// Take-off starts the countdown at 10 and closes the door; 150 frames later it reads 5,
		// about 30 frames per count.
		EngineHost.Step();
		Assert.Equal("10", gc.Text_CountDown.Text);
		Assert.Equal("Pilot Panel", gc.NotificationManager.CurrentPanel.name);
		Assert.True(gc.DropdshipDoor.animation.IsPlaying("ShipDoorClose"));
		EngineHost.Step(150);
		Assert.Equal("5", gc.Text_CountDown.Text);

		Assert.True(Until(EndShown, 900));
		EngineHost.Step(3000);   // the oxygen of the player left on foot runs out during the tally
		// The title, pay and success flag stay as the take-off win set them.
		Assert.Equal("MISSION COMPLETE", gc.text_EndTitle.Text);
		Assert.Equal(600, PlayerPrefs.GetInt("UserStats:Wallet"));
		Assert.Equal(1, PlayerPrefs.GetInt("MissionSuccess"));
	}

	[Theory]
	[InlineData("LeavingMission", "MISSION ABANDONED")]
	[InlineData("LeaveMission", "FAILURE")]
	public void LeavingWhilePausedRestoresTimeAndGoesToTheGarage(string method, string status)
	{
		Play(MissionType.CLEAR_AREA);
		// LeaveMission has no button in the level, so one is added to its object; both buttons are
		// pointed at gc by method name.
		UIButton leave = method == "LeaveMission" ? gc.LeaveMissionButton.AddComponent<UIButton>() : Levels.Buttons[method];
		leave.scriptWithMethodToInvoke = gc;
		leave.methodToInvoke = method;
		// Leaving while paused must set timeScale back to 1, set UI_MissionGarage as the level to
		// load, and pass on the status text.
		Levels.Buttons["PauseButton"].Click();
		Assert.Equal(0f, Time.timeScale);

		leave.Click();
		Assert.True(Until(() => Application.loadedLevelName == Levels.LoadingName, 30));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("UI_MissionGarage", LoadingSceneController.LevelToLoad);
		Assert.Equal(status, LoadingSceneController.ReturnStatus);
	}
}
