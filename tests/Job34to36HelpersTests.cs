/*
 * Tests for small movement, camera and gameplay helpers: following a transform, noise shake,
 * random rotation, a scrolling camera, handgun bursts, ball movement with an energy meter,
 * click-to-walk, crash sound volume, timer formatting and objects that exist only on Android. Each
 * test builds its objects, steps EngineHost, and compares positions and angles within a tolerance
 * through Near. Body makes gravity-free rigid boxes, so only the velocities a test sets move them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Job34to36HelpersTests : SceneTest
{
	static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
	{
		Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " got " + actual);
	}

	static GameObject Body(string name, Vector3 at)
	{
		GameObject g = new GameObject(name);
		g.transform.position = at;
		g.AddComponent<Rigidbody>().useGravity = false;
		g.AddComponent<BoxCollider>();
		return g;
	}

	[Fact]
	public void Job34_FollowTransformKeepsToItsTargetAndFacesItsWay()
	{
		Transform player = new GameObject("Player").transform;
		FollowTransform rig = Make<FollowTransform>("CameraRig");
		rig.targetTransform = player;
		rig.faceForward = true;
		EngineHost.Step();

		player.position = new Vector3(3, 1, 8);
		player.eulerAngles = new Vector3(0, 90, 0);
		EngineHost.Step();

		Assert.Equal(player.position, rig.transform.position);
		Near(player.forward, rig.transform.forward);
	}

	[Fact]
	public void NoiseMovement_ShakesTheRigOnlyWhileTimedAndNotPausedThenSettles()
	{
		// The shake needs a living player. With the game paused, timed noise is expected to leave
		// the rig at the origin.
		GameController.IsPlayerDead = false;
		GameController.State = GameState.PAUSED;
		NoiseMovement noise = Make<NoiseMovement>("CameraRig");
		EngineHost.Step();
		LevelManager.NoiseController.SendMessage("NoiseTimed", 2f);
		EngineHost.Step(10);
		Assert.Equal(Vector3.zero, noise.transform.position);

		GameController.State = GameState.GAME;
		EngineHost.Step(10);
		Assert.True(noise.transform.position.magnitude > 0.1f);
		EngineHost.Step(200);
		Assert.True(noise.transform.position.magnitude < 0.01f);
		// After settling, the rig's NoiseAmount is expected to read 6.2.
		Assert.Equal(6.2f, noise.NoiseAmount, 2);    // eases back to 62% of the inspector amount
	}

	[Fact]
	public void NoiseMovement_ShakesAroundWhereTheRigStandsAndSettlesThere()
	{
		GameController.IsPlayerDead = false;
		GameController.State = GameState.GAME;
		NoiseMovement noise = Obj("CameraRig", new Vector3(10, 5, 0)).AddComponent<NoiseMovement>();
		EngineHost.Step();
		noise.NoiseTimed(1f);
		EngineHost.Step(10);
		// The shake is measured from the rig's starting point, not from the origin.
		Assert.InRange((noise.transform.position - new Vector3(10, 5, 0)).magnitude, 0.1f, 10f);
		EngineHost.Step(200);
		Near(new Vector3(10, 5, 0), noise.transform.position, 0.01f);
	}

	[Fact]
	public void Job34_SmoothRandomRotationTurnsWithinItsRangeOfTheStart()
	{
		SmoothRandomRotation spin = Make<SmoothRandomRotation>("Antenna");
		spin.transform.eulerAngles = new Vector3(0, 90, 0);
		spin.range = new Vector3(0, 30, 0);
		spin.speed = 2;
		float low = 90, high = 90;
		for (int i = 0; i < 600; i++)
		{
			EngineHost.Step();
			float y = spin.transform.eulerAngles.y;
			low = Mathf.Min(low, y);
			high = Mathf.Max(high, y);
		}
		Assert.True(high - low > 10, "turned " + low + ".." + high);
		// Starting at a yaw of 90 with a range of 30, the angle is expected to stay within 60 to
		// 120 while still moving more than 10 degrees over 600 frames.
		Assert.InRange(low, 60f - 0.01f, 120f);
		Assert.InRange(high, 60f, 120f + 0.01f);
	}

	[Fact]
	public void CameraScroll_SpringsToItsMarkAndTurnsLevelTowardThePlayer()
	{
		Transform mark = new GameObject("Mark").transform, player = new GameObject("Player").transform;
		mark.position = new Vector3(0, 17, -8);
		player.position = new Vector3(8, 0, 0);
		CameraScroll cam = Make<CameraScroll>("Camera");
		cam.target = mark;
		cam.player = player;

		EngineHost.Step(30);

		Near(mark.position, cam.transform.position);
		// From the mark at (0, 17, -8) to the player at (8, 0, 0), the flat offset is (8, 8),
		// which gives a yaw of 45. The pitch of 0 shows the camera turns only about y.
		Near(new Vector3(0, 45, 0), cam.transform.eulerAngles, 0.01f);
	}

	[Fact]
	public void Job36_HandGunFiresBurstsWhileHeldAndResetsGunBurstSpreadOnRelease()
	{
		Transform shot = new GameObject("Shot").transform, flash = new GameObject("Flash").transform;
		GameObject body = new GameObject("GunBody");
		body.AddComponent<Animation>().clip = new AnimationClip();
		HandGun gun = Make<HandGun>();
		gun.gameObject.AddComponent<AudioSource>().clip = new AudioClip();
		gun.gunBody = body.transform;
		gun.bulletPosition = new GameObject("Barrel0").transform;
		gun.bulletPosition1 = new GameObject("Barrel1").transform;
		gun.bulletPrefab = shot;
		gun.MuzzleFlash = flash;
		gun.shootingRate = 0;
		gun.burstLength = 3;
		gun.pauseLength = 2;
		// burstSpread is set to 0 first, so the reset to 1 on release can be seen.
		Gun.burstSpread = 0;

		for (int i = 0; i < 8; i++)
		{
			// The gun counts as held only while ShootOn arrives every frame. The ninth step, with
			// no message, is the release.
			gun.SendMessage("ShootOn");
			EngineHost.Step();
		}
		// frames 1-2 fire, 3-6 pause, 7-8 fire again: two barrels each
		Assert.Equal(8, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Shot(Clone)"));
		Assert.True(gun.audio.isPlaying);
		Assert.Equal(1.6f, HandGun.burstSpread, 3);

		EngineHost.Step();
		Assert.Equal(1f, Gun.burstSpread);
		Assert.Equal(0f, HandGun.burstSpread);
		Assert.False(gun.audio.isPlaying);
	}

	[Fact]
	public void Movement_FlipsPolarityOncePerPressAndAnEmptyMeterRestartsTheLevel()
	{
		Make<Joystick>("JumpTouchPad");
		Make<Joystick>("ThumbStick");
		GameObject ball = new GameObject("Ball");
		ball.SetActive(false);
		ball.AddComponent<Rigidbody>().useGravity = false;
		MeshRenderer look = ball.AddComponent<MeshRenderer>();
		look.material = new Material((Shader)null);
		Movement move = ball.AddComponent<Movement>();
		move.cameraTarget = new GameObject("CameraTarget").transform;
		(move.energyMeter = new GameObject("Meter").transform).localScale = new Vector3(2, 1, 1);
		ball.SetActive(true);
		bool restarted = false;
		// The level name registered here is the one the empty meter should reload, and the
		// callback records that the reload happened.
		EngineHost.RegisterLevel("movementTest", () => restarted = true);

		Input.SetButton("Fire1", true);
		// Holding Fire1 for five frames should flip the polarity to -1 only once and turn the
		// material red.
		EngineHost.Step(5);
		Assert.Equal(-1, Movement.PlayerPolarity);
		Assert.Equal(Color.red, look.material.color);

		ball.SendMessage("TakeDamage", 25f);
		// A meter scale of 2 minus 25 damage gives 1.5, so 50 damage takes one unit of scale and
		// 100 damage empties it.
		Assert.Equal(1.5f, move.energyMeter.localScale.x, 3);
		ball.SendMessage("TakeDamage", -100f);
		Assert.Equal(2f, move.energyMeter.localScale.x, 3);    // healing stops at the starting size
		ball.SendMessage("TakeDamage", 100f);
		EngineHost.Step();
		Assert.True(restarted);
	}

	[Fact]
	public void PlayerController_WalksToTheClickedGroundAndStopsWithinAUnit()
	{
		GameObject ground = new GameObject("Ground");
		ground.AddComponent<BoxCollider>();
		ground.transform.localScale = new Vector3(100, 1, 100);
		ground.transform.position = new Vector3(0, -0.5f, 0);
		Camera cam = Make<Camera>("GameCam");
		cam.transform.position = new Vector3(0, 20, 0);
		// The camera looks straight down from 20 units, so the clicked screen point maps onto the
		// ground at z 6.
		cam.transform.eulerAngles = new Vector3(90, 0, 0);
		PlayerController player = Make<PlayerController>("Player");
		player.gameObject.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
		player.GameCam = cam;
		player.layerMask = -1;
		EngineHost.Step();

		Input.SetMousePosition(cam.WorldToScreenPoint(new Vector3(0, 0, 6)));
		Input.SetMouseButton(0, true);
		EngineHost.Step();
		Input.SetMouseButton(0, false);
		EngineHost.Step(90);

		// The walk stops within about a unit of the click, near z 5, facing +z.
		Assert.InRange(player.transform.position.z, 4.9f, 5.1f);
		Near(new Vector3(0, 0, 1), player.transform.forward);
	}

	[Fact]
	public void CrashController_PlaysTheCrashLouderForHarderImpacts()
	{
		GameObject car = Body("Car", Vector3.zero);
		SoundController sound = car.AddComponent<SoundController>();
		(sound.crashSource = car.AddComponent<AudioSource>()).clip = new AudioClip();
		car.AddComponent<CrashController>();
		car.rigidbody.velocity = new Vector3(0, 0, 10);
		new GameObject("Wall").AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, 2);

		EngineHost.Step(5);

		Assert.True(sound.crashSource.isPlaying);
		Assert.Equal(0.9f, sound.crashSource.volume, 3);    // 10 m/s head on: 0.8 * 0.5 + 0.5
	}

	[Fact]
	public void Job35_TimerShowsTheWholeMinutesBeforeTheSeconds()
	{
		Timer timer = Make<Timer>();
		timer.Display = timer.gameObject.AddComponent<TextMesh>();
		timer.countDownSeconds = 125f;
		EngineHost.Step(16);
		// 125 seconds minus about half a second leaves 2 whole minutes and 4.5 seconds.
		Assert.Equal("02:04.5", timer.Display.text);
	}

	[Fact]
	public void Job35_AndroidOnlyObjectStaysOnAndroidAlone()
	{
		GameObject desktop = Make<AndroidOnly>("TouchHint").gameObject;
		EngineHost.Platform = RuntimePlatform.Android;
		GameObject phone = Make<AndroidOnly>("TouchHint").gameObject;
		// No step is run before these checks, so AndroidOnly is expected to switch off during Make
		// on the desktop platform.
		Assert.False(desktop.activeSelf);
		Assert.True(phone.activeSelf);
	}
}
