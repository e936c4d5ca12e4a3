/// <summary>
/// Pickup kinds; the mission builder makes pickup prefabs for AMMO, FUEL and OXYGEN.
/// </summary>
public enum PickupType{AMMO, FUEL, OXYGEN, HEALTH};
