/*
 * Marks a vehicle as inside the dropship while its tagged collider is within this trigger.
 */
using UnityEngine;

[System.Serializable]
public class VehicleTriggerIn : MonoBehaviour {

	public VehicleTriggerIn() {
	}
	
	public void OnTriggerEnter(Collider other){
		// The root object of any collider tagged "Vehicle" must carry a VehicleController for this
		// cast and assignment.
		if(other.gameObject.CompareTag("Vehicle")) 
            ((VehicleController)other.transform.root.gameObject.GetComponent(typeof(VehicleController))).InDropShip=true;
	}
	
	public void OnTriggerExit(Collider other){
		if(other.gameObject.CompareTag("Vehicle")){
			VehicleController vehicle = (VehicleController)other.transform.root.gameObject.GetComponent(typeof(VehicleController));
			vehicle.InDropShip=false;
			// On exit, the flag is cleared and the vehicle is told to activate its dropship
			// trigger.
			vehicle.ActivateDropshipTrigger();
		}
	
	}
}
