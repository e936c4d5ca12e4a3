/*
 * Warns the player through the game controller, with one message for entering the trigger and
 * another for hitting the solid boundary, and draws the box in the editor.
 */
using UnityEngine;

public class LevelEdgeTrigger : MonoBehaviour {
	
	public void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("FPSPlayer"))
			GameController.Controller.SendMessage("ShowWarning", "Leaving Mission Zone");
	}
	
	public void OnCollisionEnter(Collision col)
	{
		if(col.gameObject.CompareTag("Player") || col.gameObject.CompareTag("FPSPlayer"))
			GameController.Controller.SendMessage("ShowWarning", "Boundary Reached");
	}
	
	public void OnDrawGizmos()
	{
		// Needs a BoxCollider here; the matrix carries position, rotation and scale, so Col.size
		// is drawn in local units at the transform's origin.
		BoxCollider Col = (BoxCollider)this.gameObject.GetComponent(typeof(BoxCollider)); 
		
		Matrix4x4 cubeTransform = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
		
		Gizmos.matrix = cubeTransform;
		
		Gizmos.color = new Color (0.2f, 0.2f, 0.2f, 0.2f);
		Gizmos.DrawCube(Vector3.zero, Col.size);
	}
}
