using UnityEngine;

[System.Serializable]
public class HiveManager : MonoBehaviour
{

	[Header("Terrain Settings")]
	public GameObject 		Terrain;
	public Color 	TerrainFog;
	public float 	TerrainFogDensity;
	public Color 	TerrainAmbient;
	public GameObject	Dropship;
	public Light TerrainLight;
	public Color 	surfaceModColor = Color.white;
	
	[Header("Hive Settings")]
	public GameObject[]	Hive;
	public Color 	HiveFog;
	public float 	HiveFogDensity;
	public Color 	HiveAmbient;
	
	public Light HiveLight;
	public Color 	hiveModColor = Color.grey;
	
	/// <summary>
	/// Static, so only one HiveManager's state exists at a time; the last Awake sets Me.
	/// </summary>
	[System.NonSerialized]
	public static int CurrentHive;
	[System.NonSerialized]
	public static GameObject Me;
	[System.NonSerialized]
	public static Transform LightTransform;
	
	public void Awake()
	{
		Me = gameObject;
		
		// Falls back to this object's transform so LightTransform is never null after Awake.
		if(TerrainLight != null) LightTransform = TerrainLight.transform;
		else LightTransform = transform;
	}
	
	public void Start()
	{
	}
	
	public void EnterHive()
	{
	}
	
	public void ExitHive()
	{
	}
	
	public void SetTerrainRenderers(bool state)
	{
	}
	
	public void SetHiveRenderers(bool state)
	{
	}
	
	public void StartHiveMission()
	{
	}
}
