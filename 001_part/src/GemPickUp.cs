/*
 * When a player-tagged collider enters, credits the game controller with gems, plays the pickup
 * sound scaled by SFX volume, and destroys itself.
 */
using UnityEngine;

public class GemPickUp : MonoBehaviour {
	
	public int	amount;
	
	public AudioClip	SoundOnPickup;
	
	public void Start()
	{
		// Replaces any inspector value with 1.
		amount 		= 1;
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag("FPSPlayer") || other.gameObject.CompareTag("Player"))
		{
			GameController.Controller.SendMessage("GetGem", amount);
			
			AudioSource.PlayClipAtPoint(SoundOnPickup, transform.position, 0.9f * SoundManager.GetSFXVolume());
			
			Destroy(this.gameObject);
		}
	}
}
