/// <summary>
/// Limb sides; the single value BODY is also the default 0.
/// </summary>
public enum LimbSides{BODY};
