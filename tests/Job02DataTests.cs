/*
 * Checks that the game's data loader parses the InitialData resource into the vehicle, player,
 * enemy and level lookup tables, that it reports success or failure in its on-screen log, and that
 * it loads again after a failed parse. It also checks the dummy gun-file loader and the wave-file
 * spawn trigger. Tests that touch InitialData first clear the loader's static loaded flag.
 * Temporary resource files are written before the code that reads them runs and are put back
 * afterwards, so the folder ends as it began.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class Job02DataTests : SceneTest
{
	/// <summary>
	/// Folder beside the test binaries that WithResource writes into; DataFile is the good
	/// InitialData that the altered copies are built from.
	/// </summary>
	static readonly string Resources_ = Path.Combine(AppContext.BaseDirectory, "Resources");
	static readonly string DataFile = Path.Combine(Resources_, "InitialData.txt");

	// The data loads once per run of the program; this stands for a new run.
	static void NewRun()
	{
		// Reflection is needed because DataLoaded is a private static flag; clearing it makes the
		// next load parse the file again instead of keeping tables from an earlier test.
		typeof(InternalDataController).GetField("DataLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	/// <summary>
	/// Swaps in text for the length of run, then restores the earlier contents, or deletes the file
	/// if none existed, even when run throws; an existing empty file is restored as empty, since
	/// only null marks absence.
	/// </summary>
	static void WithResource(string file, string text, Action run)
	{
		string path = Path.Combine(Resources_, file);
		string old = File.Exists(path) ? File.ReadAllText(path) : null;
		File.WriteAllText(path, text);
		try { run(); }
		finally { if (old != null) File.WriteAllText(path, old); else File.Delete(path); }
	}

	// The level's data object with its on-screen log, wired before it wakes as the scene has it.
	static SpriteText LoadInScene()
	{
		SpriteText log = Make<SpriteText>("DebugLog");
		GameObject go = new GameObject("InternalData");
		// An inactive GameObject defers Awake until SetActive(true), which gives the two log
		// fields time to be assigned.
		go.SetActive(false);
		InternalDataController data = go.AddComponent<InternalDataController>();
		data.ShowOnScreenDebugLog = true;
		data.Text_OnScreenDebug = log;
		go.SetActive(true);
		// One engine step lets frame-driven work finish before the log is read.
		EngineHost.Step();
		return log;
	}

	[Fact]
	public void Job02_InitialDataFillsTheTablesTheGameLooksUp()
	{
		NewRun();
		SpriteText log = LoadInScene();

		Assert.Contains("Successfully Parsed Data", log.Text);
		// Every vehicle value except NULL must map through its garage ID to a Fighter record, so a
		// missing row fails here.
		foreach (EVehicle v in Enum.GetValues(typeof(EVehicle)))
			if (v != EVehicle.NULL)
				Assert.IsType<Fighter>(BaseGlobals.GetVehicleInfo(GUIControllerGarage.GetVehicleID(v)));
		Fighter gav = (Fighter)BaseGlobals.GetVehicleInfo("GAV");
		// Index 0 of each level array; for GAV these are 480, 100 and 100.
		Assert.Equal(new[] { 480, 100, 100 }, new[] { gav.weaponLevel[0], gav.armorLevel[0], gav.fuelLevel[0] });
		Assert.Equal(0.008f, gav.fuelConsumption.x);
		PlayerStats bow = MissionGlobals.GetPlayerInfo(GUIControllerGarage.GetWeaponID(EWeapon.BRACIUM_BOW));
		Assert.Equal(100, bow.hp);
		Assert.Equal(0.2f, bow.shootingRate[0]);
		Assert.Equal("LimbHP:8;", MissionGlobals.GetEnemyInfo("CrabChief").enemySpecificData);
		Assert.Equal(25, MissionGlobals.GetEnemyInfo("MosquitoAlbino").xp);
		Assert.Equal(new[] { 10 }, MissionGlobals.GetLevelInfo("1-1-1").hiveEnemies);
	}

	[Fact]
	public void BadRowShowsInTheOnScreenLogAndTheNextCallLoadsAgain()
	{
		NewRun();
		string good = File.ReadAllText(DataFile);
		// Putting "one" in place of the numeric field after FIGHTER makes that row unparsable, so
		// the load reports an error and HOVER_NEEDLE stays out of the table.
		WithResource("InitialData.txt", good.Replace("HOVER_NEEDLE|Needle|FIGHTER|1|", "HOVER_NEEDLE|Needle|FIGHTER|one|"), () =>
		{
			SpriteText log = LoadInScene();
			Assert.Contains("Error Parsing Data", log.Text);
			Assert.Null(BaseGlobals.GetVehicleInfo("HOVER_NEEDLE"));
		});

		EngineHost.Reset(); // the next level: this scene and its log are gone
		InternalDataController.LoadDataIfNotLoaded(); // as the mission's GameController.Awake does
		// A failed parse leaves the loaded flag clear, so this call parses the restored good file
		// and finds the vehicle.
		Assert.NotNull(BaseGlobals.GetVehicleInfo("HOVER_NEEDLE"));
	}

	[Fact]
	public void AfterABadRowTheNextCallLoadsAgainWhileTheShortOnScreenLogIsUp()
	{
		NewRun();
		string good = File.ReadAllText(DataFile);
		// The bad file is in place only while the scene loads; by the next call the good file is
		// back.
		WithResource("InitialData.txt", good.Replace("HOVER_NEEDLE|Needle|FIGHTER|1|", "HOVER_NEEDLE|Needle|FIGHTER|one|"), () => LoadInScene());

		InternalDataController.LoadDataIfNotLoaded(); // as a GameController waking beside the log does
		// The engine is not reset here, so the scene and its log still exist when the reload runs.
		Assert.NotNull(BaseGlobals.GetVehicleInfo("HOVER_NEEDLE"));
	}

	[Fact]
	public void SectionsSplitOnAnyLineEndingDropUnknownKeysAndARepeatedKeyAppends()
	{
		NewRun();
		string good = File.ReadAllText(DataFile);
		// Builds a file with CRLF endings, an unknown line before any section, an unknown
		// __NOTES__ section ended by a bare CR and a blank line, and a second __PLAYERSTATS__
		// section reached through a bare CR; the load must still succeed.
		string data = "notes|x\r\n" + good.Replace("\n", "\r\n").Replace("__LEVELSTATS__", "__NOTES__\rnot|a|row\r\n\r\n__LEVELSTATS__")
			+ "\r__PLAYERSTATS__\nLASER|50|0.2|3|0.1|20|200|90|0.01|0.1|0.5\n";
		WithResource("InitialData.txt", data, () => Assert.Contains("Successfully Parsed Data", LoadInScene().Text));

		// LASER comes from the appended section and SOPRETO_PISTOL from the first one, so a
		// repeated header adds rows rather than replacing the table.
		Assert.Equal(50, MissionGlobals.GetPlayerInfo("LASER").hp);
		Assert.Equal(100, MissionGlobals.GetPlayerInfo("SOPRETO_PISTOL").hp);
		Assert.Equal("LimbHP:8;", MissionGlobals.GetEnemyInfo("Crab").enemySpecificData);
		Assert.Equal(new[] { 10 }, MissionGlobals.GetLevelInfo("1-1-1").hiveEnemies);
		// Loading once more from the unchanged file leaves the static tables as the good data has
		// them.
		EngineHost.Reset();
		NewRun();
		InternalDataController.LoadDataIfNotLoaded();
	}

	[Fact]
	public void DummyLoaderFillsThePistolFromItsGunFileSkippingShortRows()
	{
		// Guns is a static table, so it is cleared first to keep an entry from another test from
		// passing the check.
		VehicleDB.Guns.Clear();
		// The first row has seventeen fields and the second ten, and the trailing empty line has
		// none; only the first row is expected, under the key Pistol.
		WithResource("TestGunFile.txt", "1,2,none,100,0,0,30,5,12,0.2,0.9,40,1,0,0,3,2\n9,9,9,9,9,9,9,9,9,9\n\n", () =>
		{
			DummyLoader loader = Make<DummyLoader>();
			loader.GunFile = Resources.Load<TextAsset>("TestGunFile");
			EngineHost.Step();
		});

		// Values are kept as the strings from the row.
		GunData pistol = VehicleDB.Guns["Pistol"];
		Assert.Equal("1", pistol.Level);
		Assert.Equal("12", pistol.AttackDamage);
		Assert.Equal("2", pistol.OverheatDuration);
	}

	[Fact]
	public void SpawnTriggerSpawnsOncePerRowOfAWaveFileEndingInANewline()
	{
		Transform prefab = new GameObject("Wave").transform;
		// SpawnTime is static and keeps entries from earlier tests, so the count is compared as a
		// difference.
		int pushed = SpawnTrigger.SpawnTime.Cast<object>().Count();
		// A header and two rows ending in a newline; exactly two spawns and two new times are
		// expected, so neither the header nor the empty text after the last newline counts as a
		// row.
		WithResource("TestWaveFile.txt", "time,type,amount,location,color,direction\n0,1,3,2,0,1\n5,2,4,1,1,0\n", () =>
		{
			SpawnTrigger trigger = Make<SpawnTrigger>();
			trigger.myTextFile = new[] { Resources.Load<TextAsset>("TestWaveFile") };
			trigger.SpawnPrefab = prefab;
			// SpawnEnemies is called by name while the wave file still exists.
			trigger.SendMessage("SpawnEnemies");
		});

		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "Wave(Clone)"));
		Assert.Equal(pushed + 2, SpawnTrigger.SpawnTime.Cast<object>().Count());
	}
}
