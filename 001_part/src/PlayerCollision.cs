/*
 * On each collision, pushes the other rigidbody with 100 units of force against every contact
 * normal, once per contact.
 */
using UnityEngine;

[System.Serializable]
public class PlayerCollision : MonoBehaviour {

	public virtual void OnCollisionEnter (Collision collision) 
	{
		foreach(ContactPoint contact in collision.contacts)
		{
			if(collision.rigidbody)
				collision.rigidbody.AddForce(contact.normal * -100f);
		}
	}
}
