/*
 * A Unity enemy that walks forward and steers sideways toward a point picked each frame. Update
 * runs LookAround, ApplySteering and ApplyMovement in that order. LookAround hugs the ground,
 * picks targetPosition from wall raycasts and stores a steer value, which ApplySteering then uses
 * to turn before ApplyMovement moves forward. TakeDamage lowers hit points and destroys Parent
 * when they run out.
 */
using UnityEngine;


[System.Serializable]
public class Scorpion : MonoBehaviour {

	public GameObject Parent;
	public float HitPoints = 100.0f;
	public float WalkSpeed = 5.0f;
	public float turnSpeed = 30.0f;
	public Transform[] EnemyEye;
	public Transform GroundFeeler;
	public float groundDistance = 0.0f;
	public LayerMask layerMaskGround;
	public LayerMask layerMaskWalls;

	private Vector3 targetPosition;
	private float steer = 1;
	private Transform playerTarget;

	private float WantedRotation;
	private Quaternion WantedRotationQuat;

	public Quaternion DefaultRotation = new Quaternion(0.7f, 0, 0, -0.7f);

	public void Start () {
		// The object named "GAV" must exist when Start runs, and LookAround also reads its
		// rigidbody velocity every frame.
		playerTarget = GameObject.Find("GAV").transform;
	}

	public void Update () {
		LookAround();
		ApplySteering();
		ApplyMovement();
	}

	public void ApplySteering () {
		// steer lies in [-1, 1], so the pivot sits to the right for positive values and to the
		// left for negative ones. For steer = 1, sin(60°) ≈ 0.866 gives an offset of about 3.46.
		// For steer = 0 the offset is 3, but it and the turn angle are both scaled to zero.
		float frontOffset = 3.0f / Mathf.Sin( (90 - steer * 30) * Mathf.Deg2Rad);
		transform.RotateAround(transform.position + transform.right * frontOffset * steer, transform.up, (turnSpeed * Mathf.Rad2Deg) * Time.deltaTime * steer);
	}

	public void ApplyMovement () {
		transform.Translate(Vector3.forward * Time.deltaTime * WalkSpeed);	
	}

	public void LookAround () {

		Vector3 forwardDirection = Vector3.Normalize(transform.TransformDirection (Vector3.forward));
		Vector3 rightDirection = Vector3.Normalize(transform.TransformDirection (Vector3.right));

		Vector3 targetPos = playerTarget.position;
		Vector3 vecToTarget = Vector3.Normalize( targetPos - transform.position );

		float angle = Vector3.Dot(forwardDirection, vecToTarget); 
		float side = Vector3.Dot(rightDirection, vecToTarget);

		float playerSpeed = playerTarget.rigidbody.velocity.magnitude;

		Vector3 playerPrediction = targetPos + playerTarget.TransformDirection(Vector3.forward) * playerSpeed * 2;
		Vector3 playerAlternative = targetPos - playerTarget.TransformDirection(Vector3.forward) * playerSpeed / 2;

		Vector3 playerAlternative2 = targetPos - playerTarget.TransformDirection(Vector3.right) * 30 * Mathf.Sign(side) + playerTarget.TransformDirection(Vector3.forward) * playerSpeed;

		float dist = Vector3.Distance(transform.position, playerTarget.position);

		RaycastHit hit = new RaycastHit();

		Vector3 rightEy = EnemyEye[0].TransformDirection(Vector3.forward);
		Vector3 leftEy = EnemyEye[1].TransformDirection(Vector3.forward);
		Vector3 upEy = EnemyEye[2].TransformDirection(Vector3.forward);

		if (Physics.Raycast(GroundFeeler.position, -GroundFeeler.up, out hit, 30, layerMaskGround)) {

			// Turns the body so its up axis eases toward the ground normal, with forward at right
			// × normal so the heading follows the slope.
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(Vector3.Cross(transform.right, hit.normal), hit.normal), Time.deltaTime * 3);


			// Eases the height toward the ground hit plus groundDistance rather than snapping to
			// it.
			float distY = Mathf.Lerp(transform.position.y, hit.point.y + groundDistance, Time.deltaTime * 3);




			transform.position = new Vector3(transform.position.x, distY, transform.position.z);

		}

		// Each later eye hit overwrites targetPosition, so eye 2 wins over eye 1 and eye 1 over
		// eye 0. With no hit, the previous target stays.
		if (Physics.Raycast(EnemyEye[0].position, rightEy, out hit, 30, layerMaskWalls)) {

			targetPosition = hit.point + hit.normal * 10;	
		}

		if (Physics.Raycast(EnemyEye[1].position, leftEy, out hit, 30, layerMaskWalls)) {

			targetPosition = transform.position + upEy * 30;	
		}

		if (Physics.Raycast(EnemyEye[2].position, upEy, out hit, 30, layerMaskWalls)) {

			targetPosition = transform.position + leftEy * 30;	
		}

		Debug.DrawRay(GroundFeeler.position, -GroundFeeler.up * 30, Color.blue);
		Debug.DrawRay(EnemyEye[0].position, rightEy * 30, Color.green);
		Debug.DrawRay(EnemyEye[1].position, leftEy * 30, Color.green);
		Debug.DrawRay(EnemyEye[2].position, upEy * 30, Color.green);

		Vector3 newTargetVec = Vector3.Normalize( targetPosition - transform.position );

		float newSide = Vector3.Dot(rightDirection, newTargetVec); 
		float newAngle = Vector3.Dot(forwardDirection, newTargetVec);


		Debug.DrawLine(transform.position, targetPosition, Color.blue);

		// A positive dot product means the target lies to the right and the scorpion turns right.
		steer = newSide;
	}

	public void OnDrawGizmos () {
		Gizmos.color = Color.yellow;
		if (targetPosition != null) Gizmos.DrawSphere(targetPosition, 1.0f);
	}

	/// <summary>
	/// hit[0] must be a boxed Vector3. Each call costs 2.5 points, so 100 hit points last 40 calls.
	/// </summary>
	public void TakeDamage (System.Collections.ArrayList hit) {
		Vector3 HitPos = (Vector3)hit[0];
		print ("HIT SCORPION at: " + HitPos );

		HitPoints -= 2.5f;

		print(HitPoints);

		if (HitPoints <= 0) Destroy(Parent);
	}
}
