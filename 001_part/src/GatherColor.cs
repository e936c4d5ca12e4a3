/// <summary>
/// Two gather colors, BLUE and PINK; BLUE, as 0, is the default.
/// </summary>
public enum GatherColor{BLUE, PINK};
