/*
 * Reads comma-separated text into eight shared fields, stored as raw strings. LoadFromFile splits
 * the text into lines and skips any row with fewer than two fields. Each remaining row goes to the
 * overridable ParseFields, so each parsed row overwrites the last.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CommonData : System.Object
{
	public object Level;
	public object PlayerLevelRequired;
	public object SpecialRequirement;
	public object CostPower;
	public object CostGas;
	public object CostMinerals;
	public object BuildTime;
	public object BuildNowCost;
	public virtual void ParseCommonFields(string[] Fields)
	{
		// Rows with fewer than eight fields leave every value unchanged, so the last long-enough
		// row wins.
		if (Fields.Length < 8)	return;
		Level = Fields[0];
		PlayerLevelRequired = Fields[1];
		SpecialRequirement = Fields[2];
		CostPower = Fields[3];
		CostGas = Fields[4];
		CostMinerals = Fields[5];
		BuildTime = Fields[6];
		BuildNowCost = Fields[7];
	}
	
	public virtual void ParseFields(string[] Fields)
	{
		ParseCommonFields(Fields);
	}
	
	public virtual void LoadFromFile(TextAsset File)
	{
		String[] LineBreaks = File.text.Split("\n"[0]);
		
		for (int i = 0; i < LineBreaks.Length; i++) 
		{
			String[] Fields = LineBreaks[i].Split(","[0]);
			if (Fields.Length < 2)
			{
				continue;
			}
			
			ParseFields(Fields);
		}
	}
}
