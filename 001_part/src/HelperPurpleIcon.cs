/*
 * Draws the helperPurple.tif icon at this object's position in the editor scene view.
 */
using System;
using UnityEngine;

[Serializable]
public class HelperPurpleIcon : MonoBehaviour
{
	public virtual void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "helperPurple.tif");
	}
}
