/*
 * Hands out this component's spawn transforms in round-robin order, but only for enemy kinds whose
 * allow flag is set, and keeps a remaining spawn count and a randomized next spawn time.
 */
using System;
using UnityEngine;

[Serializable]
public class HiveSpawnPoint : MonoBehaviour
{
	public Transform[] spawnPoints;

    private int nextSpwn;
    private float nextSpawnTime;

    public float percentageOfOverall;

    public int amountToSpawn;

    public bool beetleAllowed = true;
    public bool mosquitoAllowed = true;
    public bool crabAllowed = true;
    public bool giantBeetleAllowed = false;

    private Transform GetNextSpawnPoint()
    {
        Transform p = spawnPoints[nextSpwn];
        // The index wraps modulo the array length, so with 3 points it cycles 0, 1, 2, 0.
        nextSpwn = (nextSpwn + 1) % spawnPoints.Length;
        amountToSpawn--;
        return p;
    }

    public virtual Transform TrySpawnBeetle()
    {
        // A disallowed kind returns null and leaves both the index and the count unchanged.
        return beetleAllowed ? GetNextSpawnPoint() : null;
    }

    public virtual Transform TrySpawnMosquito()
    {
        return mosquitoAllowed ? GetNextSpawnPoint() : null;
    }

    public virtual Transform TrySpawnCrab()
    {
        return crabAllowed ? GetNextSpawnPoint() : null;
    }

    public virtual Transform TrySpawnGiantBeetle()
    {
        return giantBeetleAllowed ? GetNextSpawnPoint() : null;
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
        // The delay is drawn between half and double the given time, so 10 gives 5 to 20 seconds
        // from now.
        nextSpawnTime = Time.time + UnityEngine.Random.Range(spawnTime * 0.5f, spawnTime * 2);
    }

    public virtual float GetNextSpawnTime()
    {
        return nextSpawnTime;
    }
}
