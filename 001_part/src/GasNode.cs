/*
 * Tracks the gas left in one node and keeps it in PlayerPrefs under ResourceID, so depletion
 * survives reloads. The particle emission rate shows the fill level, UpdateResources removes gas
 * and reports the new total to the game controller, and the outer trigger methods set the HUD from
 * the remaining amount and mission state.
 */
using UnityEngine;

public class GasNode : MonoBehaviour {
	
	public string			ResourceID = "GasA 1-1-1";
	
	public BuildType		Type;
	
	public float			RemainingResources;
	
	public float			Capacity;
	
	public ParticleSystem	ParticleObject;
	
	public GameObject		HUD;

	public void Awake()
	{
		// A saved value takes precedence over Capacity.
		if(PlayerPrefs.HasKey(ResourceID))
			RemainingResources = PlayerPrefs.GetInt(ResourceID);
		else
			RemainingResources = Capacity;
		
		CalculateAmount();
	}
	
	public void Start () 
	{
		HUD.SendMessage("SetHUDState", HUDState.OFF);
		HUD.SendMessage("SetHUDText", "type: " + Type.ToString() + "\n" + "amount: " + RemainingResources);
		HUD.SendMessage("SetAdditionalData", HUDAdditionalData.DISTANCE);
	}
	
	public void CalculateAmount()
	{
		// Emission scales with the fraction of Capacity left: 30 of 60 gives 0.5, so 7.5 particles
		// per second.
		var amt = RemainingResources / Capacity;
		
		ParticleObject.emissionRate = (15) * amt;
	}
	
	public void UpdateResources(int amount)
	{
		RemainingResources -= amount;
		RemainingResources = Mathf.Clamp(RemainingResources, 0.0f, Capacity);
		
		CalculateAmount();
		
		GameController.Controller.SendMessage("SetGasAmount", RemainingResources);
		
		// Saved as an int, so 12.7 is stored as 12.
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
