// Stand-in for the IK limb script: turns the limb's hand to its target's rotation.
using UnityEngine;

public class IkLimb : MonoBehaviour
{
	public Transform hand;
	public Transform target;

	public void SetHandRotation()
	{
		if (hand != null && target != null) hand.rotation = target.rotation;
	}
}
