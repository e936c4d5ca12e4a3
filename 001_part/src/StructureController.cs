/*
 * Manages a base structure's online and offline state and the HUD panel that shows it. On Start a
 * DESTROY_ALL mission brings the structure online at full health, while any other mission knocks
 * it offline. Healing through UpdateHealth up to the maximum repairs it, and a repair that leaves
 * no structure offline clears the mission. Repair state and timestamps go to PlayerPrefs under
 * keys built from the level ID and this structure's Id.
 */
using UnityEngine;

public enum LocationType{TORTUGA,WEAPONS_DEPOT,FACTORY,RUNWAY,FUEL_STORAGE,MINE,GARAGE,TERRAIN};
public enum StructureState{ONLINE, OFFLINE};

[System.Serializable]
public class StructureController : MonoBehaviour
{
	public LocationType Type;
	public int Id;
	public float hitPoints = 200;
	public StructureState State;
	/// <summary>
	/// Start, DestroyStructure and RepairStructure use entries 0 to 2, so at least three particle
	/// systems must be assigned.
	/// </summary>
	public ParticleSystem[] DamageParticles;

	/// <summary>
	/// Static, so it holds the position of whichever structure ran Awake last.
	/// </summary>
	public static Vector3 StructurePosition;

	public GameObject HUD;

	public float hitPointsMax = 200;
	/// <summary>
	/// Makes the STRUCTURE FOUND warning show once per structure.
	/// </summary>
	private bool alreadyFound;

	public virtual void Awake()
	{
		StructurePosition = transform.position;
		// Cleared before any structure starts, so only the garage's Start below can set it.
		DoorTrigger.DoorActivated = false;
	}

	public virtual void Start()
	{
		switch(GameController.CurrentMission)
		{
			case MissionState.DESTROY_ALL:
			{
				State = StructureState.ONLINE;
				HUD.SendMessage("SetHUDState",HUDState.OFF);
				HUD.SendMessage("SetHUDText","type: "+Type+"\nstate: "+State);
				// The HUD shows health as a rounded percentage: 150 of 200 shows 75.
				HUD.SendMessage("SetHUDHitPoints",Mathf.RoundToInt(100 * hitPoints / hitPointsMax));
				HUD.SendMessage("SetAdditionalData",HUDAdditionalData.NONE);
				
				hitPoints = hitPointsMax;
				
				//Reset the particles showing the locations being deactivated
				DamageParticles[0].Stop();
				DamageParticles[1].Stop();
				DamageParticles[2].Stop();
				
				// DoorActivated is static and cleared in Awake; only the garage sets it here, so the
				// order the structures start in does not matter.
				if(Type==LocationType.GARAGE)
				{
					DoorTrigger.DoorActivated = true;
					gameObject.BroadcastMessage("ActivateTrigger");
				}
			}
			break;
			
			default:
				DestroyStructure();
			break;
		}
	}

	public virtual void DestroyStructure()
	{
		// Zeroing health first makes the HUD show 0 percent.
		hitPoints = 0;
		State = StructureState.OFFLINE;
		HUD.SendMessage("SetHUDState",HUDState.OFF);
		HUD.SendMessage("SetHUDText","type: "+Type+"\nstate: "+State);
		HUD.SendMessage("SetHUDHitPoints",Mathf.RoundToInt(100 * hitPoints / hitPointsMax));
		HUD.SendMessage("SetAdditionalData",HUDAdditionalData.DISTANCE);
		
		//Display damage particles here stating that the location has been hit and deactivated
		DamageParticles[0].Play();
		DamageParticles[1].Play();
		DamageParticles[2].Play();

		// Keys join the level and structure IDs as text, so level 3, structure 12 writes
		// StructureRepaired312.
		PlayerPrefs.SetInt("StructureRepaired"+GameController.LevelID+Id,0);
	}

	public virtual void RepairStructure()
	{
		State = StructureState.ONLINE;
		HUD.SendMessage("SetHUDState",HUDState.SUCCESS);
		HUD.SendMessage("SetHUDText","type: "+Type+"\nstate: "+State);
		HUD.SendMessage("SetAdditionalData",HUDAdditionalData.NONE);
		
		//Reset the particles showing the locations being deactivated
		DamageParticles[0].Stop();
		DamageParticles[1].Stop();
		DamageParticles[2].Stop();

		// The repair that brings the last structure online reports the mission cleared and saves
		// MissionState 2 for the level.
		bool allRepaired = true;
		// FindObjectsOfType scans every active structure in the scene, including this one, which
		// is already ONLINE by this point.
		foreach(StructureController structure in FindObjectsOfType(typeof(StructureController)))
			if(structure.State != StructureState.ONLINE) allRepaired = false;
		if(allRepaired) AllStructuresRepaired();
		GameController.Controller.SendMessage("UpdateStructureMission");
		
		PlayerPrefs.SetInt("StructureRepaired"+GameController.LevelID+Id,1);
		PlayerPrefs.SetString("StructureRepairedTimeStamp"+GameController.LevelID+Id,System.DateTime.Now.ToString());
	}

	public virtual void AllStructuresRepaired()
	{
		//YOU WIN!!! YOUR BASE HAS BEEN REPAIRED!
		GameController.Controller.SendMessage("MissionCleared");
		PlayerPrefs.SetInt("MissionState"+GameController.LevelID,2);

		PlayerPrefs.SetString("StateConverted"+GameController.LevelID,System.DateTime.Now.ToString());
	}

	public virtual bool UpdateHealth(int amount)
	{
		hitPoints += amount;
		// At 150 of 200, adding 80 gives 230, clamped to 200, which triggers the repair and
		// returns true.
		hitPoints = Mathf.Clamp(hitPoints,0,hitPointsMax);

		HUD.SendMessage("SetHUDHitPoints",Mathf.RoundToInt(100 * hitPoints / hitPointsMax));

		if(hitPoints == hitPointsMax)
		{
			RepairStructure();
			return true;
		}
		return false;
	}

	public virtual void OuterTriggerEnter()
	{
		switch(GameController.CurrentMission)
		{
			case MissionState.BUILD:
			{
				// In a BUILD mission, entering the outer zone shows success for a working
				// structure and a warning with distance for a broken one.
				if(State == StructureState.ONLINE)
				{
					HUD.SendMessage("SetHUDState",HUDState.SUCCESS);
					HUD.SendMessage("SetHUDText","type: "+Type+"\nstate: "+State);
					HUD.SendMessage("SetAdditionalData",HUDAdditionalData.NONE);
				}
				else
				{
					HUD.SendMessage("SetHUDState",HUDState.WARNING);
					HUD.SendMessage("SetHUDText","type: "+Type+"\nstate: "+State);
					HUD.SendMessage("SetAdditionalData",HUDAdditionalData.DISTANCE);
				}
				
				if(!alreadyFound)
				{
					GameController.Me.UpdateMissionText("REPAIR STRUCTURE");
					StartCoroutine(GameController.Me.ShowWarning("STRUCTURE FOUND"));
					alreadyFound = true;
				}
			}
			break;
			
			default:
					HUD.SendMessage("SetHUDState",HUDState.IDLE);
					HUD.SendMessage("SetHUDText","type: "+Type+"\nstate: "+State);
					HUD.SendMessage("SetAdditionalData",HUDAdditionalData.NONE);
			break;
		}
	}

	public virtual void OuterTriggerExit()
	{
		// The HUD stays up after leaving only in BUILD missions.
		if(GameController.CurrentMission!=MissionState.BUILD)
			HUD.SendMessage("SetHUDState",HUDState.OFF);
	}
}
