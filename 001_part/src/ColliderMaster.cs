/*
 * Holds the hit points of one limb, or of the body, of a large enemy and turns hits into damage,
 * death and gore. A hit arrives as an ArrayList that is read by index and changed in place before
 * being passed on to the controller. It holds the position at 0, a direction at 1 and 4, the hit
 * type at 3 and the damage at 5. The controller's state comes from a GiantBeetle when isBeetle is
 * set, otherwise from a MechSpiderControllerJS.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ColliderMaster : MonoBehaviour
{
	[Header("HP")]

	public int LimbHitPoints;
    public bool isBeetle;

	[Header("References")]

	public GameObject ControllerObj;

	public Transform Ragdoll;

	public GameObject MeshObj;

	[Header("Type of Master Limb")]

	public bool IsBody;

	public LimbSides LimbSide;

	public int HitBonusMultiplierInRagdollMode;

	[Header("Gore FX")]

	public Transform[] Gore;

	[Header("Debug")]

	public int LimbID;
    private int maxBossHealth;
	private GiantBeetle BeetleScript;
    private MechSpiderControllerJS CrabScript;
	private State state;

	private ArrayList tempList;

	public ColliderMaster()
	{
		this.LimbHitPoints = 100;
		this.LimbSide = LimbSides.BODY;
		this.HitBonusMultiplierInRagdollMode = 5;

		tempList = new ArrayList();
	}

	new public virtual void Start()
	{
        // Integer division of equal values gives 1, so the boss bar starts full, e.g. 2000 / 2000
        // = 1.
        if (isBeetle)
        {
            maxBossHealth = LimbHitPoints;
            BeetleScript = (GiantBeetle)ControllerObj.GetComponent(typeof(GiantBeetle));
            GameController.BossHealth = LimbHitPoints / maxBossHealth;
        }
        else
        {        
		    CrabScript = (MechSpiderControllerJS)ControllerObj.GetComponent(typeof(MechSpiderControllerJS));
        }

		Messenger.use.Listen("debug", this);
	}

	public virtual void MonsterHit(ArrayList val)
	{
		string hitTypeText = val[3] as string;
		if (hitTypeText == null)
		{
			hitTypeText = (string)RuntimeServices.Coerce(val[3], typeof(string));
		}

		if (hitTypeText == "missile")
		{
			this.LimbHitPoints = 0;
		}
		else
		{
			// val[5] holds an int or a float (bombs and missiles send floats); UnboxInt32 converts either.
			int damAmount = RuntimeServices.UnboxInt32(val[5]);

            if (!isBeetle)
            {
                state = CrabScript.state;
            }
            else
            {
                state = BeetleScript.state;

            }
			// Only the body gets the ragdoll bonus: with the default multiplier of 5, a 20-point
			// hit takes 100 while the controller is in RAGDOLL.
			if (this.IsBody && (state == State.RAGDOLL))
			{
				this.LimbHitPoints -= damAmount * this.HitBonusMultiplierInRagdollMode;
			}
			else
			{
				this.LimbHitPoints -= damAmount;
			}
		}

		if (this.LimbHitPoints <= 0)
		{
			// A dead body hands off to the controller's KillEnemy; a dead limb hides itself and
			// its mesh, asks the controller to remove it, and broadcasts its LimbID for
			// DeactivateLimb.
			if (this.IsBody)
			{
				Kill((Vector3)val[4], (Vector3)val[0]);
				this.ControllerObj.SendMessage("KillEnemy");
			}
			else
			{
				Kill((Vector3)val[4], (Vector3)val[0]);
				this.gameObject.SetActive(false);
				this.MeshObj.SetActive(false);
				this.ControllerObj.SendMessage("RemoveLimb", this.gameObject);
				this.ControllerObj.BroadcastMessage("DeactivateLimb", this.LimbID);
			}
		}
		else
		{
			// The damage slot is overwritten with the side that was hit, so the controller's
			// TakeDamage gets a LimbSides value at index 5.
			if (!this.IsBody)
			{
				val[5] = this.LimbSide;
			}
			else
			{
				val[5] = LimbSides.BODY;
			}

            
            this.ControllerObj.SendMessage("TakeDamage", val);

            if (isBeetle)
            {
                // Float division gives the share of the bar left, e.g. 1500 / 2000 = 0.75.
                float currHealth = this.LimbHitPoints * 1f / (maxBossHealth * 1f);
                GameController.BossHealth = currHealth;
                print("BossHealth = " + GameController.BossHealth + ", MaxHealth = " + maxBossHealth + ", LimbHitPoints = " + this.LimbHitPoints + ", health = " + currHealth);
            }
		}
	}

	public virtual void Kill(Vector3 heading, Vector3 position)
	{
		// tempList is reused, so BigBloodHit gets position then heading without a new list for
		// each kill.
		tempList.Clear();
		tempList.Add(position);
		tempList.Add(heading);
		LevelManager.FXManager.SendMessage("BigBloodHit", tempList, SendMessageOptions.DontRequireReceiver);

		for (int i = 0; i < this.Gore.Length; i++)
		{
			Transform gOb = (Transform)UnityEngine.Object.Instantiate(this.Gore[i], (position + (UnityEngine.Random.onUnitSphere * 3)), Quaternion.identity);

			gOb.localScale = Vector3.one * this.ControllerObj.transform.localScale.x;

			if (gOb.rigidbody)
			{
				// Random.Range with ints excludes its maximum, so the push scale runs from 4000 to
				// 6999.
				Vector3 forces = (heading + new Vector3(0, 0.65f, 0)) * UnityEngine.Random.Range(4000, 7000);
				gOb.rigidbody.AddForce(forces);
				gOb.rigidbody.AddExplosionForce(1000, position, 0, 2);
				gOb.rigidbody.AddTorque(UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(-100, 100));
			}
		}
	}

	public virtual void _DestroyLimb(MessageDestroyLimb msg)
	{
		// Message IDs run one above LimbID, so a message carrying 3 targets LimbID 2.
		if ( msg.LimbID - 1 == this.LimbID )
		{
			// The "missile" type empties the limb whatever the damage in val[5].
			ArrayList val = new ArrayList();
			val.Add(Vector3.zero);
			val.Add(Vector3.zero);
			val.Add("enemy");
			val.Add("missile");
			val.Add(Vector3.zero);
			val.Add(10000);

			this.MonsterHit(val);
		}
	}
}
