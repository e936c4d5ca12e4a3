/*
 * Drives the example's levels frame by frame through EngineHost.Step, feeding taps, button clicks
 * and saved PlayerPrefs, then checks UI text, slider values, menu state and the loaded level name.
 * Static fields such as GameType, LevelToLoad and ReturnStatus carry choices between scenes, so a
 * test sets them before Load and reads them after stepping. Fixed step counts and bounded loops
 * give each scene time to advance before an assertion.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 1, 3 and 5: the boot screen, the garage map and the loading screen, built by the example's level builders.
public class Job01to05FlowTests : SceneTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts with the levels registered
	/// and GameType back at NULL, which the tap-beside test relies on.
	/// </summary>
	public Job01to05FlowTests()
	{
		Levels.RegisterAll();
		GUIControllerGarage.GameType = MissionType.NULL;
	}

	static void Load(string level)
	{
		Application.LoadLevel(level);
		EngineHost.Step(2);
	}

	[Fact]
	public void Job01_BootScreenFillsSliderThenTapToStartAndClickActivatesGarage()
	{
		Load(Levels.BootName);
		NewLoader loader = Levels.Loader;
		Assert.Contains(loader.textDescription.Text, loader.loadComments[0].Choices);

		// After 150 frames the bar is full and the pulse runs, yet the boot level stays loaded
		// until a tap.
		EngineHost.Step(150);
		Assert.Equal("TAP TO START", loader.textDescription.Text);
		Assert.Equal("Loaded", loader.LoadingText.Text);
		Assert.Equal(1f, loader.loadingSlider.Value);
		Assert.True(loader.pulse.PulseActive);
		Assert.Equal(Levels.BootName, Application.loadedLevelName);

		Input.SetMouseButton(0, true);
		EngineHost.Step();
		Assert.Equal(Levels.GarageName, Application.loadedLevelName);
	}

	[Fact]
	public void Job01_TipFollowsLoadProgressBucket()
	{
		Load(Levels.BootName);
		NewLoader loader = Levels.Loader;
		EngineHost.Step(20);
		float progress = loader.loadingSlider.Value;
		// Expected bucket: with 4 comments and progress 0.6, floor(2.4) gives 2; progress 1 would
		// give 4 and is clamped to 3. It must be past 0 to show the tip moved on.
		int bucket = Mathf.Min(Mathf.FloorToInt(loader.loadComments.Count * progress), loader.loadComments.Count - 1);
		Assert.True(bucket > 0);
		Assert.Contains(loader.textDescription.Text, loader.loadComments[bucket].Choices);
	}

	[Fact]
	public void Job03_TapOnLevelNodeHighlightsItAndConfirmLoadsItThroughLoadingScreen()
	{
		Load(Levels.GarageName);
		Input.SetMousePosition(Levels.NodeScreenPosition());
		Input.SetMouseButton(0, true);
		EngineHost.Step();

		// One tap on the node both picks its mission type and opens the confirm state, and the
		// marker turns to a red stepped pulse.
		Assert.Equal(MissionType.CLEAR_AREA, GUIControllerGarage.GameType);
		Assert.Equal(EMenuState.CONFIRMLEVEL, Levels.GarageController.eMenuState);
		PulseColor marker = Levels.Node.missionObj.GetComponent<PulseColor>();
		Assert.True(marker.StepStyle);
		Assert.Equal(Color.red, marker.colorStart);
		Assert.Equal(0.2f, marker.duration);

		// Confirming goes through the loading level, naming the mission in the static LevelToLoad
		// and copying the node's credit reward.
		Levels.ConfirmButton.Click();
		EngineHost.Step();
		Assert.Equal(Levels.LoadingName, Application.loadedLevelName);
		Assert.Equal(Levels.MissionName, LoadingSceneController.LevelToLoad);
		Assert.Equal(Levels.Node.rewardCredit, GUIControllerGarage.RewardForMission);
	}

	[Fact]
	public void Job04_SavedSpecialsShowInTheGarageAndReachTheMissionAndInspectShowsTheCallout()
	{
		// Keys ending in 1 and 2 fill the pictures in ascending Side order: FPS specials 2 and 3,
		// vehicle specials 1 and 2.
		PlayerPrefs.SetInt("Preferences:SpecialItemF:1", 2);
		PlayerPrefs.SetInt("Preferences:SpecialItemF:2", 3);
		PlayerPrefs.SetInt("Preferences:SpecialItemV:1", 1);
		PlayerPrefs.SetInt("Preferences:SpecialItemV:2", 2);
		Load(Levels.GarageName);
		ItemPictures[] pictures = Object.FindObjectsOfType<ItemPictures>();
		Assert.Equal(new[] { 2, 3 }, pictures.Where(p => p.ItemType == ItemPictures.ItemsContained.FPS_SPECIALS).OrderBy(p => p.Side).Select(p => p.specialFPSEquipped));
		Assert.Equal(new[] { 1, 2 }, pictures.Where(p => p.ItemType == ItemPictures.ItemsContained.VEHICLE_SPECIALS).OrderBy(p => p.Side).Select(p => p.specialVehicleEquipped));

		SciFiTagController callout = Object.FindObjectsOfType<SciFiTagController>().Single();
		Levels.Buttons["Inspect"].Click();
		EngineHost.Step(20);
		Assert.True(callout.labelObjects.container.gameObject.activeSelf);
		Assert.StartsWith("AR", callout.labelObjects.spriteText.Text);
		GameObject.Find("Button_Back").GetComponent<UIButton>().Click();
		EngineHost.Step();
		Assert.False(callout.labelObjects.container.gameObject.activeSelf);

		Input.SetMousePosition(Levels.NodeScreenPosition());
		Input.SetMouseButton(0, true);
		EngineHost.Step();
		Levels.ConfirmButton.Click();
		// Steps at most 400 frames until the mission's controller exists with its second special
		// set; the vehicle values 1 and 2, not the FPS ones, are what arrive.
		for (int i = 0; i < 400 && (Levels.Game == null || Levels.Game.specialItemTwo == 0); i++) EngineHost.Step();
		Assert.Equal(1, Levels.Game.specialItemOne);
		Assert.Equal(2, Levels.Game.specialItemTwo);
	}

	[Fact]
	public void Job03_TapBesideTheNodePicksNothing()
	{
		Load(Levels.GarageName);
		// Moving 300 pixels right misses the node, so GameType stays NULL and the menu stays on
		// MAIN.
		Input.SetMousePosition(Levels.NodeScreenPosition() + new Vector3(300, 0, 0));
		Input.SetMouseButton(0, true);
		EngineHost.Step();

		Assert.Equal(MissionType.NULL, GUIControllerGarage.GameType);
		Assert.Equal(EMenuState.MAIN, Levels.GarageController.eMenuState);
	}

	[Fact]
	public void Job05_LoadingScreenShowsLevelPictureFillsBarThenActivatesLevel()
	{
		LoadingSceneController.LevelToLoad = Levels.MissionName;
		Load(Levels.LoadingName);
		LoadingSceneController screen = Levels.LoadingScreen;
		Assert.Same(screen.LoadingSceneTextures[0], screen.LoadingSceneMaterial.GetTexture("_MainTex"));
		Assert.Equal("Preparing for Mission", screen.textDescription.Text);

		// Bounded so a bar that never fills fails the assertion instead of hanging.
		for (int i = 0; i < 300 && screen.sliderProgress.Value < 1f; i++) EngineHost.Step();
		Assert.Equal(1f, screen.sliderProgress.Value);
		// A full bar does not switch levels by itself; the mission becomes active within the next
		// five frames.
		Assert.Equal(Levels.LoadingName, Application.loadedLevelName);

		EngineHost.Step(5);
		Assert.Equal(Levels.MissionName, Application.loadedLevelName);
		Assert.Same(Levels.Game, GameController.Me);
	}

	[Fact]
	public void Job05_ReturnToGarageShowsReturnStatus()
	{
		LoadingSceneController.LevelToLoad = Levels.GarageName;
		LoadingSceneController.ReturnStatus = "MISSION ABANDONED";
		Load(Levels.LoadingName);
		LoadingSceneController screen = Levels.LoadingScreen;
		// Returning to the garage shows texture 8 and the saved ReturnStatus in place of the
		// mission description.
		Assert.Same(screen.LoadingSceneTextures[8], screen.LoadingSceneMaterial.GetTexture("_MainTex"));
		Assert.Equal("MISSION ABANDONED", screen.textDescription.Text);
	}
}
