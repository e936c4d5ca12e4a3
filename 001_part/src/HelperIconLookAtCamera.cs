/*
 * Draws the helper icon in the editor, and each frame turns the object to face back toward the
 * main camera.
 */
using System;
using UnityEngine;

[Serializable]
public class HelperIconLookAtCamera : MonoBehaviour
{
	public virtual void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "helper.tif");
	}

	public virtual void Update()
	{
		transform.forward = -Camera.main.transform.forward;
	}
}
