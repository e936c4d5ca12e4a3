/*
 * Spins the object at Speed times Direction degrees per second, only while a camera can see it.
 */
using UnityEngine;

[System.Serializable]
public class Rotate : MonoBehaviour {

	public int Speed = 30;
	public Vector3 Direction = new Vector3(0,0,0);

	public void Update (){
		// For example, Direction (0,1,0) with Speed 30 gives 30 degrees per second about the y
		// axis.
		transform.Rotate(Direction*Time.deltaTime*Speed);		
	}
	
	public void OnBecameVisible (){
		enabled = true;
	}
	
	public void OnBecameInvisible (){
		enabled = false;
	}		
}
