/*
 * Loads the WastelandTerrain scene when any collider enters, whatever its tag.
 */
using UnityEngine;

public class LevelLoad : MonoBehaviour {
	
	public void OnTriggerEnter(Collider other)
	{
		Application.LoadLevel("WastelandTerrain");
	}

}
