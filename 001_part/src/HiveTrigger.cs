/*
 * Handles one hive entrance. When a player-tagged collider enters its trigger, it asks the game
 * controller to teleport to TeleportLocation and records the destination point and hive ID.
 * Leaving the trigger dismisses that request. OuterTriggerEnter and OuterTriggerExit show or hide
 * the entrance HUD once the surface is cleared. The other methods switch the HUD between the exit
 * and cleared states.
 */
using UnityEngine;

[System.Serializable]
public class HiveTrigger : MonoBehaviour
{
	public int HiveID;
	public Transform TeleportPoint;
	public LocationType TeleportLocation;
	
	public GameObject HUD;
	
	public bool Cleared;
	
	public void Start()
	{
		// The HUD starts hidden and only shows once OuterTriggerEnter finds the surface cleared.
		HUD.SendMessage("SetHUDState", HUDState.OFF);
		HUD.SendMessage("SetHUDText", "HIVE ENTRANCE");
		HUD.SendMessage("SetAdditionalData", HUDAdditionalData.DISTANCE);
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("FPSPlayer"))
		{
			GameController.Controller.SendMessage("Teleport", TeleportLocation);
			GameController.TeleportTransform = TeleportPoint;
			HiveManager.CurrentHive = HiveID;
			
			// A trigger that leads back to the terrain is the hive exit, so its HUD switches to
			// the exit label.
			if(TeleportLocation == LocationType.TERRAIN) SetHiveExit();
		}
	}
	
	public void OnTriggerExit(Collider other)
	{
		if(other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("FPSPlayer")) GameController.Controller.SendMessage("TeleportDismiss");
	}
	
	public void OuterTriggerEnter()
	{
		if(SpawnEvent.SurfaceCleared)
		{
			// An uncleared hive prompts the player to enter and shows a warning. A cleared one
			// shows the success state without the distance.
			if(!Cleared)
			{
				GameController.Me.UpdateMissionText("ENTER HIVE");
				HUD.SendMessage("SetHUDState", HUDState.WARNING);
				HUD.SendMessage("SetHUDText", ("HIVE ENTRANCE" + "\nstatus: " + "INFESTED"));
				HUD.SendMessage("SetAdditionalData", HUDAdditionalData.DISTANCE);
				StartCoroutine(GameController.Me.ShowWarning("HIVE FOUND"));
			}
			else
			{
				HUD.SendMessage("SetHUDText", "HIVE ENTRANCE");
				HUD.SendMessage("SetHUDState", HUDState.SUCCESS);
				HUD.SendMessage("SetHUDText", ("HIVE ENTRANCE" + "\nstatus: " + "CLEARED"));
				HUD.SendMessage("SetAdditionalData", HUDAdditionalData.NONE);
			}
		}
	}
	
	public void OuterTriggerExit()
	{
		HUD.SendMessage("SetHUDState", HUDState.OFF);
	}
	
	public void SetHiveExit()
	{
		HUD.SendMessage("SetHUDText", ("HIVE EXIT" + "\nstatus: " + "INFESTED"));
		HUD.SendMessage("SetAdditionalData", HUDAdditionalData.DISTANCE);
		HUD.SendMessage("SetHUDState", HUDState.IDLE);
	}
	public void SetHiveCleared()
	{
		HUD.SendMessage("SetHUDText", ("HIVE EXIT" + "\nstatus: " + "CLEARED"));
		HUD.SendMessage("SetAdditionalData", HUDAdditionalData.DISTANCE);
		HUD.SendMessage("SetHUDState", HUDState.SUCCESS);
	}
	public void HiveCleared()
	{
		// Disabling the collider stops this trigger from sending further teleport requests.
		collider.enabled = false;
		Cleared = true;
		HUD.SendMessage("SetHUDText", ("HIVE EXIT" + "\nstatus: " + "CLEARED"));
		HUD.SendMessage("SetAdditionalData", HUDAdditionalData.NONE);
		HUD.SendMessage("SetHUDState", HUDState.SUCCESS);
		GameController.Me.UpdateMissionText("EXIT HIVE");
	}
}
