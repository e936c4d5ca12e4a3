/*
 * Shows one more crate or barrel prop for each resource message. Start hides every prop and
 * subscribes to the gameplay channel, and _AddResource turns on the next hidden crate for minerals
 * or the next barrel for gas.
 */
using System;
using UnityEngine;

[Serializable]
public class CrateStack : MonoBehaviour
{
	public GameObject[] metalCrates;

	public GameObject[] gasBarrels;

	private int currentCrate = 0;

	private int currentBarrel = 0;

	public virtual void Start()
	{
		for (int i = 0; i < metalCrates.Length; i++)
		{
			metalCrates[i].SetActive(false);
		}
		for (int j = 0; j < gasBarrels.Length; j++)
		{
			gasBarrels[j].SetActive(false);
		}
		Messenger.use.Listen("gameplay", this);
	}

	/// <summary>
	/// The counters only grow, so once all props of a kind are visible, further messages of that
	/// kind change nothing. Structure and repair messages are ignored.
	/// </summary>
	public virtual void _AddResource(MessageAddResource msg)
	{
		BuildType type = msg.type;
		if (type == BuildType.STRUCTURE)
		{
			return;
		}
		if (type == BuildType.MINERAL)
		{
			if (currentCrate < metalCrates.Length)
			{
				metalCrates[currentCrate].SetActive(true);
				currentCrate++;
			}
		}
		else if (type == BuildType.GAS)
		{
			if (currentBarrel < gasBarrels.Length)
			{
				gasBarrels[currentBarrel].SetActive(true);
				currentBarrel++;
			}
		}
		else if (type == BuildType.REPAIR)
		{
		}
	}
}
