// GameController's names first; SpawnEvent's and SoundManager's names for the same missions are equal-valued aliases.
public enum MissionType{NULL = 0, CLEAR_AREA, SURVIVE_AREA, CLEAR_HIVE, SURVIVE_HIVE, BOSS_SURFACE, Deathmatch, CaptureTheFlag,
	BattleSurface = CLEAR_AREA, REGULAR_SURFACE = CLEAR_AREA, RefuelNormal = SURVIVE_AREA, SURVIVE_SURFACE = SURVIVE_AREA,
	SurvivalDynamicHive = CLEAR_HIVE, REGULAR_HIVE = CLEAR_HIVE, SurvivalHive = SURVIVE_HIVE, BossBattleGiantBeetle = BOSS_SURFACE, BOSS = BOSS_SURFACE};
