/*
 * Puts this object's direct children in a static list; each Start clears it first, so the last set
 * to start wins.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ObstacleSet : MonoBehaviour
{
	[NonSerialized]
	public static ArrayList ObstacleList = new ArrayList();

	public virtual void Start ()
	{
		ObstacleList.Clear();
		foreach (Transform tfrm in transform)
			ObstacleList.Add(tfrm);
	}
}
