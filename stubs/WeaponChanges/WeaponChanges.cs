// Stand-in for the weapon effects package: the weapon-change component, named only by fields.
using UnityEngine;

public class WeaponChanges : MonoBehaviour
{
}
