/*
 * Makes a trigger volume act as a structure, mineral or gas site, with its collider on only in
 * missions that use that site type. When a non-droid collider enters, a resource site adds its
 * node to the radar list once. A site with no assigned repair droid then asks the game controller
 * to open the matching panel. Every non-droid entry posts a build-location message, and leaving
 * the volume tells the controller to let go of the object.
 */
using UnityEngine;

[System.Serializable]
public class BuildTrigger : MonoBehaviour
{
	public string MethodToInvoke;
	public SpriteText TextTitle;
	public BuildType type;
	public GameObject ResourceObject;
	public bool setRadar;


	/// <summary>
	/// Minerals and gas are reachable only in DESTROY_ALL missions and structures only in BUILD
	/// missions; REPAIR sites stay disabled in both.
	/// </summary>
	public virtual void Start()
	{
		//Set collider false at the start
		collider.enabled = false;
		
		//Enable collider in appropriate missions
		if (GameController.CurrentMission == MissionState.DESTROY_ALL)
		{
			if(type == BuildType.MINERAL || type == BuildType.GAS)
				collider.enabled = true;
		}
		if (GameController.CurrentMission == MissionState.BUILD)
		{
			if(type == BuildType.STRUCTURE)
				collider.enabled = true;
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{	
		//Display text
		print(type+"TRIGGER HIT!!!");
		
		//Ignore droid
		if (other.gameObject.CompareTag("Droid"))
			return;
		
		switch(type)
		{
			case BuildType.STRUCTURE:
			{	
				if(CheckDroidResourceStatus())	
					GameController.Controller.SendMessage("ShowRepairStructurePanel",ResourceObject);

				break;
			}

			case BuildType.MINERAL:
				{
				// setRadar keeps repeated entries from adding the same node to the radar list
				// twice.
				if (!setRadar)
				{
					NewRadarSystem.MetalResourceNodes.Add(ResourceObject);
					setRadar=true;
				}
				if(CheckDroidResourceStatus())
				{			
					GameController.Controller.SendMessage("SetMetalAmount", ResourceObject.GetComponent<MineralNode>().RemainingResources);
					GameController.Controller.SendMessage("MineMetalPanel", ResourceObject);
				}
				break;
				}
				
			case BuildType.GAS:
				{
				if (!setRadar)
				{
					NewRadarSystem.GasResourceNodes.Add(ResourceObject);
					setRadar=true;
				}
				if(CheckDroidResourceStatus())
				{
					GameController.Controller.SendMessage("SetGasAmount", ResourceObject.GetComponent<GasNode>().RemainingResources);
					GameController.Controller.SendMessage("HarvestGasPanel", ResourceObject);
				}
				break;
				}

			case BuildType.REPAIR:
				{
				break;
				}

		}
		
		new MessageBuildLocation(gameObject.name,transform.position,type);
	}

	public virtual void OnTriggerExit(Collider other)
	{ 	
		if (other.gameObject.CompareTag("Droid"))
			return;

		GameController.Controller.SendMessage("LeaveObject");
	}

	/// <summary>
	/// Returns false as soon as any non-null droid's HasBeenAssignedTo accepts this object's name;
	/// an empty list returns true.
	/// </summary>
	public virtual bool CheckDroidResourceStatus()
	{
		//Check to see if one of the droids has already been assigned here
		
		foreach (GameObject droid in RepairDroid.DroidList)
		{
			
			if (droid != null)
			{ 
				RepairDroid rdroid = droid.GetComponent<RepairDroid>();
				
				if (rdroid.HasBeenAssignedTo(gameObject.name))
				{				
					return false;				
				}
			}
		}
		
		return true;
	}
}
