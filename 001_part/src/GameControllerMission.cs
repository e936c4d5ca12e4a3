using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The mission's end and progress events: death, the survival timeout, take-off, structure
/// repairs and the resources the droids deliver.
/// </summary>
public partial class GameController
{
	/// <summary>
	/// Title and tip come from the survival or regular lists by cause; a health death from
	/// suffocation uses the oxygen list. Runs once: the player stays dead until the level reloads,
	/// and not at all once the mission is cleared.
	/// </summary>
	public virtual void DeathSequence(ECauseOfDeath cause, bool hurtFromNoOxygen)
	{
		if(IsPlayerDead || missionCleared)
			return;
		IsPlayerDead = true;
		InputManagerFPS.IsPlayerDead = true;
		new MessagePlayerDead();
		
		bool survival = gameType == MissionType.SURVIVE_HIVE || gameType == MissionType.SURVIVE_AREA;
		List<string> titles;
		AudioSource deathSFX;
		switch(cause)
		{
			case ECauseOfDeath.AMMO:
				titles = survival? SurvivalAmmo : RegularAmmo;
				deathSFX = ammoPlayerFailSFX;
			break;
			case ECauseOfDeath.FUEL:
				titles = survival? SurvivalFuelDeath : RegularFuelDeath;
				deathSFX = ammoPlayerFailSFX;
			break;
			default:
				if(hurtFromNoOxygen)
					titles = survival? SurvivalOxygenDeath : RegularOxygenDeath;
				else
					titles = survival? SurvivalHealthDeath : RegularHealthDeath;
				deathSFX = hurtFromNoOxygen? O2PlayerDieSFX : MonsterPlayerDieSFX;
			break;
		}
		List<string> tips = survival? SurvivalTips : RegularTips;
		string title = titles.Count > 0? titles[Random.Range(0,titles.Count)] : string.Empty;
		string tip = tips.Count > 0? tips[Random.Range(0,tips.Count)] : string.Empty;
		if(survival)
		{
			Survivaltitle = title;
			SurvivalTip = tip;
		}
		else
		{
			Regulartitle = title;
			RegularTip = tip;
		}
		
		if(deathSFX != null)
			deathSFX.Play();
		if(deathbg != null)
			deathbg.SetActive(true);
		StartCameraEndEffect();
		StartCoroutine("Scoring",true);
		InputManager.Kill();
		if(cause == ECauseOfDeath.HEALTH && Vehicle != VehicleState.FOOT)
			PlayerTransform.SendMessage("ExplodeVehicle", true); // the wreck blows up (running dry is OutOfGas)
	}
	
	/// <summary>
	/// The survival timer ran out; UpdateSurvivalTimer has already set Survivaltitle. Ends the
	/// round like a death, without a death sound; the pay is survivalCreditsEarned.
	/// </summary>
	public virtual void SurvivalEndEvent()
	{
		if(IsPlayerDead)
			return;
		IsPlayerDead = true;
		InputManagerFPS.IsPlayerDead = true;
		
		if(SurvivalTips.Count > 0)
			SurvivalTip = SurvivalTips[Random.Range(0,SurvivalTips.Count)];
		if(deathbg != null)
			deathbg.SetActive(true);
		StartCameraEndEffect();
		StartCoroutine("Scoring",true);
		InputManager.Kill();
	}
	
	/// <summary>
	/// Started by TakeOff once the door closes: a 10 s countdown calling the player back, then the
	/// dropship leaves and the mission ends as cleared.
	/// </summary>
	public virtual IEnumerator TakeOffCoroutine()
	{
		if(ReturnToDropShipSFX != null)
			ReturnToDropShipSFX.Play();
		for(int i = 10; i > 0; i--)
		{
			Text_CountDown.Text = string.Empty+i;
			yield return new WaitForSeconds(1);
		}
		Text_CountDown.Text = string.Empty;
		NotificationManager.Dismiss();
		if(DropShipSFX != null)
			DropShipSFX.Play();
		MissionCleared();
	}
	
	/// <summary>
	/// Sent by a structure once repaired. Each structure's flag is kept by its Id.
	/// </summary>
	public virtual void UpdateStructureMission()
	{
		foreach(StructureController structure in FindObjectsOfType(typeof(StructureController)))
		{
			if(structure.Id >= 0 && structure.Id < structureProgress.Length)
				structureProgress[structure.Id] = structure.State == StructureState.ONLINE;
		}
		StructureRepaired();
		GetStructurePOI();
	}
	
	/// <summary>
	/// A droid's delivery to the dropship, shown like GetGem shows the gems.
	/// </summary>
	public virtual void _AddResource(MessageAddResource msg)
	{
		switch(msg.type)
		{
			case BuildType.MINERAL:
				LevelMinerals += msg.amount;
				for(int i = 0; i < Text_MineralsGathered.Length; i++)
					Text_MineralsGathered[i].Text = string.Empty+LevelMinerals;
			break;
			case BuildType.GAS:
				LevelGas += msg.amount;
				for(int i = 0; i < Text_GasGathered.Length; i++)
					Text_GasGathered[i].Text = string.Empty+LevelGas;
			break;
		}
	}
}
