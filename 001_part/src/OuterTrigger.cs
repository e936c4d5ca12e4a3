/*
 * Relays its trigger enter and exit events to Parent as OuterTriggerEnter and OuterTriggerExit
 * messages.
 */
using UnityEngine;

[System.Serializable]
public class OuterTrigger : MonoBehaviour {

	public GameObject Parent;
	
	public virtual void OnTriggerEnter () 
	{
		Parent.SendMessage("OuterTriggerEnter");
	}
	
	public virtual void OnTriggerExit () 
	{
		Parent.SendMessage("OuterTriggerExit");
	}
}
