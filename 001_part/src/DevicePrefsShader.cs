/*
 * Switches a material's shader between low-end and high-end versions: high for HIGH quality or
 * settings above 2, low otherwise. With useLocalMaterial set, the renderer's own material is
 * changed. Otherwise the assigned shared material is changed, which affects every renderer that
 * uses it.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class DevicePrefsShader : MonoBehaviour
{
	public Material material;

	public Shader lowEndShader;

	public Shader highEndShader;

	public bool useLocalMaterial;

	new public virtual void Start()
	{
		if (DevicePrefs.Quality == "HIGH")
		{
			if (this.useLocalMaterial)
			{
				// Reading renderer.material gives this renderer its own material instance, so
				// other objects keep their shader.
				renderer.material.shader = this.highEndShader;
			}
			else
			{
				this.material.shader = this.highEndShader;
			}
		}
		else if (this.useLocalMaterial)
		{
			renderer.material.shader = this.lowEndShader;
		}
		else
		{
			this.material.shader = this.lowEndShader;
		}

		Messenger.use.Listen("graphics", this);
	}

	public virtual void OnApplicationQuit()
	{
		if (this.material != null)
		{
			this.material.shader = this.highEndShader;
		}
	}

	public virtual void _Graphics(MessageGraphics msg)
	{
		if (msg.setting <= 2)
		{
			if (this.useLocalMaterial)
			{
				renderer.material.shader = this.lowEndShader;
			}
			else
			{
				this.material.shader = this.lowEndShader;
			}
		}
		else if (this.useLocalMaterial)
		{
			renderer.material.shader = this.highEndShader;
		}
		else
		{
			this.material.shader = this.highEndShader;
		}
	}
}
