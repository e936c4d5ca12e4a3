/*
 * On Start, parents this object to target at zero local offset and finds the Main_Camera camera.
 * Every LateUpdate it turns to face that camera.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GarageItem : MonoBehaviour
{
	public Camera GUICam;
	public Camera GameCam;
	public Transform target;
	public bool Detach;
	private Vector3 screenPos;
	private Vector3 newPos;
	
	public GarageItem()
	{
		Detach = true;
	}
	
	public virtual void Start()
	{
		if (Detach)	transform.parent = null;
		GameCam = GameObject.Find("Main_Camera").camera;
		transform.parent = target;
		transform.localPosition = Vector3.zero;
	}
	
	public virtual void LateUpdate()
	{
		transform.LookAt(GameCam.transform);
	}
}
