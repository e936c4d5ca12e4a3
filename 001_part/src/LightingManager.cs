/*
 * Switches a scene between lighting setups. Parallel arrays are indexed by one setup number, and
 * lightmap textures are loaded from Resources folders.
 */
using UnityEngine;

[System.Serializable]
public class LightingManager : MonoBehaviour {

	public int NumberLightmaps = 5;
	
	public string RootDirectory;
	public string[] Directory;
	
	public GameObject[] LightSetUp;                //turn these on and off

    public Color[] FogColor;
    public Vector2[] FogDistance;	
	public Color[] AmbientLight;
	public Material[] SkyBox;
	public Color[] SkylightColor;
	public float[] SkylightIntensity;
    public Cubemap ReflectionCubeMap;
	public Camera CubeMapCamera; //a camera needs to be used to generate the cube map
	
    public RaycastLightmap VehicleLighting;
	public float[] VehicleLighting_Saturation;
    public float[] VehicleLighting_OverBright;

    public bool ChangeTime = true; 
    
    [System.NonSerialized]
	public static int CurrentSetup = 0;
	
	public void Start (){
		// Bakes the reflection cubemap once at startup, then turns the capture camera off so it
		// stops rendering.
		CubeMapCamera.RenderToCubemap(ReflectionCubeMap);
		CubeMapCamera.enabled = false;
	}

	/// <summary>
	/// value must be a boxed int, because the (int) unboxing casts below throw on any other type.
	/// That int must index LightSetUp, SkyBox, FogColor, FogDistance and AmbientLight alike.
	/// </summary>
	public void InitLightmaps (string dir, object value){
        
        LightmapData[] ld = new LightmapData[NumberLightmaps];
		for (int i = 0; i < NumberLightmaps; i++) ld[i] = new LightmapData();
		for (int i = 0; i < NumberLightmaps; i++){
			print("LightMaps/"+RootDirectory+"/"+dir+"/LightmapColor-"+i.ToString());
			// Color maps go to lightmapFar and scale maps to lightmapNear. For example, with dir
			// "A" and i = 2, the path is LightMaps/<RootDirectory>/A/LightmapColor-2.
			ld[i].lightmapFar = Resources.Load("LightMaps/"+RootDirectory+"/"+dir+"/LightmapColor-"+i.ToString(), typeof(Texture2D)) as Texture2D;
			ld[i].lightmapNear = Resources.Load("LightMaps/"+RootDirectory+"/"+dir+"/LightmapScale-"+i.ToString(), typeof(Texture2D)) as Texture2D;
		}
		LightmapSettings.lightmaps = ld;		
		// Every setup object is switched off first, so only the chosen one stays active.
		for (int i =0; i < LightSetUp.Length; i++)
			 LightSetUp[i].SetActive(false);
        LightSetUp[(int)value].SetActive(true);
        RenderSettings.skybox = SkyBox[(int)value];

        // Fog is only touched on high quality, so other devices keep whatever fog settings were
        // already in place.
        if (DevicePrefs.Quality == "HIGH")
        {
            RenderSettings.fogColor = FogColor[(int)value];
            RenderSettings.fogStartDistance = FogDistance[(int)value].x;
            RenderSettings.fogEndDistance = FogDistance[(int)value].y;
            RenderSettings.fog = true;
        }
        RenderSettings.ambientLight = AmbientLight[(int)value];
    }
}
