/*
 * Tests for the message bus, the sound manager and audio components, the FX manager's particle
 * effects, texture and fade helpers, ground shadows and lightmap tinting, and level utilities such
 * as the timer, frame rate display and quit handling. MakeFX wires an inactive FXManager with
 * particle systems and sound prefabs before activating it, and Hit builds the two-element payload
 * that effect messages carry. Crates gives a CrateStack objects whose active flags show how much
 * resource arrived. Clip makes silent clips of a chosen length. Tests that change statics or
 * global settings restore them in finally blocks or at their end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class Job31to35BusSoundEffectsTests : SceneTest
{
	// The level's FX manager with its particle systems and hit sounds, wired before it wakes.
	internal static FXManager MakeFX(Transform parent)
	{
		// Kept inactive while fields are filled, so the FX manager's Awake sees its particle
		// systems and sound transforms already set. It is parented under the given transform so a
		// LevelManager there can find it as its child.
		GameObject go = new GameObject("FXManager");
		go.SetActive(false);
		go.transform.parent = parent;
		FXManager fx = go.AddComponent<FXManager>();
		Func<string, ParticleSystem> ps = n => new GameObject(n).AddComponent<ParticleSystem>();
		fx.dirt = ps("Dirt"); fx.spark = ps("Spark"); fx.pebbles = ps("Pebbles"); fx.spit = ps("Spit"); fx.dirtCrab = ps("DirtCrab");
		fx.blood = ps("Blood"); fx.bloodBig = ps("BloodBig"); fx.bloodCE = ps("BloodCE"); fx.bloodBigCE = ps("BloodBigCE");
		fx.Sound_BloodHit = new GameObject("Sound_BloodHit").transform;
		fx.Sound_BloodHitBig = new GameObject("Sound_BloodHitBig").transform;
		go.SetActive(true);
		return fx;
	}

	// What Mosquito and the others send: hit point and surface normal.
	internal static ArrayList Hit(Vector3 pos) { return new ArrayList { pos, Vector3.up }; }

	static GameObject[] Crates(CrateStack stack, int n)
	{
		GameObject[] crates = new GameObject[n];
		for (int i = 0; i < n; i++) crates[i] = new GameObject("Crate" + i);
		stack.metalCrates = crates;
		return crates;
	}

	/// <summary>
	/// At 1000 samples per second, the sample count seconds * 1000 gives a clip of exactly that
	/// length; for example, 1f gives 1000 samples, which is one second.
	/// </summary>
	static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false, false); }

	// ---- Job 31: message bus ----

	[Fact]
	public void Job31_ResourceMessageReachesItsListenerInLateUpdateWithItsFieldsSet()
	{
		CrateStack stack = Make<CrateStack>();
		GameObject[] crates = Crates(stack, 2);
		// The first step lets the CrateStack subscribe to the bus.
		EngineHost.Step();

		new MessageAddResource(BuildType.MINERAL, 5);
		// The message is queued, not sent at once, so nothing changes until the next step delivers
		// it.
		Assert.False(crates[0].activeSelf);
		EngineHost.Step();
		Assert.True(crates[0].activeSelf);
		// An amount of 5 turns on only the first of the two crates.
		Assert.False(crates[1].activeSelf);
	}

	[Fact]
	public void MessengerSkipsDestroyedListenersAndDeliversOnceToARepeatedListen()
	{
		CrateStack gone = Make<CrateStack>(), kept = Make<CrateStack>();
		GameObject[] goneCrates = Crates(gone, 1), keptCrates = Crates(kept, 2);
		EngineHost.Step();
		Messenger.use.Listen("gameplay", kept); // a second Listen, as Mosquito makes
		// Destroy completes at the end of the frame, so the following step is what actually
		// removes the listener before the message is sent.
		UnityEngine.Object.Destroy(gone.gameObject);
		EngineHost.Step();

		new MessageAddResource(BuildType.MINERAL, 5);
		EngineHost.Step();
		Assert.False(goneCrates[0].activeSelf);
		Assert.True(keptCrates[0].activeSelf);
		// If kept received the message twice, its second crate would be expected to light as well.
		// Keeping it off is how the test checks for a single delivery.
		Assert.False(keptCrates[1].activeSelf);
	}

	// ---- Job 32: sound ----

	[Fact]
	public void Job32_OneShotAudioPlaysAtTheSavedSfxVolumeAndGoesWhenItsClipEnds()
	{
		PlayerPrefs.SetFloat("Settings:SFXVolume", 0.5f);
		Make<SoundManager>();
		GameObject shot = new GameObject("Shot");
		AudioSource source = shot.AddComponent<AudioSource>();
		source.volume = 0.8f;
		OneShotAudio oneShot = shot.AddComponent<OneShotAudio>();
		oneShot.Audio = shot.AddComponent<AudioSourcePlayer>();
		oneShot.Clip = new[] { Clip("Boom", 1f) };
		EngineHost.Step();

		Assert.True(source.isPlaying);
		Assert.Same(oneShot.Clip[0], source.clip);
		// The source's 0.8 is scaled by the saved SFX volume of 0.5, giving 0.4.
		Assert.Equal(0.4f, source.volume, 4);
		// No MusicVolume was saved, so the test expects it to be stored as 1.
		Assert.Equal(1f, PlayerPrefs.GetFloat("Settings:MusicVolume"));
		// Thirty-one more frames carry the object past its one-second clip, by which time it
		// should have destroyed itself.
		EngineHost.Step(31);
		Assert.True(shot == null);
	}

	[Fact]
	public void SettingsVolumesGoDownAndBackUpWithoutCompounding()
	{
		GameObject s = Obj("SoundManager", Vector3.zero, null, false);
		SoundManager sound = s.AddComponent<SoundManager>();
		AudioSource music = Make<AudioSource>("Surface1"), sfx = Make<AudioSource>("PickUp");
		music.volume = sfx.volume = 0.8f;
		sound.surfaceMusic = new[] { music };
		sound.hiveMusic = sound.bossMusic = sound.garageMusic = new AudioSource[0];
		sound.soundFXs = new[] { sfx };
		// The object starts inactive and is activated only after the music and effect lists are
		// assigned.
		s.SetActive(true);

		SoundManager.UpdateMusicVolume(0f);
		SoundManager.UpdateMusicVolume(0.5f);
		SoundManager.UpdateSFXVolume(0.5f);
		SoundManager.UpdateSFXVolume(0.5f);
		SoundManager.Reinitialize();
		// Both volumes land on 0.8 * 0.5. Music does not stay at 0 after the pass through 0, and
		// setting the SFX volume to 0.5 twice does not give 0.2, so each update scales from the
		// base volume.
		Assert.Equal(0.4f, music.volume, 4);
		Assert.Equal(0.4f, sfx.volume, 4);
	}

	[Fact]
	public void SurfaceMissionsTakeTurnsOnTheSurfaceTracksAndHiveMissionsPlayHiveMusic()
	{
		SoundManager sound = Make<SoundManager>();
		Func<string, AudioSource> track = n => { AudioSource a = new GameObject(n).AddComponent<AudioSource>(); a.clip = Clip(n, 60f); return a; };
		sound.surfaceMusic = new[] { track("Surface1"), track("Surface2") };
		sound.hiveMusic = new[] { track("Hive1"), track("Hive2") };
		try
		{
			GUIControllerGarage.GameType = MissionType.CLEAR_AREA;
			SoundManager.SelectSoundtrack();
			AudioSource first = SoundManager.CurrentSoundtrack;
			// A second selection for a surface mission should move to the other surface track and
			// mute the first.
			SoundManager.SelectSoundtrack();
			AudioSource second = SoundManager.CurrentSoundtrack;
			Assert.Contains(first, sound.surfaceMusic);
			Assert.Contains(second, sound.surfaceMusic);
			Assert.NotSame(first, second);
			Assert.True(first.mute);
			Assert.True(second.isPlaying && !second.mute);

			GUIControllerGarage.GameType = MissionType.SurvivalHive;
			SoundManager.SelectSoundtrack();
			Assert.Contains(SoundManager.CurrentSoundtrack, sound.hiveMusic);
			Assert.True(SoundManager.CurrentSoundtrack.isPlaying);
		}
		finally { GUIControllerGarage.GameType = MissionType.NULL; }
	}

	[Fact]
	public void FadeInsStartSilentThenRiseToTheirVolume()
	{
		PlayerPrefs.SetFloat("Settings:MusicVolume", 0.5f);
		Make<SoundManager>();
		GameObject music = new GameObject("Music");
		AudioSource musicSource = music.AddComponent<AudioSource>();
		musicSource.clip = Clip("Theme", 60f);
		musicSource.playOnAwake = false;
		music.AddComponent<AudioSourcePlayer>().eAudioType = EAudioType.MUSIC;
		Audio_FadeIn fade = music.AddComponent<Audio_FadeIn>();
		// With the saved music volume of 0.5, a target of 0.8 should end at 0.4.
		fade.TargetVolume = 0.8f;
		fade.Delay = 1f;
		fade.FadeLength = 1f;
		Audio_FadeIn lonely = Make<Audio_FadeIn>("NoPlayer");
		AudioSource ambience = Make<AudioSource>("Ambience");
		ambience.volume = 0.6f;
		ambience.gameObject.AddComponent<PlayOnStart>();

		// Five frames is inside the one-second delay, so the music is still silent. The fade
		// without an AudioSourcePlayer is expected to remove itself, and the ambience is expected
		// to start below its 0.6.
		EngineHost.Step(5);
		Assert.False(musicSource.isPlaying);
		Assert.Equal(0f, musicSource.volume);
		Assert.True(lonely == null);
		Assert.True(ambience.volume < 0.6f);

		// Seventy more frames pass the delay and the one-second fade. The ambience is then back at
		// its own 0.6 volume.
		EngineHost.Step(70);
		Assert.True(musicSource.isPlaying);
		Assert.Equal(0.4f, musicSource.volume, 3);
		Assert.Equal(0.6f, ambience.volume, 3);
	}

	// ---- Job 33: effects ----

	[Fact]
	public void Job33_BloodHitSentToTheLevelsFXManagerSoundsAndSprays()
	{
		Make<DevicePrefs>();
		LevelManager level = Make<LevelManager>("Level");
		FXManager fx = MakeFX(level.transform);
		EngineHost.Step();

		Vector3 at = new Vector3(3f, 0f, 4f);
		// The test expects the hit sound to be cloned at the hit point and to see particle counts
		// in the given ranges from the blood and spark systems only.
		LevelManager.FXManager.SendMessage("BloodHit", Hit(at), SendMessageOptions.DontRequireReceiver);

		GameObject sound = GameObject.Find("Sound_BloodHit(Clone)");
		Assert.Equal(at, sound.transform.position);
		Assert.InRange(fx.blood.particleCount, 10, 19);
		Assert.InRange(fx.spark.particleCount, 10, 14);
		Assert.Equal(0, fx.bloodCE.particleCount);
	}

	[Fact]
	public void Job14_MosquitoSpitOnTheGroundShowsTheSpitEffectAndSound()
	{
		LevelManager level = Make<LevelManager>("Level");
		FXManager fx = MakeFX(level.transform);
		fx.Sound_Spit = new GameObject("Sound_Spit").transform;
		GameObject ground = new GameObject("Ground");
		ground.tag = "Terrain";
		// The Terrain-tagged ground stands 10 units ahead of the spit, which flies along +z at
		// speed 60.
		ground.transform.position = new Vector3(0, 0, 10);
		ground.AddComponent<BoxCollider>();
		GameObject shot = new GameObject("Spit");
		shot.AddComponent<AudioSource>();
		shot.AddComponent<Rigidbody>().isKinematic = true;
		shot.AddComponent<SphereCollider>().isTrigger = true;
		Bullet spit = shot.AddComponent<Bullet>();
		spit.EnemySpit = true;
		spit.SpitSounds = new[] { AudioClip.Create("Spit", 100, 1, 1000, false, false) };
		spit.speed = 60;

		EngineHost.Step(15);
		Assert.InRange(fx.spit.particleCount, 10, 14);
		Assert.NotNull(GameObject.Find("Sound_Spit(Clone)"));
		// After hitting the ground, the test expects the spit effect and its sound clone, and
		// expects the spit itself to be destroyed.
		Assert.True(spit == null);
	}

	[Fact]
	public void Job33_DustTakesTheColourOfTheObjectUnderItAndTheLevelsOnTerrain()
	{
		FXManager.LevelSurfaceColor = new Color(0.8f, 0.6f, 0.4f);
		GameObject crate = new GameObject("Crate");
		crate.AddComponent<BoxCollider>().size = new Vector3(4, 1, 4);
		crate.AddComponent<MeshRenderer>().material.color = Color.blue;
		GameObject terrain = new GameObject("Terrain");
		terrain.tag = "Terrain";
		terrain.transform.position = new Vector3(20, 0, 0);
		terrain.AddComponent<BoxCollider>().size = new Vector3(4, 1, 4);
		RaycastParticleColor dust = Make<RaycastParticleColor>("Dust");
		// Dust stands 2 units above the blue crate, so the first colour comes from the crate's
		// material.
		dust.transform.position = new Vector3(0, 2, 0);
		dust.layerMask = -1;
		dust.ParticleComp = dust.gameObject.AddComponent<ParticleSystem>();
		EngineHost.Step();
		Assert.Equal(Color.blue, dust.ParticleComp.startColor);

		// Over the Terrain-tagged box the colour is expected to switch to the static level surface
		// colour instead of the box's own.
		dust.transform.position = new Vector3(20, 2, 0);
		EngineHost.Step(40);
		Assert.Equal(FXManager.LevelSurfaceColor, dust.ParticleComp.startColor);
	}

	[Fact]
	public void RandomTextureSequenceCanGoFromAnyFrameToAnyOtherButNeverRepeats()
	{
		TextureSequence seq = Make<TextureSequence>("Muzzle");
		seq.gameObject.AddComponent<MeshRenderer>();
		seq.TextureArray = new[] { new Texture2D(2, 2), new Texture2D(2, 2), new Texture2D(2, 2) };
		seq.Randomize = true;
		// Speed 0 lets the frame change on every step, so each step can be checked.
		seq.Speed = 0f;
		HashSet<string> steps = new HashSet<string>();
		int last = -1;
		for (int i = 0; i < 300; i++)
		{
			EngineHost.Step();
			int now = Array.IndexOf(seq.TextureArray, seq.renderer.material.mainTexture);
			Assert.NotEqual(last, now);
			if (last >= 0) steps.Add(last + ">" + now);
			last = now;
		}
		// With three textures and no repeats, there are 3 * 2 = 6 ordered changes. Three hundred
		// steps are expected to show all of them.
		Assert.Equal(6, steps.Count);
	}

	[Fact]
	public void FadeAfterEnableFadesOutAfterItsDelayAndDisableRestoresTheAlpha()
	{
		SpriteText label = Make<SpriteText>("Label");
		label.Color = new Color(1f, 1f, 1f, 0.8f);
		GameObject go = new GameObject("Callout");
		go.SetActive(false);
		FadeAfterEnable fade = go.AddComponent<FadeAfterEnable>();
		fade.spriteTexts = new[] { label };
		fade.delayBeforeFade = 1f;
		fade.fadeTime = 1f;
		go.SetActive(true);

		EngineHost.Step(15);
		// Fifteen frames is inside the one-second delay, so the alpha is unchanged.
		Assert.Equal(0.8f, label.Color.a, 3);
		EngineHost.Step(60);
		Assert.Equal(0f, label.Color.a, 3);
		go.SetActive(false);
		// No step is needed here: turning the object off is expected to restore the alpha at once.
		Assert.Equal(0.8f, label.Color.a, 3);
	}

	[Fact]
	public void MeshShadowLiesOnTheGroundUnderItsRootAndGoesWithIt()
	{
		// The camera is named Main_Camera, as MeshShadow looks for it.
		new GameObject("Main_Camera").transform.position = new Vector3(0f, 5f, -20f);
		GameObject ground = new GameObject("Ground");
		ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		GameObject root = new GameObject("Beetle");
		root.transform.position = new Vector3(0f, 2f, 0f);
		GameObject shadow = new GameObject("Shadow");
		shadow.transform.parent = root.transform;
		shadow.AddComponent<MeshShadow>();
		EngineHost.Step(2);
		root.transform.position = new Vector3(3f, 2f, 0f);
		EngineHost.Step();

		// The test expects the shadow to leave its parent yet still follow the root's position,
		// with every vertex at the same height below it.
		Assert.Null(shadow.transform.parent);
		Assert.Equal(new Vector3(3f, 2f, 0f), shadow.transform.position);
		Assert.True(shadow.renderer.enabled);
		foreach (Vector3 v in shadow.GetComponent<MeshFilter>().mesh.vertices)
			Assert.Equal(-1.8f, v.y, 3);
		UnityEngine.Object.Destroy(root);
		EngineHost.Step(2);
		// Destroying the root is expected to remove the shadow as well within two frames.
		Assert.True(shadow == null);
	}

	[Fact]
	public void OnHighQualityRaycastLightmapTintsItsRenderersWithTheLightmapUnderIt()
	{
		Job06GraphicsTests.Prefs(PrefQuality.Great);
		Texture2D map = new Texture2D(2, 2);
		for (int i = 0; i < 4; i++) map.SetPixel(i / 2, i % 2, Color.red);
		LightmapData[] old = LightmapSettings.lightmaps;
		// Every pixel of the 2x2 lightmap is red, and the ground uses lightmap 0, so any sample
		// taken from it is red.
		LightmapSettings.lightmaps = new[] { new LightmapData { lightmapFar = map } };
		try
		{
			GameObject ground = new GameObject("Ground");
			ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
			ground.AddComponent<MeshRenderer>().lightmapIndex = 0;
			ground.transform.position = new Vector3(0f, -0.5f, 0f);
			PlayerOsiris.Initialize(new GameObject("Player").transform);
			RaycastLightmap tint = Make<RaycastLightmap>("Hovercraft");
			tint.transform.position = new Vector3(0f, 1f, 0f);
			tint.renderers = new Renderer[] { tint.gameObject.AddComponent<MeshRenderer>() };
			tint.layerMask = -1;
			EngineHost.Step(30);

			Color c = tint.renderers[0].material.GetColor("_Color");
			Assert.True(c.r > 0.99f && c.g < 0.01f && c.b < 0.01f);
		}
		finally { LightmapSettings.lightmaps = old; }
	}

	// ---- Job 35: level utilities ----

	[Fact]
	public void Job35_LevelTimerRunsOutIntoTheNextLevelWhichSeedsThePrefs()
	{
		// Loading Job35_Next runs this callback, which creates the SetPlayerPrefs that seeds the
		// prefs checked at the end.
		EngineHost.RegisterLevel("Job35_Next", () => Make<SetPlayerPrefs>());
		LevelManager level = Make<LevelManager>("Level");
		level.isHiveLevel = true;
		GameObject fxChild = new GameObject("FXManager");
		// LevelManager should resolve FXManager to this child and NoiseController to the object
		// named CameraRig.
		fxChild.transform.parent = level.transform;
		GameObject rig = new GameObject("CameraRig");
		Timer timer = Make<Timer>();
		timer.Display = timer.gameObject.AddComponent<TextMesh>();
		timer.countDownSeconds = 1f;
		timer.LevelToLoad = "Job35_Next";
		FrameRate rate = Make<FrameRate>();
		rate.Display = rate.gameObject.AddComponent<TextMesh>();

		EngineHost.Step(16);
		Assert.Same(fxChild, LevelManager.FXManager);
		Assert.Same(rig, LevelManager.NoiseController);
		Assert.True(LevelManager.HiveLevel);
		// After 16 frames, a little over half of the one-second countdown is left, and the display
		// shows 0.5 as "00:00.5".
		Assert.Equal("00:00.5", timer.Display.text);
		Assert.Equal("30.00", rate.Display.text);

		EngineHost.Step(20);
		// Twenty more frames run the timer out, so the registered level loads.
		Assert.Equal("Job35_Next", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("FirstPlay"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("Armor"));
	}

	[Fact]
	public void BackButtonQuitsOnAndroidOnlyAndQuittingPutsTheFogBack()
	{
		Make<Quit>();
		Make<DeviceFog>();
		EngineHost.Step();
		new MessageGraphics(0);
		EngineHost.Step();
		// MessageGraphics(0) turns the fog off.
		Assert.False(RenderSettings.fog);

		Input.SetKey(KeyCode.Escape, true);
		EngineHost.Step();
		Input.SetKey(KeyCode.Escape, false);
		EngineHost.Step();
		// On the default platform the back key does nothing, so the fog stays off.
		Assert.False(RenderSettings.fog);

		EngineHost.Platform = RuntimePlatform.Android;
		Input.SetKey(KeyCode.Escape, true);
		EngineHost.Step();
		Assert.False(RenderSettings.fog);
		Input.SetKey(KeyCode.Escape, false);
		EngineHost.Step();
		// On Android the fog comes back when the key is released, not when it is pressed.
		Assert.True(RenderSettings.fog);
		// RenderSettings is global, so fog is switched off again for later tests.
		RenderSettings.fog = false;
	}
}
