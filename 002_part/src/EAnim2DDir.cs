/// <summary>
/// A 2D animation direction, HORIZ or VERT; HORIZ is the default 0.
/// </summary>
public enum EAnim2DDir{HORIZ, VERT};
