/*
 * Copies the target's world rotation onto this object every frame. SetRotationTarget changes the
 * target at runtime.
 */
using System;
using UnityEngine;

[Serializable]
public class FollowRotation : MonoBehaviour
{
	public Transform TargetObj;

	public virtual void SetRotationTarget(Transform newTarget)
	{
		TargetObj = newTarget;
	}

	public virtual void Update()
	{
		this.transform.rotation = TargetObj.rotation;
	}

	public virtual void Main()
	{
	}
}
