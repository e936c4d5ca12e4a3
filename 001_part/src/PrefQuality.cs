/// <summary>
/// Graphics quality choices, two values each; Fast and Low are the defaults.
/// </summary>
public enum PrefQuality{Fast, Great};
public enum turnOffQuality{Low, High};
