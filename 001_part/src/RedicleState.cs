/// <summary>
/// Reticle states in the order IDLE, LOCKED, FIRING; IDLE is the default.
/// </summary>
public enum RedicleState{IDLE, LOCKED, FIRING};
