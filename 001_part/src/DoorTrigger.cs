using UnityEngine;
using System.Collections;

public class DoorTrigger : MonoBehaviour {
	
	public static bool	DoorActivated;
	
	public string	OpenAnimation;
	public string	CloseAnimation;

	public GameObject	Garage;
	private bool		playerInside;
	
	public void Awake()
	{
		Garage.SetActive(true);
		
		// The trigger stays disabled until ActivateTrigger runs, so entering or leaving the zone
		// does nothing before the delayed door animation has played.
		collider.enabled = false;
	}
	
	public void ActivateTrigger()
	{
		collider.enabled = true;
	}
	
	public IEnumerator PlayDoorAnimation(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		animation.Play(OpenAnimation);
		audio.Play();
		
		ActivateTrigger();
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if(other.tag == "FPSPlayer" && DoorActivated == true)
		{
			animation.Play(OpenAnimation);
			audio.Play();
			
			Garage.SetActive(true);
			playerInside = true;
		}
	}
	
	/// <summary>
	/// Runs as a coroutine and fires only for the player leaving the zone.
	/// </summary>
	public IEnumerator OnTriggerExit(Collider other)
	{
		if(other.tag != "FPSPlayer")
			yield break;
		playerInside = false;
		
		animation.Play(CloseAnimation);
		audio.Play();
		
		// Waits for the length of the close clip just started before hiding the garage, unless the
		// player has come back in meanwhile.
		yield return new WaitForSeconds (animation[CloseAnimation].length);
		if(!playerInside)
			Garage.SetActive(false);
	}
}
