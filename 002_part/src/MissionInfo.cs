/// <summary>
/// Mission stats read from the "InitialData" resource by MissionGlobals, one record per row.
/// </summary>
public class PlayerStats
{
	public string id; //weapon id from GUIControllerGarage.GetWeaponID
	public int hp;
	public float speed;
	public int[] numClips; //per level; the game reads level 1
	public float[] shootingRate;
	public float[] shootingDamage;
	public float aimAssistDistance;
	public float o2Amount;
	public float o2BreathingRate;
	public float o2ConsumptionAmount;
	public float o2DamagePerBreath;
}

/// <summary>
/// Looked up by name, so only the first row with a given name is ever returned.
/// </summary>
public class EnemyStats
{
	public string name; //e.g. "Beetle", "MosquitoAlbino", "CrabChief"
	public int hp;
	public float speed;
	public float attackDamage;
	public float attackRatePlayer;
	public float attackRateDroid;
	public float gemDropChanceTerrain;
	public float gemDropChanceHive;
	public int xp;
	public string enemySpecificData; //"key:value;" pairs, e.g. "LimbHP:8;" for crabs
}

public class LevelStats
{
	public string id; //GameController.LevelID
	public int[] hiveEnemies; //one entry per hive
}
