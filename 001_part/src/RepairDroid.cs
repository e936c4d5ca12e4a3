/*
 * Runs a hovering worker droid through a state machine driven from FixedUpdate. The droid follows
 * the player, pursues an ordered target, mines, harvests, repairs structures or vehicles, and
 * returns to the dropship to deliver cargo. Orders arrive through _Build, which stores them as the
 * next job: idle or travelling droids switch at once, while busy ones pick the job up after
 * finishing and returning. Movement pairs node paths from the assigned NewNodeControl with forces
 * on the Rigidbody. Free routes come from GetDestination and fixed bread-crumb routes from
 * GetBreadCrumbPath, while Hover holds the droid above the ground against a constant downward
 * force. All droids share a static list used for spacing, and a static flag lets one droid at a
 * time take a vehicle repair.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class RepairDroid : MonoBehaviour
{
    [Header("States")]
    public State state = State.IDLE;
    /// <summary>
    /// The job being worked now. The RETURNING arrival step reads it to decide whether to deliver
    /// minerals or gas, stop, or go idle. StopMining, StopHarvesting and ReturnDroid set it to
    /// STOP.
    /// </summary>
    public BuildType buildType;
    /// <summary>
    /// Type of the pending order stored by _Build, copied into buildType when the droid takes the
    /// next job.
    /// </summary>
    public BuildType nextBuildType;
    public NewNodeControl control;
    /// <summary>
    /// Seconds between path recalculations in FixedUpdate; with 0.5 a travelling droid asks
    /// NewNodeControl for a new route twice a second.
    /// </summary>
    public float PathCheckInterval = 0.50f;

    [Header("Bread Crumb")]
    public IOAS_struct IOAS;
    /// <summary>
    /// True once path holds the bread-crumb route for the current phase, so that route is loaded
    /// once. Starting PURSUE, reaching the end of a route and the switches to RETURNING clear it.
    /// </summary>
    private bool BCPSet = false;
    /// <summary>
    /// Set when MoveOnBCP or MoveReverseOnBCP runs off the end of the bread-crumb route, or when
    /// path is null; FixedUpdate then finishes the exit or return phase.
    /// </summary>
    private bool BCPFinished = false;

    [Header("Movement")]
    public float speed;
    /// <summary>
    /// Force scale for most movement; Awake replaces it with the configured speed when droid info
    /// exists.
    /// </summary>
    public float m_speed_multi = 5;
    public float idleSpeed = 6.00f;
    public float alertSpeed = 20.00f;
    /// <summary>
    /// Force scale used instead of m_speed_multi while wandering on a work site in MoveRandomOnBCP.
    /// </summary>
    public float bcp_speed = 5;
    public float TurnRate = 0.75f;
    public float MovementSmooth = 3;
    public float RotationSpeed = 100;

    [Header("Float")]
    public float floatHeight;
    public float bounceDamp = 0.20f;
    public float undulationOffset = 0.50f;
    public float undulationSpeed = 2.00f;
    public float TakeOffRate = 10;
    /// <summary>
    /// Strength of the constant downward force added each physics step; Hover pushes back on the
    /// same scale.
    /// </summary>
    public float GravityAmount = 50f;

    [Header("Damage")]
    public GameObject AnimatedObj;
    public Renderer BodyObject;
    public LayerMask layerMask;
    public LayerMask hoverMask;
	public float hitPoints;
    /// <summary>
    /// Captured from hitPoints in Start, after Awake has loaded the configured value, and used as
    /// the base for the HUD health percentage.
    /// </summary>
    private float hitPointsMax;
	public Transform Explosion;
	/// <summary>
	/// The first two entries are started together once hit points fall below 20; Start stops them.
	/// </summary>
	public ParticleSystem []DamageParticles;

    [Header("Inactive")]
    public ParticleSystem HoverParticles;
    public GameObject BlobLightProjector;

    [Header("Work")]
    //Stats
    public int ID = 1;

    //Mining Stats
    public float miningRate = 1.50f;
    public int mineAmtMin = 2;
    public int mineAmtMax = 7;
    /// <summary>
    /// Mining stops once mineralsHeld goes above this, so a load can end a few units over it.
    /// </summary>
    public int mineMaxHold = 100;

    //Harvest Stats
    public float harvestRate = 1.50f;
    public int harvestAmtMin = 2;
    public int harvestAmtMax = 7;
    public int harvestMaxHold = 50;

    //Repair Stats
    public float repairRate = 1.50f;
    public int repairAmtMin = 2;
    public int repairAmtMax = 7;

    //Current Job Data
    public bool hasMinerals = false;
    public bool hasGas = false;
    public int mineralsHeld;
    public int gasHeld;
    public int totalRepair;
    public Transform dropshipTarget;
    public GameObject MetalPayload;
    public GameObject GasPayload;
    public ParticleSystem SparkParticle;
    /// <summary>
    /// Node being worked. It receives UpdateResources messages while mining or harvesting and
    /// supplies the StructureController for structure repair.
    /// </summary>
    public GameObject CurrentResourceNode;

    [Header("Sound")]
    public AudioSourcePlayer audioSourceFixing;
    public AudioSourcePlayer audioSourceMoving;
    /// <summary>
    /// Volume range for the moving sound: x when still, y at a squared speed of moveSqrMagMax or
    /// more.
    /// </summary>
    public Vector2 moveVolumeLimits = new Vector2(0.20f, 1);
    public float moveSqrMagMax = 10;

    [Header("HUD")]
    public GameObject HUD;

    [Header("Debug")]
    public bool DebugMode;

    private float nextTurn = 0;
    private Vector3 m_target = new Vector3(0, 0, 0);
    private float steerAmount;
    private Quaternion UpDirection;
    /// <summary>
    /// While true Hover is skipped, so the droid neither floats nor resists the downward force.
    /// </summary>
    private bool harnessed;
    /// <summary>
    /// Set by Active and cleared by Inactive; while true and the game is not in the GAME state,
    /// FixedUpdate freezes the droid.
    /// </summary>
    private bool droidactive;
    /// <summary>
    /// Path node the droid is steering to right now.
    /// </summary>
    private Vector3 currNode;
    /// <summary>
    /// Index into path of the next node; SetTarget sets it to 1, and SetBreadCrumbPath sets it per
    /// its start mode.
    /// </summary>
    private int nodeIndex = 0;
    private List<Vector3> path = new List<Vector3>();
    [NonSerialized]
    static public List<GameObject> DroidList;
    private float nextPlayerCheck;
    /// <summary>
    /// Next Time.time at which FixedUpdate may recompute the path; one timer serves all states.
    /// </summary>
    private float checkTime;
    /// <summary>
    /// Smoothed travel direction, eased toward each frame's wanted direction so the droid does not
    /// snap round.
    /// </summary>
    private Vector3 dir;
    private float maxFloatHeight;
    /// <summary>
    /// Direction of the constant pull applied in FixedUpdate; Hover pushes along its opposite.
    /// </summary>
    private Vector3 Gravity = -Vector3.up;
    private Vector3 groundPos;
    /// <summary>
    /// Name of the job now being worked; it selects the work-site bread-crumb route and is compared
    /// with nextBuildName to spot a newer order.
    /// </summary>
    private string buildName;
    private Vector3 buildPosition;
    /// <summary>
    /// Pending order from _Build; equal to buildName when no newer order came in.
    /// </summary>
    private string nextBuildName;
    private Vector3 nextBuildPosition;
    private GameObject nextResourceNode;
    private float nextMine;
    private float nextHarvest;
    private float nextRepair;
    /// <summary>
    /// Read for inDropship and offRamp to decide whether the exit route is needed.
    /// </summary>
    public InsideDropship InsideDropshipTrigger;
    public bool InDropShip = false;
    /// <summary>
    /// False while the returning droid travels to the end of the dropship route; true once it is
    /// within 40 units, after which it walks the route back in.
    /// </summary>
    private bool ReachedBCP = false;
    /// <summary>
    /// Set on arrival at the dropship when the job is finished: a structure repaired, or resource
    /// storage full.
    /// </summary>
    private bool jobDone = false;
    [NonSerialized]
    static private bool vehicleRepairAssigned = false;
    /// <summary>
    /// True on the droid that set vehicleRepairAssigned, so only that droid clears the shared
    /// claim.
    /// </summary>
    private bool holdsVehicleRepair = false;
    public LayerMask dropshipCollisionLayerMask;
    public bool isGettingAttacked = false;
	
	/// <summary>
	/// Separate path-refresh timer for FollowPlayer once the droid is off the ramp, so it does not
	/// disturb checkTime.
	/// </summary>
	private float extraCheckTime;


    public virtual void Awake()
    {
        // The list is static and outlives any single droid, so only the first droid to wake
        // creates it.
        if (DroidList == null) DroidList = new List<GameObject>();
        DroidList.RemoveAll(droid => droid == null); // droids of a level that was unloaded
        DroidList.Add(gameObject);
		// Overrides the inspector stats with configured values when info is found. Each resource
		// vector packs rate in x, minimum amount in y, maximum in z and carry limit in w; the w of
		// repair is not read.
		Droid droidData = BaseGlobals.GetDroidInfo ("MultiPurposeDroid");
		if( droidData != null )
		{
			hitPoints  = droidData.hp;
			m_speed_multi = droidData.speed;
			miningRate = droidData.mine.x;
        	// The int casts drop any fractional part, so a configured 2.9 becomes 2.
        	mineAmtMin = (int)droidData.mine.y;
        	mineAmtMax = (int)droidData.mine.z;
       		mineMaxHold = (int)droidData.mine.w;
        	harvestRate = droidData.harvest.x;
    	   	harvestAmtMin = (int)droidData.harvest.y;
        	harvestAmtMax = (int)droidData.harvest.z;
        	harvestMaxHold = (int)droidData.harvest.w;
        	repairRate = droidData.repair.x;
        	repairAmtMin = (int)droidData.repair.y;
        	repairAmtMax = (int)droidData.repair.z;
		}  
    }

    //Initialization
	public virtual void Start () {
        // Start runs after Awake, so the stats loaded there are in place before the limits below
        // are captured.
        audioSourceMoving.volume = moveVolumeLimits.x;
        maxFloatHeight = floatHeight;
        hitPointsMax = hitPoints;

        // Active picks FOLLOW during a mission and the harnessed setup otherwise.
        Active();

        HUD.SendMessage("SetAdditionalData", HUDAdditionalData.NONE);
        // HUD health is a rounded percentage of the starting hit points; 45 of 60 gives 75.
        HUD.SendMessage("SetHUDHitPoints", Mathf.RoundToInt(100 * hitPoints / hitPointsMax));

        MetalPayload.SetActive(false);
        GasPayload.SetActive(false);
        SparkParticle.Stop();
        DamageParticles[0].Stop();
        DamageParticles[1].Stop();
		
		Messenger.use.Listen("gameplay", this);
	}

    public virtual void SetHUD(HUDState state, string msg)
    {
        // Below 20 hit points the warning look overrides the requested state, while the text is
        // still updated.
        if(hitPoints < 20)
            HUD.SendMessage("SetHUDState", HUDState.WARNING);
        else HUD.SendMessage("SetHUDState", state);
        HUD.SendMessage("SetHUDText", msg);
    }


    //State Changes/Switches
    public virtual void Inactive()
    {
        droidactive = false;
        HoverParticles.Stop();
        BlobLightProjector.SetActive(false);
        // Harnessed stops Hover and the kinematic Rigidbody ignores forces, so the droid rides
        // with the dropship. Both bread-crumb flags reset so the next exit loads a fresh route.
        harnessed = true;
        InDropShip = true;
        BCPSet = false;
        BCPFinished = false;
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().isKinematic = true;
        SetHUD(HUDState.IDLE, "Droid " + ID + "\nprogram: HARNESSED");
    }

    public virtual void Active()
    {
        // Outside a mission the droid is set up as harnessed instead.
        if (GameController.CurrentMission != MissionState.NONE)
        {
            // Only the first activation sets FOLLOW; an already active droid keeps its current
            // job.
            if (!droidactive)
            {
                ChangeState(State.FOLLOW);
                SetHUD(HUDState.SUCCESS, "Droid " + ID + "\nprogram: FOLLOW PlayerOsiris");
                InDropShip = false;
            }
            else InDropShip = false;

            droidactive = true;
            harnessed = false;
            HoverParticles.Play();
            BlobLightProjector.SetActive(true);
            GetComponent<Rigidbody>().useGravity = false;
            GetComponent<Rigidbody>().isKinematic = false;
        }
        else Inactive();
    }

    /// <summary>
    /// control must be assigned before any route is requested, since SetTarget and the bread-crumb
    /// loaders read it.
    /// </summary>
    public virtual void AssignNodes(NewNodeControl newNodes)
    {
        control = newNodes;
    }

    public virtual void AssignDropTarget(Transform newTarget)
    {
        dropshipTarget = newTarget;
    }

    //---Main Physics Control---//
    //FixedUpdate is called once per physics update frame
    public virtual void FixedUpdate () {
        // While the game is out of the GAME state, an active droid's velocity is zeroed each
        // physics step and no state runs.
        if (droidactive == true && GameController.State != GameState.GAME)
        {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        else
        {
            speed = Time.deltaTime * m_speed_multi;
            float distFromTarget = Vector3.Distance(transform.position, m_target);

            // With moveSqrMagMax 10, a speed of about 2.24 (squared 5) gives halfway volume;
            // Mathf.Lerp clamps faster speeds to the upper limit.
            audioSourceMoving.volume = Mathf.Lerp(moveVolumeLimits.x, moveVolumeLimits.y, GetComponent<Rigidbody>().velocity.sqrMagnitude / moveSqrMagMax);

            switch (state)
            {
                case State.IDLE:
                    // Idle keeps sampling the player's ground point on the path-check timer,
                    // though Idle itself applies only spacing.
                    if (Time.time > checkTime)
                    {
                        checkTime = Time.time + PathCheckInterval;
                        m_target = GetGroundY(PlayerOsiris.transform.position);
                    }
                    Idle();
                    break;
                case State.FOLLOW:
                    if (Time.time > checkTime)
                    {
                        checkTime = Time.time + PathCheckInterval;
                        // The target is the player's position dropped to the ground plus
                        // floatHeight, so distFromTarget measures distance to the last sample.
                        m_target = GetGroundY(PlayerOsiris.transform.position);
                    }
                    FollowPlayer(distFromTarget);
                    SteerToPath();
                    break;
                case State.MOVING:
                    if (Time.time > checkTime)
                    {
                        checkTime = Time.time + PathCheckInterval;
                        // MOVING recalculates its route each interval and only pushes while more
                        // than 20 units from the target; MoveToward drops it to IDLE on reaching
                        // the target node.
                        SetTarget();
                    }

                    if (distFromTarget > 20)
                        MoveAndSteer();
                    break;
                case State.RETURNING:
                    // Returning has two phases. The droid first routes to the end node of the
                    // ExitDropShip path chosen by SetTargetToBCPNode, then walks that path
                    // backward into the dropship.
                    if (ReachedBCP == false)
                    {
                        if (Time.time > checkTime)
                        {
                            checkTime = Time.time + PathCheckInterval;
                            SetTarget();
                        }

                        if (distFromTarget > 40)
                            MoveAndSteer();
                        else ReachedBCP = true;
                    }
                    else
                    {
                        if (BCPSet == false)
                        {
                            // Starts at the last node and MoveReverseOnBCP counts down, so the
                            // droid retraces the exit route inward until the index passes 0.
                            SetBreadCrumbPath("ExitDropShip", false, false, true);
                            BCPSet = true;
                            BCPFinished = false;
                        }

                        if (BCPFinished == true)
                        {
                            // Delivery step, run once per arrival; BCPSet is cleared so a later
                            // exit loads its route again.
                            InDropShip = true;
                            BCPSet = false;
                            jobDone = false;

                            switch (buildType)
                            {
                                case BuildType.STRUCTURE:
                                    jobDone = true;
                                    break;

                                case BuildType.MINERAL:
                                    // jobDone is set when this load fills storage: with 80 stored,
                                    // 25 held and room for 100, 105 reaches the limit. The load is
                                    // delivered either way.
                                    if (GameController.LevelMinerals + mineralsHeld >= BaseGlobals.RawMetalStorageAvailable){
                                        jobDone = true;
                                    }
                                    new MessageAddResource(BuildType.MINERAL, mineralsHeld);
                                    mineralsHeld = 0;
                                    hasMinerals = false;
                                    MetalPayload.SetActive(false);
                                    break;

                                case BuildType.GAS:
                                    if (GameController.LevelGas + gasHeld >= BaseGlobals.RawGasStorageAvailable){
                                        jobDone = true;
                                    }
                                    new MessageAddResource(BuildType.GAS, gasHeld);
                                    gasHeld = 0;
                                    hasGas = false;
                                    GasPayload.SetActive(false);
                                    break;

                                case BuildType.REPAIR:
                                    // A repair job reaches here only when no other job is pending,
                                    // so the droid waits for orders.
                                    state = State.IDLE;
                                    SetHUD(HUDState.IDLE, "Droid " + ID + "\nprogram: AWAIT ORDERS");
                                    return;

                                case BuildType.STOP:
                                    nextBuildName = string.Empty;
                                    // A stopped droid gives up any vehicle-repair claim so another
                                    // droid can take the next one.
                                    if (holdsVehicleRepair) vehicleRepairAssigned = holdsVehicleRepair = false;
                                    state = State.IDLE;
                                    SetHUD(HUDState.IDLE, "Droid " + ID + "\nprogram: AWAIT ORDERS");
                                    return;
                            }

                            // When the same order is still pending but not done, the else branch
                            // takes it again, sending the droid back to the same node for another
                            // load.
                            if (nextBuildName == buildName && jobDone == true) //Job at current target complete
                            {
                                nextBuildName = string.Empty;                           //Clear last assignment
                                state = State.IDLE;                                     //Reset droid to IDLE so it doesnt default to the next job state
                                SetHUD(HUDState.IDLE, "Droid " + ID + "\nprogram: AWAIT ORDERS");
                                return;
                            }
                            else
                            {
                                buildName = nextBuildName;                              //New assignment is different, keep / do next task
                                buildPosition = nextBuildPosition;
                                buildType = nextBuildType;
                                CurrentResourceNode = nextResourceNode;
                                
                                ChangeState(State.PURSUE);
                                SetHUD(HUDState.SUCCESS, "Droid " + ID + "\nprogram: FIND TARGET");
                                m_target = GetGroundY(buildPosition);                   //Assign droid a target location
                                SetTarget();
                            }
                        }
                        else
                        {
                            // A null path skips the walk and treats the return as finished.
                            if (path != null)
                            {
                                MoveReverseOnBCP();
                                SteerOnBCP();
                            }
                            else BCPFinished = true;
                        }
                    }
                    break;
                case State.PURSUE:
                    // A droid starting its pursuit inside the dropship first walks the exit route
                    // forward from node 0; ChangeState read InDropShip from the trigger when
                    // PURSUE began.
                    if (InDropShip == true)
                    {
                        if (BCPSet == false)
                        {
                            SetBreadCrumbPath("ExitDropShip", false, false, false);
                            BCPSet = true;
                            BCPFinished = false;
                        }

                        if (BCPFinished == true)
                        {
                            InDropShip = false;
                            BCPSet = false;
                        }
                        else
                        {
                            if (path != null)
                            {
                                MoveOnBCP();
                                SteerOnBCP();
                            }
                            else BCPFinished = true;
                        }
                    }
                    else
                    {
                        // Once outside, the route to buildPosition is refreshed on the shared
                        // timer.
                        if (Time.time > checkTime)
                        {
                            checkTime = Time.time + PathCheckInterval;
                            SetTarget();
                        }

                        // Each job type has its own arrival radius: 60 for structures, 30 for
                        // minerals and gas, 10 for vehicle repair. Inside it, the work state
                        // begins.
                        switch (buildType)
                        {
                            case BuildType.STRUCTURE:
                                if (distFromTarget > 60) MoveAndSteer();
                                else
                                {
                                    audioSourceFixing.Play();
                                    state = State.BUILDING;
                                    SetHUD(HUDState.SUCCESS, "Droid " + ID + "\nprogram: REPAIR");
                                }
                                break;

                            case BuildType.MINERAL:
                                if (distFromTarget > 30) MoveAndSteer();
                                else
                                {
                                    audioSourceFixing.Play();
                                    state = State.MINING;
                                    SetHUD(HUDState.SUCCESS, "Droid " + ID + "\nprogram: MINE");
                                }
                                break;

                            case BuildType.GAS:
                                if (distFromTarget > 30) MoveAndSteer();
                                else
                                {
                                    audioSourceFixing.Play();
                                    state = State.HARVESTING;
                                    SetHUD(HUDState.SUCCESS, "Droid " + ID + "\nprogram: HARVEST");
                                }
                                break;

                            case BuildType.REPAIR:
                                if (distFromTarget > 10) MoveAndSteer();
                                else
                                {
                                    audioSourceFixing.Play();
                                    state = State.REPAIRING;
                                    SetHUD(HUDState.SUCCESS, "Droid " + ID + "\nprogram: REPAIR");
                                }
                                break;
                        }
                    }
                    break;
                case State.BUILDING:
                    // At the work site the route comes from the trigger named by buildName,
                    // entered at the node nearest the droid. BCPSet is false on arrival from
                    // PURSUE, so this loads once per job.
                    if (BCPSet == false) { 
                        SetBreadCrumbPath(buildName, true, true, false);
                        BCPSet = true;
                    }

                    if (path != null)
                    {
                        // The droid wanders between neighbouring nodes while working, and the work
                        // tick runs on its own timer.
                        MoveRandomOnBCP();
                        SteerToPath();
                    }

                    if (Time.time > nextRepair) RepairStructure();
                    break;
                case State.MINING:
                    if (BCPSet == false)
                    {
                        SetBreadCrumbPath(buildName, true, true, false);
                        BCPSet = true;
                    }

                    if (path != null)
                    {
                        MoveRandomOnBCP();
                        SteerToPath();
                    }

                    if (Time.time > nextMine) AquireMinerals();
                    break;
                case State.HARVESTING:
                    if (BCPSet == false)
                    {
                        SetBreadCrumbPath(buildName, true, true, false);
                        BCPSet = true;
                    }

                    if (path != null)
                    {
                        MoveRandomOnBCP();
                        SteerToPath();
                    }

                    if (Time.time > nextHarvest) AquireGas();
                    break;
                case State.REPAIRING:
                    // Vehicle repair applies no movement force, only turning toward m_target.
                    if (path != null)
                        SteerToPath();

                    if (Time.time > nextRepair) Repair();
                    break;
            }

            // Rigidbody gravity is off, so this constant pull and Hover's lift together set the
            // height.
            GetComponent<Rigidbody>().AddForce(Gravity * GravityAmount);

            if (!harnessed)
            {
                Hover();
            }

            //Up Direction
            Quaternion TargetRotation = Quaternion.FromToRotation(transform.up, Vector3.up);
            TargetRotation *= transform.rotation;
            transform.rotation = TargetRotation;
        }
    }

    public virtual void OnDrawGizmos()
    {
        // Draws the current node and a line to the target in the Scene view when DebugMode is set.
        if (DebugMode)
        {
            if (currNode != null)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawSphere(currNode, 0.5f);
            }

            Gizmos.color = Color.blue;
            if (m_target != null) Gizmos.DrawLine(transform.position, m_target);
        }
    }

    /// <summary>
    /// Lets callers ask whether the pending order already points at a given node.
    /// </summary>
    public virtual bool HasBeenAssignedTo(string nodeName)
    {
        if (nextBuildName == nodeName) return true;
        else return false;
    }

    public virtual void _Build(MessageBuild msg)
    {
        // Only one vehicle repair can be active across all droids. The static flag is set here and
        // cleared when a repair finishes in Repair, or when the droid holding it is killed or
        // recalled to the dropship.
        if (msg.type == BuildType.REPAIR)
        {
            // A second vehicle-repair order is dropped entirely and is not stored as the next job.
            if (vehicleRepairAssigned) return;
            else vehicleRepairAssigned = holdsVehicleRepair = true;
        }

        // The order, with its node, is always stored as the next job. Droids that are idle,
        // following, moving or pursuing switch to it now; droids that are busy or returning pick it
        // up when they reach the dropship or finish a repair.
        nextBuildName = msg.name;
        nextBuildPosition = msg.position;
        nextBuildType = msg.type;
        nextResourceNode = msg.node;

        print("BUILD!!!");
        switch (state)
        {
            case State.IDLE:
                AssignNewBuild();
                break;
            case State.FOLLOW:
                AssignNewBuild();
                break;
            case State.MOVING:
                AssignNewBuild();
                break;
            case State.RETURNING: //let them return and build the new objective
                break;
            case State.PURSUE:
                AssignNewBuild();
                break;
            case State.BUILDING: //let them finish their job and build the new objective
                break;
            case State.MINING:
                break;
            case State.HARVESTING:
                break;
            case State.REPAIRING:
                break;
        }
    }

    /// <summary>
    /// Promotes the pending order to the current job and starts the route to it. Orders of a type
    /// outside the four listed keep the current state but still get the new target and route.
    /// </summary>
    public virtual void AssignNewBuild()
    {
        buildName = nextBuildName;
        buildPosition = nextBuildPosition;
        buildType = nextBuildType;
        CurrentResourceNode = nextResourceNode;

        switch(buildType)
        {
            case BuildType.STRUCTURE:
                ChangeState(State.PURSUE);
                break;

            case BuildType.MINERAL:
                ChangeState(State.PURSUE);
                break;

            case BuildType.GAS:
                ChangeState(State.PURSUE);
                break;

            case BuildType.REPAIR:
                ChangeState(State.PURSUE);
                break;
        }

        SetHUD(HUDState.SUCCESS, "Droid " + ID + "\nprogram: FIND TARGET");
        m_target = GetGroundY(buildPosition);
        // m_target must be set first, since SetTarget routes from the droid's position to it.
        SetTarget();
    }

    public virtual void AquireMinerals()
    {
        // Schedules the next tick; FixedUpdate calls this once Time.time passes nextMine.
        nextMine = Time.time + miningRate;

        hasMinerals = true;

        // Unity's integer Random.Range excludes the maximum, so with 2 and 7 each tick yields 2 to
        // 6.
        int addMineralsHeld = UnityEngine.Random.Range(mineAmtMin, mineAmtMax);

        mineralsHeld += addMineralsHeld;
        if (SparkParticle.isStopped) SparkParticle.Play();

        // The same amount goes to the node's UpdateResources handler via SendMessage.
        CurrentResourceNode.SendMessage("UpdateResources", addMineralsHeld);

        // The check is strictly greater, so with a hold of 100, a droid at 98 that mines 6 leaves
        // with 104.
        if (mineralsHeld > mineMaxHold)
        {
            audioSourceFixing.Stop();
            state = State.RETURNING;
            SetHUD(HUDState.IDLE, "Droid " + ID + "\nprogram: RETURN TO DROPSHIP");
            SetTargetToBCPNode("ExitDropShip", false, -1);  //set target to end of BCP

            // Clearing both flags restarts the return sequence in FixedUpdate.
            BCPSet = false;
            ReachedBCP = false;

            MetalPayload.SetActive(true);
            if (SparkParticle.isPlaying) SparkParticle.Stop();
        }
    }

    /// <summary>
    /// Abandons a mining job. The load is discarded and buildType becomes STOP, so arrival at the
    /// dropship skips delivery and leaves the droid idle.
    /// </summary>
    public virtual void StopMining()
    {
        if (state == State.MINING || state == State.PURSUE || state == State.RETURNING)
        {
            mineralsHeld = 0;
            MetalPayload.SetActive(false);
            buildType = BuildType.STOP;

            // A droid already returning keeps its route; only its job type and load change.
            if (state != State.RETURNING)
            {
                audioSourceFixing.Stop();
                state = State.RETURNING;
                SetHUD(HUDState.IDLE, "Droid " + ID + "\nprogram: RETURN TO DROPSHIP");
                SetTargetToBCPNode("ExitDropShip", false, -1);  //set target to end of BCP
                BCPSet = false;
                ReachedBCP = false;
            }

            if (SparkParticle.isPlaying) SparkParticle.Stop();
        }
    }

    /// <summary>
    /// Gas counterpart of AquireMinerals, using the harvest rate, amounts, carry limit and payload.
    /// </summary>
    public virtual void AquireGas()
    {
        nextHarvest = Time.time + harvestRate;

        hasGas = true;

        int addGasHeld = UnityEngine.Random.Range(harvestAmtMin, harvestAmtMax);

        gasHeld += addGasHeld;

        CurrentResourceNode.SendMessage("UpdateResources", addGasHeld);

        if (gasHeld > harvestMaxHold)
        {
            audioSourceFixing.Stop();
            state = State.RETURNING;
            SetHUD(HUDState.IDLE, "Droid " + ID + "\nprogram: RETURN TO DROPSHIP");
            SetTargetToBCPNode("ExitDropShip", false, -1);
            BCPSet = false;
            ReachedBCP = false;

            GasPayload.SetActive(true);
        }
    }

    /// <summary>
    /// Gas counterpart of StopMining, discarding gasHeld.
    /// </summary>
    public virtual void StopHarvesting()
    {
        if (state == State.HARVESTING || state == State.PURSUE || state == State.RETURNING)
        {
            gasHeld = 0;
            GasPayload.SetActive(false);
            buildType = BuildType.STOP;

            if (state != State.RETURNING)
            {
                audioSourceFixing.Stop();
                state = State.RETURNING;
                SetHUD(HUDState.IDLE, "Droid " + ID + "\nprogram: RETURN TO DROPSHIP");
                SetTargetToBCPNode("ExitDropShip", false, -1);
                BCPSet = false;
                ReachedBCP = false;
            }

            if (SparkParticle.isPlaying) SparkParticle.Stop();
        }
    }

    /// <summary>
    /// Vehicle repair builds up totalRepair over several ticks and applies it in one message once
    /// it exceeds 40.
    /// </summary>
    public virtual void Repair()
    {
        nextRepair = Time.time + repairRate;

        int addRepairAmt = UnityEngine.Random.Range(repairAmtMin, repairAmtMax);

        totalRepair += addRepairAmt;
        if (SparkParticle.isStopped) SparkParticle.Play();

        // At 2 to 6 per tick this takes 7 ticks (7 × 6 = 42) to 21 ticks (21 × 2 = 42), about 10.5
        // to 31.5 seconds at a 1.5 second rate.
        if (totalRepair > 40)
        {
            // A newer order stored by _Build during the repair is taken next. Otherwise the droid
            // follows the player during a mission or goes back to the dropship.
            if (buildName != nextBuildName)
            {
                buildName = nextBuildName;
                buildPosition = nextBuildPosition;
                buildType = nextBuildType;
                CurrentResourceNode = nextResourceNode;
                ChangeState(State.PURSUE);
                SetHUD(HUDState.SUCCESS, "Droid " + ID + "\nprogram: FIND TARGET");
                m_target = GetGroundY(buildPosition);
                SetTarget();
            }
            else
            {
                if (GameController.CurrentMission != MissionState.NONE)
                {
                    ChangeState(State.FOLLOW);
                    SetHUD(HUDState.SUCCESS, "Droid " + ID + "\nprogram: FOLLOW PlayerOsiris");
                }
                else
                {
                    ChangeState(State.RETURNING);
                    SetHUD(HUDState.IDLE, "Droid " + ID + "\nprogram: RETURN TO DROPSHIP");
                    SetTargetToBCPNode("ExitDropShip", false, -1);
                    BCPSet = false;
                    ReachedBCP = false;
                }
            }
            audioSourceFixing.Stop();
            // The whole accumulated amount goes to GameController.CurrentDamagedVehicle, and the
            // counter restarts at zero.
            GameController.CurrentDamagedVehicle.SendMessage("ApplyRepair", totalRepair);
            totalRepair = 0;

            if (SparkParticle.isPlaying) SparkParticle.Stop();

            // Releases the shared claim so _Build accepts the next vehicle repair.
            vehicleRepairAssigned = holdsVehicleRepair = false;
        }
    }

    /// <summary>
    /// Structure repair applies each tick directly. UpdateHealth on the node's StructureController
    /// returns true when the structure is done, which sends the droid home.
    /// </summary>
    public virtual void RepairStructure()
    {
        nextRepair = Time.time + repairRate;

        int addRepairAmt = UnityEngine.Random.Range(repairAmtMin, repairAmtMax);
        bool repairDone = ((StructureController)CurrentResourceNode.GetComponent(typeof(StructureController))).UpdateHealth(addRepairAmt);
        if (SparkParticle.isStopped) SparkParticle.Play();

        if (repairDone)
        {
                audioSourceFixing.Stop();
                state = State.RETURNING;
                SetHUD(HUDState.IDLE, "Droid " + ID + "\nprogram: RETURN TO DROPSHIP");
                SetTargetToBCPNode("ExitDropShip", false, -1);  //set target to end of BCP
                BCPSet = false;
                ReachedBCP = false;
            if (SparkParticle.isPlaying) SparkParticle.Stop();
        }
    }

    //NAVIGATION AND MOVEMENT----------------------------------------------------------------------

    //moves and steers droid towards target update time
    public virtual void MoveAndSteer()
    {
        // Leaving a work site stops the sparks; the move is skipped while path is null.
        if (SparkParticle.isPlaying) SparkParticle.Stop();

        if (path != null)
        {
            MoveToward();
            SteerToPath();
        }
    }

    /// <summary>
    /// Sums a horizontal push away from every other droid closer than 10 units, sized 10 /
    /// distance: a droid 5 away adds 2, one 2 away adds 5. Heights are ignored by zeroing y.
    /// </summary>
    public virtual Vector3 GetSeparationForce()
    {
        Vector3 push = Vector3.zero;
        Vector3 seperationTarget = transform.position;
        seperationTarget.y = 0;
        foreach (GameObject droid in DroidList)
        {
            if (droid != this.gameObject)
            {
                Vector3 droidPos = droid.transform.position;
                droidPos.y = 0;
                float dist = Vector3.Distance(seperationTarget, droidPos);
                if (dist < 10)
                    push += ((Vector3.Normalize(seperationTarget - droidPos)) * (10 / dist));
            }
        }

        return push;
    }

    /// <summary>
    /// Steers toward the player's ground point and uses the exit route to get off the dropship
    /// ramp; distFromPlayer is the distance to m_target, which FixedUpdate refreshes on its timer.
    /// </summary>
    public virtual void FollowPlayer(float distFromPlayer)
    {
        // Stop particles if they are runnig
        if (SparkParticle.isPlaying) SparkParticle.Stop();

        float moveSpeed = m_speed_multi;
        Vector3 moveForce = Vector3.zero;

        if (distFromPlayer > 20)
        {
            moveForce += m_target - transform.position;
            RaycastHit hit = new RaycastHit();
            if (InsideDropshipTrigger.offRamp == false)
            {
                // While the droid is still on the ramp, a dropship collider between it and the
                // player switches it to the ExitDropShip route from the nearest node. Once
                // started, that route is kept until the droid leaves the ramp.
                if (Physics.Raycast(transform.position, moveForce.normalized, out hit, moveForce.magnitude, dropshipCollisionLayerMask) || BCPSet == true)
                {
                    if (BCPSet == false)
                    {
                        SetBreadCrumbPath("ExitDropShip", false, true, false);
                        BCPSet = true;
                    }
                    // Nodes count as reached within 4 units horizontally; past the end, currNode
                    // stays on the last node.
                    if (nodeIndex < path.Count) currNode = path[nodeIndex];

                    Vector3 atCurrentHeight = currNode;
                    atCurrentHeight.y = transform.position.y;
                    if (Vector3.Distance(transform.position, atCurrentHeight) < 4f)
                        nodeIndex++;

                    moveForce = atCurrentHeight - transform.position;
                }
                else moveForce += GetSeparationForce();
            }
            else
            {
                // Off the ramp with the exit route still loaded, the droid finishes it, and BCPSet
                // clears when the index runs past the end.
                if (InsideDropshipTrigger.offRamp == true && BCPSet == true)
                {
                    if (nodeIndex < path.Count) currNode = path[nodeIndex];
                    else
                    {
                        BCPSet = false;
                    }

                    Vector3 atCurrentHeight = currNode;
                    atCurrentHeight.y = transform.position.y;
                    if (Vector3.Distance(transform.position, atCurrentHeight) < 4f)
                        nodeIndex++;

                    moveForce = atCurrentHeight - transform.position;
                }
                else if (InsideDropshipTrigger.offRamp == true)
                {
                    // Off the ramp and off the exit route, the droid follows a normal route to the
                    // player refreshed on extraCheckTime, plus spacing.
                    if (Time.time > extraCheckTime)
                    {
                        extraCheckTime = Time.time + PathCheckInterval;
                        SetTarget();
                    }
                    if (nodeIndex < path.Count) currNode = path[nodeIndex];

                    Vector3 atCurrentHeight = currNode;
                    atCurrentHeight.y = transform.position.y;
                    if (Vector3.Distance(transform.position, atCurrentHeight) < 4f)
                        nodeIndex++;

                    moveForce = atCurrentHeight - transform.position;
                    moveForce += GetSeparationForce();
                }
                else moveForce += GetSeparationForce();
            }
        }
        else
        {
            // Within 20 units the droid slows to a third and only keeps its distance from other
            // droids.
            moveSpeed /= 3;
            moveForce += GetSeparationForce();
        }
        
        // When the player is in a vehicle within 30 units, droids near its line of travel are
        // pushed sideways out of it. A lateral offset of 5 gives 20 / 5 = 4, and beyond 10 there
        // is no push.
        if(GameController.Vehicle != VehicleState.FOOT && distFromPlayer < 30)
        {
            Vector3 vehicleHeading = PlayerOsiris.transform.forward;
            vehicleHeading.y = 0;

            Vector3 vehicleToDroid = transform.position - PlayerOsiris.transform.position;
            vehicleToDroid.y = 0;

            Vector3 vehicleToDroidOnHeading = Vector3.Project(vehicleToDroid, vehicleHeading);
            Vector3 vehicleToDroidOffHeading = vehicleToDroid - vehicleToDroidOnHeading;
            
            float vehicleToDroidOffHeadingLength = vehicleToDroidOffHeading.magnitude;

            if (vehicleToDroidOffHeadingLength < 10)
                moveForce += ((Vector3.Normalize(vehicleToDroidOffHeading)) * (20 / vehicleToDroidOffHeadingLength));
        }

        // Normalizing keeps only the direction, so the terms compete by relative size: a target 50
        // units away outweighs a spacing push of 2.
        moveForce.Normalize();
        // Lerp by deltaTime × MovementSmooth (0.02 × 3 = 0.06 at the default step) moves dir 6%
        // toward the new direction per step.
        dir = Vector3.Lerp(dir, moveForce, Time.deltaTime * MovementSmooth);
        GetComponent<Rigidbody>().AddForce(dir * moveSpeed);
    }

    /// <summary>
    /// With no droid within 10 units the push is zero, Normalize leaves it zero, and dir eases
    /// toward zero, so the droid drifts to a stop.
    /// </summary>
    public virtual void Idle()
    {
        Vector3 moveForce = GetSeparationForce();

        moveForce.Normalize();
        dir = Vector3.Lerp(dir, moveForce, Time.deltaTime * MovementSmooth);
        GetComponent<Rigidbody>().AddForce(dir * m_speed_multi / 3);
    }

    /// <summary>
    /// Follows the route from SetTarget with a tight 0.75 unit reach radius measured at the droid's
    /// own height.
    /// </summary>
    public virtual void MoveToward()
    {
        if (DebugMode)
        {
            for(int i = 0; i < path.Count - 1; i++)
                Debug.DrawLine(path[i], path[i + 1], Color.white, 0.01f);
        }

        if (nodeIndex < path.Count) currNode = path[nodeIndex];
        Vector3 atCurrentHeight = currNode;
        atCurrentHeight.y = transform.position.y;
        if (Vector3.Distance(transform.position, atCurrentHeight) < 0.75f)
        {
            nodeIndex++;
            // Reaching the node equal to m_target ends the trip by switching to IDLE.
            if (m_target == currNode) ChangeState(State.IDLE);
        }

        // Unlike the bread-crumb walkers below, this adds the spacing push.
        Vector3 moveForce = currNode - transform.position + GetSeparationForce();

        moveForce.Normalize();
        dir = Vector3.Lerp(dir, moveForce, Time.deltaTime * MovementSmooth);
        GetComponent<Rigidbody>().AddForce(dir * m_speed_multi);

        if (DebugMode)
        {
            Debug.DrawRay(transform.position, dir * 5, Color.red);
            Debug.DrawRay(transform.position, transform.forward * 5, Color.blue);
        }
    }

    /// <summary>
    /// Walks a bread-crumb route forward, reaching each node within 2 units, and flags the route
    /// finished once the index passes the last node.
    /// </summary>
    public virtual void MoveOnBCP()
    {
        if (nodeIndex < path.Count) currNode = path[nodeIndex];
        else
        {
            BCPFinished = true;
            return;
        }

        Vector3 atCurrentHeight = currNode;
        atCurrentHeight.y = transform.position.y;
        if (Vector3.Distance(transform.position, atCurrentHeight) < 2f)
            nodeIndex++;

        Vector3 moveForce = currNode - transform.position;

        moveForce.Normalize();
        dir = Vector3.Lerp(dir, moveForce, Time.deltaTime * MovementSmooth);
        GetComponent<Rigidbody>().AddForce(dir * m_speed_multi);
    }

    /// <summary>
    /// Mirror of MoveOnBCP that walks toward index 0; nodeIndex must first be set to the last node
    /// by SetBreadCrumbPath.
    /// </summary>
    public virtual void MoveReverseOnBCP()
    {
        if (nodeIndex >= 0) currNode = path[nodeIndex];
        else
        {
            BCPFinished = true;
            return;
        }

        Vector3 atCurrentHeight = currNode;
        atCurrentHeight.y = transform.position.y;
        if (Vector3.Distance(transform.position, atCurrentHeight) < 2f)
            nodeIndex--;

        Vector3 moveForce = currNode - transform.position;

        moveForce.Normalize();
        dir = Vector3.Lerp(dir, moveForce, Time.deltaTime * MovementSmooth);
        GetComponent<Rigidbody>().AddForce(dir * m_speed_multi);
    }

    /// <summary>
    /// Wanders on the work-site route. At each reached node it steps to the lower index with 70%
    /// chance and to the higher one otherwise, bouncing at both ends: 0 goes to 1, and the last
    /// goes to the one before.
    /// </summary>
    public virtual void MoveRandomOnBCP()
    {
        currNode = path[nodeIndex];
        Vector3 atCurrentHeight = currNode;
        atCurrentHeight.y = transform.position.y;
        if (Vector3.Distance(transform.position, atCurrentHeight) < 2f)
        {
            if (UnityEngine.Random.value < 0.70f) //weighted towards forward
            {
                if (nodeIndex != 0) nodeIndex--;
                else nodeIndex = 1;
            }
            else
            {
                if (nodeIndex != path.Count - 1) nodeIndex++;
                else nodeIndex = path.Count - 2;
            }
        }

        Vector3 moveForce = currNode - transform.position;

        moveForce.Normalize();
        dir = Vector3.Lerp(dir, moveForce, Time.deltaTime * MovementSmooth);
        // Uses bcp_speed rather than m_speed_multi, so work-site wandering speed is set apart from
        // travel speed.
        GetComponent<Rigidbody>().AddForce(dir * bcp_speed);
    }

    /// <summary>
    /// Turns about the up axis in proportion to the target's offset along the droid's right side. A
    /// target 3 units to the right, with RotationSpeed 100 and a 0.02 step, turns 6 degrees; the
    /// rate grows with distance and is not capped.
    /// </summary>
    public virtual void SteerToPath()
    {
        Vector3 pathPoint = m_target - transform.position;
        float dotProd = Vector3.Dot(transform.right, pathPoint);
        transform.Rotate(Vector3.up * dotProd * RotationSpeed * Time.deltaTime, Space.Self);
    }

    /// <summary>
    /// Same turning rule, aimed at the current bread-crumb node instead of m_target.
    /// </summary>
    public virtual void SteerOnBCP()
    {
        Vector3 pathPoint = currNode - transform.position;
        float dotProd = Vector3.Dot(transform.right, pathPoint);
        transform.Rotate(Vector3.up * dotProd * RotationSpeed * Time.deltaTime, Space.Self);
    }

    /// <summary>
    /// Chooses IDLE within 10 units of the player; otherwise it routes to the player's ground point
    /// and switches to MOVING.
    /// </summary>
    public virtual void PlayerCheck()
    {
        nextPlayerCheck = Time.time + 1;
        float distFromTarget = Vector3.Distance(transform.position, GameController.PlayerTransform.position);

        if (distFromTarget < 10)
        {
            ChangeState(State.IDLE);
        }
        else
        {
            m_target = GetGroundY(GameController.PlayerTransform.position);
            SetTarget();
            ChangeState(State.MOVING);
        }
    }

    /// <summary>
    /// Casts down from 10 units above the point onto hoverMask and returns the hit raised by the
    /// current floatHeight; with no hit the point comes back unchanged.
    /// </summary>
    public virtual Vector3 GetGroundY(Vector3 targetPos)
    {
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(targetPos + Vector3.up * 10, -Vector3.up, out hit, Mathf.Infinity, hoverMask))
        {
            Debug.DrawLine(targetPos, hit.point, Color.red);
            targetPos = hit.point;
            targetPos.y += floatHeight;
        }

        return targetPos;
    }

    public virtual void SetTarget()
    {
        // Route and start index are replaced together; walkers begin at element 1 of the new list.
        path = control.GetDestination(transform.position, m_target, IOAS);
        nodeIndex = 1;
    }
    /// <summary>
    /// Loads a fixed route and picks its starting index: the nearest node by full 3D distance, else
    /// the last node, else the first. startAtClosestNode wins when both flags are set.
    /// </summary>
    public virtual void SetBreadCrumbPath(string name, bool isTriggerName, bool startAtClosestNode, bool startAtLastNode)
    {
        path = control.GetBreadCrumbPath(name, isTriggerName);
        if (startAtClosestNode)
        {
            float dist = 0;
            float shortestDist = Mathf.Infinity;
            for (int i = 0; i < path.Count; i++)
            {
                dist = Vector3.Distance(transform.position, path[i]);
                if (dist < shortestDist)
                {
                    shortestDist = dist;
                    nodeIndex = i;
                }
            }
        }
        else if (startAtLastNode) nodeIndex = path.Count - 1;
        else nodeIndex = 0;
    }

    public virtual void SetTargetToBCPNode(string name, bool isTriggerName, int node)
    {
        List<Vector3> nodeRef = control.GetBreadCrumbPath(name, isTriggerName);
        int index = 0;
        // A negative node selects the last node: for -1 and 5 nodes, 5 - (-1) = 6, clamped to
        // index 4. Non-negative values are clamped into range.
        if (node < 0) index = Mathf.Clamp(nodeRef.Count - node, 0, nodeRef.Count - 1);
        else index = Mathf.Clamp(node, 0, nodeRef.Count - 1);
        m_target = nodeRef[index];
    }

    public virtual void ChangeState(State newState)
    {
        state = newState;

        //If darting into ruins, make sure we check if he is in the dropship
        if(state == State.PURSUE)
        {
            BCPSet = false;
            // Reading the trigger lets PURSUE decide whether to walk the exit route first; BCPSet
            // is cleared so that route, and later the work-site route, load fresh.
            InDropShip = InsideDropshipTrigger.inDropship;
        }
    }

    /// <summary>
    /// Recall order. STOP makes the arrival step go idle and drop any vehicle-repair claim; a droid
    /// already returning only has its job type changed.
    /// </summary>
    public virtual void ReturnDroid()
    {
        buildType = BuildType.STOP;
        if (state != State.RETURNING)
        {
            SetTargetToBCPNode("ExitDropShip", false, -1);  //set target to last node on return BCP
            BCPSet = false;
            ReachedBCP = false;
            audioSourceFixing.Stop();
            state = State.RETURNING;
            SetHUD(HUDState.IDLE, "Droid " + ID + "\nprogram: RETURN TO DROPSHIP");
        }
    }

    /// <summary>
    /// A spring-damper lift: error is 1 plus the wanted height minus the actual one, and the force
    /// is GravityAmount × (error − local vertical velocity × bounceDamp). At rest at the wanted
    /// height error is 1, cancelling the downward pull; 1 unit too low gives 2 and pushes up.
    /// </summary>
    public virtual void Hover()
    {
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(transform.position, -Vector3.up, out hit, Mathf.Infinity, hoverMask))
        {
            float dist = hit.distance;

            // A sine wobble of ±undulationOffset, subtracted from floatHeight so the wanted height
            // bobs.
            float offset = Mathf.Sin(Time.time * undulationSpeed) * undulationOffset;
            groundPos = hit.point;
            // floatHeight eases back to maxFloatHeight, so any lowered value recovers over time.
            floatHeight = Mathf.Lerp(floatHeight, maxFloatHeight, Time.deltaTime * TakeOffRate);
            float error = 1.0f - (dist - (floatHeight - offset)) / 1;
            Vector3 v = transform.InverseTransformDirection(GetComponent<Rigidbody>().velocity);
            Vector3 force = -Gravity * GravityAmount * (error - v.y * bounceDamp);
            GetComponent<Rigidbody>().AddForce(force);

            Debug.DrawLine(transform.position, hit.point, Color.red);
        }
    }

    //For init droid from the GameController class
    public virtual void AssignNodeControl(NewNodeControl newControl)
    {
        control = newControl;
    }

    public virtual void AssignID(int id)
    {
        ID = id;
    }

    /// <summary>
    /// Damage is the third entry of the list; the whole list is passed on to Kill for the hit
    /// effect.
    /// </summary>
    public virtual void TakeDamage(ArrayList list)
    {
        float dmg = Convert.ToSingle(list[2]);
		hitPoints -= dmg;

        // CancelInvoke clears every pending Invoke on this component, so repeated hits restart the
        // 2 second window before AttackCleared.
        CancelInvoke();
        isGettingAttacked = true;
        Invoke("AttackCleared", 2);

        HUD.SendMessage("SetHUDHitPoints", Mathf.RoundToInt(100 * hitPoints / hitPointsMax));

        if (hitPoints < 20)
        {
            HUD.SendMessage("SetHUDState", HUDState.WARNING);
            if (DamageParticles[0].isStopped) { DamageParticles[0].Play(); DamageParticles[1].Play(); }
        }

		// Kill runs only on the hit that takes hit points from above 0 to 0 or below. At 10, a hit
		// of 15 leaves -5 and kills; a later hit of 3 gives -8, and -8 + 3 is not above 0, so
		// there is no second Kill.
		if(hitPoints <= 0 && hitPoints + dmg > 0) Kill(list);
    }

    public virtual void AttackCleared()
    {
        isGettingAttacked = false;
    }

    /// <summary>
    /// Removes the droid from the shared list before destroying it, and frees the vehicle-repair
    /// claim if it held it.
    /// </summary>
    public virtual void Kill(ArrayList list)
	{
		LevelManager.FXManager.SendMessage("BigBloodHit", list, SendMessageOptions.DontRequireReceiver);
        BaseGlobals.DroidsKilled++;
        if (holdsVehicleRepair) vehicleRepairAssigned = false;
		DroidList.Remove(gameObject);
        Destroy(gameObject);
	}

    /// <summary>
    /// Counts a droid outside the dropship trigger as lost.
    /// </summary>
    public virtual void CheckIfLeftBehind()
    {
        if (!InsideDropshipTrigger.inDropship) BaseGlobals.DroidsKilled++;
    }
}
