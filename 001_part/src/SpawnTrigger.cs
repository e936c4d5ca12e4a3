/*
 * Picks one of the myTextFile assets at random. For each data row it appends six comma-separated
 * fields to shared static arrays and instantiates SpawnPrefab at this object's position. The
 * arrays are static, so rows from every call and every instance build up in one shared set of
 * lists.
 */
using System;
using UnityEngine;

[Serializable]
public class SpawnTrigger : MonoBehaviour
{
	public TextAsset[] myTextFile;

	/// <summary>
	/// Each of these static arrays holds one string per row, so entry n across all six describes
	/// the same row. Nothing here clears them.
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
		TriggerActive = false;
		// Random.Range with integer bounds excludes the upper bound, so any index from 0 to Length
		// minus 1 can be chosen.
		int fileIndex = UnityEngine.Random.Range(0, myTextFile.Length);
		char separator = "\n"[0];
		// Lines are split on newline only, so in a file with carriage-return line ends every row
		// except the last keeps a carriage return on its final field.
		string[] lines = myTextFile[fileIndex].text.TrimEnd().Split(separator);
		// The first line of the file is skipped; trailing line ends are trimmed first, so no blank
		// last line is read, and every later line must hold at least six comma-separated fields.
		for (int i = 1; i < lines.Length; i++)
		{
			char fieldSeparator = ","[0];
			string[] fields = lines[i].Split(fieldSeparator);
			// Fields are stored as raw strings, and no conversion to numbers happens here.
			SpawnTime.Push(fields[0]);
			SpawnType.Push(fields[1]);
			SpawnAmount.Push(fields[2]);
			SpawnLocation.Push(fields[3]);
			SpawnColor.Push(fields[4]);
			SpawnDirection.Push(fields[5]);
			// One prefab instance is made per row, all at the same position with no rotation.
			Transform spawned = (Transform)UnityEngine.Object.Instantiate(SpawnPrefab, transform.position, Quaternion.identity);
			SpawnEvent spawnEvent = (SpawnEvent)spawned.gameObject.GetComponent(typeof(SpawnEvent));
		}
	}
}
