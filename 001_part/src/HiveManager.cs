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
		StartHiveMission();
		GameController.Me.StartCoroutine("TeleportComplete");
	}
	
	public void ExitHive()
	{
		SetHiveRenderers(false);
		SetTerrainRenderers(true);
		GameController.Me.StartCoroutine("TeleportComplete");
	}
	
	/// <summary>
	/// Shows or hides the surface (terrain and dropship) and its light; showing it also sets the
	/// surface fog, ambient colour and light.
	/// </summary>
	public void SetTerrainRenderers(bool state)
	{
		SetRenderers(Terrain, state);
		SetRenderers(Dropship, state);
		SetLighting(state, TerrainLight, TerrainFog, TerrainFogDensity, TerrainAmbient, surfaceModColor);
	}
	
	public void SetHiveRenderers(bool state)
	{
		for(int i = 0; i < Hive.Length; i++) SetRenderers(Hive[i], state);
		SetLighting(state, HiveLight, HiveFog, HiveFogDensity, HiveAmbient, hiveModColor);
	}
	
	/// <summary>
	/// The hive scene without a teleport: the mission starts in the hive.
	/// </summary>
	public void StartHiveMission()
	{
		SetTerrainRenderers(false);
		SetHiveRenderers(true);
	}
	
	// Turns the area's light on or off; turning it on also sets that area's fog, ambient colour and light.
	private void SetLighting(bool state, Light light, Color fog, float fogDensity, Color ambient, Color modColor)
	{
		if(light != null) light.enabled = state;
		if(!state) return;
		RenderSettings.fogColor = fog;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.ambientLight = ambient;
		RaycastLightmap.ModColor = modColor;
		LightTransform = light != null ? light.transform : transform;
	}
	
	private void SetRenderers(GameObject root, bool state)
	{
		if(root == null) return;
		foreach(Component r in root.GetComponentsInChildren(typeof(Renderer))) ((Renderer)r).enabled = state;
	}
}
