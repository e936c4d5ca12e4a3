/*
 * Drives four IK foot targets for a walking beetle, handling one leg per frame in turn. Update
 * finds a leg's ideal spot from the root offset and a downward ground ray. When the foot has
 * drifted beyond a speed-dependent threshold, Update starts a Step coroutine that arcs the foot
 * there and then triggers dirt and noise effects. LimbsStepping allows one step per leg at a time,
 * and StrikeTarget cancels every step and clears those flags. The summed tiltWeight is pushed to
 * the GiantBeetle controller each frame.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class BeetleLegManager : MonoBehaviour
{
	
	private GiantBeetle aiController;
	
	public Transform body;
	public Transform root;
	public IkLimb[] ikLeg;
	public Transform[] target;
	public Transform[] joint;
	public float[] maxDistance;
	public float[] currentDistance;
	public float[] minDistance;
	public float[] attackDistance;
	public Vector3[] offset;
	public float[] groundOffset;
	public Vector3[] tiltWeight;
	public Vector3[] tiltAmount;
	public Vector3[] StompOffset;
	public float stepSpeed = 2.0f;
	public float stepHeight = 5.0f;
	public float lerpMod = 5.0f;
	public float[] offsetIntoGround;
	public float[] stepTimeOffsets;
	public float[] tackleStepTimeOffsets;
	public AnimationCurve yOffset;
	public Transform[] stompHandLocations;
	public bool DebugMode = false;
	
	/// <summary>
	/// These arrays, like LimbsStepping and m_Offset, are fixed at four entries, so offset, target,
	/// tiltWeight and the other per-leg arrays need at least four entries.
	/// </summary>
	Vector3[] idealPosition = new Vector3[4];
	Vector3[] idealJointPosition = new Vector3[4];	
	
	// demoLegMode stuff
	float nextStep;
	int currentLeg;
	float randomSeed;	
	public float AttackRandomCoefficent = 5.0f;
	public float AttackStepSpeed = 6.0f;
	public float AttackStepHeight = 10.0f;
	public float AttackShake = 20.0f;
	bool inAttackMode; // not used yet
	
	bool inStrike;
	Vector3 StrikeTargetPos;
	Vector3 m_RootEulerAngles;
	float StompTime;
	float StompTimeAmount;
	
	bool[] LimbsActive; // holds true or false for each limb
	bool[] LimbsStepping = new bool[4]; // true while a leg's Step runs
	
	bool m_RunningForward;
	Vector3[] m_Offset = new Vector3[4];
		
	public LayerMask layermask; // ignore robot layers.
	public LayerMask hiveLayerMask;
	Vector3 hitPoint;

	float m_InGroundOffset;
	
	//stats for leg controller
	float stepTimeOffset;
	
	Vector3 origPos = Vector3.zero;
	
	bool isStomping;
	public virtual void SetToHiveAI ()//Sets the AI to the hive AI
	{
		layermask = hiveLayerMask;	
	}
	
	public virtual void RunningForward (bool  running)
	{
		m_RunningForward = running;	
	}

	public virtual void Start ()
	{
		randomSeed = UnityEngine.Random.value;	
		m_RootEulerAngles = transform.root.rotation.eulerAngles;
		aiController = (GiantBeetle) transform.parent.gameObject.GetComponent(typeof(GiantBeetle));
				
		LimbsActive = new bool[4];
		
		
		// Update and InitializeLegs read these four copies, not the inspector offsets.
		for(int i = 0; i < m_Offset.Length; i++) 
			m_Offset[i] = offset[i];
		
		for (int i = 0; i < currentDistance.Length; i ++)	
			currentDistance[i] = minDistance[i];
		
		for(int i = 0; i < 4; i++)
		{
			LimbsActive[i] = true;
	
		}
		
		aiController.stepOffsetNormal = tiltWeight[0]+tiltWeight[1]+tiltWeight[2]+tiltWeight[3];

		// Puts every foot on the ground at its ideal spot straight away, rather than leaving feet
		// wherever the targets sat in the scene.
		InitializeLegs();		
	}
	
	public virtual void Update ()
	{	
		// The threshold grows with speed. Mathf.Lerp clamps its factor, so a squared speed of 10
		// or more gives the full maxDistance, and a squared speed of 2.5 gives a quarter of the
		// way from min to max.
		currentDistance[currentLeg] = Mathf.Lerp(minDistance[currentLeg],maxDistance[currentLeg], root.rigidbody.velocity.sqrMagnitude/10);
		// The counter advances here, so the ideal spot, ray and step below belong to the next leg,
		// not the one whose threshold was just set.
		currentLeg++;
		if (currentLeg > target.Length -1){
			currentLeg = 0;
		}
		
		// StompTime grows at twice real time, so StartStomp(3) ends after about 1.5 seconds, and
		// the end also resets stepHeight to 6.
		if(StompTime > StompTimeAmount){
			stepHeight = 6.0f;
			StompTime = 0.0f;
			isStomping = false;
		}
			
		if(isStomping){
			StompTime += Time.deltaTime*2.0f;
			// While stomping, each ideal spot is jittered by up to 7 units in any direction before
			// the ground ray.
			idealPosition[currentLeg] = root.position + (root.TransformDirection(m_Offset[currentLeg])) + UnityEngine.Random.insideUnitSphere * 7.0f;
		}
		else{
			idealPosition[currentLeg] = root.position + (root.TransformDirection(m_Offset[currentLeg]));
		}
		
		//raycast for setting the height of each leg.
		RaycastHit hit = new RaycastHit();
		// The ray is cast from 50 units above the spot so that ground higher than the root is
		// still found; with no hit, the spot keeps its offset height.
		if(Physics.Raycast((idealPosition[currentLeg] + (Vector3.up * 50)), -Vector3.up, out hit, Mathf.Infinity, layermask))
		{
			if(DebugMode) Debug.DrawLine(idealPosition[currentLeg] + (Vector3.up * 50), hit.point, Color.white); // debug raycast showing direction.
			idealPosition[currentLeg].y = (hit.point.y - groundOffset[currentLeg]);		
				
			hitPoint = hit.point;
		}

		
		float distance = (Vector3.Distance(target[currentLeg].position, idealPosition[currentLeg]));
		
		
		// A new step starts whenever the foot is too far from its ideal spot, and in ragdoll on
		// every visit, once the leg's last step has landed.
		if (!LimbsStepping[currentLeg] && (distance > currentDistance[currentLeg] || aiController.state == State.RAGDOLL))
			StartCoroutine(Step(target[currentLeg], idealPosition[currentLeg],false,false,currentLeg));
		
		aiController.stepOffsetNormal = tiltWeight[0]+tiltWeight[1]+tiltWeight[2]+tiltWeight[3];
	}
	
	public virtual void InitializeLegs (){
		
			for (int i = 0; i < idealPosition.Length; i ++)
			{
				idealPosition[i] = root.position + (root.TransformDirection(m_Offset[i]));
				RaycastHit hit = new RaycastHit();
				if(Physics.Raycast((idealPosition[i] + (Vector3.up * 50)), -Vector3.up, out hit, Mathf.Infinity, layermask))
				{
					Debug.DrawLine(idealPosition[i] + (Vector3.up * 50), hit.point, Color.white); // debug raycast showing direction.
					idealPosition[i].y = (hit.point.y - groundOffset[i]);
					hitPoint = hit.point;
				}
				
				target[i].position = idealPosition[i]; // set leg heights according to real time raycast
			}
	}
		
	/// <summary>
	/// Moves a foot over 1/stepSpeed seconds (0.5 s at the default 2). The foot follows a straight
	/// blend from its start to idealPosition, a struct copied when the step began, raised along
	/// root.up by the yOffset curve times stepHeight.
	/// </summary>
	public virtual IEnumerator Step (Transform target, Vector3 idealPosition, bool  isStrike, bool  microDelay, int currentLeg){

		float stepProgress = 0;
		LimbsStepping[currentLeg] = true;
		
		Vector3 startPos = target.position;
		
		Vector3 stepDir = idealPosition-startPos;
		stepDir.Normalize();
		
		
		while(stepProgress < 1){
			
			stepProgress += Time.deltaTime * stepSpeed;
			Vector3 stepmovement = Vector3.Lerp(startPos, idealPosition , stepProgress);
			stepmovement += root.up * yOffset.Evaluate(stepProgress)*stepHeight;
			
			// This leg's tilt ramps from zero to tiltAmount as the step runs, and Update sums the
			// four legs' tilts into stepOffsetNormal.
			tiltWeight[currentLeg] = tiltAmount[currentLeg]*stepProgress;
			
			target.position = stepmovement;
			
			if(stepProgress >= 1){
				break;
			}
			
			yield return null;
		}
		// Cleared once the foot lands, so Update can start this leg's next step on a later frame.
		LimbsStepping[currentLeg] = false;
		
		//make ground dirt spawner	
		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast((target.position + (Vector3.up * 10)), -Vector3.up, out hit, Mathf.Infinity, layermask))
		{
			ArrayList dirtSpawn = new ArrayList();
			dirtSpawn.Add(hit.point);
			dirtSpawn.Add(hit.normal);
			LevelManager.FXManager.SendMessage("DirtHitCrab",dirtSpawn,SendMessageOptions.DontRequireReceiver);
			if(LevelManager.NoiseController != null)//noise
				LevelManager.NoiseController.SendMessage("NoiseTimed",0.1f,SendMessageOptions.DontRequireReceiver);
		}
		
		ikLeg[currentLeg].SetHandRotation();
	}
	
	public virtual void  AttackMode ( bool val){
		inAttackMode = val;	
	}
	
	/// <summary>
	/// The strike spot is strikePos moved by a random horizontal offset of up to
	/// AttackRandomCoefficent units, while origPos keeps the plain point for the gizmos.
	/// </summary>
	public virtual void StrikeTarget ( Vector3  strikePos){
		inStrike = true;
		origPos = strikePos;
		Vector3 randomOffset = UnityEngine.Random.insideUnitSphere * AttackRandomCoefficent;
		randomOffset.y = 0; // negate the height
		StrikeTargetPos = strikePos + randomOffset;
		StopAllCoroutines(); // stop any previous steps.
		// Stopped coroutines never reach the line that clears their flag, so a fresh all-false
		// array replaces the flags; otherwise those legs could never step again.
		LimbsStepping = new bool[4];
	}
	
	public virtual void DeactivateLimb (int  id){
		LimbsActive[id] = false;
	}
	
	public virtual void StartStomp ( float time){
		isStomping = true;
		StompTimeAmount = time;
		stepHeight = 8.0f;
		
	}
	
	public virtual void OnDrawGizmos(){
		
		if(DebugMode){//set in the inspector
			// draw offsets
			Gizmos.color = Color.red;
			 for(int i = 0; i < offset.Length; i ++)
			 {
				// Only the x and z of each offset are used, and the sphere is drawn at
				// GiantBeetle.BodyGroundY height.
				Vector3 rayDir = root.right * offset[i].x + root.forward * offset[i].z;
				Vector3 pos = root.position;
				pos.y = GiantBeetle.BodyGroundY;
				Gizmos.DrawSphere(pos + rayDir, 2);
			 }
			//draw sphere around target for distance from leg to move indicator
			Gizmos.color = Color.yellow;
			for(int i = 0; i < currentDistance.Length; i ++)
				DebugExtension.DrawCircle(target[i].position, Vector3.up, new Color(1, 0.5f, 0.0f, 1.0f),currentDistance[i]);
			//draw offset spheres indicating target destination 
			for(int i = 0; i < idealPosition.Length; i++)		
				if (idealPosition[i] != null)
					Gizmos.DrawSphere(idealPosition[i], 2);
			
		 	//draw attack line
			if(origPos != Vector3.zero){
				Gizmos.color = Color.red;
				Gizmos.DrawSphere(origPos, 1);
				Gizmos.color = Color.green;
				Gizmos.DrawSphere(StrikeTargetPos, 1);
			}
		}
	}
}
