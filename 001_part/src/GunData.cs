/*
 * Extends the shared record with nine gun stats read from columns 8 to 16. ParseFields is
 * redirected here, so rows passed in by LoadFromFile need at least 17 fields.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GunData : CommonData
{
	public object AttackDamage;
	public object ShootingRate;
	public object ShootingAccuracy;
	public object AmmoMax;
	public object AmmoCostPower;
	public object AmmoCostGas;
	public object AmmoCostMinerals;
	public object OverheatTime;
	public object OverheatDuration;
	
	public virtual void ParseGunFields(string[] Fields)
	{
		// Checked before the base parse, so a short row also leaves the eight common fields
		// untouched.
		if (Fields.Length < 17)	return;
		base.ParseCommonFields(Fields);
		AttackDamage = Fields[8];
		ShootingRate = Fields[9];
		ShootingAccuracy = Fields[10];
		AmmoMax = Fields[11];
		AmmoCostPower = Fields[12];
		AmmoCostGas = Fields[13];
		AmmoCostMinerals = Fields[14];
		OverheatTime = Fields[15];
		OverheatDuration = Fields[16];
	}
	
	public override void ParseFields(string[] Fields)
	{
		ParseGunFields(Fields);
	}
}
