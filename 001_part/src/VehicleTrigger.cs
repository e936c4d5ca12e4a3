/*
 * Passes entry and exit of an object tagged FPSPlayer in this trigger to the Controller object as
 * EnterVehicleTrigger and ExitVehicleTrigger messages.
 */
using System;
using UnityEngine;

[Serializable]
public class VehicleTrigger : MonoBehaviour
{
	public GameObject Controller;

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("FPSPlayer"))
		{
			// SendMessage calls the named method on every component of Controller.
			Controller.SendMessage("EnterVehicleTrigger");
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (other.gameObject.CompareTag("FPSPlayer"))
		{
			Controller.SendMessage("ExitVehicleTrigger");
		}
	}
}
