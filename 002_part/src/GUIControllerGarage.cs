using UnityEngine;

/// <summary>
/// The garage level's controller. It feeds InputManagerGarage from the touches (the mouse when
/// there are none), keeps the level node tapped on the map until it is confirmed, and holds the
/// loadout the mission reads. The statics outlive the level.
/// </summary>
public class GUIControllerGarage : MonoBehaviour
{
	public static GUIControllerGarage Instance;

	public static MissionType GameType = MissionType.NULL;
	public static string Quality;
	public static int ELevelDifficulty;
	public static int RewardForMission;

	public static EVehicle VehicleEquipped = EVehicle.NULL;
	public static EWeapon WeaponEquipped = EWeapon.NULL;
	public static int EquippedVehicleAmmo;
	public static int EquippedVehicleFuel;
	public static int EquippedVehicleArmor;

	// Item id per slot (x left, y right), 0 when empty. Foot: 1 ammo, 2 bomb, 3 medkit, 4 O2.
	// Vehicle: 1 ammo, 2 gas, 3 missile, 4 heat-seeker.
	public static Vector2 FPSSpecials;
	public static Vector2 VehicleSpecials;
	public static int equippedAmmoCount;
	public static int equippedBombCount;
	public static int equippedMedkitCount;
	public static int equippedO2Count;
	public static int equippedGasCount;
	public static int equippedMissileCount;
	public static int equippedHeatSeekerCount;

	public EMenuState eMenuState = EMenuState.MAIN;

	private GameLevelNode m_level;

	/// <summary>
	/// The id of the vehicle's row in the "InitialData" resource.
	/// </summary>
	public static string GetVehicleID(EVehicle vehicle)
	{
		return vehicle.ToString();
	}

	/// <summary>
	/// The id of the weapon's player-stats row in the "InitialData" resource.
	/// </summary>
	public static string GetWeaponID(EWeapon weapon)
	{
		return weapon.ToString();
	}

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		// The saved special slots; the mission empties a slot's key when its item is used.
		FPSSpecials = new Vector2(PlayerPrefs.GetInt("Preferences:SpecialItemF:1"), PlayerPrefs.GetInt("Preferences:SpecialItemF:2"));
		VehicleSpecials = new Vector2(PlayerPrefs.GetInt("Preferences:SpecialItemV:1"), PlayerPrefs.GetInt("Preferences:SpecialItemV:2"));
		// A picture of an empty vehicle or weapon slot has nothing to show.
		foreach (ItemPictures p in FindObjectsOfType<ItemPictures>())
			if (!(p.ItemType == ItemPictures.ItemsContained.VEHICLES && VehicleEquipped == EVehicle.NULL) &&
				!(p.ItemType == ItemPictures.ItemsContained.WEAPONS && WeaponEquipped == EWeapon.NULL))
				p.InitializeLoadOut();
	}

	void Update()
	{
		InputManagerGarage input = InputManagerGarage.Instance;
		if (input == null)
			return;
		if (Input.touchCount > 0)
		{
			Touch t = Input.GetTouch(0);
			if (t.phase == TouchPhase.Began)
				input.StartTouch(t.position);
			else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
				input.EndTouch(t.position);
			else
				input.UpdateTouch(t.position);
		}
		else if (Input.GetMouseButtonDown(0))
			input.StartTouch(Input.mousePosition);
		else if (Input.GetMouseButtonUp(0))
			input.EndTouch(Input.mousePosition);
		else if (Input.GetMouseButton(0))
			input.UpdateTouch(Input.mousePosition);
	}

	/// <summary>
	/// A tapped map node: its mission type becomes GameType, its marker pulses, and it waits for
	/// ConfirmLevel or CancelLevel.
	/// </summary>
	public void HighlightLevel(GameLevelNode node)
	{
		m_level = node;
		eMenuState = EMenuState.CONFIRMLEVEL;
		node.SelectMission();
		node.NonActive();
	}

	public void ConfirmLevel()
	{
		LoadingSceneController.LevelToLoad = m_level.levelToLoad;
		RewardForMission = m_level.rewardCredit;
		Application.LoadLevel("UI_LoadLevel");
	}

	/// <summary>
	/// The inspect button: the vehicle's callouts (SciFiTagController) show while in INSPECT.
	/// </summary>
	public void Inspect()
	{
		eMenuState = EMenuState.INSPECT;
	}

	/// <summary>
	/// Back to the map: cancels a tapped level, or leaves the inspect view.
	/// </summary>
	public void CancelLevel()
	{
		eMenuState = EMenuState.MAIN;
	}
}
