/*
 * Drives procedural leg stepping. At intervals Update picks the next leg in turn and projects that
 * leg's ideal foot spot onto the ground. A Step coroutine then moves the target along an arc when
 * it has strayed too far. StrikeTarget stops running steps and flags a strike, which the next
 * Update turns into moves of legs 0 and 2 onto the strike point. A strike foot landing within 4
 * units of the player builds a hit message, and legs turned off by DeactivateLimb are skipped.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class LegManager : MonoBehaviour
{
	private MechSpiderControllerJS MechSpiderController;

	public Transform body;

	public Transform[] target;

	public float[] maxDistance;

	public float[] attackDistance;

	public Vector3[] offset;

	public float stepSpeed;

	public float stepHeight;

	public float offsetIntoGround;

	public float stepTimeOffset;

	public AnimationCurve yOffset;

	private Vector3[] idealPosition;

	private float nextStep;

	private int currentLeg;

	private float randomSeed;

	public float AttackRandomCoefficent;

	public float AttackStepSpeed;

	public float AttackStepHeight;

	public float AttackShake;

	private bool inAttackMode;

	private bool inStrike;

	private Vector3 StrikeTargetPos;

	private bool[] LimbsActive;

	public LayerMask layermask;

	public LayerMask hiveLayerMask;

	private Vector3 origPos;

	public LegManager()
	{
		stepSpeed = 6f;
		stepHeight = 5f;
		offsetIntoGround = 5f;
		stepTimeOffset = 0.8f;
		// idealPosition and LimbsActive hold four entries, one for each leg index used against
		// target, offset and the distance arrays.
		idealPosition = new Vector3[4];
		AttackRandomCoefficent = 5f;
		AttackStepSpeed = 6f;
		AttackStepHeight = 10f;
		AttackShake = 20f;
		origPos = Vector3.zero;
	}

	public virtual void SetToHiveAI()
	{
		layermask = hiveLayerMask;
	}

	public virtual void Start()
	{
		randomSeed = UnityEngine.Random.value;
		// The controller comes from the parent object, and Update reads its state for the ragdoll
		// case.
		MechSpiderController = (MechSpiderControllerJS)transform.parent.gameObject.GetComponent(typeof(MechSpiderControllerJS));
		LimbsActive = new bool[4];
		for (int i = 0; i < 4; i++)
		{
			LimbsActive[i] = true;
		}
	}

	public virtual void Update()
	{
		RaycastHit hitInfo;
		float distance;
		if (inStrike)
		{
			// Legs 0 and 2 land 2 units to either side of the jittered strike point, then drop to
			// the ground like normal steps.
			idealPosition[0] = StrikeTargetPos + body.right * -2.0f;
			idealPosition[2] = StrikeTargetPos + body.right * 2.0f;
			hitInfo = default(RaycastHit);
			for (int leg = 0; leg <= 2; leg += 2)
			if (Physics.Raycast(idealPosition[leg] + Vector3.up * 50.0f, -Vector3.up, out hitInfo, float.PositiveInfinity, layermask.value))
			{
				idealPosition[leg].y = hitInfo.point.y - offsetIntoGround;
			}
			StartCoroutine(Step(target[0], idealPosition[0], true, false));
			// Leg 2 starts 0.1 s after leg 0 through microDelay.
			StartCoroutine(Step(target[2], idealPosition[2], true, true));
			inStrike = false;
		}
		else if (!(Time.time + randomSeed <= nextStep))
		{
			// A step is due once Time.time plus randomSeed passes nextStep. The seed, between 0
			// and 1, offsets each instance's rhythm, and stepTimeOffset spaces the steps.
			nextStep = Time.time + randomSeed + stepTimeOffset;
			currentLeg++;
			if (currentLeg > target.Length - 1)
			{
				currentLeg = 0;
			}
			// An inactive leg still uses up its turn, because currentLeg and the timer have
			// already advanced.
			if (!LimbsActive[currentLeg])
			{
				return;
			}
			if (MechSpiderController.state == State.RAGDOLL)
			{
				// In ragdoll the spot is scattered by up to 7 units and the leg always steps,
				// which gives flailing.
				idealPosition[currentLeg] = body.position + body.TransformDirection(offset[currentLeg] + UnityEngine.Random.insideUnitSphere * 7.0f);
			}
			else
			{
				idealPosition[currentLeg] = body.position + body.TransformDirection(offset[currentLeg]);
			}
			// The ray is cast down from 50 units above the spot. On a hit the foot sits
			// offsetIntoGround below the surface, and otherwise it keeps its body-relative height.
			if (Physics.Raycast(idealPosition[currentLeg] + Vector3.up * 50.0f, -Vector3.up, out hitInfo, float.PositiveInfinity, layermask.value))
			{
				idealPosition[currentLeg].y = hitInfo.point.y - offsetIntoGround;
			}
			distance = Vector3.Distance(target[currentLeg].position, idealPosition[currentLeg]);
			// In attack mode legs move only beyond attackDistance, and otherwise only beyond
			// maxDistance.
			if (inAttackMode)
			{
				if (!(distance <= attackDistance[currentLeg]))
				{
					StartCoroutine(Step(target[currentLeg], idealPosition[currentLeg], false, false));
				}
			}
			else if (distance > maxDistance[currentLeg] || MechSpiderController.state == State.RAGDOLL)
			{
				StartCoroutine(Step(target[currentLeg], idealPosition[currentLeg], false, false));
			}
		}
	}

	public virtual IEnumerator Step(Transform target, Vector3 idealPosition, bool isStrike, bool microDelay)
	{
		if (microDelay)
		{
			yield return new WaitForSeconds(0.1f);
		}
		float stepProgress = 0f;
		Vector3 startPos = target.position;
		Vector3 stepDir = idealPosition - startPos;
		stepDir.Normalize();
		while (stepProgress < 1f)
		{
			// With stepSpeed 6 a step takes about 1/6 s. Progress can overshoot 1, and Lerp clamps
			// the final position.
			stepProgress += Time.deltaTime * ((!isStrike) ? stepSpeed : AttackStepSpeed);
			Vector3 stepmovement = Vector3.Lerp(startPos, idealPosition, stepProgress);
			// yOffset shapes the arc over progress 0 to 1, scaled along body.up by the step height
			// or the attack height.
			stepmovement += body.up * yOffset.Evaluate(stepProgress) * ((!isStrike) ? stepHeight : AttackStepHeight);
			target.position = stepmovement;
			if (!(stepProgress < 1f))
			{
				break;
			}
			yield return null;
		}
		RaycastHit hit = default(RaycastHit);
		// Outside hive levels, the landing point and normal are sent to the FX manager as
		// DirtHitCrab.
		if (!LevelManager.HiveLevel && Physics.Raycast(target.position + Vector3.up * 10.0f, -Vector3.up, out hit, float.PositiveInfinity, layermask.value))
		{
			ArrayList dirtHit = new ArrayList();
			dirtHit.Add(hit.point);
			dirtHit.Add(hit.normal);
			LevelManager.FXManager.SendMessage("DirtHitCrab", dirtHit, SendMessageOptions.DontRequireReceiver);
		}
		Vector3 targetHit = PlayerOsiris.transform.position;
		// Giving the player position the foot's height makes the 4-unit check horizontal.
		targetHit.y = target.position.y;
		if (isStrike && !(Vector3.Distance(target.position, targetHit) >= 4.0f))
		{
			// The hit direction runs from the parent body to the foot, and the damage is the
			// controller's attackDamage.
			new MessagePlayerHit((target.position - transform.parent.position).normalized, ((MechSpiderControllerJS)transform.parent.gameObject.GetComponent(typeof(MechSpiderControllerJS))).attackDamage, "Crab", AttackShake);
		}
	}

	public virtual void AttackMode(bool val)
	{
		inAttackMode = val;
	}

	public virtual void StrikeTarget(Vector3 strikePos)
	{
		inStrike = true;
		// origPos keeps the unjittered point for the gizmos. The jitter is flattened so that only
		// the horizontal landing spot varies.
		origPos = strikePos;
		Vector3 jitter = UnityEngine.Random.insideUnitSphere * AttackRandomCoefficent;
		jitter.y = 0f;
		StrikeTargetPos = strikePos + jitter;
		// Running steps are cancelled so that older coroutines do not fight the strike moves.
		StopAllCoroutines();
	}

	public virtual void DeactivateLimb(int id)
	{
		LimbsActive[id] = false;
	}

	public virtual void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		for (int i = 0; i < idealPosition.Length; i++)
		{
			if (!RuntimeServices.EqualityOperator(idealPosition[i], null))
			{
				Gizmos.DrawSphere(idealPosition[i], 1.0f);
			}
		}
		// The strike markers appear once a strike has set origPos away from zero.
		if (origPos != Vector3.zero)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(origPos, 1.0f);
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(StrikeTargetPos, 1.0f);
		}
	}

	public virtual void Main()
	{
	}
}
