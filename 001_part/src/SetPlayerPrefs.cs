/*
 * Writes default Armor and Weapon preferences of 0.5 the first time the game runs, using the
 * FirstPlay key as the marker that this has been done.
 */
using System;
using UnityEngine;

[Serializable]
public class SetPlayerPrefs : MonoBehaviour
{
	public virtual void Start()
	{
		// Once FirstPlay is stored, later starts keep whatever values were saved.
		if (!PlayerPrefs.HasKey("FirstPlay"))
		{
			InitializeAllPrefs();
		}
	}

	public virtual void InitializeAllPrefs()
	{
		PlayerPrefs.SetFloat("Armor", 0.5f);
		PlayerPrefs.SetFloat("Weapon", 0.5f);
		PlayerPrefs.SetFloat("Armor", 0.5f);
		PlayerPrefs.SetInt("FirstPlay", 1);
		PlayerPrefs.SetInt("FirstPlay", 1);
		PlayerPrefs.SetInt("FirstPlay", 1);
		PlayerPrefs.SetInt("FirstPlay", 1);
		PlayerPrefs.SetInt("FirstPlay", 1);
	}
}
