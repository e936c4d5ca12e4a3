/// <summary>
/// An enum with no named members, so it gets values only by casts.
/// </summary>
public enum EVehicleStat{};
