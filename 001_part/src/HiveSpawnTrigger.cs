/*
 * Marks an area that reports itself to SpawnEvent.Me with a HiveTriggerActivated message the first
 * time an FPSPlayer-tagged collider enters. Callers then draw spawn points in turn for each
 * creature kind the flags allow, and each draw lowers the remaining count.
 */
using System;
using UnityEngine;

[Serializable]
public class HiveSpawnTrigger : MonoBehaviour
{
	public Transform[] spawnPoints;

	private int nextSpwn;

	public bool tripped;

	private float nextSpawnTime;

	public float percentageOfOverall;

	public int amountToSpawn;

	public bool beetleAllowed;

	public bool mosquitoAllowed;

	public bool crabAllowed;

	public bool giantBeetleAllowed;

	public HiveSpawnTrigger()
	{
		beetleAllowed = true;
		mosquitoAllowed = true;
		crabAllowed = true;
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (!tripped && other.CompareTag("FPSPlayer"))
		{
			tripped = true;
			SpawnEvent.Me.SendMessage("HiveTriggerActivated", this);
		}
	}

	/// <summary>
	/// Walks spawnPoints in order and wraps around, so with 3 points the index goes 0, 1, 2, 0.
	/// Each call also decrements amountToSpawn, so the count can drop below zero if draws continue.
	/// </summary>
	private Transform GetNextSpawnPoint()
	{
		Transform result = spawnPoints[nextSpwn];
		nextSpwn = (nextSpwn + 1) % spawnPoints.Length;
		amountToSpawn--;
		return result;
	}

	/// <summary>
	/// A disallowed kind returns null without advancing the index or spending count.
	/// </summary>
	public virtual Transform TrySpawnBeetle()
	{
		return (!beetleAllowed) ? null : GetNextSpawnPoint();
	}

	public virtual Transform TrySpawnMosquito()
	{
		return (!mosquitoAllowed) ? null : GetNextSpawnPoint();
	}

	public virtual Transform TrySpawnCrab()
	{
		return (!crabAllowed) ? null : GetNextSpawnPoint();
	}

	public virtual Transform TrySpawnGiantBeetle()
	{
		return (!giantBeetleAllowed) ? null : GetNextSpawnPoint();
	}

	public virtual void SetSpawnCount(int amt)
	{
		amountToSpawn = amt;
	}

	public virtual int GetSpawnCount()
	{
		return amountToSpawn;
	}

	public virtual void SetNextSpawnTime(float spawnTime)
	{
		// The next time falls between half and double the interval from now: spawnTime 4 gives
		// Time.time plus 2 to 8 seconds.
		nextSpawnTime = Time.time + UnityEngine.Random.Range(spawnTime * 0.5f, spawnTime * 2);
	}

	public virtual float GetNextSpawnTime()
	{
		return nextSpawnTime;
	}

	/// <summary>
	/// Only tripped is cleared, so the next player entry reports again while the index, count and
	/// time stay as they were.
	/// </summary>
	public virtual void Reset()
	{
		tripped = false;
	}

	public virtual void Main()
	{
	}
}
