/*
 * When its particles hit a Player-tagged object, creates a MessagePlayerHit at this position with
 * a random value from 2 to 4.
 */
using System;
using UnityEngine;
using Rewired;

[Serializable]
public class Spit : MonoBehaviour {
	
	public virtual void OnParticleCollision(GameObject other) {
		if (other.CompareTag("Player")) {
			new MessagePlayerHit(transform.position, UnityEngine.Random.Range(2, 5), "Spit", 20);
		}
	}
}
