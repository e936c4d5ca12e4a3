/*
 * After animation each frame, every leg segment is aimed at the shared target plus its own offset,
 * with segmentForward as the up hint.
 */
using System;
using UnityEngine;

[Serializable]
public class LegController : MonoBehaviour
{
	public Vector3 segmentForward;

	public Transform[] legSegment;

	public Transform target;

	public Vector3[] offset;

	private Vector3 defaultRot;

	public LegController()
	{
		segmentForward = Vector3.forward;
	}

	public virtual void Start()
	{
		// Detaching the target stops it moving with the leg, and its renderer is hidden.
		target.parent = null;
		target.renderer.enabled = false;
	}

	public virtual void LateUpdate()
	{
		for (int i = 0; i < legSegment.Length; i++)
		{
			// offset needs at least as many entries as legSegment.
			Vector3 toTarget = target.position + offset[i] - legSegment[i].position;
			legSegment[i].rotation = Quaternion.LookRotation(toTarget, segmentForward);
		}
	}

	public virtual void Main()
	{
	}
}
