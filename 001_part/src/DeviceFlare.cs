/*
 * Sets lens flare strength from the quality level: on at start only for HIGH, and on graphics
 * messages only for settings above 2; quitting restores full strength.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class DeviceFlare : MonoBehaviour
{
	new public virtual void Start()
	{
		if (DevicePrefs.Quality == "HIGH")
		{
			RenderSettings.flareStrength = 1;
		}
		else
		{
			RenderSettings.flareStrength = 0;
		}

		Messenger.use.Listen("graphics", this);
	}

	public virtual void OnApplicationQuit()
	{
		RenderSettings.flareStrength = 1;
	}

	public virtual void _Graphics(MessageGraphics msg)
	{
		if (msg.setting <= 2)
		{
			RenderSettings.flareStrength = 0;
		}
		else
		{
			RenderSettings.flareStrength = 1;
		}
	}
}
