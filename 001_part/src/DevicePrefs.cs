/*
 * Picks a quality tier and render resolution once at startup, from the platform and, on Android,
 * from the GPU name. The result is published in the static Quality string (LOW or HIGH), which the
 * DevicePrefs components read in Start after this Awake. It is also copied to
 * GUIControllerGarage.Quality. Awake also sets Unity's quality level and a 60 fps target.
 */
using System;
using UnityScript.Lang;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class DevicePrefs : MonoBehaviour
{
	public PrefQuality type;

	public SpriteText debugText;

	private bool amazonBuild;

	public bool showDebug;

	private int graphicsVersion;

	[NonSerialized]
	public static bool ShowOnScreenDebugText = true;

	[NonSerialized]
	public static string Quality;

	[NonSerialized]
	public static Vector2 MaxScreenSize;

	public DevicePrefs()
	{
		this.type = PrefQuality.Fast;
	}

	public virtual void Awake()
	{
		bool hasGoodGPU = true;

		Application.targetFrameRate = 60;

		// The native size is stored only on first launch, because SetResolution below changes
		// Screen.width; later runs scale from the saved size instead of from an already reduced
		// one.
		if (!PlayerPrefs.HasKey("DefaultWidth"))
		{
			PlayerPrefs.SetFloat("DefaultWidth", Screen.width);
			PlayerPrefs.SetFloat("DefaultHeight", Screen.height);
		}

		if (debugText != null)
			debugText.Text = "\n" + PlayerPrefs.GetFloat("DefaultWidth") + "X" + PlayerPrefs.GetFloat("DefaultHeight");

		if (this.debugText != null && this.showDebug)
		{
			debugText.Text = debugText.Text + "\n"
				+ "Graphics Device Name: " + SystemInfo.graphicsDeviceName + "\n"
				+ "Graphics Device Vendor: " + SystemInfo.graphicsDeviceVendor + "\n"
				+ "Screen: " + Screen.width + " x " + Screen.height +
				"\n" + "Shader Level:" + SystemInfo.graphicsShaderLevel;
		}

		string name;

		if (Application.platform == RuntimePlatform.Android)
		{
			// Android starts at Fast, and GPU names matching none of the branches below keep it.
			this.type = PrefQuality.Fast;
			name = SystemInfo.graphicsDeviceName;

			// hasGoodGPU is always true here, so this branch runs only when amazonBuild is true;
			// it forces Fast at 75% resolution.
			if (amazonBuild == hasGoodGPU)
			{
				this.type = PrefQuality.Fast;
				Screen.SetResolution((int)(PlayerPrefs.GetFloat("DefaultWidth") * 0.75f), (int)(PlayerPrefs.GetFloat("DefaultHeight") * 0.75f), true);
			}
			else if (name.Contains("Tegra"))
			{
				this.type = PrefQuality.Great;
			}
			else if (name.Contains("Adreno"))
			{
				// Keeps everything from the first digit to the end, e.g. "Adreno (TM) 330" gives
				// 330, which meets the threshold for Great at 70% resolution, while 320 would give
				// Fast at 90%.
				name = System.Text.RegularExpressions.Regex.Match(name, @"[0-9].*$").ToString();
				this.graphicsVersion = UnityBuiltins.parseInt(name);
				if (graphicsVersion >= 330)
				{
					this.type = PrefQuality.Great;
					Screen.SetResolution((int)(PlayerPrefs.GetFloat("DefaultWidth") * 0.7f), (int)(PlayerPrefs.GetFloat("DefaultHeight") * 0.7f), true);
				}
				else
				{
					this.type = PrefQuality.Fast;
					Screen.SetResolution((int)(PlayerPrefs.GetFloat("DefaultWidth") * 0.9f), (int)(PlayerPrefs.GetFloat("DefaultHeight") * 0.9f), true);
				}
			}

			if (this.debugText != null && this.showDebug)
			{
				debugText.Text = debugText.Text + "\n" + graphicsVersion + " Unity Quality Setting: " + type;
			}
		}

		// Windows Store builds always use Fast at 70% of the stored size; the resolution list is
		// only printed and shown as debug text.
		if (Application.platform == RuntimePlatform.MetroPlayerARM || Application.platform == RuntimePlatform.MetroPlayerX86)
		{
			this.type = PrefQuality.Fast;

			Resolution[] resolutions;
			resolutions = Screen.resolutions;
			print(resolutions.Length);

			if (this.debugText != null && this.showDebug)
			{
				for (int i = 0; i < resolutions.Length; i++)
					debugText.Text = debugText.Text + "\n" + resolutions[i].width + "x" + resolutions[i].height;
			}

			Screen.SetResolution((int)(PlayerPrefs.GetFloat("DefaultWidth") * 0.7f), (int)(PlayerPrefs.GetFloat("DefaultHeight") * 0.7f), true);
			if (this.debugText != null && this.showDebug)
			{
				debugText.Text = debugText.Text + "\n Current Resolution = " + Screen.width + "x" + Screen.height;
				debugText.Text = debugText.Text + "\n" + graphicsVersion + " Unity Quality Setting: " + type;
			}
		}

		// PrefQuality values other than Fast and Great leave Quality unchanged, which is null if
		// it was never set.
		PrefQuality selectedQuality = this.type;
		if (selectedQuality == PrefQuality.Fast)
		{
			Quality = "LOW";
			QualitySettings.SetQualityLevel(2, true);
		}
		else if (selectedQuality == PrefQuality.Great)
		{
			Quality = "HIGH";
			QualitySettings.SetQualityLevel(3, true);
		}
        GUIControllerGarage.Quality = Quality;
	}
}
