/*
 * Builds a small garage scene by hand and checks its displays. These are the item pictures for the
 * equipped vehicle and the saved special slots, and the callout tag that types out its label while
 * the garage is in the inspect state. The simple info tag follows its target and is destroyed with
 * its container, and the garage weapon demo alternates missile pairs with tracer bursts. Garage
 * choices are static, so Dispose clears the equipped vehicle and specials after each test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Job 4: the garage's displays, in a small garage scene built as the garage level holds them.
public class Job04GarageDisplayTests : SceneTest, System.IDisposable
{
	GUIControllerGarage garage;
	/// <summary>
	/// Looping sound that is expected to play while the callout text is being typed and to stop
	/// when typing ends.
	/// </summary>
	AudioSource typing;
	/// <summary>
	/// The new modifier hides the base Dispose, which is still called first; the static garage
	/// choices are then reset so the next test starts unequipped.
	/// </summary>
	public new void Dispose()
	{
		base.Dispose();
		GUIControllerGarage.VehicleEquipped = EVehicle.NULL;
		GUIControllerGarage.FPSSpecials = Vector2.zero;
	}

	/// <summary>
	/// Both cameras sit at z -10 facing +z, so the 3D and GUI cameras look at the scene from the
	/// same spot.
	/// </summary>
	static Camera Cam(string name, bool ortho)
	{
		Camera c = Obj(name, new Vector3(0, 0, -10)).AddComponent<Camera>();
		c.orthographic = ortho;
		return c;
	}

	// A callout's label: the container with its background quad and its text.
	static EZGUILabel Label()
	{
		EZGUILabel l = new EZGUILabel();
		l.container = Obj("Label").transform;
		l.bg = Obj("Bg", Vector3.zero, l.container).transform;
		l.bg.gameObject.AddComponent<MeshRenderer>();
		l.spriteText = Obj("Text", Vector3.zero, l.container).AddComponent<SpriteText>();
		l.spriteText.characterSize = 0.01f;
		return l;
	}

	// The garage controller, and the sound manager with its typing sound.
	void Garage()
	{
		// Built inactive so the music arrays and sound list are set before SoundManager wakes.
		GameObject s = Obj("SoundManager", Vector3.zero, null, false);
		SoundManager sm = s.AddComponent<SoundManager>();
		sm.surfaceMusic = sm.hiveMusic = sm.bossMusic = sm.garageMusic = new AudioSource[0];
		typing = Obj("SFX_Typing", Vector3.zero, s.transform).AddComponent<AudioSource>();
		// A one-second mono clip, looped so it keeps playing until stopped.
		typing.clip = AudioClip.Create("typing", 44100, 1, 44100, false, false);
		typing.loop = true;
		sm.soundFXs = new[] { typing };
		s.SetActive(true);
		garage = Make<GUIControllerGarage>("GUI_Garage");
	}

	static ItemPictures Picture(ItemPictures.ItemsContained type, ItemPictures.SlotSide side)
	{
		ItemPictures p = Make<ItemPictures>("Picture " + type + side);
		p.ItemType = type;
		p.Side = side;
		// The assertions read mainTexture from this material to see which texture the picture
		// chose.
		p.Material_Current = new Material((Shader)null);
		// Four one-pixel textures per list, so indices 0 to 3 are valid; the assertions tell them
		// apart by reference.
		p.Texture_Vehicles = p.Texture_FPSSpecial = Enumerable.Range(0, 4).Select(i => (Texture)new Texture2D(1, 1)).ToArray();
		return p;
	}

	[Fact]
	public void Job04_GarageShowsTheLoadoutMarksTheVehicleAndInspectTypesTheCallout()
	{
		// HOVER_BUZZARD is expected to show vehicle texture 1, and a saved right slot of 3 to show
		// special texture 2, one less; the left slot has no saved value, so its picture is hidden.
		GUIControllerGarage.VehicleEquipped = EVehicle.HOVER_BUZZARD;
		GUIControllerGarage.WeaponEquipped = EWeapon.NULL;
		PlayerPrefs.SetInt("Preferences:SpecialItemF:2", 3);   // the saved right slot
		Garage();
		ItemPictures vehicle = Picture(ItemPictures.ItemsContained.VEHICLES, ItemPictures.SlotSide.NONE);
		ItemPictures left = Picture(ItemPictures.ItemsContained.FPS_SPECIALS, ItemPictures.SlotSide.LEFT);
		ItemPictures right = Picture(ItemPictures.ItemsContained.FPS_SPECIALS, ItemPictures.SlotSide.RIGHT);

		// Inactive so the cameras, target and label are assigned before the tag wakes.
		GameObject t = Obj("Tag", Vector3.zero, null, false);
		SciFiTagController tag = t.AddComponent<SciFiTagController>();
		tag.cam3D = Cam("Main_Camera", false);
		tag.guiCam = Cam("GUICamera", true);
		// The target is 30 units in front of the cameras; the HUD is expected to sit at the
		// target's screen x, 25 units in front of the GUI camera.
		tag.target = Obj("Hover", new Vector3(3, 2, 20)).transform;
		tag.labelObjects = Label();
		tag.label = "ARMOR";
		tag.infoName = "Level";
		t.SetActive(true);
		GarageHUD hud = Make<GarageHUD>();
		hud.target = tag.target;
		hud.mainCam = tag.cam3D;
		hud.guiCam = tag.guiCam;
		GarageItem item = Make<GarageItem>();
		item.target = tag.target;
		// Two frames so each component has started and updated before the first checks.
		EngineHost.Step(2);

		Assert.Same(vehicle.Texture_Vehicles[1], vehicle.Material_Current.mainTexture);
		Assert.False(left.gameObject.activeSelf);
		Assert.Same(right.Texture_FPSSpecial[2], right.Material_Current.mainTexture);
		// Before inspect mode the callout container is hidden.
		Assert.False(tag.labelObjects.container.gameObject.activeSelf);
		Vector3 onGui = tag.guiCam.WorldToScreenPoint(hud.transform.position);
		Assert.Equal(tag.cam3D.WorldToScreenPoint(tag.target.position).x, onGui.x, 2);
		Assert.Equal(25f, onGui.z, 2);
		Assert.Same(tag.target, item.transform.parent);
		// GarageItem is parented to the target and faces the 3D camera; a dot product above 0.999
		// allows less than about 2.6 degrees of error.
		Assert.True(Vector3.Dot(item.transform.forward, (tag.cam3D.transform.position - tag.target.position).normalized) > 0.999f);

		// After 30 frames in inspect mode the text is only partly typed, being longer than empty
		// and shorter than the full label of label, newline and a 0/0 level.
		garage.eMenuState = EMenuState.INSPECT;
		EngineHost.Step(30);
		Assert.True(tag.labelObjects.container.gameObject.activeSelf);
		Assert.True(tag.labelObjects.bg.renderer.enabled);
		string typed = tag.labelObjects.spriteText.Text;
		Assert.True(typed.Length > 0 && typed.Length < "ARMOR\nLevel: 0/0".Length, typed);
		Assert.True(typing.isPlaying);

		// Sixty more frames finish the typing, and the typing sound stops when it does.
		EngineHost.Step(60);
		Assert.Equal("ARMOR\nLevel: 0/0", tag.labelObjects.spriteText.Text);
		Assert.False(typing.isPlaying);

		garage.eMenuState = EMenuState.MAIN;
		EngineHost.Step();
		Assert.False(tag.labelObjects.container.gameObject.activeSelf);
	}

	[Fact]
	public void Job04_SimpleTagBuildsItsLabelAndGoesWithItsContainer()
	{
		GameObject t = Obj("Tag", Vector3.zero, null, false);
		SimpleInfoTag tag = t.AddComponent<SimpleInfoTag>();
		tag.cam3D = Cam("Main_Camera", false);
		tag.guiCam = Cam("GUICamera", true);
		tag.target = Obj("Item", new Vector3(1, 0, 0)).transform;
		tag.labelObjects = Label();
		// The leading and trailing newlines are expected to be trimmed from the shown text.
		tag.label = "\nHOVER\n";
		tag.destroyOnDisable = true;
		t.SetActive(true);

		Assert.Equal("HOVER", tag.labelObjects.spriteText.Text);
		// The text starts at zero height and reaches full scale within 30 frames, with the
		// background shown by then.
		Assert.Equal(0f, tag.labelObjects.spriteText.transform.localScale.y);
		EngineHost.Step(30);
		Assert.True(tag.labelObjects.bg.renderer.enabled);
		Assert.Equal(1f, tag.labelObjects.spriteText.transform.localScale.y);
		tag.target.position = new Vector3(3, 1, 0);     // the label sits on its tile as it moves
		EngineHost.Step();
		// The container follows the target's x and y to three decimals.
		Assert.Equal(3f, tag.labelObjects.container.position.x, 3);
		Assert.Equal(1f, tag.labelObjects.container.position.y, 3);

		// The container is kept in a local so it can be checked after the tag is gone; Unity's ==
		// reports destroyed objects as null, so both objects must be destroyed within one step.
		Transform container = tag.labelObjects.container;
		t.SetActive(false);
		EngineHost.Step();
		Assert.True(container == null && t == null);
	}

	[Fact]
	public void Job04_WeaponDemoLaunchesAMissilePairThenFiresTracerBursts()
	{
		GameObject g = Obj("Gun", Vector3.zero, null, false);
		Shooting_Garage gun = g.AddComponent<Shooting_Garage>();
		gun.FXManager = Obj("FXManager");
		gun.HasSpecialEquip = true;
		gun.FireMissile = true;
		gun.target = gun.targetMoving = Obj("Target", new Vector3(0, 0, 50)).transform;
		gun.target.gameObject.AddComponent<BoxCollider>().size = new Vector3(10, 10, 1);
		// Two muzzles at x -1 and +1, each with its own tracer line.
		gun.bulletPosition = new[] { Obj("Muzzle0", new Vector3(-1, 0, 0)).transform, Obj("Muzzle1", new Vector3(1, 0, 0)).transform };
		gun.BulletLine = gun.bulletPosition.Select(b => b.gameObject.AddComponent<LineRenderer>()).ToArray();
		gun.MuzzleFlash_Left = new[] { Obj("FlashL") };
		gun.MuzzleFlash_Right = new[] { Obj("FlashR") };
		gun.ShellEmitter = Make<ParticleSystem>("Shells");
		gun.ShellSound = Obj("ShellSound", Vector3.zero, null, false).transform;
		gun.BulletSound = Obj("BulletSound", Vector3.zero, null, false).transform;
		gun.Missile = Make<Projectile>("Missile").transform; // the prefab, its script held off
		gun.Missile.GetComponent<Projectile>().enabled = false;
		gun.MissileTargets = new[] { Obj("LauncherL").transform, Obj("LauncherR").transform };
		g.SetActive(true);

		EngineHost.Step(20);
		// Three Projectile objects: the disabled prefab plus the first pair of missiles.
		Assert.Equal(3, Object.FindObjectsOfType<Projectile>().Length);
		Assert.False(gun.CanFireMissile);
		// Waits up to 30 frames for the first tracer burst after the missile phase.
		for (int i = 0; i < 30 && !gun.BulletLine[0].enabled; i++)
			EngineHost.Step();
		Assert.True(gun.CanFireGun && gun.BulletLine[1].enabled);
		// The tracer ends at z 49.5, the near face of the target's box, which is 50 minus half of
		// its 1-unit depth.
		Assert.Equal(49.5f, gun.BulletLine[1].GetPosition(1).z, 2);
		Assert.True(gun.MuzzleFlash_Left[0].activeSelf && gun.MuzzleFlash_Right[0].activeSelf);
		// Two shells, one for each of the two muzzles firing.
		Assert.Equal(2, gun.ShellEmitter.particleCount);
		EngineHost.Step(2);
		// Two frames later the tracer and the flash are off again, so each shot is shown only
		// briefly.
		Assert.False(gun.BulletLine[0].enabled || gun.MuzzleFlash_Left[0].activeSelf);

		EngineHost.Step(110); // the 3.2 s gun phase ends and the next missile pair goes
		// Five: the prefab and two pairs.
		Assert.Equal(5, Object.FindObjectsOfType<Projectile>().Length);
	}
}
