using System;
using System.Globalization;
using UnityEngine;

// Every test starts from an empty scene, default time and no saved preferences.
public abstract class SceneTest : IDisposable
{
	protected SceneTest()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		EngineHost.Reset();
		EngineHost.Platform = RuntimePlatform.WindowsPlayer;
		EngineHost.GraphicsDeviceName = "";
		PlayerPrefs.DeleteAll();
	}

	public void Dispose()
	{
		EngineHost.Reset();
	}

	protected static T Make<T>(string name = null) where T : Component
	{
		return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
	}
}
