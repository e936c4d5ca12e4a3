/*
 * Tracks whether this object is inside the dropship, and which side of the ramp it left by, from
 * the names of the trigger colliders it passes.
 */
using System;
using UnityEngine;

[Serializable]
public class InsideDropship : MonoBehaviour
{
	public bool inDropship;

	public bool offRamp;

	public virtual void OnTriggerEnter(Collider other)
	{
		string name = other.gameObject.name;
		if (name == "InsideDropshipTrigger")
		{
			inDropship = true;
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		string name = other.gameObject.name;
		if (name == "InsideDropshipTrigger")
		{
			inDropship = false;
		}
		else if (name == "RampTrigger")
		{
			// Leaving on the side the ramp's up axis points to sets offRamp, and leaving on the
			// other side clears it.
			Vector3 fromRamp = transform.position - other.transform.position;
			fromRamp.Normalize();
			if (Vector3.Dot(fromRamp, other.transform.up) > 0)
			{
				offRamp = true;
			}
			else
			{
				offRamp = false;
			}
		}
	}

	public virtual void Main()
	{
	}
}
