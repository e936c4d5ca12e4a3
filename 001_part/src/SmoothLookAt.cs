/*
 * Turns this object toward a target each late frame, snapping or easing, and freezes physics
 * rotation at start so a rigidbody cannot spin it.
 */
using System;
using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Look At")]
[Serializable]
public class SmoothLookAt : MonoBehaviour
{
	public Transform target;
	public float damping = 6f;
	public bool smooth = true;

	public virtual void LateUpdate ()
	{
		if (target)
		{
			if (smooth)
			{
				Quaternion rotation = Quaternion.LookRotation(target.position - transform.position);
				// Each frame closes a fraction deltaTime*damping of the remaining angle, e.g.
				// 0.02*6 = 0.12.
				transform.rotation = Quaternion.Slerp(transform.rotation, rotation, (Time.deltaTime * damping));
			}
			else
			{
				transform.LookAt(target);
			}
		}
	}

	public virtual void Start ()
	{
		if (rigidbody)
		{
			rigidbody.freezeRotation = true;
		}
	}

	public virtual void Main ()
	{
	}
}
