/// <summary>
/// Missile movement modes; NONE, as 0, is the value of any unset field.
/// </summary>
public enum EMissileMove{NONE, SEEK_ENEMY, TARGET_POINT};
