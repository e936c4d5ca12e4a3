using System;
using UnityEngine;

/// <summary>
/// Loads one randomly picked wave file and spawns one prefab per data row.
/// </summary>
[Serializable]
public class SpawnTrigger : MonoBehaviour
{
	public TextAsset[] myTextFile;

	/// <summary>
	/// These lists are static and shared by every trigger; this method only appends to them.
	/// </summary>
	[NonSerialized]
	public static UnityScript.Lang.Array SpawnTime = new UnityScript.Lang.Array();

	[NonSerialized]
	public static UnityScript.Lang.Array SpawnType = new UnityScript.Lang.Array();

	[NonSerialized]
	public static UnityScript.Lang.Array SpawnAmount = new UnityScript.Lang.Array();

	[NonSerialized]
	public static UnityScript.Lang.Array SpawnLocation = new UnityScript.Lang.Array();

	[NonSerialized]
	public static UnityScript.Lang.Array SpawnColor = new UnityScript.Lang.Array();

	[NonSerialized]
	public static UnityScript.Lang.Array SpawnDirection = new UnityScript.Lang.Array();

	public Transform SpawnPrefab;

	public Transform[] SpawnPoint;

	public Transform[] MoneyPrefab;

	private bool TriggerActive = true;

	public virtual void Start()
	{
		TriggerActive = true;
	}

	public virtual void SpawnEnemies()
	{
		// Cleared before parsing, so the trigger is marked used even if a row fails.
		TriggerActive = false;
		int num = UnityEngine.Random.Range(0, myTextFile.Length);
		char separator = "\n"[0];
		string[] array = myTextFile[num].text.TrimEnd().Split(separator);
		// The first line of the file is skipped; trailing line ends are trimmed first, so no blank
		// last line is read, and every later line must hold at least six comma-separated fields.
		for (int i = 1; i < array.Length; i++)
		{
			char separator2 = ","[0];
			string[] array2 = array[i].Split(separator2);
			SpawnTime.Push(array2[0]);
			SpawnType.Push(array2[1]);
			SpawnAmount.Push(array2[2]);
			SpawnLocation.Push(array2[3]);
			SpawnColor.Push(array2[4]);
			SpawnDirection.Push(array2[5]);
			Transform spawned = (Transform)UnityEngine.Object.Instantiate(SpawnPrefab, transform.position, Quaternion.identity);
			SpawnEvent spawnEvent = (SpawnEvent)spawned.gameObject.GetComponent(typeof(SpawnEvent));
		}
	}
}
