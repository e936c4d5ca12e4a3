// The start's level builders: for each level the game loads by name, the objects its scripts look up, as blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds each level as inactive roots, fills unset fields with placeholders, wires buttons to
/// methods by name, and then activates all roots together in Wake, so that every Awake and Start
/// sees a finished scene.
/// </summary>
public static class Levels
{
	/// <summary>
	/// ConfirmLevel loads LoadingName, and the garage node's levelToLoad is MissionName, so a
	/// confirmed node leads through the loading screen to the mission builder.
	/// </summary>
	public const string BootName = "Boot", GarageName = "UI_MissionGarage", LoadingName = "UI_LoadLevel", MissionName = "Surface_PowerPlant";

	// What the last build made, for the host and the tests.
	public static NewLoader Loader;
	public static GUIControllerGarage GarageController;
	public static InputManagerGarage GarageInput;
	public static GameLevelNode Node;
	public static UIButton ConfirmButton, CancelButton;
	public static LoadingSceneController LoadingScreen;
	public static GameController Game;
	public static SpawnEvent Spawner;
	public static NewNodeControl Nodes;
	public static InputManager MissionInput;
	/// <summary>
	/// Both prefabs stay inactive because Prefab keeps them out of roots; only their Instantiate
	/// clones become active.
	/// </summary>
	public static Transform HoverPrefab, BeetlePrefab;
	public static GameObject DropShip;
	// The last built level's buttons by the method they call (the vehicle panel's shoot and missile buttons get their Gun when boarding).
	public static readonly Dictionary<string, UIButton> Buttons = new Dictionary<string, UIButton>();

	/// <summary>
	/// Roots made since the last Wake. Wake activates and empties this list, so each build wakes
	/// only its own objects.
	/// </summary>
	static readonly List<GameObject> roots = new List<GameObject>();

	/// <summary>
	/// The lambdas call the builders with their default arguments, so a loaded mission gets type
	/// NULL and HOVER_BUZZRO.
	/// </summary>
	public static void RegisterAll()
	{
		EngineHost.RegisterLevel(BootName, () => Boot());
		EngineHost.RegisterLevel(GarageName, () => Garage());
		EngineHost.RegisterLevel(LoadingName, () => Loading());
		EngineHost.RegisterLevel(MissionName, () => Mission());
	}

	// ---- boot screen: the loader, its slider, texts, tips and splash ----
	public static NewLoader Boot()
	{
		// Each build starts a fresh map, so Buttons holds only the buttons of the level being
		// built.
		Buttons.Clear();
		Loader = Root("Loader").AddComponent<NewLoader>();
		// Four buckets of two tips each; each bucket becomes one LoadingComments entry, in this
		// order.
		string[][] tips = {
			new[] { "Beetles burrow: watch the sand.", "Keep your fuel above a quarter." },
			new[] { "Overheated guns cool faster when you stop firing.", "Pickups refill ammo and fuel." },
			new[] { "Gems buy better vehicles.", "Clear the surface to open the hive." },
			new[] { "Return to the dropship to take off.", "Droids repair what beetles break." } };
		foreach (string[] bucket in tips)
		{
			var c = new LoadingComments();
			c.Choices.AddRange(bucket);
			Loader.loadComments.Add(c);
		}
		Fill(Loader);
		Loader.pulse = Loader.textDescription.gameObject.AddComponent<PulseColor>();
		Loader.pulse.PulseActive = false;
		// The loader's own button calls its Continue, and Wire records the button in Buttons under
		// "Continue".
		Wire(Loader.Button, Loader, "Continue");
		Wake();
		return Loader;
	}

	// ---- garage map: controller, touch input with its cameras, one level node, loadout pictures ----
	public static GUIControllerGarage Garage()
	{
		Buttons.Clear();
		GameObject ctl = Root("GUIControllerGarage");
		GarageController = ctl.AddComponent<GUIControllerGarage>();
		GarageInput = Root("InputManagerGarage").AddComponent<InputManagerGarage>();
		// The map camera is assigned before Fill, so Fill leaves it alone, while the unset
		// cameraGUI becomes a placeholder Camera child.
		GarageInput.cameraMap = Child(GarageInput.gameObject, "MapCamera", new Vector3(0, 0, -30)).AddComponent<Camera>();
		Fill(GarageInput);
		GarageInput.cameraGUI.orthographic = true;
		// Mask 1 is bit 0, the Default layer, which the node's collider below is on.
		GarageInput.levelMask = 1;
		// The mask is one bit at the layer's index, so layer 8 would give 256; a missing layer
		// name gives -1, and in C# 1 << -1 is 1 << 31.
		GarageInput.guiMask = 1 << LayerMask.NameToLayer("GUI");

		GameObject node = Root("Node_PowerPlant");
		// The node sits on the Default layer, with a 3-unit sphere as its collider.
		node.AddComponent<SphereCollider>().radius = 3;
		Node = node.AddComponent<GameLevelNode>();
		Node.levelToLoad = MissionName;
		Node.type = MissionType.CLEAR_AREA;
		// The marker is the object that HighlightLevel pulses; its PulseColor is set before Fill
		// runs, so Fill keeps it.
		Node.missionObj = Child(node, "Marker");
		Node.missionObj.AddComponent<MeshRenderer>();
		Node.missionObj.AddComponent<PulseColor>();
		Fill(Node);

		// Each specials kind gets a left and a right picture, one per slot of FPSSpecials or
		// VehicleSpecials (x left, y right).
		foreach (ItemPictures.ItemsContained kind in new[] { ItemPictures.ItemsContained.VEHICLES, ItemPictures.ItemsContained.WEAPONS,
			ItemPictures.ItemsContained.FPS_SPECIALS, ItemPictures.ItemsContained.VEHICLE_SPECIALS })
			foreach (ItemPictures.SlotSide side in new[] { ItemPictures.SlotSide.LEFT, ItemPictures.SlotSide.RIGHT })
			{
				if (side == ItemPictures.SlotSide.RIGHT && kind <= ItemPictures.ItemsContained.VEHICLES) continue;   // one vehicle, one weapon
				ItemPictures p = Child(ctl, "Picture_" + kind + "_" + side).AddComponent<ItemPictures>();
				p.ItemType = kind;
				p.Side = side;
				// Array fields get as many placeholders as Enum.GetValues lists for EVehicle.
				Fill(p, Enum.GetValues(typeof(EVehicle)).Length);
			}
		// Both Cancel and Back call CancelLevel; since Wire keeps the first button for a method,
		// Buttons["CancelLevel"] is Cancel.
		ConfirmButton = Wire(Child(ctl, "Button_Confirm").AddComponent<UIButton>(), GarageController, "ConfirmLevel");
		CancelButton = Wire(Child(ctl, "Button_Cancel").AddComponent<UIButton>(), GarageController, "CancelLevel");
		Wire(Child(ctl, "Button_Inspect").AddComponent<UIButton>(), GarageController, "Inspect");
		Wire(Child(ctl, "Button_Back").AddComponent<UIButton>(), GarageController, "CancelLevel");

		// The inspected vehicle's armour callout, its label drawn by the GUI camera.
		SciFiTagController tag = Child(ctl, "Tag_Armor").AddComponent<SciFiTagController>();
		tag.cam3D = GarageInput.cameraMap;
		tag.guiCam = GarageInput.cameraGUI;
		// The callout follows a Hull point 2 units above a new GarageVehicle root, which Wake
		// activates along with the rest.
		tag.target = Child(Root("GarageVehicle"), "Hull", new Vector3(0, 2, 0)).transform;
		tag.labelObjects = new EZGUILabel { container = Child(ctl, "Label_Armor").transform };
		tag.labelObjects.bg = Child(tag.labelObjects.container.gameObject, "Bg").AddComponent<MeshRenderer>().transform;
		tag.labelObjects.spriteText = Child(tag.labelObjects.container.gameObject, "Text").AddComponent<SpriteText>();
		tag.label = "ARMOR";
		tag.infoName = "Level";
		Wake();
		return GarageController;
	}

	// Where the node shows on the map camera, for a tap.
	public static Vector3 NodeScreenPosition()
	{
		// The camera sits at z -30 and the node at the origin, looking along +z, so the node lands
		// at the screen centre with z 30, the distance in front of the camera.
		return GarageInput.cameraMap.WorldToScreenPoint(Node.transform.position);
	}

	// ---- loading screen: slider, text, picture material and one picture per level it knows ----
	public static LoadingSceneController Loading()
	{
		LoadingScreen = Root("LoadingScene").AddComponent<LoadingSceneController>();
		Fill(LoadingScreen, 9);
		Wake();
		return LoadingScreen;
	}

	// ---- one surface mission ----
	// type: the garage's choice (GUIControllerGarage.GameType) when not NULL; the level's own debug type is CLEAR_AREA.
	// vehicle: the level's vehicleSelected, used when the garage equipped none (only the hover vehicles have a prefab).
	public static GameController Mission(MissionType type = MissionType.NULL, EVehicle vehicle = EVehicle.HOVER_BUZZRO)
	{
		// A non-NULL type overwrites the static GameType, which outlives this build and carries
		// into later calls that pass NULL.
		if (type != MissionType.NULL) GUIControllerGarage.GameType = type;
		// For example, GameType SURVIVE_HIVE makes hive true, while NULL falls back to CLEAR_AREA,
		// a surface mission.
		MissionType effective = GUIControllerGarage.GameType == MissionType.NULL ? MissionType.CLEAR_AREA : GUIControllerGarage.GameType;
		bool hive = effective == MissionType.CLEAR_HIVE || effective == MissionType.SURVIVE_HIVE;
		Buttons.Clear();

		GameObject terrain = Root("Terrain");
		terrain.tag = "Terrain";
		BoxCollider ground = terrain.AddComponent<BoxCollider>();
		// A 4000 × 2 × 4000 box centred 1 unit down has its top face at y 0, the ground under the
		// spawn point at y 4.
		ground.size = new Vector3(4000, 2, 4000);
		ground.center = new Vector3(0, -1, 0);

		Child(Root("CameraRig"), "Main_Camera", new Vector3(0, 30, -60)).AddComponent<Camera>();
		GameObject lm = Root("LevelManager");
		lm.AddComponent<LevelManager>().isHiveLevel = hive;
		FXManager fx = Child(lm, "FXManager").AddComponent<FXManager>();
		// Layer mask 1 is the Default layer, which the terrain box is on.
		fx.layerMask = 1;
		fx.surfaceColor = new Color(0.8f, 0.6f, 0.4f);
		Fill(fx);

		SoundManager sm = Root("SoundManager").AddComponent<SoundManager>();
		// Music sources loop and each gets a SoundtrackHelper; the soundFXs below do neither.
		sm.surfaceMusic = Sources(sm.gameObject, true, "SurfaceMusic0", "SurfaceMusic1");
		sm.hiveMusic = Sources(sm.gameObject, true, "HiveMusic0", "HiveMusic1");
		sm.bossMusic = Sources(sm.gameObject, true, "BossMusic0");
		sm.garageMusic = Sources(sm.gameObject, true, "GarageMusic0");
		sm.soundFXs = Sources(sm.gameObject, false, "RegularMusic", "LevelUpFX", "Ticks", "SFX_Typing",
			"PickUp_AMMO", "PickUp_FUEL", "PickUp_OXYGEN", "PickUp_HEALTH");

		// Fill returns the component it filled, so MissionInput gets it in the same line.
		MissionInput = Fill(Root("InputManager").AddComponent<InputManager>());
		Fill(Root("InputManagerFPS").AddComponent<InputManagerFPS>());

		GameObject spawn = Root("PlayerSpawnPoint");
		spawn.transform.position = new Vector3(0, 4, 0);
		GameObject fps = Root("FPSPlayer");
		fps.transform.position = spawn.transform.position;
		fps.tag = "FPSPlayer";
		// With CharacterController's default height of 2, a centre of 1 puts the capsule from 0 to
		// 2 above the object's position.
		fps.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);   // feet at its position
		fps.AddComponent<vp_FPSPlayer>();
		GameObject fpsCam = Child(fps, "FPSCamera", new Vector3(0, 1.6f, 0));
		fpsCam.tag = "MainCamera";
		fpsCam.AddComponent<Camera>();
		fpsCam.AddComponent<vp_FPSCamera>();
		// Root made fps inactive, and taking it out of roots keeps Wake from ever activating it.
		if (!hive) roots.Remove(fps);   // the surface player starts in the vehicle

		Nodes = Root("NodeControl").AddComponent<NewNodeControl>();
		// LoadNodes takes every active descendant, so the ExitDropShip trail and its three crumbs
		// join these four corners, making eight path nodes.
		foreach (Vector3 p in new[] { new Vector3(60, 0, 60), new Vector3(-60, 0, 60), new Vector3(60, 0, -60), new Vector3(-60, 0, -60) })
			Child(Nodes.gameObject, "Node", p);
		GameObject crumbs = Child(Nodes.gameObject, "ExitDropShip");
		// These positions are in world space: z -60, -50 and -40, stepping from the dropship at z
		// -60 toward the origin.
		for (int i = 0; i < 3; i++) Child(crumbs, "Crumb" + i).transform.position = new Vector3(0, 0, -60 + 10 * i);

		DropShip = Root("DropShip");
		DropShip.tag = "DropShip";
		DropShip.transform.position = new Vector3(0, 0, -60);
		Trigger(DropShip, "InsideDropshipTrigger", 20).AddComponent<VehicleTriggerIn>();
		Trigger(DropShip, "RampTrigger", 6).transform.localPosition = new Vector3(0, 0, 14);
		Trigger(DropShip, "GarageTrigger", 10).AddComponent<GarageTrigger>();
		Trigger(DropShip, "ReleaseTrigger", 4).AddComponent<ReleaseTriggers>();
		GameObject door = Child(DropShip, "Door");
		// The clip is added under its own name, so the door can play ShipDoorClose by that name.
		door.AddComponent<Animation>().AddClip(new AnimationClip { name = "ShipDoorClose" }, "ShipDoorClose");

		GameObject sep = Root("SeparationController");
		sep.AddComponent<SeparationController>();
		Spawner = Root("SpawnEvent").AddComponent<SpawnEvent>();
		Spawner.prefab_normalBeetle = BeetlePrefab = Beetle();
		Spawner.NodeControl = Nodes;
		Spawner.SeparationControl = sep;
		Spawner.mask = 1;
		Spawner.surfaceBeetleLimit = 4;
		Spawner.hiveBeetleLimit = 4;
		Spawner.spawnTime = 2;
		Spawner.surfacePickUpRanges = new Vector2(2, 4);
		Spawner.surfaceSpawnNodes = new Transform[4];
		// The pickup nodes sit at x -45, -15, 15 and 45 (30 × (i − 1.5)), all at z 40.
		for (int i = 0; i < 4; i++)
			Spawner.surfaceSpawnNodes[i] = Child(Spawner.gameObject, "PickupNode" + i, new Vector3(30 * (i - 1.5f), 0, 40)).transform;
		Spawner.Ammo = Pickup(PickupType.AMMO);
		Spawner.Fuel = Pickup(PickupType.FUEL);
		Spawner.PlayerO2 = Pickup(PickupType.OXYGEN);
		Spawner.infestedSpawnPoints = new Transform[3];
		// The infested points sit at x -40, 0 and 40 (40 × (i − 1)), at z 80.
		for (int i = 0; i < 3; i++)
			Spawner.infestedSpawnPoints[i] = Child(Spawner.gameObject, "InfestedPoint" + i, new Vector3(40 * (i - 1), 0, 80)).transform;
		// Skipping the prefab_ prefix keeps Fill from putting live children where prefabs belong.
		// surfaceSpawnNodes and infestedSpawnPoints are already non-empty, so Fill keeps them.
		Fill(Spawner, 2, "prefab_");   // only the beetle has a prefab; the other enemy kinds are left unset

		GameObject mg = Root("Mission_GUI");
		GameController gc = Game = mg.AddComponent<GameController>();
		gc.debugGameType = MissionType.CLEAR_AREA;
		gc.vehicleSelected = vehicle;
		gc.FPSPlayer = fps;
		gc.fpsCam = fpsCam;
		gc.PlayerSpawnPoint = spawn.transform;
		gc.PathNodes = Nodes;
		gc.DropdshipDoor = door;
		gc.DropTarget = Child(DropShip, "DropTarget").transform;
		HoverPrefab = Hover();
		// Every vehicle prefab field points at the one hovercraft, so any equipped vehicle spawns
		// as it.
		gc.HoverPrefab = gc.BuzzardPrefab = gc.FloatingFortressPrefab = gc.LightSpeederPrefab = gc.MercuryPrefab =
			gc.NeedlePrefab = gc.OffRoadPrefab = gc.SeekerPrefab = gc.SpikerPrefab = gc.WarriorPrefab = HoverPrefab;
		gc.bomb = Bomb();
		// Fill keeps any non-empty array, so this single entry stays null.
		gc.PayloadAssets = new VehicleController[1];
		gc.HUD_Color = new[] { Color.white, Color.green, Color.yellow, Color.red };
		gc.FPS_PlayerHealth = gc.FPS_PlayerHealthMax = 100;
		gc.tempPlayerAmmoMax = 480;
		gc.HoverRedicle = Reticle(mg, "HoverRedicle");
		gc.GAV_Redicle = Reticle(mg, "GAV_Redicle");
		gc.FPS_Redicle = Reticle(mg, "FPS_Redicle");
		// Each death list gets one title, so DeathSequence's Random.Range(0, 1) always picks index
		// 0, that title.
		foreach (List<string> l in new[] { gc.RegularHealthDeath, gc.SurvivalHealthDeath }) l.Add("KILLED IN ACTION");
		foreach (List<string> l in new[] { gc.RegularFuelDeath, gc.SurvivalFuelDeath }) l.Add("OUT OF FUEL");
		foreach (List<string> l in new[] { gc.RegularOxygenDeath, gc.SurvivalOxygenDeath }) l.Add("OUT OF OXYGEN");
		foreach (List<string> l in new[] { gc.RegularAmmo, gc.SurvivalAmmo }) l.Add("OUT OF AMMO");
		gc.SurvivalTimerLost.Add("TIME IS UP");
		gc.RegularTips.Add("Watch your gauges.");
		gc.SurvivalTips.Add("Keep moving.");
		// Array fields get five placeholders each, so PCGUI has the index 4 used below. The title
		// and tip lists are not arrays of object types, so Fill leaves them.
		Fill(gc, 5);
		gc.GUI_Camera.orthographic = true;
		gc.PCGUI[4].AddComponent<SpriteText>();
		foreach (UISlider s in new[] { gc.FPS_Slider_Oxygen, gc.Hover_Slider_Fuel, gc.GAV_Slider_Fuel })
		{
			// Placeholder gave each slider a Text child with a SpriteText, so spriteText is set
			// here.
			s.gameObject.AddComponent<PulseEZGUIColor>();
			s.spriteText.gameObject.AddComponent<PulseEZGUIColor>();
		}
		foreach (string n in new[] { "Endings_2D", "Backing_2D" }) Child(mg, n).AddComponent<TweenColor>();

		// Every named panel is created inactive; HarnessManager gets none.
		Panels(gc.PanelManager, "Main Panel", "Pause Panel", "End Panel");
		Panels(gc.VehicleManager, "Foot Panel", "Hover Panel", "GAV Panel", "Tank Panel");
		Panels(gc.RedicleManager, "Foot Panel", "Hover Panel", "GAV Panel", "Tank Panel");
		Panels(gc.EnterManager, "Hover Enter Panel", "GAV Enter Panel", "Tank Enter Panel");
		Panels(gc.TeleportManager, "Enter Hive Panel", "Exit Hive Panel");
		Panels(gc.BuildManager, "Mine Panel", "Gas Panel", "Build Panel", "Base Panel", "Droid Panel",
			"Repair Structure Panel", "Repair Vehicle Panel", "Flip Vehicle Panel");
		Panels(gc.NotificationManager, "Pilot Panel");
		Panels(gc.HarnessManager);
		foreach (Transform p in gc.VehicleManager.transform)
		{
			bool foot = p.name == "Foot Panel";
			// Only the foot panel's shoot button calls the controller. The vehicle panels' buttons
			// call ZoomOn with no target yet, and because Hover Panel comes first,
			// Buttons["ZoomOn"] is its button.
			PanelButton(p, "Button_Shoot", foot ? gc : null, foot ? "StartShooting" : "ZoomOn");
			if (!foot) PanelButton(p, "Button_Missile", null, "MissileOn");
			if (p.name == "GAV Panel") PanelButton(p, "Button_GunToggle", gc, "GunToggle");
			if (foot) PanelButton(p, "Button_Reload", gc, "ReloadFirstPerson");
		}
		foreach (Transform p in gc.EnterManager.transform) PanelButton(p, "Button_EnterVehicle", gc, "EnterVehicle");
		foreach (Transform p in gc.RedicleManager.transform)
		{
			GameObject r = Child(p.gameObject, "Redicle");
			r.AddComponent<MeshRenderer>();
			Child(r, "Ring").AddComponent<MeshRenderer>();
			foreach (string n in new[] { "Slider Overheat", "Slider HitDistance" }) Child(p.gameObject, n).AddComponent<UISlider>();
		}
		string[][] wiring = {
			new[] { "Main Panel", "PauseButton" }, new[] { "Pause Panel", "ResumeButton" }, new[] { "Pause Panel", "RestartButton" },
			new[] { "Pause Panel", "LeavingMission" }, new[] { "Pause Panel", "IncreaseGraphics" }, new[] { "Pause Panel", "DecreaseGraphics" },
			new[] { "Enter Hive Panel", "EnterHive" }, new[] { "Exit Hive Panel", "ExitHive" }, new[] { "Mine Panel", "SetToMine" },
			new[] { "Gas Panel", "SetToHarvest" }, new[] { "Build Panel", "BuildObject" }, new[] { "Base Panel", "TakeOff" },
			new[] { "Droid Panel", "SetToRepair" }, new[] { "Repair Structure Panel", "RepairStructure" },
			new[] { "Repair Vehicle Panel", "RepairVehicle" }, new[] { "Flip Vehicle Panel", "FlipVehicle" } };
		// Transform.Find with a plain name looks only at direct children, and the panel names
		// differ across the three managers, so each pair is wired once, in the manager that built
		// its panel.
		foreach (string[] w in wiring)
			foreach (UIPanelManager m in new[] { gc.PanelManager, gc.TeleportManager, gc.BuildManager })
				if (m.transform.Find(w[0]) != null) PanelButton(m.transform.Find(w[0]), "Button_" + w[1], gc, w[1]);
		// These buttons are the placeholders Fill(gc, 5) made for the unset fields.
		Wire(gc.btn_EndConfirm, gc, "ConfirmExit");
		Wire(gc.btn_EndRetry, gc, "Retry");
		// Both use-item buttons call SpecialItem, and Buttons keeps button_UseItem under that key.
		Wire(gc.button_UseItem, gc, "SpecialItem");
		Wire(gc.button_FPSUseItem, gc, "SpecialItem");
		Wire(gc.button_CycleThroughItems, gc, "CycleThroughSpecials");
		// The Mine Panel button was wired first, so Buttons["SetToMine"] stays that button, not
		// Button_MineMetal.
		Wire(gc.Button_MineMetal, gc, "SetToMine");
		Wire(gc.Button_HarvestGas, gc, "SetToHarvest");
		Wire(gc.Button_OnScreenDebugOption, gc, "ToggleDebugButtons");
		// All mission roots except the FPS player are activated together here.
		Wake();
		return gc;
	}

	// The hovercraft prefab: the outer controller, the body (tagged Player) with Rigidbody, collider, Hovercraft and Gun.
	static Transform Hover()
	{
		// An inactive root kept out of roots, so only its Instantiate clones ever run.
		GameObject root = Prefab("Hovercraft");
		VehicleController vc = root.AddComponent<VehicleController>();
		vc.type = VehicleState.HOVER;
		GameObject body = Child(root, "Body");
		body.tag = "Player";
		Rigidbody rb = body.AddComponent<Rigidbody>();
		// Gravity is off for the body; drag 2 and angular drag 5 damp its motion.
		rb.useGravity = false;
		rb.mass = 20;
		rb.drag = 2;
		rb.angularDrag = 5;
		body.AddComponent<BoxCollider>().size = new Vector3(4, 2, 8);
		vc.InsideDropshipTrigger = body.AddComponent<InsideDropship>();
		Hovercraft h = vc.HoverControl = body.AddComponent<Hovercraft>();
		h.floatHeight = 4;
		h.bounceDamp = 1;
		h.hoverMask = h.dustMask = 1;
		h.hoverPoint = new Transform[4];
		// The corners, for i from 0 to 3, are (-2, -1.1, 4), (2, -1.1, 4), (-2, -1.1, -4) and (2,
		// -1.1, -4), just under the collider's bottom at y -1.
		for (int i = 0; i < 4; i++) h.hoverPoint[i] = Child(body, "HoverPoint" + i, new Vector3(i % 2 == 0 ? -2 : 2, -1.1f, i < 2 ? 4 : -4)).transform;
		GameObject anim = Child(body, "AnimObject");
		// Each clip gets its own Animation component, all on the one AnimObject.
		foreach (string clip in new[] { "FinsOpenLeft", "FinsOpenRight", "EngineOpenLeft", "EngineOpenRight" })
			anim.AddComponent<Animation>().AddClip(new AnimationClip { name = clip }, clip);
		h.AnimObject = anim;
		h.EngineStartAudio = Player(body, "EngineStartAudio");
		h.EngineAudio = Player(body, "EngineAudio");
		Fill(h);
		// Gun.Update acts only while this gun lies under GameController.PlayerTransform.
		vc.GunScript = Child(body, "Gun", new Vector3(0, -1.5f, 4.5f)).AddComponent<Gun>();
		vc.CameraObject = Child(body, "CameraObject", new Vector3(0, 6, -18));
		vc.CameraObject.SetActive(false);
		vc.CameraObject.tag = "MainCamera";
		vc.VehicleCamera = vc.CameraObject.AddComponent<Camera>();
		vc.CameraObject.AddComponent<SmoothLookAt>().target = body.transform;
		GameObject enter = Child(body, "EnterTrigger");
		enter.tag = "Vehicle";
		SphereCollider et = enter.AddComponent<SphereCollider>();
		et.radius = 6;
		et.isTrigger = true;
		// The enter trigger is tagged Vehicle and points back to the outer controller root.
		enter.AddComponent<VehicleTrigger>().Controller = root;
		vc.HarnessTrigger = Trigger(root, "HarnessTrigger", 3).GetComponent<Collider>();
		vc.VehicleObject = body;
		vc.VehicleTransform = body.transform;
		vc.SoundController = body;   // the Hovercraft takes "StartIgnition"
		// This reads h.ExhaustParticle after Fill(h), so it holds whatever Fill or Hovercraft left
		// there.
		vc.ExhaustParticles = h.ExhaustParticle;
		vc.ExitTransform = Child(body, "ExitTransform", new Vector3(-6, 0, 0)).transform;
		vc.MissileLaunchPoints = new[] { Child(body, "LaunchLeft", new Vector3(-2, 0, 4)).transform, Child(body, "LaunchRight", new Vector3(2, 0, 4)).transform };
		vc.explosionSound = Player(root, "ExplosionSound");
		vc.StoreVehicleAudio = Player(root, "StoreVehicleAudio");
		// Fill runs last, so every field assigned above is kept.
		Fill(vc);
		return root.transform;
	}

	// The beetle prefab (Enemy tag and layer), with its gore and gem prefabs.
	static Transform Beetle()
	{
		GameObject b = Prefab("Beetle");
		b.tag = "Enemy";
		// Gun's IsEnemy checks the Enemy tag, so bullets and lock-on hit this body.
		b.layer = LayerMask.NameToLayer("Enemy");
		b.AddComponent<Rigidbody>().drag = 3;
		b.AddComponent<SphereCollider>().radius = 4;
		b.AddComponent<Animation>().AddClip(new AnimationClip { name = "Walk" }, "Walk");
		Beetle bt = b.AddComponent<Beetle>();
		bt.GroundLayermask = bt.WallLayermask = 1;
		bt.Sound = Player(b, "Sound");
		// The gore prefab is inactive and has a Rigidbody, ready for clones.
		bt.Gore = new[] { Prefab("Gore").AddComponent<Rigidbody>().transform };
		GameObject gem = Prefab("Gem");
		gem.AddComponent<Rigidbody>();
		// The gem's collider is a trigger, so it is picked up on contact rather than blocking
		// movement.
		SphereCollider gc = gem.AddComponent<SphereCollider>();
		gc.isTrigger = true;
		gem.AddComponent<GemPickUp>().SoundOnPickup = new AudioClip { name = "GemSound" };
		bt.GemPrefab = gem.transform;
		Fill(bt);
		return b.transform;
	}

	// The bomb prefab: a body that falls and rests (its drag stops the throw), its renderer with the flashing second material, its explosion.
	static Transform Bomb()
	{
		GameObject g = Prefab("Bomb");
		g.AddComponent<Rigidbody>().drag = 2;
		g.AddComponent<SphereCollider>();
		Bomb b = g.AddComponent<Bomb>();
		b.bombRenderer = g.AddComponent<MeshRenderer>();
		b.bombRenderer.materials = new[] { new Material((Shader)null), new Material((Shader)null) };
		b.explosion = Prefab("Explosion");
		return g.transform;
	}

	static Transform Pickup(PickupType type)
	{
		// Named after the type, for example "Pickup_FUEL", with a 1-unit trigger sphere.
		GameObject p = Prefab("Pickup_" + type);
		SphereCollider c = p.AddComponent<SphereCollider>();
		c.isTrigger = true;
		c.radius = 1;
		p.AddComponent<MeshRenderer>();
		Pickups pk = p.AddComponent<Pickups>();
		pk.type = type;
		// meshRender is the MeshFilter, which takes the meshes array of three blank meshes.
		pk.meshRender = p.AddComponent<MeshFilter>();
		pk.meshes = new[] { new Mesh(), new Mesh(), new Mesh() };
		return p.transform;
	}

	static Redicle Reticle(GameObject parent, string name)
	{
		GameObject g = Child(parent, name);
		g.AddComponent<MeshRenderer>();
		Redicle r = g.AddComponent<Redicle>();
		r.RedicleColor = new[] { Color.white, Color.red };
		// Array fields get three placeholders each; RedicleColor is a Color array, so Fill never
		// touches it.
		return Fill(r, 3);
	}

	// ---- helpers ----

	// Fills the component's unassigned public engine/EZGUI object fields (and empty arrays of them, with arrayLength
	// entries) with blank placeholders: child objects named after the field, new materials, textures and clips.
	// Fields whose name starts with skipPrefix are left as they are.
	public static T Fill<T>(T c, int arrayLength = 2, string skipPrefix = null) where T : Component
	{
		// Only public instance fields are visited, so private and static fields keep their values.
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType;
			if (skipPrefix != null && f.Name.StartsWith(skipPrefix)) continue;
			if (t.IsArray && Fillable(t.GetElementType()))
			{
				Array a = (Array)f.GetValue(c);
				// A non-empty array is left whole, even when some of its entries are null.
				if (a != null && a.Length > 0) continue;
				a = Array.CreateInstance(t.GetElementType(), arrayLength);
				// The entries are named after the field and index, for example PCGUI0 to PCGUI4.
				for (int i = 0; i < arrayLength; i++) a.SetValue(Placeholder(c.gameObject, t.GetElementType(), f.Name + i), i);
				f.SetValue(c, a);
			}
			else if (Fillable(t) && f.GetValue(c) as UnityEngine.Object == null)
				f.SetValue(c, Placeholder(c.gameObject, t, f.Name));
		}
		return c;
	}

	static bool Fillable(Type t)
	{
		// Covers asset types plus any concrete component type from GameObject's own assembly; the
		// base types MonoBehaviour, Behaviour and Component are left out.
		return t == typeof(GameObject) || t == typeof(Material) || t == typeof(AudioClip) || t == typeof(Mesh) || t == typeof(Texture) || t == typeof(Texture2D)
			|| (typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(GameObject).Assembly && !t.IsAbstract
				&& t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component));
	}

	static object Placeholder(GameObject owner, Type t, string name)
	{
		if (t == typeof(Material)) return new Material((Shader)null) { name = name };
		if (t == typeof(Texture) || t == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
		if (t == typeof(AudioClip)) return new AudioClip { name = name };
		if (t == typeof(Mesh)) return new Mesh { name = name };
		GameObject g = Child(owner, name);
		// Every child placeholder gets a MeshRenderer first, and a Renderer or MeshRenderer field
		// takes that same one.
		g.AddComponent<MeshRenderer>();
		if (t == typeof(GameObject)) return g;
		if (t == typeof(Transform)) return g.transform;
		if (t == typeof(Renderer) || t == typeof(MeshRenderer)) return g.GetComponent<Renderer>();
		// A Collider field gets a BoxCollider; any other type is added as itself.
		Component comp = g.AddComponent(t == typeof(Collider) ? typeof(BoxCollider) : t);
		AudioSource s = comp as AudioSource;
		// A placeholder audio source holds a blank clip and does not play on wake.
		if (s != null) { s.clip = new AudioClip { name = name }; s.playOnAwake = false; }
		UISlider slider = comp as UISlider;
		if (slider != null) slider.spriteText = Child(g, "Text").AddComponent<SpriteText>();
		return comp;
	}

	static AudioSource[] Sources(GameObject parent, bool music, params string[] names)
	{
		// The sources come back in the order of names, each on its own child.
		AudioSource[] a = new AudioSource[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			GameObject g = Child(parent, names[i]);
			a[i] = g.AddComponent<AudioSource>();
			a[i].clip = new AudioClip { name = names[i] };
			a[i].playOnAwake = false;
			a[i].loop = music;
			if (music) g.AddComponent<SoundtrackHelper>();
		}
		return a;
	}

	static AudioSourcePlayer Player(GameObject parent, string name)
	{
		GameObject g = Child(parent, name);
		AudioSource s = g.AddComponent<AudioSource>();
		s.clip = new AudioClip { name = name };
		s.playOnAwake = false;
		// The AudioSource is added first, so the AudioSourcePlayer on the same object finds a
		// source with a clip.
		return g.AddComponent<AudioSourcePlayer>();
	}

	static GameObject Trigger(GameObject parent, string name, float size)
	{
		GameObject g = Child(parent, name);
		BoxCollider b = g.AddComponent<BoxCollider>();
		// A cube trigger whose edge length is size, for example 20 for InsideDropshipTrigger.
		b.size = Vector3.one * size;
		b.isTrigger = true;
		return g;
	}

	// Panels start hidden; the manager shows one at a time.
	static void Panels(UIPanelManager m, params string[] names)
	{
		// The panels are children of the manager's object, and they start inactive.
		foreach (string n in names) Child(m.gameObject, n).SetActive(false);
	}

	static void PanelButton(Transform panel, string name, MonoBehaviour target, string method)
	{
		Wire(Child(panel.gameObject, name).AddComponent<UIButton>(), target, method);
	}

	static UIButton Wire(UIButton b, MonoBehaviour target, string method)
	{
		b.scriptWithMethodToInvoke = target;
		b.methodToInvoke = method;
		// Only the first button wired to a method is kept in Buttons; later ones are still wired.
		if (!Buttons.ContainsKey(method)) Buttons[method] = b;
		return b;
	}

	// Level objects are made inactive and woken together at the end, as a level load wakes a scene.
	static GameObject Root(string name)
	{
		GameObject g = new GameObject(name);
		// Deactivated before any AddComponent, so no added component runs Awake before Wake.
		g.SetActive(false);
		roots.Add(g);
		return g;
	}

	// An inactive root stands for a prefab asset; Instantiate gives an active clone.
	static GameObject Prefab(string name)
	{
		// Kept out of roots, so Wake never activates it.
		GameObject g = new GameObject(name);
		g.SetActive(false);
		return g;
	}

	static GameObject Child(GameObject parent, string name, Vector3 local = default(Vector3))
	{
		GameObject g = new GameObject(name);
		// Parenting keeps the world pose, so localPosition is set afterwards. The child is
		// inactive in the scene while its root is.
		g.transform.parent = parent.transform;
		g.transform.localPosition = local;
		return g;
	}

	static void Wake()
	{
		// The list is copied and cleared before activation, so any root made during an Awake waits
		// for the next Wake.
		GameObject[] all = roots.ToArray();
		roots.Clear();
		foreach (GameObject g in all) g.SetActive(true);
	}
}
