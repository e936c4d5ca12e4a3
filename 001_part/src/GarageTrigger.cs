/*
 * While the player's root transform stays inside, asks the game controller every physics step to
 * return droids or return to base, depending on DroidReturn; leaving sends CancelTakeOff.
 */
using UnityEngine;

public class GarageTrigger : MonoBehaviour {
	
	public bool	DroidReturn;
	
	public void OnTriggerStay(Collider other)
	{
		if(other.transform.root == GameController.PlayerTransform)
			if(DroidReturn == true)
				GameController.Controller.SendMessage("ReturnDroids");
			else 
				GameController.Controller.SendMessage("ReturnToBase");
	}
	
	public void OnTriggerExit(Collider other)
	{
		if(other.transform.root == GameController.PlayerTransform)
			GameController.Controller.SendMessage("CancelTakeOff");
	}
}
