/*
 * Serializable pair of 2D corners, min and max, both starting at zero.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BoundaryCustom
{
	public Vector2 min;
	public Vector2 max;
	
	public BoundaryCustom()
	{
		min = Vector2.zero;
		max = Vector2.zero;
	}
}
