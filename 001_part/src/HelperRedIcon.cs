/*
 * Draws a red helper icon in the editor. At start it can drop the object onto the surface below
 * it, by raycasting down against Mask and placing the object OffsetFromHitPoint above the hit.
 */
using System;
using UnityEngine;

[Serializable]
public class HelperRedIcon : MonoBehaviour
{
	public bool SetHeightOnStart;

	public float OffsetFromHitPoint = 5f;

	public LayerMask Mask;

	public virtual void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "helperRed");
	}

	public virtual void Start()
	{
		if (SetHeightOnStart)
		{
			Vector3 position = transform.position;
			// The ray starts at height 1000 over the object's x and z, so surfaces above the
			// object can be hit too. With no hit, the position is left unchanged.
			position.y = 1000;
			RaycastHit hitInfo = default(RaycastHit);
			if (Physics.Raycast(position, -Vector3.up, out hitInfo, float.PositiveInfinity, Mask))
			{
				float y = hitInfo.point.y + OffsetFromHitPoint;
				Vector3 newPosition = transform.position;
				newPosition.y = y;
				transform.position = newPosition;
			}
		}
	}
}
