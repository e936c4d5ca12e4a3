/*
 * Publishes level-wide references as statics: Me in Awake, then the FXManager child, CameraRig
 * object and hive flag in Start.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {
	public static GameObject FXManager;
	public static GameObject NoiseController;
	
	public static bool HiveLevel;
	
	public bool isHiveLevel;
	
	public static GameObject Me;
	
	public void Awake()
	{
		Me = gameObject;
	}

	public void Start () 
	{
		FXManager = transform.Find("FXManager").gameObject;
		
		NoiseController = GameObject.Find("CameraRig");
		
		HiveLevel = isHiveLevel;
	}
}
