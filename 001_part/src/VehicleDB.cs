/*
 * Holds a static table of GunData records shared across the program.
 */
using System;
using UnityEngine;

[System.Serializable]
public class VehicleDB
{
	[System.NonSerialized]
	public static DataTable<GunData> Guns = new DataTable<GunData>();
}
