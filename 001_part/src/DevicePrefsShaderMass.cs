/*
 * Applies the same low/high shader switch to a list of materials, each entry naming its material
 * and its two shaders. At start the choice follows the Quality string, and on graphics messages a
 * setting up to 2 picks the low shader. On quit every material gets its high shader back.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class MaterialProperties
{
	public Material material;

	public Shader lowEndShader;

	public Shader highEndShader;

}

[Serializable]
public class DevicePrefsShaderMass : MonoBehaviour
{
	public MaterialProperties[] materials;

	new public virtual void Start()
	{
		if (DevicePrefs.Quality == "HIGH")
		{
			for (int i = 0; i < this.materials.Length; i++)
			{
				this.materials[i].material.shader = this.materials[i].highEndShader;
			}
		}
		else
		{
			for (int i = 0; i < this.materials.Length; i++)
			{
				this.materials[i].material.shader = this.materials[i].lowEndShader;
			}
		}

		Messenger.use.Listen("graphics", this);
	}

	public virtual void OnApplicationQuit()
	{
		// Restoring at quit leaves each listed material with its high-end shader.
		for (int i = 0; i < this.materials.Length; i++)
		{
			materials[i].material.shader = materials[i].highEndShader;
		}
	}

	public virtual void _Graphics(MessageGraphics msg)
	{
		if (msg.setting <= 2)
		{
			for (int i = 0; i < this.materials.Length; i++)
			{
				this.materials[i].material.shader = this.materials[i].lowEndShader;
			}
		}
		else
		{
			for (int i = 0; i < this.materials.Length; i++)
			{
				this.materials[i].material.shader = this.materials[i].highEndShader;
			}
		}
	}
}
