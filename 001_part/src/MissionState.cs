// The saved "MissionState"+LevelID is 0, 1 or 2 (GameController's debug keys): a fresh level (INIT), structures to repair (BUILD), repaired (DESTROY_ALL).
public enum MissionState{INIT, BUILD, DESTROY_ALL, TAKE_OFF, NONE, None = NONE};
