/*
 * Keeps this object over a world target on the GUI camera. On enable and every frame, the target
 * is projected to the screen by the main camera and back to world space at depth 25, and rotation
 * is reset.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GarageHUD : MonoBehaviour
{
	public Transform target;
	public Camera mainCam;
	public Camera guiCam;
	private Vector3 screenPos;
	private Vector3 newPos;
	
	public virtual void OnEnable()
	{
		PositionHUD();
	}
	
	public virtual void Update()
	{
		PositionHUD();
	}
	
	public virtual void PositionHUD()
	{
		if ((mainCam == null) || (guiCam == null))	return;
		screenPos = mainCam.WorldToScreenPoint(target.position);
		newPos = guiCam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 25));
		transform.position = newPos;
		transform.eulerAngles = Vector3.zero;
	}
}
