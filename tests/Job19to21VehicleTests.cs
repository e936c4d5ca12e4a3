/*
 * Drives the surface mission until a vehicle is boarded, then checks the hovercraft, walker and
 * GAV: docking in the dropship, walking back to board, fuel burn, steering, reverse and
 * out-of-fuel endings. VehicleScene.Boarded resets the garage selections and starts a CLEAR_AREA
 * mission with surface beetles switched off. When those vehicles are chosen, it swaps in
 * hand-built GAV or walker prefabs, lets a caller adjust the controller, and then steps the
 * engine. Vehicle and Body read whatever GameController.NewVehicle holds at the time, so they need
 * Boarded to have spawned one first. DockInDropship builds a trigger slot on the dropship and
 * moves the body into it, which the tests use to put the player back on foot.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The surface mission run until its vehicle is boarded and started, and what the tests add to it.
public static class VehicleScene
{
	/// <summary>
	/// Looked up again on each read from GameController.NewVehicle, so it follows whatever vehicle
	/// is current rather than a stored one.
	/// </summary>
	public static VehicleController Vehicle { get { return GameController.NewVehicle.GetComponent<VehicleController>(); } }
	public static Transform Body { get { return Vehicle.VehicleObject.transform; } }

	/// <summary>
	/// Clears both special counts and the vehicle, weapon and game type held by the garage, so
	/// choices from an earlier test don't carry in; the vehicle goes to the mission as an argument
	/// instead. The GAV and walker tests pass 30 frames, since their prefab has no ignition sound
	/// to wait for. setup runs after the prefabs are assigned and before any frame is stepped, so
	/// prefab changes made there are in place when the vehicle spawns.
	/// </summary>
	public static GameController Boarded(EVehicle vehicle = EVehicle.HOVER_BUZZRO, int frames = 75, Action<GameController> setup = null)
	{
		GUIControllerGarage.VehicleSpecials = GUIControllerGarage.FPSSpecials = Vector2.zero;
		GUIControllerGarage.VehicleEquipped = EVehicle.NULL;
		GUIControllerGarage.WeaponEquipped = EWeapon.NULL;
		GUIControllerGarage.GameType = MissionType.NULL;
		GameController gc = Levels.Mission(MissionType.CLEAR_AREA, vehicle);
		// A surface beetle limit of zero keeps beetles from interfering with the movement and fuel
		// checks.
		Levels.Spawner.surfaceBeetleLimit = 0;
		// Only the GAV and walker get a hand-built prefab; the hovercraft keeps the one the level
		// supplies.
		if (vehicle == EVehicle.GAV) gc.GAVPrefab = Gav();
		if (vehicle == EVehicle.WALKER_MECH) gc.MechPrefab = Gav(VehicleState.TANK);
		if (setup != null) setup(gc);
		EngineHost.Step(frames);   // spawn, board 0.5 s later, then the hover's 1.5 s ignition
		return gc;
	}

	/// <summary>
	/// local defaults to the zero vector, which places the child at its parent's origin.
	/// </summary>
	public static GameObject Child(GameObject parent, string name, Vector3 local = default(Vector3))
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		g.transform.localPosition = local;
		return g;
	}

	// The dropship's slot for the vehicle, with the vehicle's lock-in point inside it.
	public static void DockInDropship(VehicleController vc)
	{
		// The slot sits 3 units above the dropship's origin, and its 2-unit trigger box encloses
		// the body once the body is moved to the slot's position.
		GameObject slot = Child(Levels.DropShip, "Slot", new Vector3(0, 3, 0));
		BoxCollider box = slot.AddComponent<BoxCollider>();
		box.size = Vector3.one * 2;
		box.isTrigger = true;
		// The trigger is given the vehicle and the exact collider to wait for, and it is switched
		// active so an entry counts.
		SlotTrigger s = slot.AddComponent<SlotTrigger>();
		s.RootGameOject = vc;
		s.VehicleCollider = vc.VehicleObject.collider;
		s.TriggerActive = true;
		vc.LockinPoint = slot;
		// Moving the body into the trigger and stepping two frames lets the trigger register it
		// before the caller checks the docked state.
		vc.VehicleObject.transform.position = slot.transform.position;
		EngineHost.Step(2);
	}

	// A GAV (or, as type TANK, a walker): the body drives through the vehicle physics, the driver input (CarMain) is on while boarded.
	static Transform Gav(VehicleState type = VehicleState.GAV)
	{
		// The root starts inactive so the components added below don't run while their fields are
		// still being filled in.
		GameObject root = new GameObject("GAV");
		root.SetActive(false);
		VehicleController vc = root.AddComponent<VehicleController>();
		vc.type = type;
		GameObject body = vc.VehicleObject = Child(root, "Body");
		body.tag = "Player";
		body.AddComponent<Rigidbody>().useGravity = false;
		// The box is 4 by 2 by 8, so its front face is at 4 along z, and the gun placed at 4.5
		// sits just past it.
		body.AddComponent<BoxCollider>().size = new Vector3(4, 2, 8);
		vc.CarController = body.AddComponent<CarControl>();
		body.AddComponent<CarSettings>();
		vc.CarVisualController = body.AddComponent<CarVisuals>();
		vc.jv = Child(root, "Driver");
		vc.jv.SetActive(false);
		// The driver input drives only this body's CarControl and always reports type GAV, even
		// when the prefab is built as a TANK walker.
		CarMain driver = vc.jv.AddComponent<CarMain>();
		driver.Cars = new[] { vc.CarController };
		driver.Type = new[] { VehicleState.GAV };
		vc.GunScript = Child(body, "Gun", new Vector3(0, 0, 4.5f)).AddComponent<Gun>();
		vc.CameraObject = Child(body, "CameraObject");
		vc.CameraObject.SetActive(false);
		vc.VehicleTransform = body.transform;
		Levels.Fill(vc).SoundController = null;   // no ignition sound: it starts at once
		return root.transform;
	}
}

public class Job19to21VehicleTests : SceneTest
{
	[Fact]
	public void Job19_MissionBoardsHovercraftThatDocksInDropshipAndPlayerWalksBackToIt()
	{
		GameController gc = VehicleScene.Boarded();
		VehicleController vc = VehicleScene.Vehicle;
		Assert.Equal(VehicleState.HOVER, GameController.Vehicle);
		Assert.Same(vc.transform, GameController.PlayerTransform);
		Assert.True(vc.operational);
		Assert.Equal("Hover Panel", gc.VehicleManager.CurrentPanel.name);
		Assert.Same(vc.GunScript, gc.VehicleManager.CurrentPanel.Find("Button_Shoot").GetComponent<UIButton>().scriptWithMethodToInvoke);

		// Docking should hand control back to the foot player, so every gauge and panel check
		// below refers to the foot state.
		VehicleScene.DockInDropship(vc);
		Assert.Equal(VehicleState.FOOT, GameController.Vehicle);
		Assert.Same(gc.FPSPlayer.transform, GameController.PlayerTransform);
		Assert.Equal("Foot Panel", gc.VehicleManager.CurrentPanel.name);
		Assert.True(vc.InDropShip);
		Assert.True(vc.VehicleObject.rigidbody.isKinematic);
		Assert.False(vc.GunScript.enabled);
		Assert.True(vc.StoreVehicleAudio.isPlaying);

		// Standing 4 units beside the docked body should bring up the enter panel and, because the
		// body is inside the dropship, the garage's base panel as well.
		gc.FPSPlayer.transform.position = VehicleScene.Body.position + new Vector3(4, 0, 0);
		EngineHost.Step(2);
		Assert.Equal("Hover Enter Panel", gc.EnterManager.CurrentPanel.name);
		Assert.Equal("Base Panel", gc.BuildManager.CurrentPanel.name);   // inside the dropship's garage

		// A spot away from the vehicle should clear both panels.
		gc.FPSPlayer.transform.position = new Vector3(0, 4, 0);
		EngineHost.Step(2);
		Assert.Null(gc.EnterManager.CurrentPanel);
		Assert.Null(gc.BuildManager.CurrentPanel);

		// Back at the docked hovercraft, its Enter button boards it and releases it from the dock.
		vc.Fuel.x = 60;
		// These gauges differ from the foot player's, so the checks after boarding can tell which
		// source GameController reads.
		vc.Ammo.x = 300;
		vc.Armour.x = 70;
		gc.FPSPlayer.transform.position = vc.VehicleObject.transform.position + new Vector3(4, 0, 0);
		EngineHost.Step(2);
		float footAmmo = GameController.PlayerAmmo, footArmor = GameController.PlayerArmor;
		gc.EnterManager.CurrentPanel.Find("Button_EnterVehicle").GetComponent<UIButton>().Click();
		EngineHost.Step(2);
		Assert.Equal(VehicleState.HOVER, GameController.Vehicle);
		Assert.Equal("Hover Panel", gc.VehicleManager.CurrentPanel.name);
		Assert.False(gc.FPSPlayer.activeSelf);
		Assert.False(vc.VehicleObject.rigidbody.isKinematic);
		// Fuel 60 out of a maximum of 100 shows as 0.6 on the slider.
		Assert.Equal(0.6f, gc.Hover_Slider_Fuel.Value, 3);
		Assert.Same(vc.transform, GameController.NewVehicle);
		Assert.Equal(300f, GameController.PlayerAmmo);
		Assert.Equal(70f, GameController.PlayerArmor);

		// It drives out and docks again: the player is back on foot with the foot gauges left behind,
		// and the vehicle keeps the gauges it had, which show when it is boarded again.
		Vector3 docked = VehicleScene.Body.position;
		Input.SetAxis("Move Vertical", 1);
		EngineHost.Step(80);   // after the 1.5 s ignition
		Input.SetAxis("Move Vertical", 0);
		Assert.True(Vector3.Distance(docked, VehicleScene.Body.position) > 3);
		GameController.PlayerArmor = 60;   // as hits leave it
		VehicleScene.DockInDropship(vc);
		Assert.Equal(VehicleState.FOOT, GameController.Vehicle);
		// The foot values saved before boarding return, while the armour lost during the drive
		// stays with the vehicle.
		Assert.Equal(footAmmo, GameController.PlayerAmmo);
		Assert.Equal(footArmor, GameController.PlayerArmor);
		Assert.Equal(300f, vc.Ammo.x);
		Assert.Equal(60f, vc.Armour.x);
		gc.EnterManager.CurrentPanel.Find("Button_EnterVehicle").GetComponent<UIButton>().Click();
		EngineHost.Step(2);
		Assert.Equal("300", gc.Hover_Text_Ammo.Text);
		// After reboarding, the HUD shows the vehicle's stored 300 rounds and 60 armour over its
		// maximum.
		Assert.Equal(60f / vc.Armour.y, gc.Hover_Slider_Armor.Value, 3);
	}

	[Fact]
	public void Job19_MechWalkerIsBoardedAsAWalker()
	{
		GameController gc = VehicleScene.Boarded(EVehicle.WALKER_MECH, frames: 30);
		VehicleController vc = VehicleScene.Vehicle;
		// The walker reports its state as TANK and, like the GAV, turns its driver object on when
		// boarded.
		Assert.Equal(VehicleState.TANK, GameController.Vehicle);
		Assert.Same(vc.transform, GameController.PlayerTransform);
		Assert.True(vc.operational);
		Assert.True(vc.jv.activeSelf);
		Assert.Equal("Tank Panel", gc.VehicleManager.CurrentPanel.name);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void Job19_VehicleGoneOutsideTheDropshipIsRecordedLeftBehind(bool docked)
	{
		VehicleScene.Boarded();
		VehicleController vc = VehicleScene.Vehicle;
		if (docked) VehicleScene.DockInDropship(vc);
		// Cleared first so that Assert.Single sees only the record made by this destruction.
		BaseGlobals.ReturningVehicles.Clear();
		Object.Destroy(vc.gameObject);
		// One frame lets Unity carry out the deferred Destroy.
		EngineHost.Step();
		ReturnVehicle r = Assert.Single(BaseGlobals.ReturningVehicles);
		Assert.Equal("Hovercraft", r.id);
		Assert.Equal(!docked, r.leftBehind);
	}

	[Fact]
	public void Job20_BoardedHovercraftHoversThrustsTurnsAndBurnsFuel()
	{
		VehicleScene.Boarded();
		VehicleController vc = VehicleScene.Vehicle;
		Vector3 start = VehicleScene.Body.position;
		Input.SetAxis("Move Vertical", 1);
		// Thirty frames of full forward stick must carry the body more than 5 units along z while
		// it holds a height between 2 and 8. GameController's fuel must also match the vehicle's.
		EngineHost.Step(30);
		Assert.True(VehicleScene.Body.position.z > start.z + 5);
		Assert.InRange(VehicleScene.Body.position.y, 2f, 8f);
		Assert.True(vc.Fuel.x < 99.9f);
		Assert.Equal(vc.Fuel.x, GameController.PlayerFuel);

		Input.SetAxis("Move Vertical", 0);
		// With thrust off, ten frames of right look must turn the heading to between 10 and 180
		// degrees.
		Input.SetAxis("Look Horizontal", 1);
		EngineHost.Step(10);
		Assert.InRange(VehicleScene.Body.eulerAngles.y, 10f, 180f);
	}

	[Fact]
	public void Job20_StickDoesNothingUntilTheIgnitionHasRun()
	{
		// The stick is held before the mission starts. At 45 frames the vehicle is boarded but
		// still igniting, so it hasn't moved or burned fuel; 30 more frames let it move.
		Input.SetAxis("Move Vertical", 1);
		VehicleScene.Boarded(frames: 45);   // boarded, ignition still running
		Assert.Equal(VehicleState.HOVER, GameController.Vehicle);
		Assert.Equal(0f, VehicleScene.Body.position.z, 2);
		Assert.Equal(100f, VehicleScene.Vehicle.Fuel.x);
		EngineHost.Step(30);
		Assert.True(VehicleScene.Body.position.z > 1);
	}

	[Fact]
	public void Job20_EmptyTankShutsHovercraftDownAndEndsMissionOutOfFuel()
	{
		GameController gc = VehicleScene.Boarded();
		VehicleController vc = VehicleScene.Vehicle;
		// A few thousandths of fuel run out within ten frames of thrust. The hover control then
		// shuts off and gravity turns on.
		vc.Fuel.x = 0.005f;
		Input.SetAxis("Move Vertical", 1);
		EngineHost.Step(10);
		Assert.False(vc.operational);
		Assert.False(vc.HoverControl.enabled);
		Assert.True(vc.VehicleObject.rigidbody.useGravity);
		Assert.True(GameController.IsPlayerDead);
		Assert.Equal("OUT OF FUEL", gc.text_EndTitle.Text);
	}

	[Fact]
	public void Job21_BoardedGavDrivesSteersAndBurnsFuel()
	{
		VehicleScene.Boarded(EVehicle.GAV, frames: 30);
		VehicleController vc = VehicleScene.Vehicle;
		Assert.Equal(VehicleState.GAV, GameController.Vehicle);
		Assert.True(vc.jv.activeSelf);
		Input.SetAxis("Move Vertical", 1);
		Input.SetAxis("Move Horizontal", 0.5f);
		EngineHost.Step(30);
		// gearInput 1 means forward, and the half-right steer must yaw the body by between 1 and
		// 90 degrees.
		Assert.Equal(1, vc.CarController.gearInput);
		Assert.True(VehicleScene.Body.position.z > 1);
		Assert.InRange(VehicleScene.Body.eulerAngles.y, 1f, 90f);
		Assert.True(GameController.PlayerFuel < 100);
	}

	[Fact]
	public void Job21_PullingBackDrivesInReverseAndFiringSlowsTheDrive()
	{
		GameController gc = VehicleScene.Boarded(EVehicle.GAV, frames: 30);
		VehicleController vc = VehicleScene.Vehicle;
		Input.SetAxis("Move Vertical", -1);
		EngineHost.Step(15);
		// Full back stick selects gear -1 while motorInput stays at 1, so reverse comes from the
		// gear, not from a negative motor input.
		Assert.Equal(-1, vc.CarController.gearInput);
		Assert.Equal(1f, vc.CarController.motorInput);
		Assert.True(VehicleScene.Body.position.z < -0.5f);

		gc.VehicleManager.CurrentPanel.Find("Button_Shoot").GetComponent<UIButton>().Click();
		EngineHost.Step();
		// Firing cuts motorInput to 0.3 of full.
		Assert.Equal(0.3f, vc.CarController.motorInput, 3);
	}

	[Fact]
	public void Job21_EmptyTankBrakesGavAndEndsMissionOutOfFuel()
	{
		GameController gc = VehicleScene.Boarded(EVehicle.GAV, frames: 30);
		VehicleController vc = VehicleScene.Vehicle;
		// Fuel is set on GameController here rather than on the vehicle. Within five frames the
		// GAV runs dry: the motor drops to zero and the brake goes full on.
		GameController.PlayerFuel = 0.01f;
		Input.SetAxis("Move Vertical", 1);
		EngineHost.Step(5);
		Assert.True(GameController.IsPlayerDead);
		Assert.Equal("OUT OF FUEL", gc.text_EndTitle.Text);
		Assert.Equal(0f, vc.CarController.motorInput);
		Assert.Equal(1f, vc.CarController.brakeInput);
	}
}
