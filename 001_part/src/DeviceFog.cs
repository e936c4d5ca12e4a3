/*
 * Turns scene fog off for a graphics setting of 0 or below and on otherwise, and back on at quit.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class DeviceFog : MonoBehaviour
{
	new public virtual void Start()
	{
		Messenger.use.Listen("graphics", this);
	}

	public virtual void OnApplicationQuit()
	{
		RenderSettings.fog = true;
	}

	public virtual void _Graphics(MessageGraphics msg)
	{
		if (msg.setting <= 0)
		{
			RenderSettings.fog = false;
		}
		else
		{
			RenderSettings.fog = true;
		}
	}
}
