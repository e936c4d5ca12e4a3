/// <summary>
/// Build work kinds; _AddResource counts MINERAL and GAS into separate level totals.
/// </summary>
public enum BuildType{STRUCTURE, MINERAL, GAS, REPAIR, STOP};
