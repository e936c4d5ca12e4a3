/*
 * Deactivates its object when the quality matches turnOffType: Low objects are hidden at LOW or at
 * graphics settings up to 2, and High objects at HIGH or at settings above 2.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class DevicePrefsDisable : MonoBehaviour
{
	public turnOffQuality turnOffType;

	public DevicePrefsDisable()
	{
		this.turnOffType = turnOffQuality.Low;
	}

	new public virtual void Start()
	{
		if ((DevicePrefs.Quality == "HIGH") && (this.turnOffType == turnOffQuality.High))
		{
			this.gameObject.SetActive(false);
		}

		if ((DevicePrefs.Quality == "LOW") && (this.turnOffType == turnOffQuality.Low))
		{
			this.gameObject.SetActive(false);
		}

		Messenger.use.Listen("graphics", this);
	}

	public virtual void OnApplicationQuit()
	{
		this.gameObject.SetActive(true);
	}

	public virtual void _Graphics(MessageGraphics msg)
	{
		// Reactivating first lets a later message show an object that an earlier one hid; quitting
		// reactivates it as well.
		this.gameObject.SetActive(true);
		if (msg.setting <= 2)
		{
			if (this.turnOffType == turnOffQuality.Low)
			{
				this.gameObject.SetActive(false);
			}
		}
		else if (this.turnOffType == turnOffQuality.High)
		{
			this.gameObject.SetActive(false);
		}
	}
}
