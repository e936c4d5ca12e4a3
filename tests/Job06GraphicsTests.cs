/*
 * Checks how device preferences choose a quality level from the platform and GPU name, scale the
 * screen width and hide low-detail objects. It also checks how a MessageGraphics broadcast
 * switches materials, shaders, fog, flares and blood effects between low and high. Screen size,
 * fog and flare strength are engine-wide, so each test starts at 1280×720 and ends with those
 * settings put back.
 */
using System;
using UnityEngine;
using Xunit;

public class Job06GraphicsTests : SceneTest, IDisposable
{
	public Job06GraphicsTests() { Screen.SetResolution(1280, 720, true); }

	/// <summary>
	/// Restores the engine-wide settings, then calls the inherited Dispose.
	/// </summary>
	void IDisposable.Dispose()
	{
		Screen.SetResolution(1280, 720, true);
		RenderSettings.fog = false;
		RenderSettings.flareStrength = 1f;
		Dispose();
	}

	// DevicePrefs as the boot scene holds it, its inspector type set before it wakes.
	internal static void Prefs(PrefQuality type)
	{
		GameObject go = new GameObject("DevicePrefs");
		go.SetActive(false);
		go.AddComponent<DevicePrefs>().type = type;
		go.SetActive(true);
	}

	[Fact]
	public void Job06_OldAdrenoPicksLowHidingLowObjectsAndMessageGraphicsShowsThemAgain()
	{
		// An Adreno 320 on Android is expected to choose LOW despite Great in the inspector and to
		// scale the width by 0.9, so 1280 becomes 1152, with the low-detail object hidden.
		EngineHost.Platform = RuntimePlatform.Android;
		EngineHost.GraphicsDeviceName = "Adreno (TM) 320";
		Prefs(PrefQuality.Great);
		DevicePrefsDisable detail = Make<DevicePrefsDisable>("GrassDetail");
		EngineHost.Step();

		Assert.Equal("LOW", DevicePrefs.Quality);
		Assert.Equal("LOW", GUIControllerGarage.Quality);
		Assert.Equal((int)(1280 * 0.9f), Screen.width);
		Assert.False(detail.gameObject.activeSelf);

		// Level 3 shows the low-detail object again and 2 hides it, matching the levels HIGH and
		// LOW set in the theory below.
		new MessageGraphics(3);
		EngineHost.Step();
		Assert.True(detail.gameObject.activeSelf);
		new MessageGraphics(2);
		EngineHost.Step();
		Assert.False(detail.gameObject.activeSelf);
	}

	/// <summary>
	/// The inspector value does not decide the result in these rows: Tegra 3 with Fast still gives
	/// HIGH at full width, and Adreno 330 gives HIGH at 0.7 scale, which is 896 pixels.
	/// </summary>
	[Theory]
	[InlineData(RuntimePlatform.Android, "NVIDIA Tegra 3", PrefQuality.Fast, "HIGH", 1f)]
	[InlineData(RuntimePlatform.Android, "Adreno (TM) 330", PrefQuality.Fast, "HIGH", 0.7f)]
	[InlineData(RuntimePlatform.Android, "Mali-400 MP", PrefQuality.Great, "LOW", 1f)]
	[InlineData(RuntimePlatform.WindowsPlayer, "", PrefQuality.Great, "HIGH", 1f)]
	[InlineData(RuntimePlatform.MetroPlayerARM, "", PrefQuality.Great, "LOW", 0.7f)]
	public void QualityComesFromPlatformAndGpu(RuntimePlatform platform, string gpu, PrefQuality inspector, string quality, float scale)
	{
		EngineHost.Platform = platform;
		EngineHost.GraphicsDeviceName = gpu;
		Prefs(inspector);

		Assert.Equal(quality, DevicePrefs.Quality);
		Assert.Equal(quality == "HIGH" ? 3 : 2, QualitySettings.GetQualityLevel());
		Assert.Equal((int)(1280 * scale), Screen.width);
	}

	[Fact]
	public void MessageGraphicsSwitchesMaterialsShadersFogFlaresAndBlood()
	{
		// Fast starts every swapper on the low shader with flares off.
		Prefs(PrefQuality.Fast);
		Shader low = Shader.Find("Mobile/Diffuse"), high = Shader.Find("Bumped Specular");
		Material lowMat = new Material(low), highMat = new Material(high);

		DevicePrefsMaterial swap = Make<DevicePrefsMaterial>("Rock");
		swap.gameObject.AddComponent<MeshRenderer>();
		swap.lowMaterial = lowMat;
		swap.highMaterial = highMat;
		// The component holds this same material, so a shader change shows on the test's
		// reference.
		Material shared = new Material(high);
		DevicePrefsShader shader = Make<DevicePrefsShader>("Cliff");
		shader.material = shared;
		shader.lowEndShader = low;
		shader.highEndShader = high;
		Material massMat = new Material(high);
		DevicePrefsShaderMass mass = Make<DevicePrefsShaderMass>("Props");
		mass.materials = new[] { new MaterialProperties { material = massMat, lowEndShader = low, highEndShader = high } };
		GameObject building = new GameObject("Building");
		// Set through sharedMaterials so the shader change can be checked on localMat itself.
		Material localMat = new Material(high);
		building.AddComponent<MeshRenderer>().sharedMaterials = new[] { localMat };
		DeviceShaderOnMass onMass = building.AddComponent<DeviceShaderOnMass>();
		onMass.lowEndShader = low;
		onMass.highEndShader = high;
		Make<DeviceFog>();
		Make<DeviceFlare>();
		FXManager fx = Job31to35BusSoundEffectsTests.MakeFX(null);
		EngineHost.Step();

		Assert.Same(low, swap.renderer.material.shader);
		Assert.Same(low, shared.shader);
		Assert.Same(low, massMat.shader);
		Assert.Same(low, localMat.shader);
		Assert.Equal(0f, RenderSettings.flareStrength);

		new MessageGraphics(3);
		EngineHost.Step();
		Assert.Same(high, swap.renderer.material.shader);
		Assert.Same(high, shared.shader);
		Assert.Same(high, massMat.shader);
		Assert.Same(high, localMat.shader);
		Assert.Equal(1f, RenderSettings.flareStrength);
		Assert.True(RenderSettings.fog);
		// At level 3 a blood hit emits from bloodCE and not blood; at level 0 it emits from blood.
		fx.gameObject.SendMessage("BloodHit", Job31to35BusSoundEffectsTests.Hit(Vector3.zero));
		Assert.True(fx.bloodCE.particleCount > 0);
		Assert.Equal(0, fx.blood.particleCount);

		new MessageGraphics(0);
		EngineHost.Step();
		Assert.Same(low, swap.renderer.material.shader);
		Assert.Same(low, localMat.shader);
		Assert.Equal(0f, RenderSettings.flareStrength);
		Assert.False(RenderSettings.fog);
		fx.gameObject.SendMessage("BloodHit", Job31to35BusSoundEffectsTests.Hit(Vector3.zero));
		Assert.True(fx.blood.particleCount > 0);
	}
}
