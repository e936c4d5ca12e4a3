/*
 * Empty component with only an explicit public parameterless constructor.
 */
using UnityEngine;

[System.Serializable]
public class TouchPad : MonoBehaviour {

	public TouchPad() {}
}
