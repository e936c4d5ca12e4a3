/// <summary>
/// HUD state and extra-data choices; IDLE and NONE are each enum's default.
/// </summary>
public enum HUDState{IDLE, SUCCESS, WARNING, OFF};
public enum HUDAdditionalData{NONE, DISTANCE};
