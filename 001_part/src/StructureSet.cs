/*
 * At start, clears a static list shared by every instance and fills it with this object's direct
 * children, printing the running count after each add.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class StructureSet : MonoBehaviour
{
	[NonSerialized]
	public static ArrayList StructureList = new ArrayList();
		
	public Transform[] Obstacles;

	public virtual void Start ()
	{
		StructureList.Clear();
		foreach (Transform tfrm in transform)
		{
			StructureList.Add(tfrm);
			print(StructureList.Count);
		}
	}

	public virtual void Main ()
	{
	}
}
