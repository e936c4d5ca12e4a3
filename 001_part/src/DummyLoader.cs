/*
 * Loads gun data from the assigned text asset when the object starts and registers it in
 * VehicleDB.Guns under "Pistol".
 */
using System;
using UnityEngine;
using Rewired;

[Serializable]
public class DummyLoader : MonoBehaviour {
	
	public TextAsset GunFile;
	
	public virtual void Start() {
		GunData gunData = new GunData();
		gunData.LoadFromFile(GunFile);
		VehicleDB.Guns.Add("Pistol", gunData);
	}
}
