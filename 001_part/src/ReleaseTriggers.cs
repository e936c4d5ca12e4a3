/*
 * Uses the payload asset selected by id to send vehicle enter and exit messages for the player.
 */
using UnityEngine;

[System.Serializable]
public class ReleaseTriggers : MonoBehaviour {

	public int id;
	public void OnTriggerStay (Collider other) {
		// Runs on every physics step the player stays inside. The enter message is resent as long
		// as the asset is harnessed.
		if(other.gameObject.CompareTag("FPSPlayer")){
			if(GameController.Me.PayloadAssets[id] != null && GameController.Me.PayloadAssets[id].Harnessed==true) 
                GameController.Me.PayloadAssets[id].SendMessage("EnterVehicleFromDropship");
		}
	}
	
	public void OnTriggerExit (Collider other) {
        if (other.gameObject.CompareTag("FPSPlayer"))
        {
            if (GameController.Me.PayloadAssets[id] != null)
                GameController.Me.PayloadAssets[id].SendMessage("ExitVehicleTrigger");
        }
	}
}
