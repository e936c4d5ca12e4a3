/*
 * A serializable holder of one next position, passed into NewNodeControl.GetDestination.
 */
using System;
using UnityEngine;

[Serializable]
public struct IOAS_struct
{
	public Vector3 nextPosition;
}
