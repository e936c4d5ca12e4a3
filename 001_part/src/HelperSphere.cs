/*
 * Draws an editor sphere of radius size in color, plus a 20-unit line along the object's forward
 * axis when drawNormal is set. The SetGizmo overloads and the TurnOn and TurnOff methods let other
 * code change these settings.
 */
using System;
using UnityEngine;

[Serializable]
public class HelperSphere : MonoBehaviour
{
	public float size = 2f;

	public Color color = Color.green;

	public bool drawNormal = true;

	public Color nrmlColor = Color.red;

	/// <summary>
	/// Private and not serialized by Unity, so it starts true and is changed only by TurnOnGizmos
	/// and TurnOffGizmos.
	/// </summary>
	private bool gizmosActive = true;

	public virtual void OnDrawGizmos()
	{
		if (gizmosActive)
		{
			Gizmos.color = color;
			Gizmos.DrawSphere(transform.position, size);
			if (drawNormal)
			{
				Gizmos.color = nrmlColor;
				Gizmos.DrawLine(transform.position, transform.position + transform.forward * 20f);
			}
		}
	}

	/// <summary>
	/// This two-argument overload leaves nrmlColor unchanged.
	/// </summary>
	public virtual void SetGizmo(Color _color, float _size)
	{
		color = _color;
		size = _size;
	}

	public virtual void SetGizmo(Color _color, Color _nrml, float _size)
	{
		color = _color;
		nrmlColor = _nrml;
		size = _size;
	}

	public virtual void TurnOnGizmos()
	{
		gizmosActive = true;
	}

	public virtual void TurnOffGizmos()
	{
		gizmosActive = false;
	}
}
