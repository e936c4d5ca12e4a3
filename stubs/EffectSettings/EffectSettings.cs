// Stand-in for the weapon effects package: the effect settings component that holds a projectile's move direction.
using UnityEngine;

public class EffectSettings : MonoBehaviour
{
	public Vector3 MoveVector;
}
