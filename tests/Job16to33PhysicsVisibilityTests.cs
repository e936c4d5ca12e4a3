using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 16, 28 and 33 on the engine's push-out of bodies from static colliders and its visibility messages.
public class Job16to33PhysicsVisibilityTests : SceneTest
{
	static Transform Beetle(Vector3 at)
	{
		Levels.Spawner.SpawnEnemy(EnemyType.BEETLE_NORMAL, at);
		return Levels.Spawner.EnemyListBeetle.Last();
	}

	[Fact]
	public void Job28_BombThrownOnFootLandsRestsAndKillsTheBeetlesInItsRadius()
	{
		GUIControllerGarage.VehicleEquipped = EVehicle.NULL;
		GUIControllerGarage.FPSSpecials = new Vector2(2, 0);
		GameController gc = Levels.Mission(MissionType.CLEAR_HIVE);   // a hive mission starts on foot
		Levels.Spawner.enabled = false;
		EngineHost.Step(70);
		gc.button_FPSUseItem.Click();
		EngineHost.Step(120);   // 4 s of its 5 s fuse
		Transform bomb = GameObject.Find("Bomb(Clone)").transform;
		Assert.Equal(0f, bomb.collider.bounds.min.y, 3);   // on the ground
		Assert.True(bomb.rigidbody.velocity.magnitude < 0.01f);
		Transform[] near = { Beetle(bomb.position + new Vector3(25, 0, 0)), Beetle(bomb.position + new Vector3(-25, 0, 0)), Beetle(bomb.position + new Vector3(0, 0, 25)) };
		Transform far = Beetle(bomb.position + new Vector3(75, 0, 0));
		EngineHost.Step(40);
		Assert.All(near, b => Assert.True(b == null));   // each kill leaves the spawner's list, and none is skipped
		Assert.True(far != null);
		Assert.Equal(new[] { far }, Levels.Spawner.EnemyListBeetle);
	}

	[Fact]
	public void Job33_TrailFlownOutOfTheCameraViewIsRemoved()
	{
		Make<Camera>("Main Camera").tag = "MainCamera";
		GameObject trail = Obj("Trail", new Vector3(0, 0, 20));
		trail.AddComponent<MeshRenderer>();
		trail.AddComponent<FadeOutTrail>();
		Rigidbody body = trail.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.velocity = new Vector3(30, 0, 0);
		EngineHost.Step(10);
		Assert.True(trail != null);   // still in view
		EngineHost.Step(20);
		Assert.True(trail == null);
	}
}

// Job 16 on the crab and level that Job12to18EnemiesTests builds.
public partial class Job12to18EnemiesTests
{
	[Fact]
	public void Job16_CrabRagdollPiecesFallAndLieOnTheGround()
	{
		MechSpiderControllerJS crab = SpawnedCrab();
		EngineHost.Step(2);
		Assert.True(crab.BodyColliders.All(c => c.bounds.min.y > 1));   // held up on its legs
		foreach (GameObject leg in crab.Legs.Take(2)) Hit(leg.GetComponentInChildren<LimbCollider>(), 8);
		EngineHost.Step(60);
		Assert.Equal(State.RAGDOLL, crab.state);
		Assert.All(crab.BodyColliders, c =>
		{
			Assert.Equal(0f, c.bounds.min.y, 3);
			Assert.Equal(Vector3.zero, c.rigidbody.velocity);
		});
	}
}
