/*
 * Calls the vehicle once each time its collider enters this trigger; other colliders are ignored.
 */
using UnityEngine;

[System.Serializable]
public class SlotTrigger : MonoBehaviour {
	
	public int id;
	public Collider triggerObj;
	public bool TriggerActive;
	public VehicleController RootGameOject;
	public Collider VehicleCollider;
	public Animation[] Anim;
	
	
	public void OnTriggerEnter(Collider other){
		if(other == VehicleCollider && TriggerActive){
            // Cleared before the call and restored only on exit, so the vehicle must leave and
            // re-enter to fire again.
            TriggerActive = false;
            RootGameOject.VehicleHitDropshipTrigger();
        }
	}
	
	public void OnTriggerExit(Collider other){
		if(other == VehicleCollider) TriggerActive = true;
	}	
}
