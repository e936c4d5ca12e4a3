/*
 * Runs one mission scene. Awake resets the static run totals and reads the saved player level. The
 * Start coroutine then sets up foot or vehicle play by mission type, spawns and boards a vehicle
 * or enters the hive through MissionSpawnEvent, and loads the special items. Each frame, Update
 * redraws the foot, hover or GAV gauges, drains oxygen, and calls DeathSequence once ammo, fuel or
 * health runs out and no slotted special item refilled it. Many fields are static so other scripts
 * can read them; BoardVehicle saves the foot gauges into the FPS_ fields and OnFoot restores them,
 * so the shared PlayerAmmo and PlayerArmor describe whichever body the player controls. Wins end
 * in Scoring, which counts up the results and adds the reward, gems and mission count to
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public partial class GameController : MonoBehaviour
{
	/// <summary>
	/// Awake copies this into the static LevelID. That value keys the "MissionState"+LevelID
	/// PlayerPrefs entry read in Awake and written by the F5–F7 keys in DebugInput.
	/// </summary>
	[Header("Level ID")]
	public string levelID = "1-1-1";
	public string planetName = "Beta Abiddon";
	/// <summary>
	/// Each GAME frame of a BOSS_SURFACE mission, Update writes this straight into
	/// BOSS_Slider_Health.Value. Start first sets that slider to 1.
	/// </summary>
	public static float BossHealth;
	public static string LevelID;
	public static bool IsPaused;
	public int enemyKills;
	/// <summary>
	/// Only BRACIUM_BOW and SOPRETO_PISTOL get the firing shake in Update. In hive missions Start
	/// sets this from the garage, or from vp_FPSPlayer.Instance.debugWeapon when the garage has
	/// EWeapon.NULL.
	/// </summary>
	public EWeapon currentWeapon;
	/// <summary>
	/// Grows in _SurvivalEnemyKilled by an amount that depends on the enemy type. Scoring pays it
	/// out as the whole reward in survival missions, whether the player died or not.
	/// </summary>
	public int survivalCreditsEarned;
	/// <summary>
	/// Used only when GUIControllerGarage.GameType is still NULL. Awake then takes this value and
	/// writes it back into GUIControllerGarage.GameType, so later reads of the garage see the same
	/// mission type.
	/// </summary>
	public MissionType debugGameType = MissionType.NULL;
	public Transform lightTransform;
	[HideInInspector]
	public MissionType gameType = MissionType.NULL;
	
	[Header("Panel Managers")]
	public UIPanelManager PanelManager;
	public UIPanelManager BuildManager;
	public UIPanelManager VehicleManager;
	public UIPanelManager RedicleManager;
	public UIPanelManager EnterManager;
	public UIPanelManager TeleportManager;
	public UIPanelManager HarnessManager;
	public UIPanelManager NotificationManager;
	/// <summary>
	/// CheckInputType shows one of these two sets and hides the other. PCGUI[4] must carry a
	/// SpriteText, because SetToDefaultGun and GunToggle write the Bullets/Missiles label into it.
	/// </summary>
	public GameObject[] TouchGUI;
	public GameObject[] PCGUI;
	
	[Header("Main Cameras")]
	public Camera GUI_Camera;
	public Camera DefaultCamera;
	public Camera HelmetFPSCamera;
	public EVehicle vehicleSelected;
	public Color backgroundColor;
	
	[Header("Regular End")]
	public float vehicleEndDistance = 100;
	public iTween.EaseType cameraETypePos;
	public float transitionTimePos = 0.5f;
	public GameObject endContainer;
	public SpriteText endText;
	public List<string> RegularHealthDeath = new List<string>();
	public List<string> RegularFuelDeath = new List<string>();
	public List<string> RegularOxygenDeath = new List<string>();
	public List<string> RegularAmmo = new List<string>();
	public List<string> RegularTips = new List<string>();
	
	[Header("Specials")]
	public Transform bomb;
	public UIButton button_CycleThroughItems;
	public UIButton button_FPSUseItem;
	public UIButton button_UseItem;
	/// <summary>
	/// Slot item ids, where 0 means the slot is empty. On foot SpecialItem reads 1 as ammo, 2 as
	/// bomb, 3 as medkit and 4 as oxygen. In a vehicle it reads 1 as ammo, 2 as fuel, 3 as missile
	/// and 4 as heat-seeking missile.
	/// </summary>
	public int specialItemOne;
	public int specialItemTwo;
	/// <summary>
	/// Both arrays are indexed by item id minus one. The icon loops run over itemIcons.Length but
	/// index vItemIcons in a vehicle, so vItemIcons needs at least as many entries.
	/// </summary>
	public GameObject[] itemIcons;
	public GameObject[] vItemIcons;
	public GameObject itemContainer;
	/// <summary>
	/// The id of the selected special item, which SpecialItem acts on. It stays -1 until
	/// InitializeItems picks a slot.
	/// </summary>
	private int m_currentActive = -1;
	/// <summary>
	/// Awake and Start point this at button_FPSUseItem in hive missions and at button_UseItem
	/// otherwise, and deactivate the other button.
	/// </summary>
	private UIButton m_button_UseItem;
	
	[Header("Scoring")]
	public SpriteText text_EndTitle;
	public SpriteText text_TimeInSeconds;
	public SpriteText text_AmountOfPoints;
	public SpriteText text_EnemiesKilled;
	public SpriteText text_Gems;
	public UIButton btn_EndConfirm;
	public UIButton btn_EndRetry;
	/// <summary>
	/// Scoring waits countSpeed/2 per gem step, countSpeed/3 per kill step and the full countSpeed
	/// per points step.
	/// </summary>
	public float countSpeed = 0.5f;
	public GameObject deathbg;
	public SpriteText text_KillCountFPS;
	public SpriteText text_KillCountHover;
	public SpriteText text_KillCountGAV;
	public SpriteText text_WaveFPS;
	public SpriteText text_WaveHover;
	public SpriteText text_WaveGAV;
	public GameObject[] StatsContainers;
	/// <summary>
	/// MissionCleared sets this to Time.time minus m_StartTime. Start stamps m_StartTime after the
	/// spawn sequence and the 2 second pause.
	/// </summary>
	private float m_ElapsedTime;
	private float m_StartTime;
	
	[Header("Entrance Event")]
	public SpriteText text_PlanetTitle;
	public SpriteText text_SectorTitle;
	public Transform[] HivePlayerSpawns;
	
	[Header("Survival")]
	public SpriteText text_SurvivalTimer;
	/// <summary>
	/// MissionSpawnEvent copies this into survivalTimer in both survival mission types. Each
	/// survival kill adds 5 seconds and each WaveMessage adds its amount.
	/// </summary>
	public float survivalStartTime = 120f;
	public float survivalTimer;
	public float warningColorSpeed = 0.5f;
	public GameObject waveObj;
	public SpriteText text_Wave;
	public List<string> SurvivalHealthDeath = new List<string>();
	public List<string> SurvivalFuelDeath = new List<string>();
	public List<string> SurvivalOxygenDeath = new List<string>();
	public List<string> SurvivalAmmo = new List<string>();
	public List<string> SurvivalTimerLost = new List<string>();
	public List<string> SurvivalTips = new List<string>();
	
	[Header("PlayerOsiris")]
	public float PlayerClipSize = 48;
	public GameObject FPSPlayer;
	public float FPSPlayerMovementSpeed = 0.15f;
	public GameObject fpsCam;
	public Transform Helmet;
	public float helmetSmooth;
	public Vector3 helmetMovement = new Vector3(5, 5, 0.001f);
	public float shootingShakeAmount = 0.01f;
	public Transform[] BuildItem;
	public NewNodeControl PathNodes;
	public Transform DropTarget;
	public TextMesh TextDebug;
	/// <summary>
	/// The FPS_ gauges hold the foot values while the player is in a vehicle. BoardVehicle copies
	/// the live statics into them and OnFoot copies them back.
	/// </summary>
	public float FPS_TotalAmmo;
	public float FPS_PlayerAmmo;
	public float FPS_PlayerAmmoMax;
	public float FPS_PlayerHealth;
	public float FPS_PlayerHealthMax;
	/// <summary>
	/// Defaults for the oxygen model. Start replaces all four from PlayerStats in hive missions
	/// when stats exist for the equipped weapon.
	/// </summary>
	public float PlayerO2Max = 100f;
	public float PlayerBreathingRate = 0.01f;
	public float PlayerBreathConsumption = 0.16f;
	public float PlayerDamagePerBreath = 0.5f;
	public AudioSource Sound_NormalBreath;
	public AudioSource Sound_HurtFromNoOxygen;
	public AudioSource DropShipSFX;
	public AudioSource ReturnToDropShipSFX;
	public AudioSource O2LevelsLowSFX;
	public AudioSource O2PlayerDieSFX;
	public AudioSource ammoPlayerFailSFX;
	public AudioSource MonsterPlayerDieSFX;
	public AudioSource PlayerHurtSFX;
	public AudioSource EnterHiveSFX;
	public AudioSource PlayerHitSFX;
	public AudioSource[] VehicleHitSFX;
	public AudioSource ShowWarningSFX;
	public AudioSource TakeOffInitiatedSFX;
	public AudioSource DroidRegisterSFX;
	public AudioClip[] DroidRegisterAudioClips;
	public AudioSource InteractivePanelSFX;
	public float tempPlayerAmmoMax;
	public Transform FPSRedicleCircle;
	public GameObject[] EnterVehicleText;
	public GameObject[] EnterHiveText;
	public Transform Gemfx;
	public Transform Levelfx;
	public Transform FuelO2fx;
	public Transform Healthfx;
	public Transform Ammofx;
	/// <summary>
	/// Set through SetFPSBurst. While firing on foot with ammo left, SetRedicleOpacity scales
	/// FPSRedicleCircle to this value plus 0.5.
	/// </summary>
	private float FPSBurstAmount;
	private float PlayerO2;
	/// <summary>
	/// The Time.time after which the next oxygen breath may be taken. nextO2Alert spaces out the
	/// empty-oxygen alarm.
	/// </summary>
	private float nextPlayer02;
	private float nextO2Alert;
	/// <summary>
	/// True for the one second that ReloadFPSClip runs. While it is true, Update withholds the
	/// firing shake.
	/// </summary>
	private bool isReloading;
	
	[Header("Enemy AimAssist HUD")]
	public GameObject AimAssistHUD;
	public Transform AimAssistTarget;
	
	[Header("Redicle HUD")]
	public Redicle GAV_Redicle;
	public Redicle HoverRedicle;
	public Redicle FPS_Redicle;
	
	[Header("SpawnPoints")]
	public Transform PlayerSpawnPoint;
	public Transform[] VehicleSpawnPoint;
	public Transform[] DroidSpawnPoint;
	public VehicleController[] PayloadAssets;
	
	[Header("Prefabs")]
	public Transform PlayerPrefab;
	public Transform HoverPrefab;
	public Transform BuzzardPrefab;
	public Transform FloatingFortressPrefab;
	public Transform LightSpeederPrefab;
	public Transform MercuryPrefab;
	public Transform NeedlePrefab;
	public Transform OffRoadPrefab;
	public Transform SeekerPrefab;
	public Transform SpikerPrefab;
	public Transform WarriorPrefab;
	public Transform GAVPrefab;
	public Transform BossBreakerPrefab;
	public Transform FrontalAssaultPrefab;
	public Transform GatorPrefab;
	public Transform PulsarCarrierPrefab;
	public Transform RaiderPrefab;
	public Transform RoadWarriorPrefab;
	public Transform SpacerPrefab;
	public Transform SpaceStingerPrefab;
	public Transform TortoisePrefab;
	public Transform TankPrefab;
	public Transform MechPrefab;
	public Transform DroidPrefab;
	public GameObject DropdshipDoor;
	public GameObject GavHarness;
	public GameObject StingRayHarness;
	public GameObject DroidHarness;
	
	[Header("Screen and Sound")]
	public Color[] HUD_Color;
	public GameObject FadeObj;
	public Transform HitFlashObj;
	public Transform ExplosionFlashObj;
	public GameObject replenishFlash;
	public GameObject[] DamageAlert;
	public GameObject ScreenFlare;
	public GameObject[] SoundTrack;
	public float[] SoundtrackVolume;
	private int hiveSoundTrack;
	private int surfaceSoundTrack;
	
	[Header("Main HUD")]
	public int playerLevel;
	public int levelRequirement;
	public int loggedKills;
	public SpriteText[] Text_MineralsGathered;
	public SpriteText[] Text_GasGathered;
	public SpriteText[] Text_GemsGathered;
	public GameObject Text_SignalReceived;
	public SpriteText Text_Warning;
	public SpriteText Text_HarvestGas;
	public SpriteText Text_GasAmount;
	public UIButton Button_HarvestGas;
	public SpriteText Text_MineMetal;
	public SpriteText Text_MetalAmount;
	public UIButton Button_MineMetal;
	public GameObject Radar;
	public GameObject LeaveMissionButton;
	public GameObject LeaveHiveButton;
	public UISlider Slider_Sensitivity;
	public SpriteText Text_AimAssistOn;
	public SpriteText Text_AimAssistOff;
	public SpriteText Text_CountDown;
	public UISlider BOSS_Slider_Health;
	public Color TextNormalColor;
	public Color RedicleNormalColor;
	public Color RedicleOverheatColor;
	public Color RedicleEnemyNoHitColor;
	public Color RedicleEnemyHitColor;
	public float RedicleActiveAlpha = 1f;
	public float RedicleInactiveAlpha = 0.25f;
	public float GunOverheatWarning = 0.3f;
	
	[Header("FPS UI")]
	public UISlider[] FPS_Slider_Ammo;
	public UISlider FPS_Slider_Health;
	public SpriteText FPS_Text_Ammo;
	public UISlider FPS_Slider_Oxygen;
	public GameObject FPS_LOW02_Warning;
	public SpriteText FPS_Text_Mission;
	public LayerMask ExitVehicleFloorMask;
	public float ExitVehicleHeightFromFloor = 8f;
	public Transform MissionArrow;
	public GameObject HelmetUI;
	
	[Header("GAV UI")]
	public UISlider[] GAV_Slider_Ammo;
	public UISlider GAV_Slider_Fuel;
	public GameObject GAV_LowFuel_Warning;
	public UISlider GAV_Slider_Armor;
	public UISlider GAV_Slider_Overheat;
	public SpriteText GAV_Text_Ammo;
	public SpriteText GAV_Text_Enemies;
	public SpriteText GAV_Text_Mission;
	public Transform GAV_MissionArrow;
	public UIButton GAV_ButtonShoot;
	public UIButton GAV_ButtonMissile;
	public GameObject GAV_GunButton;
	public GameObject GAV_MissileButton;
	public Color[] GAV_GunButtonColor;
	public Color[] GAV_GunToggleColor;
	
	[Header("Hover UI")]
	public UISlider[] Hover_Slider_Ammo;
	public UISlider Hover_Slider_Fuel;
	public GameObject Hover_LowFuel_Warning;
	public UISlider Hover_Slider_Armor;
	public SpriteText Hover_Text_Enemies;
	public SpriteText Hover_Text_Mission;
	public Transform Hover_MissionArrow;
	public UISlider Hover_Slider_Overheat;
	public SpriteText Hover_Text_Ammo;
	private GameObject FirstPerson;
	private float nextSlider;
	
	public static bool LevelEntered;
	public static int LevelMinerals;
	public static int LevelGas;
	public static int LevelGems;
	public static int XPGained;
	public static bool IsPlayerDead;
	public static string PlayerWeapon;
	/// <summary>
	/// The PlayerAmmo value captured near the end of Start. MaxAmmoCount resets PlayerAmmo to it
	/// when an ammo special item is used.
	/// </summary>
	private float m_StartAmmoCount;
	public static float PlayerAmmo;
	public static float PlayerAmmoMax;
	public static float PlayerMissiles;
	public static float PlayerMissilesMax;
	public static float PlayerFuel;
	public static float PlayerFuelMax;
	public static float PlayerArmor;
	public static float PlayerArmorMax;
	public static float GunOverheat;
	public static bool HitEnemy;
	public static float HitRange;
	/// <summary>
	/// Selects the HUD branch in Update, the special-item meaning in SpecialItem and CheckSpecial,
	/// and the hit response in _PlayerHit.
	/// </summary>
	public static VehicleState Vehicle;
	public static Transform VehicleExit;
	public static Transform PlayerTransform;
	public static Transform VehicleTransform;
	/// <summary>
	/// Set by SpawnVehicles. Several methods cast its VehicleController without a null check, so a
	/// vehicle must have been spawned before fuel pickups, gas items, missiles or boarding run.
	/// </summary>
	public static Transform NewVehicle;
	public static bool VehiclesLoaded;
	public static GameObject CurrentDamagedVehicle;
	public static Transform TeleportTransform;
	/// <summary>
	/// The world point that the foot mission arrow turns toward in Update. GetHivePOI and
	/// GetStructurePOI set it, and it switches to DropTarget once the mission is cleared.
	/// </summary>
	public static Vector3 PointOfInterest;
	/// <summary>
	/// Awake copies this into the static IgnorePlayer. The k key in DebugInput clears that static.
	/// </summary>
	public bool IgnorePlayerUntilReady;
	public static bool IgnorePlayer;
	public static bool ImmediatePursue;
	/// <summary>
	/// Filled by _BuildLocation, then passed unchanged in every MessageBuild sent by the mine,
	/// harvest and repair actions.
	/// </summary>
	private string buildName;
	private Vector3 buildPosition;
	private BuildType buildType;
	private GameObject CurrentResourceNode;
	public static GameObject Controller;
	public static GameController Me;
	public static Camera GUICamera;
	public static Camera CurrentGameCamera;
	public static MissionState CurrentMission;
	private SlotTrigger CurrentHarness;
	/// <summary>
	/// One flag per CurrentLevelInfo.hiveEnemies entry, set true by UpdateHiveProgress. It stays
	/// null when no level info exists or when LoadHiveProgress has not run, which happens in
	/// surface missions.
	/// </summary>
	private bool[] hiveProgress;
	/// <summary>
	/// Start sizes this to the number of StructureController objects in the scene. The structure
	/// helpers read it through Me.
	/// </summary>
	private bool[] structureProgress;
	private bool fromDropShipTrigger;
	/// <summary>
	/// Set by TakeOff. Once set, ReturnToBase no longer opens the Base Panel.
	/// </summary>
	private bool TakingOff;
	
	[Header("Debug")]
	public Transform TestTarget;
	private bool showOnScreenDebugButtons;
	public UIButton Button_OnScreenDebugOption;
	public GameObject onScreenDebugContainer;
	
	[Header("UI to Display")]
	public bool ShowTouchUI = true;
	/// <summary>
	/// Set at the very end of Start. PauseButton does nothing before then.
	/// </summary>
	private bool m_initFinished;
	/// <summary>
	/// Scoring reads the titles and tips. UpdateSurvivalTimer sets Survivaltitle when time runs
	/// out.
	/// </summary>
	private string Survivaltitle;
	private string Regulartitle;
	private string SurvivalTip;
	private string RegularTip;
	/// <summary>
	/// When true, StopCam has disabled the camera's first MonoBehaviour. The next call enables it
	/// again.
	/// </summary>
	private bool m_cameraEnabled;
	/// <summary>
	/// False from the moment the gun overheats until FinishedCooling runs. While false, the
	/// overheat slider stays in the overheat colour even above the warning level.
	/// </summary>
	private bool finishedCool = true;
	/// <summary>
	/// Each low-oxygen alarm plays once per scene load, because nothing here resets these flags.
	/// </summary>
	private bool m_O2EighthWarningPlayed;
	private bool m_O2QuarterWarningPlayed;
	private Color m_dangerColor = Color.white;
	/// <summary>
	/// Guards UpdateSurvivalTimer so the out-of-time title and SurvivalEndEvent fire only once.
	/// </summary>
	private bool oneOffTimer;
	/// <summary>
	/// Set by LockOnDetected and cleared by LockOnLost or EnemyAimAssistHUD. Update passes it to
	/// the hover and GAV reticles.
	/// </summary>
	private bool targetLocked;
	private Transform enemyTarget;
	private Transform m_flippedVehicleTransform;
	private bool missionCleared;
	/// <summary>
	/// The hive that GetHivePOI last aimed the arrow at, or -1 before the first call.
	/// </summary>
	private int currentHiveID = -1;
	
	/// <summary>
	/// Static, so the value outlives a scene reload. Start sets CINEMA for the spawn sequence and
	/// GAME after it; the pause and build toggles change it later.
	/// </summary>
	public static GameState State = GameState.GAME;
	public static string[] VehicleList = new string[4];
	public static ActionMode mode = ActionMode.Surface;
	
	#region INTERFACE
	/// <summary>
	/// Also decides the input mode: CheckInputType picks TOUCH when this is true and PC when it is
	/// false.
	/// </summary>
	public virtual bool IsUsingTouchUI()
	{
		return ShowTouchUI;
	}
	/// <summary>
	/// Clear missions show the number still to kill; other missions show the number killed. Each of
	/// the three labels is optional and is skipped when unassigned.
	/// </summary>
	public virtual void UpdateKillCount(int amount)
	{
		if(text_KillCountFPS)
			if(gameType == MissionType.CLEAR_HIVE || gameType == MissionType.CLEAR_AREA)
				text_KillCountFPS.Text = "BUGS LEFT: "+amount;
			else
				text_KillCountFPS.Text = "BUGS KILLED: "+amount;
		if(text_KillCountHover)
			if(gameType == MissionType.CLEAR_HIVE || gameType == MissionType.CLEAR_AREA)
				text_KillCountHover.Text = "BUGS LEFT: "+amount;
			else
				text_KillCountHover.Text = "BUGS KILLED: "+amount;
		if(text_KillCountGAV)
			if(gameType == MissionType.CLEAR_HIVE || gameType == MissionType.CLEAR_AREA)
				text_KillCountGAV.Text = "BUGS LEFT: "+amount;
			else
				text_KillCountGAV.Text = "BUGS KILLED: "+amount;
	}
	/// <summary>
	/// Runs before Start. It must set Me and the other statics before any other script calls the
	/// static helpers in this class.
	/// </summary>
	public virtual void Awake ()
	{
		InternalDataController.LoadDataIfNotLoaded();
		
		// At this point gameType still holds its serialized value, because the garage value is
		// copied in below. Start repeats this button choice once gameType is final.
		if(gameType == MissionType.SURVIVE_HIVE || gameType == MissionType.CLEAR_HIVE)
		{
			m_button_UseItem = button_FPSUseItem;
			button_UseItem.gameObject.SetActive(false);
		}
		else
		{
			m_button_UseItem = button_UseItem;
			button_FPSUseItem.gameObject.SetActive(false);
		}
		
		//Turning off Stats for the Map
		ToggleStats(false);
		
		//setting LeveLID for Loading and Gloval References
		LevelID = levelID;
		// PlayerPrefs.GetInt returns 0 for a missing key, so a level with no saved state starts in
		// the MissionState whose value is 0.
		CurrentMission = (MissionState)PlayerPrefs.GetInt("MissionState"+LevelID); //saved by StructureController and the debug keys
		
		IgnorePlayer = IgnorePlayerUntilReady;
		
		if(GUIControllerGarage.GameType == MissionType.NULL)
		{
			gameType = debugGameType;
			GUIControllerGarage.GameType = gameType;
		}
		else
			gameType = GUIControllerGarage.GameType;
		itemContainer.SetActive(false);
		m_button_UseItem.gameObject.SetActive(false);
		
		// Set before any spawns so monsters pursue the player immediately.
		ImmediatePursue = true; //disable wander
		IsPlayerDead = false;
		InputManagerFPS.IsPlayerDead = false;
		btn_EndConfirm.gameObject.SetActive(false);
		btn_EndRetry.gameObject.SetActive(false);
		
		LevelEntered = true;
		
		// These statics survive scene reloads, so Retry and RestartButton depend on this reset to
		// start the totals at zero.
		LevelMinerals = 0;
		LevelGas = 0;
		LevelGems = 0;
		XPGained = 0;
		
		//Change Mode to Surface in Case of Restart
		mode = ActionMode.Surface;
		
		Text_Warning.Text = string.Empty;
		Text_Warning.gameObject.SetActive(false);
		
		// Me and Controller are what other scripts and the static hive and structure helpers use
		// to reach this instance.
		GUICamera = GUI_Camera;
		Controller = this.gameObject;
		Me = this;
		
		// On the first run the level is stored as 1 so later reads in CheckLevel find a value.
		if(PlayerPrefs.HasKey("PlayerOsiris:Level"))
		{
			playerLevel = PlayerPrefs.GetInt("PlayerOsiris:Level");
			Debug.Log("PlayerOsiris Level was set to "+playerLevel);
		}
		else
		{
			playerLevel = 1;
			PlayerPrefs.SetInt("PlayerOsiris:Level", playerLevel);
			Debug.Log("PlayerOsiris Level wasn't set, now setting it to "+playerLevel);
		}
		if(PlayerPrefs.HasKey("PlayerOsiris:KillCount"))
		{
			loggedKills = PlayerPrefs.GetInt("PlayerOsiris:KillCount");
			Debug.Log("PlayerOsiris logged kills was set to "+loggedKills);
		}
		else
		{
			loggedKills = 0;
			PlayerPrefs.SetInt("PlayerOsiris:KillCount", 0);
			Debug.Log("PlayerOsiris has no logged kills setting to 0");
		}
		
		
		// The kills needed double with each level: level 1 needs 3*2=6, level 2 needs 12, level 3
		// needs 24.
		levelRequirement = (int)(3*Mathf.Pow(2,playerLevel));
	}
	/// <summary>
	/// On foot this only raises InputManagerFPS.shootButtonDown. In a vehicle it calls ZoomOn on
	/// the vehicle's GunScript, so NewVehicle must exist.
	/// </summary>
	public virtual void StartShooting()
	{
		if(Vehicle == VehicleState.FOOT)
			ShootFirstPerson();
		else
			((VehicleController)NewVehicle.gameObject.GetComponent(typeof(VehicleController))).GunScript.ZoomOn();
	}
	/// <summary>
	/// Surface missions spawn and board a vehicle through StartOnSurface; hive missions hand over
	/// to EnterHiveMission. Survival types arm the timer and show the wave labels. Afterwards
	/// FadeObj fades to transparent over 2 seconds, for any mission type.
	/// </summary>
	public virtual IEnumerator MissionSpawnEvent()
	{
		switch(gameType)
		{
			case MissionType.CLEAR_AREA:
				text_SurvivalTimer.gameObject.SetActive(false);
				SetActiveWaveText(false);
				yield return StartCoroutine("StartOnSurface");
				break;
			
			case MissionType.SURVIVE_AREA:
				survivalTimer = survivalStartTime;
				SetActiveWaveText(true);
				yield return StartCoroutine("StartOnSurface");
				break;
			
			case MissionType.CLEAR_HIVE:
				text_SurvivalTimer.gameObject.SetActive(false);
				SetActiveWaveText(false);
				yield return StartCoroutine("EnterHiveMission");
				break;
			case MissionType.SURVIVE_HIVE:
				survivalTimer = survivalStartTime;
				SetActiveWaveText(true);
				yield return StartCoroutine("EnterHiveMission");
				break;
			case MissionType.BOSS_SURFACE:
				text_SurvivalTimer.gameObject.SetActive(false);
				BOSS_Slider_Health.gameObject.SetActive(true);
				SetActiveWaveText(false);
				yield return StartCoroutine("StartOnSurface");
				break;
		}
		
		iTween.FadeTo(FadeObj, 0, 2f);
	}
	public virtual void ToggleStats(bool active)
	{
		for(int i = 0; i < StatsContainers.Length; i++)
			StatsContainers[i].SetActive(active);
	}
	public virtual void SetActiveWaveText(bool active)
	{
		if(text_WaveFPS)
			text_WaveFPS.gameObject.SetActive(active);
		if(text_WaveHover)
			text_WaveHover.gameObject.SetActive(active);
		if(text_WaveGAV)
			text_WaveGAV.gameObject.SetActive(active);
	}
	/// <summary>
	/// Uses the garage's equipped vehicle, or the inspector's vehicleSelected when the garage holds
	/// EVehicle.NULL. It boards 0.5 seconds after the spawn.
	/// </summary>
	public virtual IEnumerator StartOnSurface()
	{
		if(GUIControllerGarage.VehicleEquipped == EVehicle.NULL)
		{
			SpawnVehicles(vehicleSelected);
			yield return new WaitForSeconds(0.5f);
			BoardVehicle(vehicleSelected);
		}
		else
		{
			SpawnVehicles(GUIControllerGarage.VehicleEquipped);
			yield return new WaitForSeconds(0.5f);
			BoardVehicle(GUIControllerGarage.VehicleEquipped);
		}
	}
	/// <summary>
	/// Runs as a coroutine after all Awake calls. State stays CINEMA while MissionSpawnEvent runs,
	/// and in CINEMA Update only redraws the foot gauges. Special items are loaded 2 seconds after
	/// GAME begins.
	/// </summary>
	public virtual IEnumerator Start ()
	{
		//Distinguish which First Person are we use: OLD or NEW
		#region FPS
		
		//Get Controller first because the UseItem button is within and it uses the m_button_UseItem
		
		
		if(gameType == MissionType.SURVIVE_HIVE || gameType == MissionType.CLEAR_HIVE)
		{
			m_button_UseItem = button_FPSUseItem;
			button_UseItem.gameObject.SetActive(false);
			
			FPSPlayer.SendMessage("UpdateMovementSpeed", FPSPlayerMovementSpeed, SendMessageOptions.DontRequireReceiver);
			// The stats are looked up by the equipped weapon's id. When none are found, the
			// inspector defaults for health and oxygen stay in place.
			PlayerStats PlayerInfo	= MissionGlobals.GetPlayerInfo(GUIControllerGarage.GetWeaponID(GUIControllerGarage.WeaponEquipped));
			
			if(PlayerInfo != null)
			{
				FPS_PlayerHealthMax = PlayerInfo.hp;
				FPSPlayer.SendMessage("UpdateMovementSpeed", PlayerInfo.speed);
				// Every upgrade level is fixed at 1 here, so index 0 of each stats array is used.
				int ammoLevel		= 1, shootingRateLevel = 1, damageLevel = 1;
				// Packs the clip count, shooting rate and damage into x, y and z for the
				// UpdateShootingStats broadcast.
				Vector3 newShootingStats= new Vector3(PlayerInfo.numClips[ammoLevel-1],
					PlayerInfo.shootingRate[shootingRateLevel-1],
					PlayerInfo.shootingDamage[damageLevel-1]);
				fpsCam.SendMessage("UpdateAimAssist",PlayerInfo.aimAssistDistance);
				fpsCam.BroadcastMessage("UpdateShootingStats", newShootingStats);
			
				//Updating Oxygen
				PlayerO2Max						= PlayerInfo.o2Amount;
				PlayerBreathingRate				= PlayerInfo.o2BreathingRate;
				PlayerBreathConsumption			= PlayerInfo.o2ConsumptionAmount;
				PlayerDamagePerBreath			= PlayerInfo.o2DamagePerBreath;
				Debug.Log(newShootingStats);
			}
		}
		else
		{
			m_button_UseItem = button_UseItem;
			button_FPSUseItem.gameObject.SetActive(false);
			
			// Surface missions start PlayerOsiris at the player spawn point. The vehicle is
			// spawned there later by SpawnVehicles.
			PlayerOsiris.Initialize(PlayerSpawnPoint);
		}
		
		#endregion
		
		#region FRAMEWORK
		
        //Initialize Inputs to manage
		
		CheckInputType ();
		
		//Initialize Comms Intercepted
		ResetSigRcvTxt();
		//Listen to gameplay events
		Messenger.use.Listen("gameplay",this);		
		
		
		//Start Soundtrack
		SoundManager.SelectSoundtrack();
		// The soundtrack fades in and a 1 second tween raises AudioListener.volume from 0 to 1
		// through UpdateAudioListener. The volume reset below happens in the same frame, and the
		// tween then lifts it again.
		AudioFadeInSoundtrack(SoundManager.CurrentSoundtrack,1,0);
		iTween.ValueTo(gameObject,iTween.Hash("from",0f,"to",1f,
			"time",1f,"onupdate","UpdateAudioListener"));
		#endregion
		
		#region PLAYER OSIRIS
		
		//PlayerArmor is in build waiting for upgrades in equipment there are 2 damages 1 for the ship monsters the other one for
		//normal monsters like spiders, bumblebees
		
		PlayerAmmoMax 	= tempPlayerAmmoMax;
		PlayerAmmo 		= PlayerAmmoMax;
		
		PlayerArmorMax	= FPS_PlayerHealthMax;
		PlayerArmor		= PlayerArmorMax;
		
		//Player O2 Readings
		PlayerO2 		= PlayerO2Max;
		FPS_PlayerAmmo 	= PlayerAmmo;
		
		FPS_PlayerHealth = PlayerArmor;
		FPS_PlayerHealthMax = PlayerArmorMax;
		
		PlayerWeapon = "GUN";
		
		#endregion
		
		AudioListener.volume = 0;
		
		State = GameState.CINEMA;
		DamageAlert[0].SetActive(false);
		DamageAlert[1].SetActive(false);
		replenishFlash.SetActive(false);
		
		GAV_MissileButton.SetActive(false);
		
		FadeObj.SetActive(true);
		LeaveMissionButton.SetActive(false);
		LeaveHiveButton.SetActive(false);
		
		// Every panel manager is cleared before the Main Panel comes in, so no prompt carries over
		// from the scene's saved layout.
		PanelManager.Dismiss();
		BuildManager.Dismiss();
		VehicleManager.Dismiss();
		HarnessManager.Dismiss();
		RedicleManager.Dismiss();
		EnterManager.Dismiss();
		HideEnterVehicleText();
		HideEnterHiveText();
		PanelManager.BringIn("Main Panel");
		
		//Check what first person
		FirstPerson = FPSPlayer; // on the surface too: OnFoot after docking or a hive teleport uses it
		// Hive missions are played on foot from the start. They load the hive flags and switch to
		// the FPS camera before the spawn event runs.
		if(gameType == MissionType.SURVIVE_HIVE || gameType == MissionType.CLEAR_HIVE)
		{
			CurrentGameCamera = fpsCam.camera;
			LoadHiveProgress();
			OnFoot();
		}
		// Counted once here. Later spawned structures are not included in the array.
		structureProgress = new bool[FindObjectsOfType(typeof(StructureController)).Length];
		
		MissionArrow.gameObject.SetActive(false);
		GAV_MissionArrow.gameObject.SetActive(false);
		Hover_MissionArrow.gameObject.SetActive(false);
		
		yield return StartCoroutine("MissionSpawnEvent");
		
		State = GameState.GAME;
		
		yield return new WaitForSeconds(2);
		
		// The slot ids come from the garage, split into foot and vehicle sets. A missile id (3) or
		// heat-seeker id (4) is dropped when the boarded vehicle cannot fire that weapon.
		if(Vehicle == VehicleState.FOOT)
		{
			specialItemOne = (int)GUIControllerGarage.FPSSpecials.x;
			specialItemTwo = (int)GUIControllerGarage.FPSSpecials.y;
		}
		else
		{
			specialItemOne = (int)GUIControllerGarage.VehicleSpecials.x;
			specialItemTwo = (int)GUIControllerGarage.VehicleSpecials.y;
			if(!((VehicleController)NewVehicle.gameObject.GetComponent(typeof(VehicleController))).canUseMissile && GUIControllerGarage.VehicleSpecials.x == 3 ||
				!((VehicleController)NewVehicle.gameObject.GetComponent(typeof(VehicleController))).canUseHeatSeekingMissile && GUIControllerGarage.VehicleSpecials.x == 4)
				specialItemOne = 0;
			if(!((VehicleController)NewVehicle.gameObject.GetComponent(typeof(VehicleController))).canUseMissile && GUIControllerGarage.VehicleSpecials.y == 3 ||
				!((VehicleController)NewVehicle.gameObject.GetComponent(typeof(VehicleController))).canUseHeatSeekingMissile && GUIControllerGarage.VehicleSpecials.y == 4)
				specialItemTwo = 0;
			print ("Special 1 = "+specialItemOne+", Special 2 = "+specialItemTwo);
		}
		
		
		// Both buttons start hidden; InitializeItems turns back on only the ones the slots need.
		m_button_UseItem.gameObject.SetActive(false);
		button_CycleThroughItems.gameObject.SetActive(false);
		InitializeItems();
		
		//Get Need Kills or kills per mission
		if(gameType == MissionType.CLEAR_HIVE || gameType == MissionType.CLEAR_AREA)
			UpdateKillCount(SpawnEvent.AmountNeedKilled - enemyKills);
		else
			UpdateKillCount(enemyKills);
		
		//Display Start Wave Text
		if(gameType == MissionType.SURVIVE_HIVE || gameType == MissionType.SURVIVE_AREA)
			WaveMessage(1,0);
		
		// The mission clock and the ammo that MaxAmmoCount restores are both taken only now, after
		// boarding, so vehicle missions record the vehicle's ammo.
		m_StartTime = Time.time;
		m_StartAmmoCount = PlayerAmmo;
		
		FadeObj.SetActive(false);
		
		switch(gameType)
		{
			case MissionType.CLEAR_AREA:
				StartCoroutine(ShowWarning("CLEAR AREA"));
			break;
			
			case MissionType.SURVIVE_AREA:
				StartCoroutine(ShowWarning("SURVIVE"));
			break;
			
			case MissionType.CLEAR_HIVE:
				StartCoroutine(ShowWarning("CLEAR HIVE"));
			break;
			
			case MissionType.SURVIVE_HIVE:
				StartCoroutine(ShowWarning("SURVIVE"));
			break;
			case MissionType.BOSS_SURFACE:
				// The boss bar starts full. Update then overwrites it each frame from BossHealth.
				BOSS_Slider_Health.Value = 1;
				StartCoroutine(ShowWarning("DESTROY BOSS"));
			break;
		}
		
		ToggleStats(true);
		if(gameType == MissionType.SURVIVE_HIVE || gameType == MissionType.CLEAR_HIVE)
			currentWeapon = GUIControllerGarage.WeaponEquipped == EWeapon.NULL? vp_FPSPlayer.Instance.debugWeapon : GUIControllerGarage.WeaponEquipped;
		
		m_initFinished = true;
	}
	/// <summary>
	/// The onupdate target of the iTween.ValueTo calls. It receives the tweened value and uses it
	/// as the global listener volume.
	/// </summary>
	public virtual void UpdateAudioListener (float val)
	{
		AudioListener.volume = val;
	}
	public virtual void ToggleDebugButtons()
	{
		showOnScreenDebugButtons = !showOnScreenDebugButtons;
		Button_OnScreenDebugOption.Text = "DEBUG: "+(!showOnScreenDebugButtons? "OFF" : "ON");
		onScreenDebugContainer.SetActive(showOnScreenDebugButtons);
	}
	#endregion
	
	#region AUDIO FUNCTIONS
	
	/// <summary>
	/// Tweens the source to SoundManager's music volume over time seconds and calls PlaySoundtrack
	/// when the tween starts. A null source does nothing.
	/// </summary>
	void AudioFadeInSoundtrack (AudioSource source, float time, float delay)
	{
		if(source == null)
			return;
		iTween.AudioTo(source.gameObject,iTween.Hash("volume",SoundManager.GetMusicVolume(),"pitch",1,"time",time,"onstart","PlaySoundtrack"));
	}
	/// <summary>
	/// Tweens the volume to 0 after the delay and calls StopSoundtrack when the tween completes.
	/// </summary>
	void AudioFadeOutSoundtrack (AudioSource source, float time, float delay)
	{
		if(source == null)
			return;
		iTween.AudioTo(source.gameObject,iTween.Hash("volume",0,"pitch",1,"time",time,"delay",delay,"oncomplete","StopSoundtrack"));
	}
	#endregion
	
	#region SPECIAL ITEMS FUNC
	
	/// <summary>
	/// Every flag starts false, meaning no hive is cleared yet.
	/// </summary>
	void LoadHiveProgress ()
	{
		if(MissionGlobals.CurrentLevelInfo == null)
			hiveProgress = null;
		else
		{
			hiveProgress = new bool[MissionGlobals.CurrentLevelInfo.hiveEnemies.Length];
			for(int i = 0; i < MissionGlobals.CurrentLevelInfo.hiveEnemies.Length; i++)
				hiveProgress[i] = false;
		}
	}
	
	/// <summary>
	/// Ids outside the array, or a null array, are ignored.
	/// </summary>
	public static void UpdateHiveProgress (int id)
	{
		if(Me.hiveProgress == null || id < 0 || id >= Me.hiveProgress.Length)
			return;
		Me.hiveProgress[id] = true;
	}
	
	public static bool GetProgressForHive(int id)
	{
		return Me.hiveProgress == null || id < 0 || id >= Me.hiveProgress.Length? false : Me.hiveProgress[id];
	}
	
	/// <summary>
	/// Returns the first hive not yet cleared. Example: [true,false,false] gives 1. When every hive
	/// is cleared, or there are none, it returns 0, the same as for an uncleared hive 0.
	/// </summary>
	public static int GetNextInfestedHive ()
	{
		if(Me.hiveProgress == null || Me.hiveProgress.Length == 0)
			return 0;
		for(int i = 0; i < Me.hiveProgress.Length; i++)
		{
			if(!Me.hiveProgress[i])
				return i;
		}
		return 0;
	}
	
	/// <summary>
	/// Negative ids return false. Me.structureProgress must already be sized, which Start does.
	/// </summary>
	public static bool GetProgressForStructure (int id)
	{
		return id < 0 || id > Me.structureProgress.Length? false : Me.structureProgress[id];
	}
	
	/// <summary>
	/// Same rule as GetNextInfestedHive: the first false index, or 0 when the array is empty or
	/// every entry is true.
	/// </summary>
	public static int GetNextDamagedStructure ()
	{
		if(Me.structureProgress.Length == 0)
			return 0;
		for(int i = 0; i < Me.structureProgress.Length; i++)
		{
			if(!Me.structureProgress[i])
				return i;
		}
		return 0;
	}
	
	
	
	/// <summary>
	/// The cycle button appears only when both slots hold items, and slot one is selected first.
	/// Example: slots (3,0) select 3, show icon index 2 and leave the cycle button hidden.
	/// </summary>
	public virtual void InitializeItems()
	{
		//If there's two items
		if(specialItemOne != 0 && specialItemTwo != 0)
			button_CycleThroughItems.gameObject.SetActive(true);
		
		if(specialItemOne != 0)
		{
			itemContainer.SetActive(true);
			m_currentActive = specialItemOne;
			m_button_UseItem.gameObject.SetActive(true);
		}
		else if(specialItemTwo != 0)
		{
			itemContainer.SetActive(true);
			m_currentActive = specialItemTwo;
			m_button_UseItem.gameObject.SetActive(true);
		}
		else
		{
			itemContainer.SetActive(false);
			m_button_UseItem.gameObject.SetActive(false);
			return;
		}
		
		for(int i = 0; i < itemIcons.Length; i++)
		{
			if(i == m_currentActive-1)
			{
				print ("setting item on");
				if(Vehicle == VehicleState.FOOT)
					itemIcons[i].SetActive(true);
				else
					vItemIcons[i].SetActive(true);
			}
			else
			{
				if(Vehicle == VehicleState.FOOT)
					itemIcons[i].SetActive(false);
				else
					vItemIcons[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Swaps the selection between the two slots and redraws the icons. When both slots hold the
	/// same id the selection does not change.
	/// </summary>
	public virtual void CycleThroughSpecials ()
	{
		print ("m_currentActive = "+m_currentActive);
		
		if(m_currentActive == specialItemOne)
			m_currentActive = specialItemTwo;
		else if(m_currentActive == specialItemTwo)
			m_currentActive = specialItemOne;
		
		if(specialItemOne == 0 && specialItemTwo == 0)
		{
			print ("This Ran");
			itemContainer.SetActive(false);
			m_button_UseItem.gameObject.SetActive(false);
		}
		else
		{
			print ("m_currentActive = " + m_currentActive);
			
			for(int i = 0; i < itemIcons.Length; i++)
			{
				print ("i = " + i);
				if(i == m_currentActive-1)
				{
					print ("setting item on");
					if(Vehicle == VehicleState.FOOT)
						itemIcons[i].SetActive(true);
					else
						vItemIcons[i].SetActive(true);
				}
				else
				{
					if(Vehicle == VehicleState.FOOT)
						itemIcons[i].SetActive(false);
					else
						vItemIcons[i].SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Redraws the icons for m_currentActive without touching the slots or buttons.
	/// </summary>
	public virtual void ChangeItems ()
	{
		for(int i = 0; i < itemIcons.Length; i++)
		{
			if(i == m_currentActive-1)
			{
				if(Vehicle == VehicleState.FOOT)
					itemIcons[i].SetActive(true);
				else
					vItemIcons[i].SetActive(true);
			}
			else
			{
				if(Vehicle == VehicleState.FOOT)
					itemIcons[i].SetActive(false);
				else
					vItemIcons[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Automatic use when a gauge empties. It acts only if a slot holds that id, whichever item is
	/// selected. It lowers the saved purchase count but does not clear the garage slot keys that
	/// SpecialItem clears.
	/// </summary>
	public virtual void CheckSpecial(int item)
	{
		print ("Current = "+m_currentActive+"onfoot? = " +(Vehicle == VehicleState.FOOT));
		
		if(item == specialItemOne || item == specialItemTwo)
		{
			if(Vehicle == VehicleState.FOOT)
			{
				switch(item)
				{
					case 1:
						//message to add to ammocount playerosiris.
						//fpscontroller.cs
						//set ammo to specialVariable
						MaxAmmoCount();
						PlayerPrefs.SetInt("Special:Ammo purchased.", PlayerPrefs.GetInt("Special:Ammo purchased.")-1);
					break;
					case 3:
						//Adds HPS to HP
						HealthUp();
						PlayerPrefs.SetInt("Special:Medkit purchased.", PlayerPrefs.GetInt("Special:Medkit purchased.")-1);
					break;
					case 4:
						//PLAYER O2 = MAX O2
						PlayerO2 = PlayerO2Max;
						PlayerPrefs.SetInt("Special:O2 purchased.", PlayerPrefs.GetInt("Special:O2 purchased.")-1);
					break;
				}
			}
			else
			{
				switch(item)
				{
					case 1:
						//message to add to ammocount playerosiris.
						//fpscontroller.cs
						//set ammo to specialVariable
						MaxAmmoCount();
						PlayerPrefs.SetInt("Special:Ammo purchased.", PlayerPrefs.GetInt("Special:Ammo purchased.")-1);
					break;
					case 2:
						//send GAV fuel = to GAV uh fuel
						((VehicleController)NewVehicle.GetComponent(typeof(VehicleController))).Fuel.x = PlayerFuelMax;
						PlayerFuel = PlayerFuelMax;
						PlayerPrefs.SetInt("Special:Gas purchased.", PlayerPrefs.GetInt("Special:Gas purchased.")-1);
					break;
				}
			}
			
			//set Specials Off so it wouldnt show again
			if(item == specialItemOne)
			{
				// When the other slot still holds an item, it becomes the selection. The cycle
				// button hides because only one item is left.
				specialItemOne = 0;
				if(specialItemTwo != 0) //if there's another item display it
				{
					m_currentActive = specialItemTwo;
					//highlight it on the UI
					ChangeItems();
					button_CycleThroughItems.gameObject.SetActive(false);
				}
			}
			else if(item == specialItemTwo)
			{
				specialItemTwo = 0;
				if(specialItemOne != 0) //if there's another item display it
				{
					m_currentActive = specialItemOne;
					//highlight it on the UI
					ChangeItems();
					button_CycleThroughItems.gameObject.SetActive(false);

				}
			}
			
			print("is it = "+(specialItemOne == 0 && specialItemTwo == 0));
			//if there's no special's turn off
			if(specialItemOne == 0 && specialItemTwo == 0)
			{
				itemContainer.SetActive(false);
				m_button_UseItem.gameObject.SetActive(false);
			}
			
			// Writes the lowered purchase counts to disk straight away.
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// The use-item button's handler; it acts on the selected item m_currentActive. Anything other
	/// than ids 1 to 4 hides the item UI and returns before any slot is cleared or saved.
	/// </summary>
	public virtual void SpecialItem()
	{
		print ("Current = "+m_currentActive+"onfoot? = " +(Vehicle == VehicleState.FOOT));
		
		if(Vehicle == VehicleState.FOOT)
		{
			switch(m_currentActive)
			{
				case 1:
				Debug.Log("trying to use special 1");
					//message to add to ammocount playerosiris.
					//fpscontroller.cs
					//set ammo to specialVariable
					MaxAmmoCount();
					// Chooses which saved slot to clear by checking the garage's first slot.
					// Example: FPSSpecials (3,1) with ammo (1) used means x is not 1, so
					// "Preferences:SpecialItemF:2" is cleared.
					if(GUIControllerGarage.FPSSpecials.x == 1)
					{
						Debug.Log("Setting FPSslot1 to empty");
						GUIControllerGarage.equippedAmmoCount--;
						PlayerPrefs.SetInt("Preferences:SpecialItemF:1",0);
					}
					else
					{
						Debug.Log("Setting FPSslot2 to empty");
						GUIControllerGarage.equippedAmmoCount--;
						PlayerPrefs.SetInt("Preferences:SpecialItemF:2",0);
					}
					PlayerPrefs.SetInt("Special:Ammo purchased.", PlayerPrefs.GetInt("Special:Ammo purchased.")-1);
				break;
				case 2:
					Bomb();
					if(GUIControllerGarage.FPSSpecials.x == 2)
					{
						Debug.Log("Setting FPSslot1 to empty");
						GUIControllerGarage.equippedBombCount--;
						PlayerPrefs.SetInt("Preferences:SpecialItemF:1",0);
					}
					else
					{
						Debug.Log("Setting FPSslot2 to empty");
						GUIControllerGarage.equippedBombCount--;
						PlayerPrefs.SetInt("Preferences:SpecialItemF:2",0);
					}
					PlayerPrefs.SetInt("Special:Bomb purchased.", PlayerPrefs.GetInt("Special:Bomb purchased.")-1);
				break;
				case 3:
					//Adds HPS to HP
					HealthUp();
					if(GUIControllerGarage.FPSSpecials.x == 3)
					{
						Debug.Log("Setting FPSslot1 to empty");
						GUIControllerGarage.equippedMedkitCount--;
						PlayerPrefs.SetInt("Preferences:SpecialItemF:1",0);
					}
					else
					{
						Debug.Log("Setting FPSslot2 to empty");
						GUIControllerGarage.equippedMedkitCount--;
						PlayerPrefs.SetInt("Preferences:SpecialItemF:2",0);
					}
					PlayerPrefs.SetInt("Special:Medkit purchased.", PlayerPrefs.GetInt("Special:Medkit purchased.")-1);
				break;
				case 4:
					//PLAYER O2 = MAX O2
					PlayerO2 = PlayerO2Max;
					if(GUIControllerGarage.FPSSpecials.x == 4)
					{
						Debug.Log("Setting FPSslot1 to empty");
						GUIControllerGarage.equippedO2Count--;
						PlayerPrefs.SetInt("Preferences:SpecialItemF:1",0);
					}
					else
					{
						Debug.Log("Setting FPSslot2 to empty");
						GUIControllerGarage.equippedO2Count--;
						PlayerPrefs.SetInt("Preferences:SpecialItemF:2",0);
					}
					PlayerPrefs.SetInt("Special:O2 purchased.", PlayerPrefs.GetInt("Special:O2 purchased.")-1);
				break;
				default:
					itemContainer.SetActive(false);
					m_button_UseItem.gameObject.SetActive(false);
				return;
			}
		}
		else
		{
			switch(m_currentActive)
			{
				case 1:
					//message to add to ammocount playerosiris.
					//fpscontroller.cs
					//set ammo to specialVariable
					MaxAmmoCount();
					if(GUIControllerGarage.VehicleSpecials.x == 1)
					{
						Debug.Log("Setting VehicleSlot1 to empty");
						GUIControllerGarage.equippedAmmoCount--;
						PlayerPrefs.SetInt("Preferences:SpecialItemV:1",0);
					}
					else
					{
						Debug.Log("Setting VehicleSlot2 to empty");
						GUIControllerGarage.equippedAmmoCount--;
						PlayerPrefs.SetInt("Preferences:SpecialItemV:2",0);
					}
					PlayerPrefs.SetInt("Special:Ammo purchased.", PlayerPrefs.GetInt("Special:Ammo purchased.")-1);
				break;
				case 2:
					//send GAV fuel = to GAV uh fuel
					((VehicleController)NewVehicle.GetComponent(typeof(VehicleController))).Fuel.x = PlayerFuelMax;
					PlayerFuel = PlayerFuelMax;
					
					if(GUIControllerGarage.VehicleSpecials.x == 2)
					{
						Debug.Log("Setting VehicleSlot1 to empty");
						GUIControllerGarage.equippedGasCount--;
						PlayerPrefs.SetInt("Preferences:SpecialItemV:1",0);
					}
					else
					{
						Debug.Log("Setting VehicleSlot2 to empty");
						GUIControllerGarage.equippedGasCount--;
						PlayerPrefs.SetInt("Preferences:SpecialItemV:2",0);
					}
					PlayerPrefs.SetInt("Special:Gas purchased.", PlayerPrefs.GetInt("Special:Gas purchased.")-1);
				break;
				case 3:
					//Missle
					FireMissile();					
					print("missile");
					if(GUIControllerGarage.VehicleSpecials.x == 3)
					{
						Debug.Log("Setting VehicleSlot1 to empty");
						GUIControllerGarage.equippedMissileCount--;
						PlayerPrefs.SetInt("Preferences:SpecialItemV:1",0);
					}
					else
					{
						Debug.Log("Setting VehicleSlot2 to empty");
						GUIControllerGarage.equippedMissileCount--;
						PlayerPrefs.SetInt("Preferences:SpecialItemV:2",0);
					}
					PlayerPrefs.SetInt("Special:Missile1 purchased.", PlayerPrefs.GetInt("Special:Missile1 purchased.")-1);
				break;
				case 4:
					//HeatSeekingMissle
					FireHeatMissile();
					if(GUIControllerGarage.VehicleSpecials.x == 4)
					{
						Debug.Log("Setting VehicleSlot1 to empty");
						GUIControllerGarage.equippedHeatSeekerCount--;
						PlayerPrefs.SetInt("Preferences:SpecialItemV:1",0);
					}
					else
					{
						Debug.Log("Setting VehicleSlot2 to empty");
						GUIControllerGarage.equippedHeatSeekerCount--;
						PlayerPrefs.SetInt("Preferences:SpecialItemV:2",0);
					}
					PlayerPrefs.SetInt("Special:Missile2 purchased.", PlayerPrefs.GetInt("Special:Missile2 purchased.")-1);
				break;
				default:
					itemContainer.SetActive(false);
					m_button_UseItem.gameObject.SetActive(false);
				return;
			}
		}
		
		//set Specials Off so it wouldnt show again
		if(m_currentActive == specialItemOne)
		{
			specialItemOne = 0;
			if(specialItemTwo != 0) //if there's another item display it
			{
				m_currentActive = specialItemTwo;
				//highlight it on the UI
				ChangeItems();
				button_CycleThroughItems.gameObject.SetActive(false);
			}
		}
		else if(m_currentActive == specialItemTwo)
		{
			specialItemTwo = 0;
			if(specialItemOne != 0) //if there's another item display it
			{
				m_currentActive = specialItemOne;
				//highlight it on the UI
				ChangeItems();
				button_CycleThroughItems.gameObject.SetActive(false);
			}
		}
		
		print("is it = "+(specialItemOne == 0 && specialItemTwo == 0));
		//if there's no special's turn off
		if(specialItemOne == 0 && specialItemTwo == 0)
		{
			itemContainer.SetActive(false);
			m_button_UseItem.gameObject.SetActive(false);
		}
		
		PlayerPrefs.Save();
	}
	
	public virtual void Bomb()
	{
		// The bomb prefab needs a Rigidbody, since it is thrown with a forward impulse of 10 from
		// the player's position.
		Transform bombFX = (Transform)Instantiate(bomb, PlayerOsiris.transform.position, Quaternion.identity);
		bombFX.rigidbody.AddForce(PlayerOsiris.transform.forward*10,ForceMode.Impulse);
	}
	
	public virtual void FireMissile()
	{
		print ("LOL");
		// SendMessage without DontRequireReceiver logs an error when the vehicle has no
		// FireMissile receiver. The same applies to FireHeatMissile.
		NewVehicle.SendMessage("FireMissile");
	}
	public virtual void FireHeatMissile()
	{
		NewVehicle.SendMessage("FireHeatMissile");
	}

	public virtual void HealthUp()
	{
		PlayerArmor = PlayerArmorMax;
	}
	
	#endregion
	
	#region PICKUP

	/// <summary>
	/// Refills the matching gauge and spawns an effect that follows the player. Fuel pickups write
	/// through NewVehicle's VehicleController, so they need a spawned vehicle.
	/// </summary>
	public virtual void _Pickup(MessagePickup msg)
	{
		switch(msg.type)
		{
			case PickupType.AMMO:
				// On foot AddToAmmoCount ignores the amount and broadcasts PickedUpClip to the
				// weapon. In a vehicle it adds one clip to PlayerAmmo.
				AddToAmmoCount(PlayerClipSize);
				Transform ammoFx = (Transform)Instantiate(Ammofx,PlayerOsiris.transform.position,Quaternion.identity);
				ammoFx.gameObject.SendMessage("FollowPlayer",PlayerOsiris.transform);
			break;
			
			case PickupType.FUEL:
				((VehicleController)NewVehicle.GetComponent(typeof(VehicleController))).Fuel.x = PlayerFuelMax;
				PlayerFuel = PlayerFuelMax;
				Transform fuelFx = (Transform)Instantiate(FuelO2fx,PlayerOsiris.transform.position,Quaternion.identity);
				fuelFx.gameObject.SendMessage("FollowPlayer",PlayerOsiris.transform);
			break;
			
			case PickupType.OXYGEN:
				PlayerO2 = PlayerO2Max;
				Transform o2Fx = (Transform)Instantiate(FuelO2fx,PlayerOsiris.transform.position,Quaternion.identity);
				o2Fx.gameObject.SendMessage("FollowPlayer",PlayerOsiris.transform);
			break;
			
			case PickupType.HEALTH:
				HealthUp();
				Transform healthFx = (Transform)Instantiate(Healthfx,PlayerOsiris.transform.position,Quaternion.identity);
				healthFx.gameObject.SendMessage("FollowPlayer",PlayerOsiris.transform);
			break;
		}	
	}
	
	/// <summary>
	/// Stores the reserve total and refills the clip only when the reserve is above 0. isReloading
	/// stays true for one second.
	/// </summary>
	public virtual IEnumerator ReloadFPSClip(int totalLeft)
	{
		FPS_TotalAmmo = totalLeft;
		isReloading = true;
		if(FPS_TotalAmmo > 0)
			PlayerAmmo = PlayerClipSize;
		yield return new WaitForSeconds(1);
		isReloading = false;
	}
	#endregion
	
	#region PLAYER FUNCS
	
	/// <summary>
	/// Hits while dead are ignored. On foot the player is pushed and the camera rolled by an amount
	/// that depends on the enemy type; in a vehicle a Crab hit pushes the body. Every hit then
	/// costs msg.damage and triggers a flash.
	/// </summary>
	public virtual void _PlayerHit(MessagePlayerHit msg)
	{
		if(IsPlayerDead)
			return;
		
		PlayerOsiris.SetShaking(0.5f);
		
		if(Vehicle == VehicleState.FOOT)
		{
			GameObject FPSCamera = FirstPerson.transform.Find("FPSCamera").gameObject;
			PlayerHurtSFX.Play();
			PlayerHitSFX.Play();
			switch(msg.enemyType)
			{
				case "Crab":
					FirstPerson.SendMessage("AddForce", msg.direction * 2);
					// A negative dot means the hit came from the player's left and rolls positive.
					// Example: a Crab hit from the right gives a positive dot and a roll of -5.
					if(Vector3.Dot(FirstPerson.transform.right, msg.direction) < 0)
						FPSCamera.SendMessage("AddRollForce", 5);
					else
						FPSCamera.SendMessage("AddRollForce", -5);
#region Beetle
				break;
				case "Beetle":
					FirstPerson.SendMessage("AddForce", msg.direction * 2);
					if(Vector3.Dot(FirstPerson.transform.right, msg.direction) < 0)
						FPSCamera.SendMessage("AddRollForce", 2);
					else
						FPSCamera.SendMessage("AddRollForce", -2);
#endregion
#region Bullet
				break;
				case "Bullet":
					// Zeroing y keeps the bullet's push horizontal.
					msg.direction.y = 0;
					FirstPerson.SendMessage("AddForce", msg.direction * 0.5f);
					if(Vector3.Dot(FirstPerson.transform.right, msg.direction) < 0)
						FPSCamera.SendMessage("AddRollForce", 2);
					else
						FPSCamera.SendMessage("AddRollForce", -2);
					#endregion
#region Giant BeetleOoze
				break;
				case "Giant":
					FirstPerson.SendMessage("AddForce", msg.direction * 4);
					if(Vector3.Dot(FirstPerson.transform.right, msg.direction) < 0)
						FPSCamera.SendMessage("AddRollForce", 8);
					else
						FPSCamera.SendMessage("AddRollForce", -8);
					
				break;

			#endregion
			}
			
		}
		else if(Vehicle == VehicleState.GAV)
		{
			if(msg.enemyType == "Crab")
				PlayerOsiris.transform.rigidbody.AddForce(msg.direction * 10000000);
			{ AudioSource hitSFX = VehicleHitSFX[UnityEngine.Random.Range(0,VehicleHitSFX.Length)]; hitSFX.PlayOneShot(hitSFX.clip); }
		}
		else if(Vehicle == VehicleState.HOVER)
		{
			if(msg.enemyType == "Crab")
				PlayerOsiris.transform.rigidbody.AddForce(msg.direction * 10000);
			{ AudioSource hitSFX = VehicleHitSFX[UnityEngine.Random.Range(0,VehicleHitSFX.Length)]; hitSFX.PlayOneShot(hitSFX.clip); }
		}
		
		if(!IsPlayerDead)
		{
			PlayerArmor-=msg.damage;
			UpdateHealthAmount(false);
		}
		HitFlash();
	}
	
	public virtual void HurtFromNoOxygen()
	{
		PlayerArmor-=PlayerDamagePerBreath;
		HitFlash();
		
		if(Sound_HurtFromNoOxygen != null)
			Sound_HurtFromNoOxygen.Play();
		
		UpdateHealthAmount(true);
	}
	
	/// <summary>
	/// The flash spawns at the GUI camera and is moved 5 units toward -z.
	/// </summary>
	public virtual void HitFlash()
	{
		Transform newHitFlash = (Transform)Instantiate (HitFlashObj, GUI_Camera.transform.position, Quaternion.identity);
	 	newHitFlash.position = new Vector3(newHitFlash.position.x, newHitFlash.position.y, newHitFlash.position.z - 5.0f);
	}
	
	/// <summary>
	/// Steps the quality level up and clamps it to 1–4, so these keys cannot select level 0.
	/// MessageGraphics announces the new level.
	/// </summary>
	public virtual void IncreaseGraphics()
	{
		int quality = QualitySettings.GetQualityLevel();
		quality++;
		quality = Mathf.Clamp(quality, 1, 4);
		print (quality);
		QualitySettings.SetQualityLevel(quality, true);
		
		new MessageGraphics(quality);
	}
	public virtual void DecreaseGraphics()
	{
		int quality = QualitySettings.GetQualityLevel();
		quality--;
		quality = Mathf.Clamp(quality, 1, 4);
		print (quality);
		QualitySettings.SetQualityLevel(quality, true);
		
		new MessageGraphics(quality);
	}
	
	/// <summary>
	/// Health is turned into a rounded percentage. Example: armor 7 of 50 gives 14, which turns on
	/// the damage alert; 0.4 of 100 rounds to 0 and takes the death path. Each call at 15% or less
	/// while in a vehicle sends DamageVehicle.
	/// </summary>
	public virtual void UpdateHealthAmount(bool hurtFromNoOxygen)
	{	
		int healthP = Mathf.RoundToInt((PlayerArmor/PlayerArmorMax) * 100);
		
		// A slotted medkit is auto-used first; health is read again, so a medkit that restored it
		// prevents this death.
		if(healthP <= 0)
		{
			CheckSpecial(3);
			healthP = Mathf.RoundToInt((PlayerArmor/PlayerArmorMax) * 100);
		}
		if(healthP <= 0)
		{
			if(Vehicle != VehicleState.FOOT)
				if(DamageAlert[0].activeSelf)
				{
					DamageAlert[0].SetActive(false);
					DamageAlert[1].SetActive(false);
				}
			DeathSequence(ECauseOfDeath.HEALTH,hurtFromNoOxygen);
		}
		else if(healthP <= 15)
		{
			DamageAlert[0].SetActive(true);
			DamageAlert[1].SetActive(true);
			if(Vehicle != VehicleState.FOOT)
				PlayerTransform.gameObject.SendMessage("DamageVehicle");
		}
		else
		{
			if(DamageAlert[0].activeSelf)
			{
				DamageAlert[0].SetActive(false);
				DamageAlert[1].SetActive(false);
			}
		}
	}
	
	#endregion
	
	#region WIN, LOSE, LEAVE
	/// <summary>
	/// On foot, or with no garage vehicle, the Endings_2D tween plays and then the FPS exit runs.
	/// Otherwise the vehicle exit runs. Both paths look up children named Endings_2D or Backing_2D,
	/// which must carry a TweenColor.
	/// </summary>
	public virtual IEnumerator WinEvent()
	{
		SoundManager.PlaySFX("RegularMusic");
		SoundManager.CurrentSoundtrack.Stop();
		
		text_EndTitle.Text = "MISSION COMPLETE";
		endContainer.SetActive(true);
		
		
		if(Vehicle == VehicleState.FOOT || GUIControllerGarage.VehicleEquipped == EVehicle.NULL)
		{
			transform.Find("Endings_2D").GetComponent<TweenColor>().PlayForward();
			yield return new WaitForSeconds(1.5f);
			transform.Find("Endings_2D").GetComponent<TweenColor>().PlayReverse();
			transform.Find("Backing_2D").GetComponent<TweenColor>().PlayForward();
			yield return new WaitForSeconds(0.5f);
			StartCoroutine("StartExitFpsSequence");
		}
		else
		{
			yield return new WaitForSeconds(1.5f);
			transform.Find("Backing_2D").GetComponent<TweenColor>().PlayForward();
			yield return new WaitForSeconds(0.5f);
			StartCoroutine("StartExitVehicleSequence");
		}
	}
	/// <summary>
	/// Sets the loading scene to return to the garage with an abandoned status and zero scores
	/// shown.
	/// </summary>
	public virtual void LeavingMission ()
	{
		LoadingSceneController.LevelToLoad = "UI_MissionGarage";
		LoadingSceneController.ReturnStatus = "MISSION ABANDONED";
		
		text_AmountOfPoints.Text = "0";
		text_TimeInSeconds.Text = "0";
		
		StartCoroutine(ExitStart());
	}
	/// <summary>
	/// Only sets the target scene. ReturnStatus keeps whatever Scoring or an earlier call stored.
	/// </summary>
	public virtual void ConfirmExit()
	{
		LoadingSceneController.LevelToLoad = "UI_MissionGarage";
		StartCoroutine("ExitStart");
	}
	/// <summary>
	/// Time.timeScale is restored first because WaitForSeconds runs on scaled time and would not
	/// finish while paused. The loading scene then loads LevelToLoad.
	/// </summary>
	public virtual IEnumerator ExitStart()
	{
		SoundManager.PauseAudio(false);
		Time.timeScale = 1f;
		
		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel("UI_LoadLevel");
	}
	#endregion
	/// <summary>
	/// Toggles the first MonoBehaviour that GetComponent finds on the main camera. m_cameraEnabled
	/// starts false, so the first call disables that script.
	/// </summary>
	public virtual void StopCam()
	{
		if(m_cameraEnabled)
		{
			m_cameraEnabled = false;
			((MonoBehaviour)Camera.main.GetComponent(typeof(MonoBehaviour))).enabled = true;
		}
		else
		{
			((MonoBehaviour)Camera.main.GetComponent(typeof(MonoBehaviour))).enabled = false;
			m_cameraEnabled = true;
		}
	}
	/// <summary>
	/// The camera eases up vehicleEndDistance units over transitionTimePos, then the code waits 1.5
	/// times that time before scoring. Example: 0.5 gives a 0.75 second wait.
	/// </summary>
	public virtual IEnumerator StartExitVehicleSequence()
	{
		Transform cameraTransform = Camera.main.transform;
		Vector3 targetPos = cameraTransform.position + Vector3.up * vehicleEndDistance;
		iTween.MoveTo(cameraTransform.gameObject,
			iTween.Hash("position",targetPos,
						"time",transitionTimePos,
						"easetype",cameraETypePos));
		
		yield return new WaitForSeconds(transitionTimePos/2);
		yield return new WaitForSeconds(transitionTimePos);
		StopCam();
		endContainer.SetActive(false);
		
		StartCoroutine("Scoring",false);
	}
	
	public virtual IEnumerator StartExitFpsSequence()
	{
		yield return new WaitForSeconds(1.5f);
		endContainer.SetActive(false);
		StartCoroutine("Scoring",false);
	}
	
	#region LEVELS
	/// <summary>
	/// Called per kill. It adds one to the saved kill count and levels up when the count reaches
	/// levelRequirement. Example: at level 1 the 6th kill makes level 2, resets the count and
	/// raises the requirement to 12.
	/// </summary>
	public virtual void CheckLevel ()
	{
		playerLevel = PlayerPrefs.GetInt("PlayerOsiris:Level");
		PlayerPrefs.SetInt("PlayerOsiris:KillCount", loggedKills+1);
		loggedKills = PlayerPrefs.GetInt("PlayerOsiris:KillCount");
		
		if(loggedKills >= levelRequirement)
		{
			Debug.Log("PlayerOsiris leveled up.");
			
			int nextLevel = (1+playerLevel);
			PlayerPrefs.SetInt("PlayerOsiris:Level", nextLevel);
			playerLevel = PlayerPrefs.GetInt("PlayerOsiris:Level", nextLevel);
			
			PlayerPrefs.SetInt("PlayerOsiris:KillCount", 0);
			loggedKills = 0;
			
			//EFFECT HERE
			StartCoroutine(ShowWarning("LEVEL "+nextLevel+"!"));
			
			levelRequirement = (int)(3*Mathf.Pow(2,playerLevel));
			
			Transform newLevel	= (Transform)Instantiate (Levelfx, PlayerOsiris.transform.position, Quaternion.identity);
			newLevel.gameObject.SendMessage("FollowPlayer",PlayerOsiris.transform);
			SoundManager.PlaySFX("LevelUpFX");
		}
	}
	
	#endregion
	
	/// <summary>
	/// Opens the End Panel, picks the title and reward, and counts up gems, kills and points on
	/// screen. It then adds the reward to "UserStats:Wallet" and the gems to "UserStats:Gems", and
	/// counts successful clear or boss wins in "MissionSuccess".
	/// </summary>
	public virtual IEnumerator Scoring(bool died)
	{
		GameObject inputController = GameObject.Find("InputManager");
		PanelManager.BringIn("End Panel");
		
		var reward = 0;
		
		if(gameType == MissionType.SURVIVE_HIVE || gameType == MissionType.SURVIVE_AREA)
		{
			if(died)
			{
				LoadingSceneController.ReturnStatus = SurvivalTip;
				text_EndTitle.Text = Survivaltitle;
			}
			else
				text_EndTitle.Text = Survivaltitle;
			reward = survivalCreditsEarned;
		}
		else
		{
			if(died)
			{
				LoadingSceneController.ReturnStatus = RegularTip;
				text_EndTitle.Text = Regulartitle;
				// A death outside survival pays a third of half the mission reward, truncated.
				// Example: a reward of 1000 gives 500*0.33=165.
				reward = (int)(((GUIControllerGarage.RewardForMission/2)*0.33f));
			}
			else
			{
				text_EndTitle.Text = "MISSION COMPLETE";
				reward = GUIControllerGarage.RewardForMission;
			}
		}
			
		text_EnemiesKilled.Text = "0";
		text_Gems.Text = "0";
		text_AmountOfPoints.Text = "0";
		text_TimeInSeconds.Text = "0";
		
		SoundManager.PlaySFX("Ticks");
		// Both loops include their end value, so a run with 0 gems still shows one step of 0.
		for(int i = 0; i <= LevelGems; i++)
		{
			text_Gems.Text = " "+i;
			yield return new WaitForSeconds(countSpeed/2);
		}
		for(int i = 0; i <= enemyKills; i++)
		{
			text_EnemiesKilled.Text = " "+i + " KILLED";
			yield return new WaitForSeconds(countSpeed/3);
		}
		// Once past 9, each step adds a net 10 (+10 then -1, plus the loop's ++), so the last step
		// can fall short of the reward, which is shown once the count ends; the i > 99 branch is
		// never reached.
		for(int i = 0; i <= reward; i++)
		{
			if(i > reward)
				text_AmountOfPoints.Text = " "+reward;
			
			text_AmountOfPoints.Text = " "+i;
			if(i > 9)
				i+=10;
			else if(i > 99)
				i+=100;
			
			yield return new WaitForSeconds(countSpeed);
			
			if(i > 9)
				i-=1;
		}
		// Example with reward 25: the count shows 0 through 10, then 20, stops at 30, and this
		// line shows 25.
		text_AmountOfPoints.Text = " "+reward;
		SoundManager.StopSFX("Ticks");
		
		var currency = PlayerPrefs.GetInt("UserStats:Wallet");
		currency+=reward;
		PlayerPrefs.SetInt("UserStats:Wallet",currency);
		
		//ADDS GEMS TO PEOPLEPOINTS
		PlayerPrefs.SetInt("UserStats:Gems",(LevelGems+PlayerPrefs.GetInt("UserStats:Gems",0)));
		
		if(!died)
			if(gameType == MissionType.CLEAR_HIVE || gameType == MissionType.CLEAR_AREA || gameType == MissionType.BOSS_SURFACE)
				PlayerPrefs.SetInt("MissionSuccess",PlayerPrefs.GetInt("MissionSuccess",0)+1);
		
		btn_EndConfirm.gameObject.SetActive(true);
		if(died)
			if(gameType != MissionType.SURVIVE_HIVE && gameType != MissionType.SURVIVE_AREA)
				btn_EndRetry.gameObject.SetActive(true);	
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Reloads the current scene through the loading scene. Awake's reset of the static totals
	/// gives the retry a fresh start.
	/// </summary>
	public virtual void Retry()
	{
		print ("Retry happens");
		LoadingSceneController.LevelToLoad = Application.loadedLevelName;
		LoadingSceneController.ReturnStatus = Application.loadedLevelName;
		Application.LoadLevel("UI_LoadLevel");
	}
	
	/// <summary>
	/// Both tweens ignore the time scale, so the audio fade to silence and the black fade still run
	/// while the game is paused.
	/// </summary>
	public virtual void StartCameraEndEffect ()
	{
		FadeObj.SetActive(true);
		iTween.ValueTo(gameObject,iTween.Hash("from",1f,"to",0f,
			"time",0.4f,"onupdate","UpdateAudioListener",
			"ignoretimescale",true));
		
		iTween.FadeTo(FadeObj, iTween.Hash(	"from", 0,	"to", 1,
			"time", 0.4f,
			"ignoretimescale", true));
	}
	#region BURSTTIMER
	public virtual void SetFPSBurst(float burstAmount)
	{
		FPSBurstAmount = burstAmount;
	}
	/// <summary>
	/// Restores finishedCool and fades the replenish flash from white to transparent over one
	/// second before hiding it.
	/// </summary>
	public virtual IEnumerator FinishedCooling ()
	{
		finishedCool = true;		
		replenishFlash.SetActive(true);
		FadeMaterial.Do(replenishFlash.renderer.material,EZAnimation.ANIM_MODE.To,Color.white,new Color(1,1,1,0),EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),1.0f,0,null,null);
		yield return new WaitForSeconds(1);
		replenishFlash.SetActive(false);
	}
	#endregion
	#region REDICLES
	//Check Panel GAV, Foot, Vehicle, etc and Get Sizes of Redicles
	public virtual void SetRedicleOpacity ()
	{
		if(RedicleManager.CurrentPanel == null)
			return;
		
		//Redicle
		Transform redicle 	= RedicleManager.CurrentPanel.gameObject.transform.Find("Redicle");
		
		//Overheat
		Transform overheatSlider 	= RedicleManager.CurrentPanel.gameObject.transform.Find("Slider Overheat");
		
		//HitRange
		Transform hitRangeSlider 	= RedicleManager.CurrentPanel.gameObject.transform.Find("Slider HitDistance");
		
		if(overheatSlider)
		{
			//Disable Shooting
			if(GunOverheat <= 0)
			{
				finishedCool = false;				
				redicle.renderer.material.color 		= RedicleOverheatColor;
				
				redicle.GetChild(0).renderer.material.color	= RedicleOverheatColor;
				
				((UISlider)overheatSlider.gameObject.GetComponent(typeof(UISlider))).Color 				= RedicleOverheatColor;
				if(hitRangeSlider)
				{
					((UISlider)hitRangeSlider.gameObject.GetComponent(typeof(UISlider))).Value 				= 1;
					((UISlider)hitRangeSlider.gameObject.GetComponent(typeof(UISlider))).Color 				= RedicleEnemyNoHitColor;
					Color temp																				= ((UISlider)hitRangeSlider.gameObject.GetComponent(typeof(UISlider))).Color;
					temp.a																					= RedicleInactiveAlpha;
					((UISlider)hitRangeSlider.gameObject.GetComponent(typeof(UISlider))).Color				= temp;
				}
				
				
				Color orig1																						= redicle.renderer.material.color;
				orig1.a																							= RedicleInactiveAlpha;
				redicle.renderer.material.color																	= orig1;
				
				Color orig2																						= redicle.GetChild(0).renderer.material.color;
				orig2.a																							= RedicleInactiveAlpha;
				redicle.GetChild(0).renderer.material.color													= orig2;
				
				Color orig3																						= ((UISlider)overheatSlider.gameObject.GetComponent(typeof(UISlider))).Color;
				orig3.a																							= RedicleInactiveAlpha;
				((UISlider)overheatSlider.gameObject.GetComponent(typeof(UISlider))).Color						= orig3;
				
				
				return;
			}
			else
			{
				// Example with GunOverheatWarning 0.3: a GunOverheat of 0.5 after cooling shows
				// normal colours, while 0.2 turns the overheat slider red.
				if(GunOverheat >= GunOverheatWarning && finishedCool)
				{
					redicle.renderer.material.color 		= RedicleNormalColor;
					
					redicle.GetChild(0).renderer.material.color	= RedicleNormalColor;
					
					((UISlider)overheatSlider.gameObject.GetComponent(typeof(UISlider))).Color 				= RedicleNormalColor;
				}
				else
				{
					redicle.renderer.material.color 		= RedicleNormalColor;
					
					redicle.GetChild(0).renderer.material.color	= RedicleNormalColor;
					
					((UISlider)overheatSlider.gameObject.GetComponent(typeof(UISlider))).Color 				= RedicleOverheatColor;
				}
			}
		}
		
		if(hitRangeSlider)
		{
			((UISlider)hitRangeSlider.gameObject.GetComponent(typeof(UISlider))).Value 				= HitRange;
			((UISlider)hitRangeSlider.gameObject.GetComponent(typeof(UISlider))).Color 				= HitEnemy == false? RedicleEnemyNoHitColor : RedicleEnemyHitColor;
		}
		if(PlayerOsiris.isShooting)
		{
			if(PlayerAmmo > 0)
			{
				//Redicle Active
				Color orig1																						= redicle.renderer.material.color;
				orig1.a																							= RedicleActiveAlpha;
				redicle.renderer.material.color																	= orig1;
			
				Color orig2																						= redicle.GetChild(0).renderer.material.color;
				orig2.a																							= RedicleActiveAlpha;
				redicle.GetChild(0).renderer.material.color													= orig2;
				
				if(Vehicle == VehicleState.FOOT)
				{
					FPSRedicleCircle.renderer.enabled = true;
					// The circle grows with the burst amount. Example: a burst of 0.5 gives scale
					// 1.0; with no ammo it jumps to 1.6, and when not firing it eases toward 1.3.
					FPSRedicleCircle.localScale = Vector3.one*((FPSBurstAmount*1)+0.5f);//ROF
				}
			}
			else
			{
				if(Vehicle == VehicleState.FOOT)
					FPSRedicleCircle.localScale = Vector3.one*1.6f;
			}
			
			//Overheat
			if(overheatSlider)
			{
				Color orig3	= ((UISlider)overheatSlider.gameObject.GetComponent(typeof(UISlider))).Color;
				orig3.a		= RedicleActiveAlpha;
				((UISlider)overheatSlider.gameObject.GetComponent(typeof(UISlider))).Color				= orig3;
			}
			
			//Hit Distance
			if(hitRangeSlider)
			{
				Color orig4	= ((UISlider)hitRangeSlider.gameObject.GetComponent(typeof(UISlider))).Color;
				orig4.a		= RedicleActiveAlpha;
				((UISlider)hitRangeSlider.gameObject.GetComponent(typeof(UISlider))).Color				= orig4;
			}
		}
		else
		{
			//Redicle InActive
			Color orig1																						= redicle.renderer.material.color;
			orig1.a																							= RedicleInactiveAlpha;
			redicle.renderer.material.color																	= orig1;
			
			Color orig2																						= redicle.GetChild(0).renderer.material.color;
			orig2.a																							= RedicleInactiveAlpha;
			redicle.GetChild(0).renderer.material.color													= orig2;
			//Overheat
			if(overheatSlider)
			{
				Color orig3	= ((UISlider)overheatSlider.gameObject.GetComponent(typeof(UISlider))).Color;
				orig3.a		= RedicleInactiveAlpha;
				((UISlider)overheatSlider.gameObject.GetComponent(typeof(UISlider))).Color				= orig3;
			}
			
			//Hit Distance
			if(hitRangeSlider)
			{
				((UISlider)hitRangeSlider.gameObject.GetComponent(typeof(UISlider))).Value 				= 1;
				((UISlider)hitRangeSlider.gameObject.GetComponent(typeof(UISlider))).Color 				= RedicleEnemyNoHitColor;
				Color orig4	= ((UISlider)hitRangeSlider.gameObject.GetComponent(typeof(UISlider))).Color;
				orig4.a		= RedicleInactiveAlpha;
				((UISlider)hitRangeSlider.gameObject.GetComponent(typeof(UISlider))).Color				= orig4;	
			}
			
			if(Vehicle == VehicleState.FOOT)
				FPSRedicleCircle.localScale = Vector3.Lerp(FPSRedicleCircle.localScale,Vector3.one*1.3f, Time.deltaTime*10);
		}
	}
	#endregion
	
	#region UPDATE FUNCTION
	/// <summary>
	/// Activates target after 0.2 seconds.
	/// </summary>
	public virtual IEnumerator AwakenObject(GameObject target)
	{
		yield return new WaitForSeconds(0.2f);
		target.SetActive(true);
	}
	#region UPDATE + OLD FPS
	/// <summary>
	/// Does nothing once the player is dead, including the survival timer. The HUD work depends on
	/// State and Vehicle; the survival timer and keyboard input run in every other state.
	/// </summary>
	public virtual void Update ()
	{
		if(IsPlayerDead)
			return;
		
		if(State == GameState.CINEMA)
		{
			//Ammo
			FPS_Slider_Ammo[0].Value = PlayerAmmo/(PlayerAmmoMax/2);
			FPS_Slider_Ammo[1].Value = (PlayerAmmo-(PlayerAmmoMax/2))/(PlayerAmmoMax-(PlayerAmmoMax/2)); 	
			FPS_Text_Ammo.Text = string.Empty+FPS_TotalAmmo;
			
			FPS_Slider_Health.Value = PlayerArmor/PlayerArmorMax;
			
			FPS_Slider_Oxygen.Value = PlayerO2/PlayerO2Max;
			
		}
		if(State == GameState.GAME)
		{
#region Boss HP
			if(gameType == MissionType.BOSS_SURFACE)
				BOSS_Slider_Health.Value = BossHealth;
#endregion
			switch(Vehicle)
			{
				
#region FPS
				case VehicleState.FOOT:
					
					
					FPS_Slider_Ammo[0].Value = PlayerAmmo/(PlayerAmmoMax/2);
					FPS_Slider_Ammo[1].Value = (PlayerAmmo-(PlayerAmmoMax/2))/(PlayerAmmoMax-(PlayerAmmoMax/2)); 					
					FPS_Text_Ammo.Text = string.Empty+FPS_TotalAmmo;
					FPS_Slider_Health.Value = PlayerArmor/PlayerArmorMax;
					if(currentWeapon == EWeapon.BRACIUM_BOW || currentWeapon == EWeapon.SOPRETO_PISTOL)
					{
						if(PlayerOsiris.isShooting && !isReloading)
						{
							Vector3 shootingShake = UnityEngine.Random.insideUnitSphere * shootingShakeAmount;
							shootingShake.z = 0;
							if(PlayerAmmo > 0)
							{
								PlayerOsiris.SetShaking(true);
								fpsCam.SendMessage("SetShake",true);
								fpsCam.SendMessage("AddForce", shootingShake);
							}
						}
						else
						{
							PlayerOsiris.SetShaking(false);
							fpsCam.SendMessage("SetShake",false);
						}
					}
					
					// The helmet tilts against the right stick and lags against the camera's local
					// velocity, both smoothed by helmetSmooth.
					Vector3 targetHelmetPosition						= new Vector3(	-InputManagerFPS.RightThumbStickVector.x*helmetMovement.x, 
						-InputManagerFPS.RightThumbStickVector.y*helmetMovement.y, -10);
					Quaternion rotationTowardsTarget					= Quaternion.LookRotation(targetHelmetPosition);
					Helmet.rotation 									= Quaternion.Lerp(Helmet.rotation, rotationTowardsTarget, Time.deltaTime*helmetSmooth);
					Helmet.localPosition = Vector3.Lerp(Helmet.localPosition, -fpsCam.transform.InverseTransformDirection(fpsCam.camera.velocity)*helmetMovement.z, Time.deltaTime*helmetSmooth);
					// The arrow's y angle comes from how far the target lies to the player's
					// right. Example: a target ahead at dot 0.7 gives 63; behind at dot 0.7 gives
					// 180-63=117; straight behind gives 180.
					Vector3 fwd														= ( PointOfInterest - FPSPlayer.transform.position).normalized;
					if(Vector3.Dot(FPSPlayer.transform.forward, fwd) < 0)
					{
						float angle														= (90*-Vector3.Dot(FPSPlayer.transform.right, fwd))+180;
						Vector3 temp													= MissionArrow.localEulerAngles;
						temp.y															= angle;
						MissionArrow.localEulerAngles									= temp;
					}
					else
					{
						float angle														= (90*Vector3.Dot(FPSPlayer.transform.right, fwd));
						Vector3 temp													= MissionArrow.localEulerAngles;
						temp.y															= angle;
						MissionArrow.localEulerAngles									= temp;
					}
					
					// Every PlayerBreathingRate seconds oxygen drops by PlayerBreathConsumption.
					// At 0 a slotted O2 item is tried first, then damage comes from
					// HurtFromNoOxygen unless the item refilled the oxygen.
					if(Time.time > nextPlayer02)
					{
						//Update other stuff here as well..
						nextPlayer02													= Time.time + PlayerBreathingRate;
						PlayerO2														-= PlayerBreathConsumption;
						FPS_Slider_Oxygen.Value											= PlayerO2/PlayerO2Max;
						
						if(FPS_Slider_Oxygen.Value <= 0)
						{
							CheckSpecial(4);
							FPS_Slider_Oxygen.Color						= RedicleOverheatColor;
							var emptyColor								= FPS_Slider_Oxygen.Color;
							emptyColor.a								= 0.45f;
							FPS_Slider_Oxygen.Color						= emptyColor;
							FPS_Slider_Oxygen.spriteText.Color			= TextNormalColor;
							FPS_Slider_Oxygen.gameObject.SendMessage("DeactivatePulse");
							FPS_Slider_Oxygen.spriteText.gameObject.SendMessage("ActivatePulse");
							if(!IsPlayerDead && PlayerO2 <= 0)
								HurtFromNoOxygen();
							FPS_LOW02_Warning.SetActive(true);
							// The empty-oxygen alarm repeats at most every 8 seconds.
							if(Time.time > nextO2Alert)
							{
								nextO2Alert = Time.time + 8;
								O2LevelsLowSFX.Play();
							}
						}
						else if(FPS_Slider_Oxygen.Value < 0.125f)
						{
							FPS_Slider_Oxygen.Color						= RedicleOverheatColor;
							FPS_Slider_Oxygen.spriteText.Color			= TextNormalColor;
							FPS_Slider_Oxygen.gameObject.SendMessage("ActivatePulse");
							FPS_Slider_Oxygen.spriteText.gameObject.SendMessage("DeactivatePulse");
							FPS_LOW02_Warning.SetActive(true);
							if(Sound_NormalBreath != null)
								Sound_NormalBreath.Play();
							if(!m_O2EighthWarningPlayed)
							{
								O2LevelsLowSFX.Play();
								m_O2EighthWarningPlayed = true;
							}
						}
						else if(FPS_Slider_Oxygen.Value < 0.25f)
						{
							FPS_Slider_Oxygen.Color						= RedicleOverheatColor;
							FPS_Slider_Oxygen.spriteText.Color			= TextNormalColor;
							FPS_Slider_Oxygen.gameObject.SendMessage("DeactivatePulse", SendMessageOptions.DontRequireReceiver);
							FPS_Slider_Oxygen.spriteText.gameObject.SendMessage("DeactivatePulse", SendMessageOptions.DontRequireReceiver);
							FPS_LOW02_Warning.SetActive(true);
							if(Sound_NormalBreath != null)
								Sound_NormalBreath.Play();
							if(!m_O2QuarterWarningPlayed)
							{
								O2LevelsLowSFX.Play();
								m_O2QuarterWarningPlayed = true;
							}
						}
						else
						{
							FPS_Slider_Oxygen.Color						= RedicleNormalColor;
							FPS_Slider_Oxygen.spriteText.Color			= TextNormalColor;
							FPS_Slider_Oxygen.gameObject.SendMessage("DeactivatePulse", SendMessageOptions.DontRequireReceiver);
							FPS_Slider_Oxygen.spriteText.gameObject.SendMessage("DeactivatePulse", SendMessageOptions.DontRequireReceiver);
							FPS_LOW02_Warning.SetActive(false);
							if(Sound_NormalBreath != null)
								Sound_NormalBreath.Play();
						}
					}
					
					// On foot, running out of ammo first tries a slotted ammo item and then ends
					// the run if the clip is still empty.
					if(PlayerAmmo <= 0 && !IsPlayerDead)
					{
						CheckSpecial(1);
						
						if(PlayerAmmo <= 0 && !IsPlayerDead)
						{
							DeathSequence(ECauseOfDeath.AMMO,false);
							return;
						}
						
					}
					
				break;
#endregion
#region Hover
				case VehicleState.HOVER:
					//Ammo bars receive same amount of only the remainder of ammo
					if(PlayerAmmo == 0)
					{
						Hover_Slider_Ammo[0].Value = 0;
						Hover_Slider_Ammo[1].Value = 0;
					}
					else if(PlayerAmmo%48 == 0)
					{
						Hover_Slider_Ammo[0].Value = 1;
						Hover_Slider_Ammo[1].Value = 1;
					}
					else
					{
						Hover_Slider_Ammo[0].Value = (PlayerAmmo%48)/(PlayerAmmoMax/2);
						Hover_Slider_Ammo[1].Value = ((PlayerAmmo%48)-(PlayerAmmoMax/2))/(PlayerAmmoMax-(PlayerAmmoMax/2));
					}
					
					HoverRedicle.SetLockOn(targetLocked);
					Hover_Text_Ammo.Text = string.Empty + PlayerAmmo;
					Hover_Slider_Overheat.Value = GunOverheat;
					//Change LOW FUEL Colors
					Hover_Slider_Fuel.Value = PlayerFuel/PlayerFuelMax;
					if(Hover_Slider_Fuel.Value <= 0)
					{
						Hover_Slider_Fuel.Color						= RedicleOverheatColor;
						var emptyColor								= Hover_Slider_Fuel.Color;
						emptyColor.a								= 0.45f;
						Hover_Slider_Fuel.Color						= emptyColor;
						Hover_Slider_Fuel.spriteText.Color			= TextNormalColor;
						Hover_Slider_Fuel.gameObject.SendMessage("DeactivatePulse");
						Hover_Slider_Fuel.spriteText.gameObject.SendMessage("ActivatePulse");
						Hover_LowFuel_Warning.SetActive(true);
					}
					else if(Hover_Slider_Fuel.Value < 0.125f)
					{
						Hover_Slider_Fuel.Color						= RedicleOverheatColor;
						Hover_Slider_Fuel.spriteText.Color			= TextNormalColor;
						Hover_Slider_Fuel.gameObject.SendMessage("ActivatePulse");
						Hover_Slider_Fuel.spriteText.gameObject.SendMessage("DeactivatePulse");
						Hover_LowFuel_Warning.SetActive(true);
					}
					else if(Hover_Slider_Fuel.Value < 0.25f)
					{
						Hover_Slider_Fuel.Color						= RedicleOverheatColor;
						Hover_Slider_Fuel.spriteText.Color			= TextNormalColor;
						Hover_Slider_Fuel.gameObject.SendMessage("DeactivatePulse");
						Hover_Slider_Fuel.spriteText.gameObject.SendMessage("DeactivatePulse");
						Hover_LowFuel_Warning.SetActive(true);
					}
					else
					{
						Hover_LowFuel_Warning.SetActive(false);
						Hover_Slider_Fuel.Color						= RedicleNormalColor;
						Hover_Slider_Fuel.spriteText.Color			= TextNormalColor;
						Hover_Slider_Fuel.gameObject.SendMessage("DeactivatePulse");
						Hover_Slider_Fuel.spriteText.gameObject.SendMessage("DeactivatePulse");
					}
					
					Hover_Slider_Armor.Value = PlayerArmor/PlayerArmorMax;
					// Running out of hover ammo stops mattering once SpawnEvent.SurfaceCleared is
					// set. Fuel still matters.
					if(PlayerAmmo <= 0 && !SpawnEvent.SurfaceCleared && !IsPlayerDead)
					{
						CheckSpecial(1);
						
						if(PlayerAmmo <= 0 && !SpawnEvent.SurfaceCleared && !IsPlayerDead)
						{
							DeathSequence(ECauseOfDeath.AMMO,false);
							return;
						}
					}
					
					if(PlayerFuel <= 0 && !IsPlayerDead)
					{
						CheckSpecial(2);
						
						if(PlayerFuel <= 0 && !IsPlayerDead)
						{
							DeathSequence(ECauseOfDeath.FUEL,false);
							return;
						}
					}
				break;
#endregion
#region GAV
				case VehicleState.GAV:
					// In missile mode the first bar and label show missiles against
					// PlayerMissilesMax instead of bullets.
					if(PlayerWeapon == "GUN")
					{
						if(PlayerAmmo == 0)
						{
							GAV_Slider_Ammo[0].Value = 0;
							GAV_Slider_Ammo[1].Value = 0;
						}
						else if(PlayerAmmo%48 == 0)
						{
							GAV_Slider_Ammo[0].Value = 1;
							GAV_Slider_Ammo[1].Value = 1;
						}
						else
						{
							GAV_Slider_Ammo[0].Value = (PlayerAmmo%48)/(PlayerAmmoMax/2);
							GAV_Slider_Ammo[1].Value = ((PlayerAmmo%48)-(PlayerAmmoMax/2))/(PlayerAmmoMax-(PlayerAmmoMax/2));
						}
						GAV_Text_Ammo.Text = string.Empty + PlayerAmmo;
						GAV_Slider_Overheat.Value = GunOverheat;
					}
					else
					{	
						GAV_Slider_Ammo[0].Value = PlayerMissiles/PlayerMissilesMax;
						GAV_Text_Ammo.Text = string.Empty + PlayerMissiles + "/" + PlayerMissilesMax;
						GAV_Slider_Overheat.Value = GunOverheat;
					}
					
					GAV_Redicle.SetLockOn(targetLocked);
					
					GAV_Slider_Fuel.Value = PlayerFuel/PlayerFuelMax;
					if(GAV_Slider_Fuel.Value <= 0)
					{
						GAV_Slider_Fuel.Color						= RedicleOverheatColor;
						GAV_Slider_Fuel.spriteText.Color			= RedicleOverheatColor;
						var emptyColor								= GAV_Slider_Fuel.Color;
						emptyColor.a								= 0.45f;
						GAV_Slider_Fuel.Color						= emptyColor;
						GAV_Slider_Fuel.gameObject.SendMessage("DeactivatePulse");
						GAV_Slider_Fuel.spriteText.gameObject.SendMessage("ActivatePulse");
						GAV_LowFuel_Warning.SetActive(true);
					}
					else if(GAV_Slider_Fuel.Value < 0.125f)
					{
						GAV_Slider_Fuel.Color						= RedicleOverheatColor;
						GAV_Slider_Fuel.spriteText.Color			= TextNormalColor;
						GAV_Slider_Fuel.gameObject.SendMessage("ActivatePulse");
						GAV_Slider_Fuel.spriteText.gameObject.SendMessage("DeactivatePulse");
						GAV_LowFuel_Warning.SetActive(true);
					}
					else if(GAV_Slider_Fuel.Value < 0.25f)
					{
						GAV_Slider_Fuel.Color						= RedicleOverheatColor;
						GAV_Slider_Fuel.spriteText.Color			= TextNormalColor;
						GAV_Slider_Fuel.gameObject.SendMessage("DeactivatePulse");
						GAV_Slider_Fuel.spriteText.gameObject.SendMessage("DeactivatePulse");
						GAV_LowFuel_Warning.SetActive(true);
					}
					else
					{
						GAV_Slider_Fuel.Color						= RedicleNormalColor;
						GAV_Slider_Fuel.spriteText.Color			= TextNormalColor;
						GAV_Slider_Fuel.gameObject.SendMessage("DeactivatePulse");
						GAV_Slider_Fuel.spriteText.gameObject.SendMessage("DeactivatePulse");
						GAV_LowFuel_Warning.SetActive(false);
					}
					
					GAV_Slider_Armor.Value = PlayerArmor/PlayerArmorMax;
					
					// Unlike the hover branch, no slotted item is tried before these two endings.
					if(PlayerAmmo <= 0 && !SpawnEvent.SurfaceCleared && !IsPlayerDead)
					{
						DeathSequence(ECauseOfDeath.AMMO,false);
						return;
					}
					if(PlayerFuel <= 0 && !IsPlayerDead)
					{
						DeathSequence(ECauseOfDeath.FUEL,false);
						return;
					}
				break;
#endregion
#region Tank
				case VehicleState.TANK:
				break;
#endregion
			}
			SetRedicleOpacity(); // nothing else calls it: the reticle shows overheat, hit range and the FPS burst
		}
		// Paused play freezes the timer as well, because Time.deltaTime is 0 when timeScale is 0.
		if(gameType == MissionType.SURVIVE_HIVE || gameType == MissionType.SURVIVE_AREA)
			UpdateSurvivalTimer();
			
		if(InputManager.InputType == InputTypes.PC)
			KeyboardInput();
	}
	#endregion
	#endregion
	
	#region EVENTS AND UPDATES/ UPDATE FUNCS
#region WAVE UPDATE
	/// <summary>
	/// Adds amount seconds and waveNumber-1 gems. Example: wave 4 adds 3 gems. It then updates the
	/// labels and types the banner.
	/// </summary>
	public virtual void WaveMessage (int waveNumber,int amount)
	{
		AddTime(amount);
		//Add Payload
		LevelGems+=waveNumber-1;
		
		string waveText = "WAVE "+waveNumber;
		UpdateWave(waveNumber);
		StartCoroutine("TypeWave",waveText);
	}
	
	public virtual void UpdateWave (int waveNumber)
	{
		if(text_WaveFPS)
			text_WaveFPS.Text = "WAVE: "+waveNumber;
		if(text_WaveHover)
			text_WaveHover.Text = "WAVE: "+waveNumber;
		if(text_WaveGAV)
			text_WaveGAV.Text = "WAVE: "+waveNumber;
	}
	
	/// <summary>
	/// Reveals one more character every 1/length seconds, about a second in total; "WAVE 3" takes 7
	/// steps of 1/6 s. It then fades out over a second, hides the banner and restores its alpha for
	/// the next wave.
	/// </summary>
	public virtual IEnumerator TypeWave(string waveText)
	{
		waveObj.SetActive(true);
		text_Wave.Text = string.Empty;
		
		for(int i = 0; i <= waveText.Length; i++)
		{
			text_Wave.Text = waveText.Substring(0,i);
			yield return new WaitForSeconds(1f/waveText.Length);
		}
		iTween.FadeTo(waveObj,0,1f);
		yield return new WaitForSeconds(1);
		waveObj.SetActive(false);
		iTween.FadeTo(waveObj,1,0.1f);
	}
#endregion
	public virtual void UpdateSurvivalTimer ()
	{
		survivalTimer-=Time.deltaTime;
		
		// White from 60 whole seconds up, a white–red pulse at 30 or below, and between those the
		// colour last set stays.
		if((int)survivalTimer >= 60)
			text_SurvivalTimer.Color 		= Color.white;
		if(survivalTimer <= 30)
		{
			m_dangerColor = Color.Lerp(Color.white,Color.red,Mathf.PingPong(Time.time * warningColorSpeed, 1));
			text_SurvivalTimer.Color 	 	= m_dangerColor;
		}
		if(survivalTimer <= 0 && !oneOffTimer)
		{
			oneOffTimer = true;
			// Random.Range with ints excludes the upper bound, so SurvivalTimerLost needs at least
			// three entries.
			int titleIndex = Random.Range(0,3);
			Debug.Log("OUT OF TIME");
			Survivaltitle										= SurvivalTimerLost[titleIndex];
			survivalTimer = 0;
			SurvivalEndEvent();
		}
		
		// Shows minutes and seconds. Example: 125.7 displays "02:05".
		text_SurvivalTimer.Text  = string.Format("{0:00}:{1:00}", (int)(survivalTimer/60f),(int)(survivalTimer%60f));
	}
	
	public virtual void AddTime (int amount)
	{
		survivalTimer += amount;
	}
	public virtual void UpdateAmmoCount (float amount)
	{
		PlayerAmmo		= amount;
	}
	/// <summary>
	/// On foot the amount is ignored and the FPS weapon handles the clip through PickedUpClip.
	/// </summary>
	public virtual void AddToAmmoCount (float amount)
	{
		if(Vehicle == VehicleState.FOOT)
			fpsCam.BroadcastMessage("PickedUpClip");
		else
			PlayerAmmo		+= amount;
	}
	
	/// <summary>
	/// On foot the weapon also gets FullReload. In both modes PlayerAmmo returns to the value Start
	/// recorded.
	/// </summary>
	public virtual void MaxAmmoCount()
	{
		if(Vehicle == VehicleState.FOOT)
			fpsCam.BroadcastMessage("FullReload");
		PlayerAmmo 		= m_StartAmmoCount;
	}
	
	/// <summary>
	/// x is the clip size, also saved as "FPS_Max_Ammo"; y is the reserve total.
	/// </summary>
	public virtual void SetMaxAmmoCount(Vector2 amountAndTotal)
	{
		PlayerPrefs.SetFloat("FPS_Max_Ammo",amountAndTotal.x);
		PlayerAmmoMax	= amountAndTotal.x; //sets Clip Size
		FPS_TotalAmmo	= amountAndTotal.y;
	}
	
	public virtual void UpdateMaxAmmoCount(float amount)
	{
		FPS_TotalAmmo	= amount;
	}
	
	
	public virtual void SurfaceCleared()
	{
		StartCoroutine(ShowWarning("SURFACE CLEARED"));
		// The arrows appear 3.25 seconds later, just after the 3 second warning has shown.
		Invoke("SetHiveTarget",3.25f);
	}
	public virtual void SetHiveTarget()
	{
		GetHivePOI();
		MissionArrow.gameObject.SetActive(true);
		GAV_MissionArrow.gameObject.SetActive(true);
		Hover_MissionArrow.gameObject.SetActive(true);
	}
	public virtual void HiveCleared()
	{
		StartCoroutine(ShowWarning("HIVE CLEARED"));
	}
	
	public virtual void StructureRepaired()
	{
		StartCoroutine(ShowWarning("STRUCTURE REPAIRED"));
	}
	
	public virtual void ShowLeaveMission()
	{
		LeaveMissionButton.SetActive(true);
	}
	public virtual void ShowLeaveHive()
	{
		LeaveHiveButton.SetActive(true);
	}
	
	/// <summary>
	/// Fades to black over 2 seconds and returns to the garage with a FAILURE status.
	/// </summary>
	public virtual void LeaveMission ()
	{
		FadeObj.SetActive(true);
		
		FadeMaterial.Do(FadeObj.renderer.material, EZAnimation.ANIM_MODE.To,
			Color.clear,Color.black, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 2, 0, null, null);
		
		//Set Fail Function
		LoadingSceneController.LevelToLoad = "UI_MissionGarage";
		LoadingSceneController.ReturnStatus = "FAILURE";
		StartCoroutine("ExitStart");
	}
	
	/// <summary>
	/// Setting missionCleared makes GetHivePOI and GetStructurePOI aim the arrow at DropTarget from
	/// now on.
	/// </summary>
	public virtual void MissionCleared ()
	{
		m_ElapsedTime = Time.time-m_StartTime;
		
		missionCleared = true;
		StartCoroutine("WinEvent");
	}
	
	//Updating
	public virtual void ShowEnemyKilled (int amountLeft)
	{
	}
	
	public virtual void UpdateMissionText (string text)
	{
		FPS_Text_Mission.Text		= text;
		GAV_Text_Mission.Text		= text;
		Hover_Text_Mission.Text 	= text;
	}
	
	/// <summary>
	/// Empty or null messages do nothing. Calls share the one Text_Warning, so whichever call
	/// finishes first clears and hides it.
	/// </summary>
	public virtual IEnumerator ShowWarning (string msg)
	{
		if(msg == null || msg == string.Empty)
			yield break;
		
		Text_Warning.gameObject.SetActive(true);
		Text_Warning.Text = msg;
		ShowWarningSFX.Play();
		iTween.ScaleTo(Text_Warning.gameObject,Vector3.one*1.2f,0.5f);
		yield return new WaitForSeconds(3);
		iTween.ScaleBy(Text_Warning.gameObject,Vector3.one*0.25f,0.2f);
		yield return new WaitForSeconds(0.1f);
		
		Text_Warning.Text = string.Empty;
		Text_Warning.gameObject.SetActive(false);
	}
	#endregion
	
	#region EVENTS: REPAIR
	public virtual void ShowRepairStructurePanel(GameObject NewNode)
	{
		BuildManager.BringIn("Repair Structure Panel");
		CurrentResourceNode = NewNode;
	}
	
	public virtual void RepairStructure()
	{
		BuildManager.Dismiss();
		StartCoroutine(ShowWarning("DROID REPAIR IN PROGRESS"));
		// Uses the name, position and type from the last _BuildLocation message, and the node from
		// ShowRepairStructurePanel.
		new MessageBuild(buildName, buildPosition, buildType, CurrentResourceNode);
	}
	
	public virtual void EnemyAimAssistHUD()
	{
		// A destroyed target compares equal to null in Unity, which drops the lock here.
		if(targetLocked && enemyTarget)
			AimAssistTarget.position = enemyTarget.position;
		else
			targetLocked = false;
	}
	
	public virtual void LockOnDetected (Transform target)
	{
		enemyTarget = target;
		targetLocked = true;
	}
	public virtual void LockOnLost ()
	{
		targetLocked = false;
	}
	#endregion
	
	#region INPUT UPDATE
	public virtual void KeyboardInput ()
	{
		if(Input.GetKeyDown("r") && Vehicle == VehicleState.FOOT)
			ReloadFirstPerson();
		
		// E acts on whichever teleport panel is open, told apart by its name.
		if(Input.GetKeyDown("e"))
			if(TeleportManager.CurrentPanel != null)
			{
				string panelID	= TeleportManager.CurrentPanel.name;
				if(panelID == "Enter Hive Panel")
					EnterHive();
				else if(panelID == "Exit Hive Panel")
					ExitHive();
			}
	}
	
	/// <summary>
	/// Test keys. The k key has two handlers, so one press both drops a bomb and sends every
	/// monster after the player. F5–F7 store mission states 0, 1 and 2 for this level and reload
	/// the scene.
	/// </summary>
	public virtual void DebugInput()
	 {
		if(Input.GetKeyDown("h"))
			new MessagePlayerHit(Vector3.zero,3,"Debug",10);
		
		if(Input.GetKeyDown("k"))
			Instantiate(bomb, PlayerOsiris.transform.position, Quaternion.identity);
			
		if(Input.GetKeyDown("f"))
			PlayerArmor = 100;
			
		if(Input.GetKeyDown("l"))
			Application.LoadLevel(Application.loadedLevel);
		
		if(Input.GetKeyDown("p"))
		{
			PlayerPrefs.DeleteAll();
		}
		if(Input.GetKeyDown("u"))
			StopCam();
		if(Input.GetKeyDown("j"))
		{
			Transform newLevel	= (Transform)Instantiate (Levelfx, PlayerOsiris.transform.position, Quaternion.identity);
			newLevel.gameObject.SendMessage("FollowPlayer",PlayerOsiris.transform);
			SoundManager.PlaySFX("LevelUpFX");
		}
		if(Input.GetKeyDown("n"))
			StartCoroutine("WinEvent");
		
		if(Input.GetKeyDown("m"))
		{
			PlayerAmmo = 400;
			GAV_Slider_Ammo[0].Value = PlayerAmmo/400;
			GAV_Text_Ammo.Text = string.Empty + PlayerAmmo + "/" + 400;
		}
		
		if(Input.GetKeyDown("k"))
		{
			ImmediatePursue = true;
			IgnorePlayer = false;
			new MessageSetAllMonstersToKill();
		}
		
		if(Input.GetKeyDown("1"))
			FireMissile();
		if(Input.GetKeyDown("2"))
			FireHeatMissile();
		
		if(Input.GetKeyDown(KeyCode.F3))
			IncreaseGraphics();
		if(Input.GetKeyDown(KeyCode.F4))
			DecreaseGraphics();
		
		//Change MissionGlobals and the PlayerPrefs
		if(Input.GetKeyDown(KeyCode.F5))
		{
			VehiclesLoaded = false;
			
			PlayerPrefs.SetInt("MissionState"+LevelID,0);
			Application.LoadLevel(Application.loadedLevel);
		}
		if(Input.GetKeyDown(KeyCode.F6))
		{
			VehiclesLoaded = false;
			PlayerPrefs.SetInt("MissionState"+LevelID,1);
			Application.LoadLevel(Application.loadedLevel);
		}
		if(Input.GetKeyDown(KeyCode.F7))
		{
			VehiclesLoaded = false;
			PlayerPrefs.SetInt("MissionState"+LevelID,2);
			Application.LoadLevel(Application.loadedLevel);
		}
	}
	#endregion
	
	#region OTHER UPDATES
	/// <summary>
	/// In survival missions each kill adds credits by enemy type, plus 5 seconds for any type.
	/// Every mission then refreshes the kill label.
	/// </summary>
	public virtual void _SurvivalEnemyKilled(MessageSurvivalEnemyKilled msg)
	{
		float time = 5;
		if(gameType == MissionType.SURVIVE_HIVE || gameType == MissionType.SURVIVE_AREA)
		{
			switch(msg.enemyType)
			{
				case "Beetle":
					survivalCreditsEarned += 10;
				break;
				case "Mosquito":
					survivalCreditsEarned += 15;
				break;
				case "Crab":
					survivalCreditsEarned += 250;
				break;
				case "Giant Beetle":
					survivalCreditsEarned += 500;
				break;
			}
			AddTime((int)time);	//add time
		}
		if(gameType == MissionType.CLEAR_HIVE || gameType == MissionType.CLEAR_AREA)
			UpdateKillCount(SpawnEvent.AmountNeedKilled - enemyKills);
		else
			UpdateKillCount(enemyKills);
	}
	/// <summary>
	/// Hides all prompts, then opens the Enter panel for the type. The keyboard prompt text appears
	/// only without touch UI: index 0 for hover, 1 for GAV, 2 for tank.
	/// </summary>
	public virtual void EnterVehicleTrigger(VehicleState type)
	{
		HideEnterVehicleText();
		TeleportManager.Dismiss();
		HideEnterHiveText();
		
		switch(type)
		{
			case VehicleState.HOVER:
				EnterManager.BringIn("Hover Enter Panel");
				if(!IsUsingTouchUI())
					EnterVehicleText[0].SetActive(true);
			break;
			case VehicleState.GAV:
				EnterManager.BringIn("GAV Enter Panel");
				if(!IsUsingTouchUI())
					EnterVehicleText[1].SetActive(true);
			break;
			case VehicleState.TANK:
				EnterManager.BringIn("Tank Enter Panel");
				if(!IsUsingTouchUI())
					EnterVehicleText[2].SetActive(true);
			break;
		}
	}
	public virtual void HideEnterVehicleText ()
	{
		for(int i = 0; i < EnterVehicleText.Length; i++)
			EnterVehicleText[i].SetActive(false);
	}
	
	public virtual void HideEnterHiveText ()
	{
		
		for(int i = 0; i < EnterHiveText.Length; i++)
			EnterHiveText[i].SetActive(false);
	}
	
	//Repair Panel
	//Display Panel once in proximity
	public virtual void RepairVehicleTrigger (GameObject vehicle)
	{
		CurrentDamagedVehicle = vehicle;
		BuildManager.BringIn("Repair Vehicle Panel");
	}
	
	//Display Panel once in proximity
	public virtual void FlipVehicleTrigger (Transform vehicle)
	{
		m_flippedVehicleTransform = vehicle;
		BuildManager.BringIn("Flip Vehicle Panel");
	}
	
	//Repair vehicle
	
	public virtual void RepairVehicle()
	{
		print ("RepairVehicle");
		// Acts only when the last _BuildLocation reported a REPAIR type.
		if(buildType == BuildType.REPAIR)
			SetToRepair();
	}
	//Close Panel once out of proximity
	public virtual void VehicleTriggerExit()
	{
		// Resets the foot HUD and closes the enter and build prompts, but only while on foot.
		if(Vehicle == VehicleState.FOOT)
		{
			VehicleManager.BringIn("Foot Panel");
			RedicleManager.BringIn("Foot Panel");
			EnterManager.Dismiss();
			BuildManager.Dismiss();
			HideEnterVehicleText();
		}
	}
	#endregion
	
	#region FPS FUNCTIONS
	public virtual void ReloadFirstPerson()
	{
		// Always requests a 48 round reload.
		FirstPerson.SendMessage("Reload",48);
	}
	public virtual void ShootFirstPerson()
	{
		InputManagerFPS.shootButtonDown = true;
	}
	
	#endregion
	
	#region TELEPORTATION
	/// <summary>
	/// Does nothing until the surface is cleared. A TERRAIN trigger leads out to the surface, so it
	/// opens the Exit panel; any other location opens the Enter panel.
	/// </summary>
	public virtual void Teleport (LocationType type)
	{
		
		if(!SpawnEvent.SurfaceCleared)	
			return;
		
		print (type);
		
		EnterManager.Dismiss();
		HideEnterVehicleText();
		
		switch(type)
		{
			case LocationType.TERRAIN:
				TeleportManager.BringIn("Exit Hive Panel");
				if(!IsUsingTouchUI())
					EnterHiveText[1].SetActive(true);
				break;
			default:
				TeleportManager.BringIn("Enter Hive Panel");
				if(!IsUsingTouchUI())
					EnterHiveText[0].SetActive(true);
				break;
		}
	}
	//Initialize when first Surface Starts
	public virtual void EnterHiveMission ()
	{
		EnterHiveSFX.Play();	//when there's a teleport
		new MessageEnterDungeon();
		mode = ActionMode.Hive;
		SpawnEvent.Me.SendMessage("EnterHive");
		if(HiveManager.Me) HiveManager.Me.SendMessage("StartHiveMission");
		fpsCam.GetComponent<Camera>().backgroundColor = backgroundColor;
		FirstPerson.SendMessage("SetPosition",PlayerSpawnPoint.position);
		FirstPerson.BroadcastMessage("SetRotation",PlayerSpawnPoint.eulerAngles);
	}
	/// <summary>
	/// The screen fades to black over 0.5 seconds, and SendEnterHive runs after the same delay so
	/// the switch happens while the screen is black.
	/// </summary>
	public virtual void EnterHive()
	{
		TeleportManager.Dismiss();
		HideEnterHiveText();
		FadeObj.SetActive(true);
		iTween.FadeTo(FadeObj, 1, 0.5f);
		EnterHiveSFX.Play();	//when there's a teleport
		new MessageEnterDungeon();
		Invoke("SendEnterHive",0.5f);
	}
	public virtual void SendEnterHive ()
	{
		mode = ActionMode.Hive;
		SpawnEvent.Me.SendMessage("EnterHive");
		HiveManager.Me.SendMessage("EnterHive");
	}
	public virtual void ExitHive()
	{
		TeleportManager.Dismiss();
		HideEnterHiveText();
		LeaveHiveButton.SetActive(false);
		FadeObj.SetActive(true);
		iTween.FadeTo(FadeObj, 1, 0.5f);
		new MessageExitDungeon();
		print ("REMOVEME");
		Invoke("SendExitHive",0.5f);
	}
	public virtual void SendExitHive ()
	{
		mode = ActionMode.Surface;
		SpawnEvent.Me.SendMessage("ExitHive");
		HiveManager.Me.SendMessage("ExitHive");
	}
	/// <summary>
	/// In the hive this forces foot play, moves the player to TeleportTransform and hides the
	/// arrows. It then finds the current hive's TERRAIN exit and stores that exit's TeleportPoint,
	/// which the surface branch reads to place the vehicle.
	/// </summary>
	public virtual IEnumerator TeleportComplete ()
	{
		if(mode == ActionMode.Hive)
		{
			//make sure that we're on fpp
			if(Vehicle != VehicleState.FOOT)
				OnFoot();
			FirstPerson.SendMessage("SetPosition",TeleportTransform.position);
			FirstPerson.BroadcastMessage("SetRotation",TeleportTransform.eulerAngles);
			//get the hive exit that leads back to the surface, using the current Hive the player is in
			Component[] triggers = HiveManager.Me.GetComponentsInChildren(typeof(HiveTrigger));
			HiveTrigger trigger = null;
			for(int i = 0; i < triggers.Length; i++)
			{
				trigger = (HiveTrigger)triggers[i].GetComponent(typeof(HiveTrigger));
				if(trigger.HiveID == HiveManager.CurrentHive && trigger.TeleportLocation == LocationType.TERRAIN)
				{
					NewRadarSystem.HiveExitTarget = trigger.gameObject;
					TeleportTransform = trigger.TeleportPoint;
					break;
				}
			}
			MissionArrow.gameObject.SetActive(false);
			GAV_MissionArrow.gameObject.SetActive(false);
			Hover_MissionArrow.gameObject.SetActive(false);
		
		}
		else
		{
			//assumption: we're raiding
			((VehicleController)NewVehicle.GetComponent(typeof(VehicleController))).VehicleTransform.position = TeleportTransform.position;
			((VehicleController)NewVehicle.GetComponent(typeof(VehicleController))).VehicleTransform.eulerAngles = TeleportTransform.eulerAngles;
			
			if(GUIControllerGarage.VehicleEquipped == EVehicle.NULL)
				BoardVehicle(vehicleSelected);
			else
				BoardVehicle(GUIControllerGarage.VehicleEquipped);
			
			GetHivePOI();
			MissionArrow.gameObject.SetActive(true);
			GAV_MissionArrow.gameObject.SetActive(true);
			Hover_MissionArrow.gameObject.SetActive(true);
		}
		
		iTween.FadeTo(FadeObj, 0, 0.5f);
		yield return new WaitForSeconds(1);
		FadeObj.SetActive(false);
	}
	public virtual void TeleportDismiss ()
	{
		TeleportManager.Dismiss();
		HideEnterHiveText();
	}
	
	/// <summary>
	/// Returns -1 once the mission is cleared, 0 when the next hive is the one already targeted,
	/// and 1 after aiming at a new hive's entrance. Example: flags [true,false] target hive 1, and
	/// the next call returns 0.
	/// </summary>
	public virtual int GetHivePOI ()
	{
		if(missionCleared)
		{
			PointOfInterest = DropTarget.position;
			return -1;
		}
		int target = GetNextInfestedHive();
		if(currentHiveID != -1 && currentHiveID == target)
		{
			return 0;
		}
		currentHiveID = target;
		//Get Hive Position
		Component[] triggers = HiveManager.Me.GetComponentsInChildren(typeof(HiveTrigger));
		HiveTrigger trigger = null;
		for(int i = 0; i < triggers.Length; i++)
		{
			trigger = (HiveTrigger)triggers[i].GetComponent(typeof(HiveTrigger));
			if(trigger.HiveID == currentHiveID && trigger.TeleportLocation != LocationType.TERRAIN)
			{
				PointOfInterest = trigger.transform.position;
				break;
			}
		}
		return 1;
	}
	
	public virtual int GetStructurePOI ()
	{
		if(missionCleared)
		{
			PointOfInterest = DropTarget.position;
			return -1;
		}
		PointOfInterest = StructureController.StructurePosition;
		
		return 1;
	}
	
	#endregion
	
	#region ON FOOT
	/// <summary>
	/// Leaving a vehicle first copies the live gauges back into it, then restores the foot ammo and
	/// health saved by BoardVehicle. The player drops onto the floor below the exit point,
	/// ExitVehicleHeightFromFloor above it.
	/// </summary>
	public virtual void OnFoot()
	{
		// Copies the vehicle's live gauges back into it before Vehicle changes.
		if(Vehicle != VehicleState.FOOT && NewVehicle)
			((VehicleController)NewVehicle.GetComponent(typeof(VehicleController))).UpdateInventory();
		Vehicle = VehicleState.FOOT;
		PlayerTransform = FirstPerson.transform;
		new MessageExitVehicle(NewVehicle);
		FirstPerson.SetActive(true);
		if(VehicleExit != null)
		{
			RaycastHit hit = new RaycastHit();
			// Casts down from 100 units above the exit point. Without a hit the player is not
			// repositioned.
			if(Physics.Raycast(VehicleExit.position +
				Vector3.up * 100, -Vector3.up,
				out hit,
				Mathf.Infinity,
				ExitVehicleFloorMask))
			{
				FirstPerson.SendMessage("SetPosition", hit.point+Vector3.up*ExitVehicleHeightFromFloor);
			}
		}
		PlayerAmmo 			= FPS_PlayerAmmo;
		PlayerAmmoMax		= FPS_PlayerAmmoMax;
		PlayerArmor			= FPS_PlayerHealth;
		PlayerArmorMax		= FPS_PlayerHealthMax;
		CurrentGameCamera 	= fpsCam.camera;
		
		VehicleManager.BringIn("Foot Panel");
		RedicleManager.BringIn("Foot Panel");
		
		// On foot the shoot button calls back into this controller instead of a vehicle gun.
		Transform shootButton = VehicleManager.CurrentPanel.transform.Find("Button_Shoot");
		if(shootButton)
			((UIButton)shootButton.gameObject.GetComponent(typeof(UIButton))).scriptWithMethodToInvoke = this;
		
		PlayerOsiris.Initialize(PlayerTransform);
		// Re-checks the damage alerts and death against the restored foot health.
		UpdateHealthAmount(false);
	}
	#endregion
	#region BOARD VEHICLE
	/// <summary>
	/// The Enter panels' button: boards NewVehicle, whose trigger the player stands in, as the hive
	/// exit does. A vehicle in the dropship is then released from its dock, after the foot gauges are saved.
	/// </summary>
	public virtual void EnterVehicle()
	{
		// The controller is fetched before boarding so the dock release below acts on the vehicle
		// just boarded.
		VehicleController vc = (VehicleController)NewVehicle.GetComponent(typeof(VehicleController));
		BoardVehicle(GUIControllerGarage.VehicleEquipped == EVehicle.NULL ? vehicleSelected : GUIControllerGarage.VehicleEquipped);
		if(vc.InDropShip)
			vc.ActivateFromDropship();
	}
	/// <summary>
	/// Saves the foot gauges and hides the foot player, then switches the shared gauges to vehicle
	/// values. GunOverheat = 1 starts the gun fully cool.
	/// </summary>
	public virtual void BoardVehicle(EVehicle type)
	{
		
		FPS_PlayerAmmo			= PlayerAmmo;
		FPS_PlayerAmmoMax		= PlayerAmmoMax;
		FPS_PlayerHealth		= PlayerArmor;
		FPS_PlayerHealthMax		= PlayerArmorMax;
		
		GunOverheat = 1;
		HideEnterVehicleText();
		FirstPerson.SetActive(false);
		
		// Every vehicle uses one clip as its ammo maximum.
		PlayerAmmoMax = PlayerClipSize;
		
		switch(type)
		{
#region HOVER
			case EVehicle.HOVER_BUZZRO:
				Vehicle = VehicleState.HOVER;
				PlayerTransform = NewVehicle;
				new MessageBoardVehicle(NewVehicle,VehicleState.HOVER);
		
				VehicleManager.BringIn("Hover Panel");
				RedicleManager.BringIn("Hover Panel");
				EnterManager.Dismiss();
				
			break;
			
			case EVehicle.HOVER_BUZZARD:
				Vehicle = VehicleState.HOVER;
				PlayerTransform = NewVehicle;
				new MessageBoardVehicle(NewVehicle,VehicleState.HOVER);
		
				VehicleManager.BringIn("Hover Panel");
				RedicleManager.BringIn("Hover Panel");
				EnterManager.Dismiss();
				
			break;
			case EVehicle.HOVER_FLOATING_FORTRESS:
				Vehicle = VehicleState.HOVER;
				PlayerTransform = NewVehicle;
				new MessageBoardVehicle(NewVehicle,VehicleState.HOVER);
		
				VehicleManager.BringIn("Hover Panel");
				RedicleManager.BringIn("Hover Panel");
				EnterManager.Dismiss();
			break;
			
			case EVehicle.HOVER_LIGHTSPEEDER:
				Vehicle = VehicleState.HOVER;
				PlayerTransform = NewVehicle;
				new MessageBoardVehicle(NewVehicle,VehicleState.HOVER);
		
				VehicleManager.BringIn("Hover Panel");
				RedicleManager.BringIn("Hover Panel");
				EnterManager.Dismiss();
			break;
			
			case EVehicle.HOVER_MERCURY:
				Vehicle = VehicleState.HOVER;
				PlayerTransform = NewVehicle;
				new MessageBoardVehicle(NewVehicle,VehicleState.HOVER);
		
				VehicleManager.BringIn("Hover Panel");
				RedicleManager.BringIn("Hover Panel");
				EnterManager.Dismiss();
			break;
			
			case EVehicle.HOVER_NEEDLE:
				Vehicle = VehicleState.HOVER;
				PlayerTransform = NewVehicle;
				new MessageBoardVehicle(NewVehicle,VehicleState.HOVER);
		
				VehicleManager.BringIn("Hover Panel");
				RedicleManager.BringIn("Hover Panel");
				EnterManager.Dismiss();
			break;
			
			case EVehicle.HOVER_OFFROAD:
				Vehicle = VehicleState.HOVER;
				PlayerTransform = NewVehicle;
				new MessageBoardVehicle(NewVehicle,VehicleState.HOVER);
		
				VehicleManager.BringIn("Hover Panel");
				RedicleManager.BringIn("Hover Panel");
				EnterManager.Dismiss();
			break;
			
			case EVehicle.HOVER_SEEKER:
				Vehicle = VehicleState.HOVER;
				PlayerTransform = NewVehicle;
				new MessageBoardVehicle(NewVehicle,VehicleState.HOVER);
		
				VehicleManager.BringIn("Hover Panel");
				RedicleManager.BringIn("Hover Panel");
				EnterManager.Dismiss();
			break;
			
			case EVehicle.HOVER_SPIKER:
				Vehicle = VehicleState.HOVER;
				PlayerTransform = NewVehicle;
				new MessageBoardVehicle(NewVehicle,VehicleState.HOVER);
		
				VehicleManager.BringIn("Hover Panel");
				RedicleManager.BringIn("Hover Panel");
				EnterManager.Dismiss();
			break;
			
			case EVehicle.HOVER_WARRIOR:
				Vehicle = VehicleState.HOVER;
				PlayerTransform = NewVehicle;
				new MessageBoardVehicle(NewVehicle,VehicleState.HOVER);
		
				VehicleManager.BringIn("Hover Panel");
				RedicleManager.BringIn("Hover Panel");
				EnterManager.Dismiss();
				
			break;
#endregion
#region GAV
			case EVehicle.GAV:
			case EVehicle.GAV_BOSS_BREAKER:
			case EVehicle.GAV_FRONTAL_ASSAULT:
			case EVehicle.GAV_GATOR:
			case EVehicle.GAV_PULSAR_CARRIER:
			case EVehicle.GAV_RAIDER:
			case EVehicle.GAV_ROAD_WARRIOR:
			case EVehicle.GAV_SPACER:
			case EVehicle.GAV_SPACE_STINGER:
			case EVehicle.GAV_TORTOISE:
				Vehicle = VehicleState.GAV;
				PlayerTransform = NewVehicle;
				new MessageBoardVehicle(NewVehicle,VehicleState.GAV);
				
				VehicleManager.BringIn("GAV Panel");
				RedicleManager.BringIn("GAV Panel");
				EnterManager.Dismiss();
				
				SetToDefaultGun();
			break;
#endregion
#region WALKERS
			case EVehicle.WALKER_TANK:
			case EVehicle.WALKER_MECH:
				Vehicle = VehicleState.TANK;
				PlayerTransform = NewVehicle;
				new MessageBoardVehicle(NewVehicle,VehicleState.TANK);
				
				VehicleManager.BringIn("Tank Panel");
				RedicleManager.BringIn("Tank Panel");
				EnterManager.Dismiss();
			break;
#endregion
		}
		// After the switch CurrentPanel is the vehicle's HUD, and its shoot and missile buttons
		// are pointed at the vehicle's GunScript.
		Transform shootButton = VehicleManager.CurrentPanel.transform.Find("Button_Shoot");
		Transform missileButton = VehicleManager.CurrentPanel.transform.Find("Button_Missile");
		
		if(shootButton)
			((UIButton)shootButton.gameObject.GetComponent(typeof(UIButton))).scriptWithMethodToInvoke = ((VehicleController)NewVehicle.gameObject.GetComponent(typeof(VehicleController))).GunScript;
		
		if(missileButton)
			((UIButton)missileButton.gameObject.GetComponent(typeof(UIButton))).scriptWithMethodToInvoke = ((VehicleController)NewVehicle.gameObject.GetComponent(typeof(VehicleController))).GunScript;
		
		
		InputManager.SetPrevPos();
		
		UpdateHealthAmount (false);
	}
	
	#endregion
	#region SPAWN VEHICLE
	/// <summary>
	/// Instantiates the chosen vehicle at the player spawn. An id with no case leaves vehicle
	/// null, and reading its transform then fails.
	/// </summary>
	public virtual void SpawnVehicles (EVehicle type)
	{
		GameObject vehicle = null;
		
		switch(type)
		{
#region Hover
			case EVehicle.HOVER_BUZZRO:
				vehicle = ((Transform)Instantiate(HoverPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.HOVER_BUZZARD:
				vehicle = ((Transform)Instantiate(BuzzardPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.HOVER_FLOATING_FORTRESS:
				vehicle = ((Transform)Instantiate(FloatingFortressPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.HOVER_LIGHTSPEEDER:
				vehicle = ((Transform)Instantiate(LightSpeederPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.HOVER_MERCURY:
				vehicle = ((Transform)Instantiate(MercuryPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.HOVER_NEEDLE:
				vehicle = ((Transform)Instantiate(NeedlePrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.HOVER_OFFROAD:
				vehicle = ((Transform)Instantiate(OffRoadPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.HOVER_SEEKER:
				vehicle = ((Transform)Instantiate(SeekerPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.HOVER_SPIKER:
				vehicle = ((Transform)Instantiate(SpikerPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.HOVER_WARRIOR:
				vehicle = ((Transform)Instantiate(WarriorPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
#endregion
#region GAV
			case EVehicle.GAV:
				vehicle = ((Transform)Instantiate(GAVPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.GAV_BOSS_BREAKER:
				vehicle = ((Transform)Instantiate(BossBreakerPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.GAV_FRONTAL_ASSAULT:
				vehicle = ((Transform)Instantiate(FrontalAssaultPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.GAV_GATOR:
				vehicle = ((Transform)Instantiate(GatorPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.GAV_PULSAR_CARRIER:
				vehicle = ((Transform)Instantiate(PulsarCarrierPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.GAV_RAIDER:
				vehicle = ((Transform)Instantiate(RaiderPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.GAV_ROAD_WARRIOR:
				vehicle = ((Transform)Instantiate(RoadWarriorPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.GAV_SPACER:
				vehicle = ((Transform)Instantiate(SpacerPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.GAV_SPACE_STINGER:
				vehicle = ((Transform)Instantiate(SpaceStingerPrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
			
			case EVehicle.GAV_TORTOISE:
				vehicle = ((Transform)Instantiate(TortoisePrefab, PlayerSpawnPoint.position, PlayerSpawnPoint.rotation)).gameObject;
			break;
#endregion
#region Walker
			case EVehicle.WALKER_TANK:
				vehicle 			= ((Transform)Instantiate(TankPrefab,PlayerSpawnPoint.position,PlayerSpawnPoint.rotation)).gameObject;
			break;
			case EVehicle.WALKER_MECH:
				vehicle 			= ((Transform)Instantiate(MechPrefab,PlayerSpawnPoint.position,PlayerSpawnPoint.rotation)).gameObject;
				break;
#endregion
		}
		
		// vehicle stays null for an id with no case, and this line then throws.
		NewVehicle 				= vehicle.transform;
		VehiclesLoaded			= true;
	}
	#endregion
	
	#region CHECK INPUT TYPE
	//Shuts off Game Input Systems - Touchscreen or PC
	public virtual void CheckInputType ()
	{
		// shouldDisplayTouch is true when touch UI is off; input is then PC, PCGUI is shown and
		// TouchGUI hidden.
		bool shouldDisplayTouch = !IsUsingTouchUI();
		InputManager.InputType = shouldDisplayTouch? InputTypes.PC : InputTypes.TOUCH;
		
		for(int i = 0; i < TouchGUI.Length; i++)
			TouchGUI[i].SetActive(!shouldDisplayTouch);
		
		for(int i = 0; i < PCGUI.Length; i++)
			PCGUI[i].SetActive(shouldDisplayTouch);
	}
	#endregion
	
	#region SHOOT
	//Assign Shooting Code
	public virtual void SetPlayerShooting (bool val)
	{
		PlayerOsiris.SetShooting(val);
	}
	#endregion
	
	#region SET WEAPON
	public virtual void SetToDefaultGun ()
	{
		// Resets the GAV weapon display to bullets, using the buttons with touch UI or the
		// PCGUI[4] label otherwise.
		PlayerWeapon = "GUN";
		if(IsUsingTouchUI())
		{
			GAV_MissileButton.SetActive(false);
			GAV_GunButton.SetActive(true);
		}
		else
			((SpriteText)PCGUI[4].GetComponent(typeof(SpriteText))).Text = "Bullets";
	}
	
	//Toggle Between Missiles and Gun
	public virtual void GunToggle ()
	{
		// Flips between bullets and missiles and tells PlayerTransform's object through
		// SetGunType. Update's GAV branch reads PlayerWeapon to choose the ammo display.
		print ("asdjfasdlkfjasdklfjsdaklfjsdklajfklsdajflksdajfalskdfjasdlkfjklsdfa");
		if(PlayerWeapon == "GUN")
		{
			PlayerWeapon = "MISSILE";
			PlayerTransform.gameObject.SendMessage("SetGunType","missile");
			
			if(IsUsingTouchUI())
			{
				GAV_MissileButton.SetActive(true);
				GAV_GunButton.SetActive(false);
			}
			else
				((SpriteText)PCGUI[4].GetComponent(typeof(SpriteText))).Text = "Missiles";
		}
		else
		{
			PlayerWeapon = "GUN";
			PlayerTransform.gameObject.SendMessage("SetGunType","bullet");
			
			if(IsUsingTouchUI())
			{
				GAV_MissileButton.SetActive(false);
				GAV_GunButton.SetActive(true);
			}
			else
				((SpriteText)PCGUI[4].GetComponent(typeof(SpriteText))).Text = "Bullets";
		}
	}
	
	//Test
	public virtual void BuildToggle ()
	{
		print (typeof(GameState));
		// GAME switches to BUILD; any other state, paused included, switches to GAME.
		if(State == GameState.GAME)
			State = GameState.BUILD;
		else
			State = GameState.GAME;
	}
	#endregion
	
	#region RETURN DROIDS
	public virtual void ReturnToBase ()
	{
		// Opens the Base Panel only on foot, with no build panel open and no take-off under way.
		if(BuildManager.CurrentPanel == null && !TakingOff && Vehicle == VehicleState.FOOT)
		{
			InteractivePanelSFX.Play();
			BuildManager.BringIn("Base Panel");
		}
	}
	public virtual void ReturnDroids ()
	{
		if(BuildManager.CurrentPanel == null && Vehicle == VehicleState.FOOT)
		{
			InteractivePanelSFX.Play();
			BuildManager.BringIn("Droid Panel");
		}
	}
	
	public virtual void CancelTakeOff ()
	{
		BuildManager.Dismiss();
	}
	public virtual void TakeOff()
	{
		// Marks the take-off, closes the door and starts TakeOffCoroutine.
		TakingOff = true;
		BuildManager.Dismiss();
		Text_CountDown.Text = string.Empty;
		NotificationManager.BringIn("Pilot Panel");
		TakeOffInitiatedSFX.Play();
		print (LevelMinerals);
		print (LevelGas);
		print (LevelGems);
		
		DropdshipDoor.animation.Play("ShipDoorClose");
		StartCoroutine("TakeOffCoroutine");
	}
	#endregion
	
	#region PAUSING
	public virtual void ResumeButton()
	{
		// Stores the sensitivity from the pause slider, then unpauses sound and time.
		InputManager.SetSensitivity(Slider_Sensitivity.Value);
		SoundManager.PauseAudio(false);
		Time.timeScale = 1f;
		PanelManager.BringIn("Main Panel");
		
		State = GameState.GAME;
	}
	public virtual void PauseButton()
	{
		
		// Ignored until Start finishes. A time scale of 0 stops the deltaTime-based timers.
		if(!m_initFinished)
			return;
		
		State = GameState.PAUSED;
		SoundManager.PauseAudio(true);
		Time.timeScale = 0f;
		PanelManager.BringIn("Pause Panel");
		Slider_Sensitivity.Value = InputManager.GetSensitivity();
	}
	public virtual IEnumerator RestartButton()
	{
		ResumeMusic();
		// Time is restored first so the 0.5 second wait can elapse.
		Time.timeScale = 1f;
		
		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel(Application.loadedLevel);
	}
	#endregion
	
	public virtual void GetGem(int amount)
	{
		// Updates every gem label and spawns an effect that follows the player.
		LevelGems+=amount;
		
		for(int i = 0; i < Text_GemsGathered.Length; i++)
		{
			Text_GemsGathered[i].Text = string.Empty+LevelGems;
		}
		Transform gemFx	= (Transform)Instantiate (Gemfx, PlayerOsiris.transform.position, Quaternion.identity);
		gemFx.gameObject.SendMessage("FollowPlayer",PlayerOsiris.transform);
	}
	
	#region BUILD SYSTEM
	
	public virtual void BuildObject()
	{
		BuildManager.BringIn("Build Panel");
	}
	
	public virtual void _BuildLocation(MessageBuildLocation msg)
	{
		buildName 		= msg.name;
		buildPosition 	= msg.position;
		buildType	 	= msg.type;
	}
	
	public virtual void FlipVehicle()
	{
		//less than 45 degree angle
		if(Vector3.Dot(Camera.main.transform.right, m_flippedVehicleTransform.forward) > 0)
		{
			m_flippedVehicleTransform.rigidbody.AddForce(m_flippedVehicleTransform.right*50000, ForceMode.Impulse);
			m_flippedVehicleTransform.rigidbody.AddTorque(m_flippedVehicleTransform.forward*50000, ForceMode.Impulse);
		}
		//greater than 45 degree angle
		else
		{
			m_flippedVehicleTransform.rigidbody.AddForce(m_flippedVehicleTransform.right*-50000,ForceMode.Impulse);
			m_flippedVehicleTransform.rigidbody.AddTorque(m_flippedVehicleTransform.forward*-50000,ForceMode.Impulse);
		}
	}
	public virtual void SetToMine()
	{
		print ("MINE!!");
		BuildManager.Dismiss();
		// The panel closes first, so reaching the storage cap just ends the action silently.
		if(LevelMinerals >= BaseGlobals.RawMetalStorageAvailable)
			return;
		StartCoroutine(ShowWarning("DROID MINING IN PROGRESS"));
		new MessageBuild(buildName, buildPosition, buildType, CurrentResourceNode);
	}
	public virtual void SetToHarvest()
	{
		print ("HARVEST!!");
		BuildManager.Dismiss();
		if(LevelGas >= BaseGlobals.RawGasStorageAvailable)
			return;
		StartCoroutine(ShowWarning("DROID HARVEST IN PROGRESS"));
		new MessageBuild(buildName, buildPosition, buildType, CurrentResourceNode);
	}
	
	public virtual void SetToRepair()
	{
		print ("REPAIR!!");
		BuildManager.Dismiss();
		StartCoroutine(ShowWarning("DROID REPAIR IN PROGRESS"));
		new MessageBuild(buildName, buildPosition, buildType, CurrentResourceNode);
	}
	//Reset
	public virtual void ResetSigRcvTxt()
	{
		Text_SignalReceived.SetActive(false);
		Text_SignalReceived.transform.localScale = Vector3.one;
	}
	//Set Text
	public virtual void SetMetalAmount(float amount)
	{
		Text_MetalAmount.Text = ((int)amount).ToString();
	}
	
	public virtual void MineMetalPanel(GameObject NewNode)
	{
		if(LevelMinerals >= BaseGlobals.RawMetalStorageAvailable)
		{
			StartCoroutine(ShowWarning("NOT ENOUGH SPACE IN DEPOSITORY"));
			if(!IsUsingTouchUI())
				Text_MineMetal.Text = string.Empty;
			else
				Button_MineMetal.gameObject.SetActive(false);
		}
		else
		{
			if(!IsUsingTouchUI())
				Text_MineMetal.Text = "Press 'E' to Mine";
			else
				Button_MineMetal.gameObject.SetActive(true);
			CurrentResourceNode = NewNode;
		}
		
		
		// int.Parse needs Text_MetalAmount to hold an integer, as SetMetalAmount writes. The panel
		// opens whenever the node has metal, even with the prompt hidden because storage is full.
		if(int.Parse(Text_MetalAmount.Text) > 0)
			BuildManager.BringIn("Mine Panel");
	}
	
	public virtual void SetGasAmount(float amount)
	{
		Text_GasAmount.Text = ((int)amount).ToString();
	}
	public virtual void HarvestGasPanel(GameObject NewNode)
	{
		if(LevelGas >= BaseGlobals.RawGasStorageAvailable)
		{
			StartCoroutine(ShowWarning("NOT ENOUGH SPACE IN GAS DEPOT"));
			if(!IsUsingTouchUI())
				Text_HarvestGas.Text = string.Empty;
			else
				Button_HarvestGas.gameObject.SetActive(false);
		}
		else
		{
			if(!IsUsingTouchUI())
				Text_HarvestGas.Text = "Press 'E' to Harvest";
			else
				Button_HarvestGas.gameObject.SetActive(true);
			CurrentResourceNode = NewNode;
		}
		// Same rule as MineMetalPanel, reading the integer that SetGasAmount wrote.
		if(int.Parse(Text_GasAmount.Text) > 0)
			BuildManager.BringIn("Gas Panel");
	}
	public virtual void LeaveObject()
	{
		//Turn off indicator
		BuildManager.Dismiss();
	}
	
	//gather 10 minerals per button press
	public virtual void HarvestButton()
	{
		// Adds 10 to the saved "Minerals" count per press.
		var currentMats = PlayerPrefs.GetInt("Minerals",0);
		PlayerPrefs.SetInt("Minerals",currentMats + 10);
		Debug.Log("Minerals Harvested: " + 10);
	}
	#endregion
	
	#region AUDIO
	//--PAUSE MUSIC
	public virtual void PauseMusic()
	{
		SoundManager.PauseAudio(true);
	}
	public virtual void ResumeMusic()
	{
		SoundManager.PauseAudio(false);
	}
	#endregion
	
	#region FADES
	public virtual void FadeIn()
	{
		//start in
		FadeObj.SetActive(true);
		// Shows FadeObj and fades it from clear to black over 0.5 seconds.
		FadeMaterial.Do(FadeObj.renderer.material, EZAnimation.ANIM_MODE.To,Color.clear,
			Color.black, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0, null, null);
	}
	#endregion
}
