/*
 * Gives each test a fixed starting state: the constructor sets the invariant culture, resets
 * EngineHost to a Windows player with an empty device name and clears PlayerPrefs, and Dispose
 * resets EngineHost again.
 */
using System;
using System.Globalization;
using UnityEngine;

// Every test starts from an empty scene, default time and no saved preferences.
public abstract class SceneTest : IDisposable
{
	protected SceneTest()
	{
		// Both the default and the current culture are set, so number formatting matches on every
		// thread.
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

	protected static GameObject Obj(string name, Vector3 pos = default(Vector3), Transform parent = null, bool active = true)
	{
		GameObject g = new GameObject(name);
		g.SetActive(active);
		// Parenting comes first, so pos ends up as the world position.
		if (parent != null) g.transform.parent = parent;
		g.transform.position = pos;
		return g;
	}

	protected static T Make<T>(string name = null) where T : Component
	{
		// A null name falls back to the component's type name.
		return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
	}
}
