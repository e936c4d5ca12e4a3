/// <summary>
/// Nine anchor positions: Center, then the Top and Bottom rows, each with Right, Center and Left.
/// </summary>
public enum BoundsType{Center, CenterRight, CenterLeft, TopRight, TopCenter, TopLeft, BottomRight, BottomCenter, BottomLeft};
