/*
 * Tracks the metal left in one node, saved in PlayerPrefs under ResourceID, and shows it as a
 * count of active MetalObject entries. UpdateResources subtracts, clamps to 0..Capacity, reports
 * to the game controller and saves, while the outer trigger methods set the HUD from the remaining
 * amount and mission state.
 */
using UnityEngine;

public class MineralNode : MonoBehaviour {
	
	public string			ResourceID = "MetalA 1-1-1";
	
	public BuildType		Type;
	
	public float			RemainingResources;
	
	public float			Capacity;
	
	public float			ResourcesPerObject;
	
	public GameObject[]		MetalObject;
	
	public GameObject		HUD;

	public void Awake()
	{
		if(PlayerPrefs.HasKey(ResourceID))
			RemainingResources = PlayerPrefs.GetInt(ResourceID);
		else
			RemainingResources = Capacity;
	}
	
	public void Start () 
	{
		// In the INIT mission state the node refills and overwrites its saved value, discarding
		// what Awake loaded.
		if(GameController.CurrentMission == MissionState.INIT)
		{
			RemainingResources = Capacity;
			PlayerPrefs.SetInt(ResourceID, (int)RemainingResources);
		}
		
		CalculateAmount();
		
		HUD.SendMessage("SetHUDState", HUDState.OFF);
		HUD.SendMessage("SetHUDText", "type: " + Type.ToString() + "\n" + "amount: " + RemainingResources);
		HUD.SendMessage("SetAdditionalData", HUDAdditionalData.DISTANCE);
	}
	
	public void CalculateAmount()
	{
		// Rounding up keeps a partly mined chunk visible: 25 left at 10 per object gives 3
		// objects, 0 left gives none.
		var amt = Mathf.Ceil(RemainingResources / ResourcesPerObject);
		
		// Hiding every object first means a lower amount switches off the extra ones.
		for(var i = 0; i < MetalObject.Length; i++)
			MetalObject[i].SetActive(false);
		
		// When amt exceeds MetalObject.Length every object is shown. An amount of 0 shows no
		// objects.
		for(var i = 0; i < amt && i < MetalObject.Length; i++)
			MetalObject[i].SetActive(true);
	}
	
	public void UpdateResources(int amount)
	{
		RemainingResources -= amount;
		RemainingResources = Mathf.Clamp(RemainingResources, 0.0f, Capacity);
		
		CalculateAmount();
		
		GameController.Controller.SendMessage("SetMetalAmount", RemainingResources);
		
		// Stored truncated to an int, so any fraction is lost on reload.
		PlayerPrefs.SetInt(ResourceID, (int)RemainingResources);
		
		HUD.SendMessage("SetHUDText", "type: " + Type.ToString() + "\n" + "amount: " + RemainingResources);
		
		if(RemainingResources <= 0)
			HUD.SendMessage("SetHUDState", HUDState.OFF);
	}
		
	public void OuterTriggerEnter()
	{
		if(RemainingResources <= 0)
		{
			HUD.SendMessage("SetHUDState", HUDState.OFF);
		}
		else if(GameController.CurrentMission == MissionState.TAKE_OFF)
		{
			HUD.SendMessage("SetHUDState", HUDState.SUCCESS);
			HUD.SendMessage("SetHUDText", "type: " + Type.ToString() + "\n" + "amount: " + RemainingResources);
			HUD.SendMessage("SetAdditionalData", HUDAdditionalData.DISTANCE);
		}
		else
		{
			HUD.SendMessage("SetHUDState", HUDState.IDLE);
			HUD.SendMessage("SetHUDText", "type: " + Type.ToString() + "\n" + "amount: " + RemainingResources);
			HUD.SendMessage("SetAdditionalData", HUDAdditionalData.NONE);
		}
	}
	
	public void OuterTriggerExit()
	{
		HUD.SendMessage("SetHUDState", HUDState.OFF);
	}
}
