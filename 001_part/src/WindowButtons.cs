/*
 * Only holds an array of UIButton references set in the inspector, with no behavior of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class WindowButtons : MonoBehaviour
{
	public UIButton[] ShootButtons;
}
