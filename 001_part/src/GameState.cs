/// <summary>
/// Shared state enums; DeathSequence treats any cause other than AMMO or FUEL as health.
/// </summary>
public enum GameState{GAME, CINEMA, PAUSED, BUILD};
public enum ActionMode{Surface, Hive};
public enum VehicleState{FOOT, HOVER, GAV, TANK};
public enum ECauseOfDeath{HEALTH, AMMO, FUEL};
