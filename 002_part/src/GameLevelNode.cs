/*
 * A selectable mission marker. ActivateMission stores the mission type and rewards, marks the node
 * selectable, sends colour and timing settings to its mission object and hides the shadow
 * projector. SelectMission punches the node's scale and writes its type to the garage controller's
 * static GameType. Deactivate shows the shadow projector again.
 */
using UnityEngine;

public class GameLevelNode : MonoBehaviour 
{
	public GameObject RegularCallout;
	public GameObject SurvivalCallout;
	public GameObject BossCallout;
	public bool CanSelect;
	public string name = "Level 1";
	public string levelToLoad;
	public int rewardCredit = 500;
	public int rewardGem = 50;
	public Texture2D descriptionImage;
	public MissionType type;
	public GameObject missionObj;
	public Color defaultMissionColor;
	public GameObject shadowProjector;



	public void NonActive()
	{
		CanSelect = true;
		// SendMessage calls the named method on every component of missionObj; with the default
		// options Unity logs an error if no component has that method.
		missionObj.SendMessage("SetColorStart", Color.red);
		missionObj.SendMessage("SetColorEnd", new Color(1, 0.7f, 0));
		missionObj.SendMessage("SetStep", true);
		missionObj.SendMessage("SetDuraction", 0.2f);
		shadowProjector.SetActive(false);
	}

	public void ActivateMission(MissionType newType, int newCredits, int newGems)
	{
		// These settings are the same ones NonActive sends, so an activated node looks the same as
		// one set up by NonActive.
		missionObj.SendMessage("SetColorStart", Color.red);
		missionObj.SendMessage("SetColorEnd", new Color(1, 0.7f, 0));
		missionObj.SendMessage("SetStep", true);
		missionObj.SendMessage("SetDuraction", 0.2f);
		shadowProjector.SetActive(false);

		CanSelect = true;
		type = newType;
		rewardCredit = newCredits;
		rewardGem = newGems;
	}


	public void SelectMission()
	{
		iTween.PunchScale(gameObject, Vector3.one * 0.4f, 0.4f);

		// GameType is static, so the chosen type stays set after this node or scene goes away.
		GUIControllerGarage.GameType = type;
	}

	public void Deactivate()
	{	
		shadowProjector.SetActive(true);
	}
}
