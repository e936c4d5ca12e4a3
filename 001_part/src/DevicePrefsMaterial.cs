/*
 * Swaps the renderer's material between a low and a high version: high for HIGH quality or
 * graphics settings above 2, low otherwise, and high again on quit.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class DevicePrefsMaterial : MonoBehaviour
{
	public Material lowMaterial;

	public Material highMaterial;

	public int materialID;

	new public virtual void Start()
	{
		if (DevicePrefs.Quality == "HIGH")
		{
			renderer.material = this.highMaterial;
		}
		else
		{
			renderer.material = this.lowMaterial;
		}

		Messenger.use.Listen("graphics", this);
	}

	public virtual void OnApplicationQuit()
	{
		renderer.material = this.highMaterial;
	}

	public virtual void _Graphics(MessageGraphics msg)
	{
		if (msg.setting <= 2)
		{
			renderer.material = this.lowMaterial;
		}
		else
		{
			renderer.material = this.highMaterial;
		}
	}
}
