/*
 * Draws the helper.tif icon at this object's position in the editor scene view.
 */
using System;
using UnityEngine;

[Serializable]
public class HelperIcon : MonoBehaviour
{
	public virtual void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "helper.tif");
	}
}
