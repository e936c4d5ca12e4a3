/*
 * Turns '|'-separated text tables into player, enemy and level stat lists and looks rows up by
 * key. Each Populate call clears its list, cuts the text into trimmed rows through SplitRows, and
 * converts the fields by position with int.Parse, float.Parse and the BaseGlobals ':' list
 * splitters. The lists are static, so they keep their rows until the next Populate of the same
 * table. Each lookup returns the first row with a matching key, or null.
 */
using System.Collections.Generic;

/// <summary>
/// The player, enemy and level tables, filled by InternalDataController from the "InitialData"
/// resource. Rows are '|'-separated in the order of the record fields, lists ':'-separated.
/// </summary>
public static class MissionGlobals
{
	public static List<PlayerStats> PlayerInfo = new List<PlayerStats>();
	public static List<EnemyStats> EnemyInfo = new List<EnemyStats>();
	public static List<LevelStats> LevelInfo = new List<LevelStats>();

	/// <summary>
	/// The row of the running level, or null when the level has none.
	/// </summary>
	public static LevelStats CurrentLevelInfo
	{
		get { return GetLevelInfo(GameController.LevelID); }
	}

	// Splits like BaseGlobals: lines, an optional header line, then '|' fields per row.
	private static List<string[]> SplitRows(string data, bool ignoreFirstLine)
	{
		List<string[]> rows = new List<string[]>();
		string[] info = data.Split('\n');
		for (int i = ignoreFirstLine ? 1 : 0; i < info.Length; i++) {
			// Only an exactly empty line is skipped, because the check runs before the fields are
			// trimmed.
			if (info[i] == string.Empty) {
				continue;
			}
			string[] vals = info[i].Split('|');
			for (int j = 0; j < vals.Length; j++) {
				vals[j] = vals[j].Trim();
			}
			rows.Add(vals);
		}
		return rows;
	}

	public static void PopulatePlayerInfoFromData(string data, bool ignoreFirstLine)
	{
		PlayerInfo.Clear();
		// The fields are read by position. A row with too few fields throws on the missing index,
		// and a bad number makes Parse throw, which leaves the list holding only the rows before
		// it.
		foreach (string[] vals in SplitRows(data, ignoreFirstLine)) {
			PlayerStats p = new PlayerStats();
			p.id = vals[0];
			p.hp = int.Parse(vals[1]);
			p.speed = float.Parse(vals[2]);
			p.numClips = BaseGlobals.SplitToIntegerList(vals[3], ":");
			p.shootingRate = BaseGlobals.SplitToFloatList(vals[4], ":");
			p.shootingDamage = BaseGlobals.SplitToFloatList(vals[5], ":");
			p.aimAssistDistance = float.Parse(vals[6]);
			p.o2Amount = float.Parse(vals[7]);
			p.o2BreathingRate = float.Parse(vals[8]);
			p.o2ConsumptionAmount = float.Parse(vals[9]);
			p.o2DamagePerBreath = float.Parse(vals[10]);
			PlayerInfo.Add(p);
		}
	}

	public static void PopulateEnemyInfoFromData(string data, bool ignoreFirstLine)
	{
		EnemyInfo.Clear();
		foreach (string[] vals in SplitRows(data, ignoreFirstLine)) {
			EnemyStats e = new EnemyStats();
			e.name = vals[0];
			e.hp = int.Parse(vals[1]);
			e.speed = float.Parse(vals[2]);
			e.attackDamage = float.Parse(vals[3]);
			e.attackRatePlayer = float.Parse(vals[4]);
			e.attackRateDroid = float.Parse(vals[5]);
			e.gemDropChanceTerrain = float.Parse(vals[6]);
			e.gemDropChanceHive = float.Parse(vals[7]);
			e.xp = int.Parse(vals[8]);
			e.enemySpecificData = vals[9];
			EnemyInfo.Add(e);
		}
	}

	public static void PopulateLevelInfoFromData(string data, bool ignoreFirstLine)
	{
		LevelInfo.Clear();
		foreach (string[] vals in SplitRows(data, ignoreFirstLine)) {
			LevelStats l = new LevelStats();
			l.id = vals[0];
			l.hiveEnemies = BaseGlobals.SplitToIntegerList(vals[1], ":");
			LevelInfo.Add(l);
		}
	}

	public static PlayerStats GetPlayerInfo(string key)
	{
		// List.Find returns the first row whose id equals key, or null when no row does.
		return PlayerInfo.Find(p => p.id == key);
	}

	public static EnemyStats GetEnemyInfo(string key)
	{
		return EnemyInfo.Find(e => e.name == key);
	}

	public static LevelStats GetLevelInfo(string key)
	{
		return LevelInfo.Find(l => l.id == key);
	}
}
