/*
 * A loading screen. Start picks a background texture from the static LevelToLoad name, sets a
 * caption, and starts an async load with scene activation held back. Update eases the slider
 * toward the load progress. Once the slider passes 0.99 it is fixed at 1, and the scene is
 * activated 0.1 s later.
 */
using UnityEngine;

public class LoadingSceneController : MonoBehaviour 
{
	/// <summary>
	/// Set by the caller before this scene loads; Start reads it to choose both the texture and the
	/// scene to load.
	/// </summary>
	public static string LevelToLoad = string.Empty;
	public static string ReturnStatus = string.Empty;

	public SpriteText textDescription;
	public UISlider sliderProgress;

	public Material LoadingSceneMaterial;

	public Texture2D[] LoadingSceneTextures;

    private AsyncOperation async;
    private float m_progress;
    private bool m_complete;

	void Start () 
	{
		// A name not listed here leaves the material with its current texture.
		switch (LevelToLoad)
		{
		case "Surface_PowerPlant":
			{
				LoadingSceneMaterial.SetTexture("_MainTex", LoadingSceneTextures[0]);
				break;
			}
		case "Surface_Canyon":
			{
				LoadingSceneMaterial.SetTexture("_MainTex", LoadingSceneTextures[1]);
				break;
			}
		case "Surface_Refinery":
			{
				LoadingSceneMaterial.SetTexture("_MainTex", LoadingSceneTextures[2]);
				break;
			}
		case "Surface_Satellite":
			{
				LoadingSceneMaterial.SetTexture("_MainTex", LoadingSceneTextures[3]);
				break;
			}
		case "Hive_Hallway":
			{
				LoadingSceneMaterial.SetTexture("_MainTex", LoadingSceneTextures[4]);
				break;
			}
		case "Hive_Mine":
			{
				LoadingSceneMaterial.SetTexture("_MainTex", LoadingSceneTextures[5]);
				break;
			}
		case "Hive_Tunnels1":
			{
				LoadingSceneMaterial.SetTexture("_MainTex", LoadingSceneTextures[6]);
				break;
			}
		case "Hive_Tunnels2":
			{
				LoadingSceneMaterial.SetTexture("_MainTex", LoadingSceneTextures[7]);
				break;
			}
		case "UI_MissionGarage":
			{	
				LoadingSceneMaterial.SetTexture("_MainTex", LoadingSceneTextures[8]);
				break;
			}
		}

		// Only a return to the garage shows ReturnStatus; every mission load shows a fixed
		// caption.
		if (LevelToLoad == "UI_MissionGarage")
		{
			textDescription.Text = ReturnStatus;
		}
		else
		{
			textDescription.Text = "Preparing for Mission";
		}

		sliderProgress.Value = 0.0f;

		async = Application.LoadLevelAsync(LevelToLoad);
		// While activation is held back, Unity's load progress stops at 0.9, which is why Update
		// divides by 0.9.
		async.allowSceneActivation = false;
	}

 
	void Update ()
	{
	    // This guard stops Continue from being invoked again after the load finishes.
	    if (m_complete)
	    {
	        return;
	    }

	    if (m_progress > 0.99f)
	    {
	        m_complete = true;
	        m_progress = 1.0f;
	        // The short delay lets the full bar draw before the scene switches.
	        Invoke("Continue", 0.1f);
	    }
	    else
	    {
	        // Example: a progress of 0.45 gives a target of 0.5. At 60 fps t is about 0.033, so
	        // the bar closes about 3% of the gap each frame and reaches 0.99 only gradually.
	        m_progress = Mathf.Lerp(m_progress, async.progress / 0.9f, Time.deltaTime * 2);
	    }
	    sliderProgress.Value = m_progress;

	}

    void Continue()
    {
        async.allowSceneActivation = true;
    }
}
