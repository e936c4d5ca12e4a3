/*
	Player Controller
*/
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerController : MonoBehaviour {
	
	public LayerMask layerMask;
	public GameObject CharacterMesh;
	
	public Transform cameraTarget;

	public Transform attackTarget;

	CharacterController controller;
	
	public float speed = 3f;
	public float rotateSpeed = 3.0f;
	public Camera GameCam;
	
	Vector3 origin = new Vector3(0, 0, 1);
	Vector3 cameraRelativeForward;

	Vector3 moveDirection = Vector3.zero;
	float gravity = 20f;
	
	bool attacking;

	int attackCounter;

	float inputX;
	float inputY;

	float speedX;
	float speedY;

	Vector3 forward = Vector3.zero;
	Vector3 right = Vector3.zero;

	bool attackButtonDown;
	bool canAttack = true;
	
	int attackNumber;
	
	Vector3 p1 = Vector3.zero;
	
	Vector3 TouchWorldPos;
	Vector3 TargetPosition;

	bool Engaged;

	GameObject CurrentEnemy;
	int AttackCounter;

	bool PlayerAttacking;

	// Use this for initialization
	public virtual void Start () {
		controller = (CharacterController)GetComponent(typeof(CharacterController));
		// The target starts at the current position, so the character stays put until the first
		// click.
		TargetPosition = transform.position;
		AttackCounter = 0;
		Engaged = false;
		PlayerAttacking = false;
	}
    
	public virtual void OnDrawGizmos() 
	{
		// Draw a yellow sphere at the transform's position
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere (TargetPosition, 0.1f);
	}

	/// <summary>
	/// Any trigger entry engages the character: the other object becomes CurrentEnemy and walking
	/// stops. The target is reset to the current position, so the character stands still once
	/// disengaged.
	/// </summary>
	public virtual void OnTriggerEnter(Collider other)
	{
		print ("Hit Trigger!");
		print (other.tag);
		GameController.State = GameState.GAME;
		CurrentEnemy = other.gameObject;
		TargetPosition = transform.position;
		Engaged = true;
	}

	/// <summary>
	/// Each call counts one hit and marks the player as attacking for 0.6 seconds. The fifth call
	/// destroys the enemy, resets the count and disengages after a further second.
	/// </summary>
	public virtual IEnumerator AttackEnemy()
	{
		print("HIT ENEMY");
		AttackCounter++;
		PlayerAttacking = true;
		if(AttackCounter > 4)
		{
			Destroy(CurrentEnemy);
			AttackCounter = 0;
			yield return new WaitForSeconds(1.0f);
			GameController.State = GameState.GAME;
			Engaged = false;
		}
		yield return new WaitForSeconds(0.6f);
		PlayerAttacking = false;
	}
	
	public virtual void FixedUpdate () 
	{
			Ray ray = GameCam.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit();

			// While the left button is held, the point under the cursor on layerMask, within 500
			// units, becomes the target.
			if(Input.GetMouseButton(0)) 
			{
				if(Physics.Raycast(ray.origin, ray.direction, out hit, 500, layerMask) )
				{
					TargetPosition = hit.point;
					Debug.DrawLine(ray.origin, hit.point, Color.green);
				}
			}
		float distance = Vector3.Distance(transform.position, TargetPosition);
		// Walks only when more than one unit from the target and not engaged. It turns smoothly
		// toward the target and moves forward at 2.5 units/s with SimpleMove, which also applies
		// gravity.
		if(distance > 1.0f && !Engaged)
		{
			Quaternion desiredRotation = Quaternion.LookRotation((TargetPosition) - transform.position);
			Quaternion smoothRot = Quaternion.Slerp(transform.rotation, desiredRotation, Time.deltaTime * 5);
			transform.rotation = smoothRot;
			Vector3 forward = transform.TransformDirection(Vector3.forward);
			controller.SimpleMove(forward * 2.5f);
		}
			
			// Zeroes pitch and roll, so looking at a higher or lower target turns the character
			// only around the vertical axis.
			int r = 0;
		Quaternion tempX = transform.rotation;
		Vector3 eulerX = tempX.eulerAngles;
		eulerX.x = r;
		tempX.eulerAngles = eulerX;
		transform.rotation = tempX;
			
			int s = 0;
		Quaternion tempZ = transform.rotation;
		Vector3 eulerZ = tempZ.eulerAngles;
		eulerZ.z = s;
		tempZ.eulerAngles = eulerZ;
		transform.rotation = tempZ;
				
	}
}
