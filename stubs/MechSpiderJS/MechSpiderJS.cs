// Stand-in for the mech spider package: its controller component, named only by a field.
using UnityEngine;

public class MechSpiderJS : MonoBehaviour
{
}
