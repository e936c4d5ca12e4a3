/*
 * Each LateUpdate, after cameras have moved, points this object's forward axis at the main camera.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class CameraFacing : MonoBehaviour
{
	new public virtual void Start()
	{
	}

	public virtual void LateUpdate()
	{
		transform.LookAt(Camera.main.transform.position);
	}
}
