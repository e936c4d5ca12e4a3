/*
 * Places this object on screen using viewport coordinates of guiCamera. Awake converts
 * viewportPosition to a world point at the object's depth from the camera. It then shifts that
 * point by the renderer's half-size, so an edge or corner of the bounds sits on the point instead
 * of the center, and finally restores the original local z. OnDrawGizmosSelected applies the
 * opposite shifts to draw a red sphere at that anchor.
 */
using System;
using UnityEngine;

[Serializable]
public class ViewportPosition : MonoBehaviour
{
	/// <summary>
	/// x and y are viewport coordinates, running from 0 to 1 between the bottom-left and top-right.
	/// z is overwritten in Awake.
	/// </summary>
	public Vector3 viewportPosition;

	public Camera guiCamera;

	public BoundsType type;

	public float gizmoSize;

	public ViewportPosition()
	{
		type = BoundsType.Center;
		gizmoSize = 1f;
	}

	public virtual void Awake()
	{
		// Local z is kept so the final placement changes only x and y relative to the parent.
		float z = transform.localPosition.z;
		// ViewportToWorldPoint takes z as distance from the camera. The world z difference used
		// here matches that distance when the camera looks along the world z axis.
		viewportPosition.z = transform.position.z - guiCamera.transform.position.z;
		Vector3 position = guiCamera.ViewportToWorldPoint(viewportPosition);
		if (renderer)
		{
			BoundsType boundsType = type;
			if (boundsType == BoundsType.CenterRight)
			{
				// CenterRight moves the center right by half the width, which puts the left edge
				// on the viewport point. With width 4 and the point at x 10, the center goes to
				// 12. Center leaves the point unchanged.
				position.x += renderer.bounds.extents.x;
			}
			else if (boundsType == BoundsType.CenterLeft)
			{
				position.x -= renderer.bounds.extents.x;
			}
			else if (boundsType == BoundsType.TopRight)
			{
				position.x += renderer.bounds.extents.x;
				position.y -= renderer.bounds.extents.y;
			}
			else if (boundsType == BoundsType.TopCenter)
			{
				position.y -= renderer.bounds.extents.y;
			}
			else if (boundsType == BoundsType.TopLeft)
			{
				position.x -= renderer.bounds.extents.x;
				position.y -= renderer.bounds.extents.y;
			}
			else if (boundsType == BoundsType.BottomRight)
			{
				position.x += renderer.bounds.extents.x;
				position.y += renderer.bounds.extents.y;
			}
			else if (boundsType == BoundsType.BottomCenter)
			{
				position.y += renderer.bounds.extents.y;
			}
			else if (boundsType == BoundsType.BottomLeft)
			{
				position.x -= renderer.bounds.extents.x;
				position.y += renderer.bounds.extents.y;
			}
		}
		transform.position = position;
		Vector3 localPosition = transform.localPosition;
		localPosition.z = z;
		transform.localPosition = localPosition;
	}

	public virtual void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Vector3 anchor = transform.position;
		if (renderer)
		{
			BoundsType boundsType = type;
			if (boundsType == BoundsType.CenterRight)
			{
				// Each shift reverses the matching one in Awake, so for a placed object the sphere
				// lands in x and y on the viewport point it was anchored to.
				anchor.x -= renderer.bounds.extents.x;
			}
			else if (boundsType == BoundsType.CenterLeft)
			{
				anchor.x += renderer.bounds.extents.x;
			}
			else if (boundsType == BoundsType.TopRight)
			{
				anchor.x -= renderer.bounds.extents.x;
				anchor.y += renderer.bounds.extents.y;
			}
			else if (boundsType == BoundsType.TopCenter)
			{
				anchor.y += renderer.bounds.extents.y;
			}
			else if (boundsType == BoundsType.TopLeft)
			{
				anchor.x += renderer.bounds.extents.x;
				anchor.y += renderer.bounds.extents.y;
			}
			else if (boundsType == BoundsType.BottomRight)
			{
				anchor.x -= renderer.bounds.extents.x;
				anchor.y -= renderer.bounds.extents.y;
			}
			else if (boundsType == BoundsType.BottomCenter)
			{
				anchor.y -= renderer.bounds.extents.y;
			}
			else if (boundsType == BoundsType.BottomLeft)
			{
				anchor.x += renderer.bounds.extents.x;
				anchor.y -= renderer.bounds.extents.y;
			}
		}
		Gizmos.DrawSphere(anchor, gizmoSize);
	}
}
