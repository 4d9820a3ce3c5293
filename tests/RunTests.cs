/*
 * xUnit tests that drive a ground-runner scene through UnityHost and check the state each step
 * leaves behind. Each test sends OnTriggerEnter or OnTriggerExit messages to the rider, spawner,
 * destroyer or boulder objects, as the physics engine would, and steps frames. It then asserts on
 * GameController fields, the platform and background lists, and DataHolder counters. Most tests
 * set gc fields directly to force a case, such as an environment, a powerup state or a transition
 * flag, before firing the trigger.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
	/// <summary>
	/// Scene handles built by Scenes.GroundRunner; gc is kept separately only as a shortcut to
	/// run.gc.
	/// </summary>
	readonly Run run;
	readonly GameController gc;

	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets a fresh scene. The host is
	/// reset first, then the seed is set before the scene is built, so random obstacle and
	/// background picks repeat from run to run.
	/// </summary>
	public RunTests()
	{
		UnityHost.Reset();
		UnityEngine.Random.InitState(3);
		run = Scenes.GroundRunner();
		gc = run.gc;
	}

	/// <summary>
	/// Indices shift when the destroyer or off-screen cleanup removes a platform, so index 0 is
	/// always the oldest platform still active.
	/// </summary>
	GameObject Platform(int i) => gc.activePlatforms[i];
	static CourseInfo Info(GameObject p) => p.GetComponent<CourseInfo>();
	/// <summary>
	/// Reads the first child of the first obstacle point, which is the obstacle instance placed
	/// there.
	/// </summary>
	static GameObject Obstacle(GameObject p) => Info(p).allObstaclePoints[0].transform.GetChild(0).gameObject;
	void Enter(Collider c) => run.rider.SendMessage("OnTriggerEnter", c);
	/// <summary>
	/// Acts as if the spawner touched the platform's MarkerPlatform collider, which is what queues
	/// the next platform.
	/// </summary>
	void Spawn(GameObject p) => run.spawner.SendMessage("OnTriggerEnter", Scenes.Child(p, "MarkerPlatform"));

	[Fact]
	public void CloudPastEdgeGoesBehindLast()
	{
		var s = run.scroller;
		var c = s.activeBGs.ToArray();
		// Moves the first cloud past the left edge. The recycle shows only after the second step,
		// and the cloud then goes 2000 units past the last one.
		c[0].transform.localPosition = new Vector3(-3450, 0, 0);
		UnityHost.Step(1);
		Assert.Equal(c, s.activeBGs);
		UnityHost.Step(1);
		Assert.Equal(new[] { c[1], c[2], c[0] }, s.activeBGs);
		Assert.Equal(c[2].transform.localPosition.x + 2000, c[0].transform.localPosition.x);
		Assert.Empty(s.availableBGs);
	}

	[Fact]
	public void DestroyerRenewsLayerAndRemovesPlatform()
	{
		var l = gc.bgLayers[0];
		var old = l.bgPieces.ToArray();
		var p = Platform(0);
		// With isBGTransitioning set, the background marker renews the layer while the platform
		// marker removes the platform.
		gc.isBGTransitioning = true;
		run.destroyer.SendMessage("OnTriggerEnter", Scenes.Child(old[0], "Marker"));
		run.destroyer.SendMessage("OnTriggerEnter", Scenes.Child(p, "MarkerPlatform"));
		// Platform removal is immediate, while the background renewal and the Unity destroy take
		// effect only after the next step.
		Assert.Empty(gc.activePlatforms);
		UnityHost.Step();
		Assert.Equal(old.Skip(1), l.bgPieces.Take(3));
		// The first piece is dropped and a fresh forest piece is appended at x 1000, under the
		// same parent as the old last piece.
		Assert.Equal("forestBG(Clone)", l.bgPieces[3].name);
		Assert.Equal(1000f, l.bgPieces[3].transform.localPosition.x);
		Assert.Same(old[3].transform.parent, l.bgPieces[3].transform.parent);
		// Destroyed Unity objects compare equal to null through Unity's overloaded equality, so
		// this checks destruction rather than the C# reference.
		Assert.True(old[0] == null && p == null);
	}

	[Fact]
	public void MarkerPlatformAddsNextAndTransition()
	{
		Spawn(Platform(0));
		// Each spawn places the next platform 500 units right of the one whose marker fired, under
		// the same parent.
		Assert.Equal(Platform(0).transform.localPosition.x + 500, Platform(1).transform.localPosition.x);
		Assert.Same(Platform(0).transform.parent, Platform(1).transform.parent);
		Assert.Contains(Obstacle(Platform(1)).name, new[] { "StumpObstacle(Clone)", "LogObstacle(Clone)" });
		gc.currentEnv = GameController.CurrentEnvironment.DESERT;
		// With the environment set to DESERT and the flag raised, the next spawn yields a desert
		// transition platform. The spawn clears the flag and sets safeMarker.
		gc.shouldGenerateTransPlatform = true;
		Spawn(Platform(1));
		Assert.Equal("desertTransition(Clone)", Platform(2).name);
		Assert.Equal(Platform(1).transform.localPosition.x + 500, Platform(2).transform.localPosition.x);
		Assert.False(gc.shouldGenerateTransPlatform);
		Assert.True(gc.safeMarker);
		Assert.Contains(Obstacle(Platform(2)).name, new[] { "CraterObstacle(Clone)", "StoneObstacle(Clone)" });
	}

	[Fact]
	public void ForestRollsToDesertAtMarkers()
	{
		var l = gc.bgLayers[0];
		// The environment switch at a marker is random, so the loop fires up to ten times and
		// stops as soon as the environment changes. With seed 3 this reaches DESERT within that
		// bound.
		gc.distSinceBGTransition = 300;
		var first = Scenes.Child(l.bgPieces[0], "FirstMarker");
		for (int i = 0; i < 10 && gc.currentEnv == GameController.CurrentEnvironment.FOREST; i++)
			run.spawner.SendMessage("OnTriggerEnter", first);
		Assert.Equal(GameController.CurrentEnvironment.DESERT, gc.currentEnv);
		Assert.True(gc.isBGTransitioning && gc.shouldGenerateTransPlatform);
		// Resets to forest so the destroyer's Marker path can be checked for the same roll, which
		// also appends a desert piece.
		gc.currentEnv = GameController.CurrentEnvironment.FOREST;
		gc.isBGTransitioning = false;
		for (int i = 0; i < 10 && gc.currentEnv == GameController.CurrentEnvironment.FOREST; i++)
			run.destroyer.SendMessage("OnTriggerEnter", Scenes.Child(l.bgPieces[0], "Marker"));
		Assert.Equal(GameController.CurrentEnvironment.DESERT, gc.currentEnv);
		Assert.Equal("desertBG(Clone)", l.bgPieces.Last().name);
	}

	[Fact]
	public void ChangeBGRebuildsDesertAndSafeMarkerSettlesIt()
	{
		gc.currentEnv = GameController.CurrentEnvironment.DESERT;
		// Both flags are set so that the spawn below produces the transition platform t that
		// carries the ChangeBG and SafeMarker colliders.
		gc.shouldGenerateTransPlatform = gc.isBGTransitioning = true;
		Spawn(Platform(0));
		var t = Platform(1);
		var l = gc.bgLayers[0];
		var old = l.bgPieces[0];
		Enter(Scenes.Child(t, "ChangeBG"));
		UnityHost.Step();
		// ChangeBG rebuilds the layer as four desert pieces spaced 500 apart, from -1000 to 500,
		// and makes the last one the rightmost piece.
		Assert.Equal(new[] { -1000f, -500f, 0f, 500f }, l.bgPieces.Select(b => b.transform.localPosition.x));
		Assert.All(l.bgPieces, b => Assert.Equal("desertBG(Clone)", b.name));
		Assert.Same(l.bgPieces[3], l.rightmostBGPiece);
		Assert.True(old == null);
		// The rebuild also swaps every active platform's basic tiles to sprite index 1.
		Assert.All(gc.activePlatforms, p => Assert.Same(gc.basicTileSprites[1], Info(p).basicTiles[0].sprite));

		// The environment is set back to FOREST so the assertion shows that SafeMarker itself sets
		// DESERT. It also zeroes the distance and clears both transition flags.
		gc.currentEnv = GameController.CurrentEnvironment.FOREST;
		Enter(Scenes.Child(t, "Markers/SafeMarker"));
		Assert.Equal(GameController.CurrentEnvironment.DESERT, gc.currentEnv);
		Assert.Equal(0f, gc.distSinceBGTransition);
		Assert.False(gc.isBGTransitioning || gc.safeMarker);
		UnityHost.Step();
		// After one step every active platform holds a desert obstacle.
		Assert.All(gc.activePlatforms, p => Assert.Contains(Obstacle(p).name, new[] { "CraterObstacle(Clone)", "StoneObstacle(Clone)" }));
	}

	[Fact]
	public void CourseInfoFallZonesCollidersPauseAndRemoval()
	{
		var p = Platform(0);
		var ci = Info(p);
		var fz = ci.fallZones[0].GetComponent<Collider>();
		// The fall zone is solid during BOOST and a trigger otherwise, and the change is applied
		// on a step.
		gc.currentPowerupState = GameController.PowerupState.BOOST;
		UnityHost.Step();
		Assert.False(fz.isTrigger);
		gc.currentPowerupState = GameController.PowerupState.NONE;
		UnityHost.Step();
		Assert.True(fz.isTrigger);
		var tiles = new[] { ci.basicTiles[0], ci.edgeLeftTiles[0] }.Select(s => s.GetComponent<Collider>());
		// FlipFlopColliders(true) turns tile colliders into triggers, and false makes them solid
		// again.
		ci.FlipFlopColliders(true);
		Assert.All(tiles, c => Assert.True(c.isTrigger));
		ci.FlipFlopColliders(false);
		Assert.All(tiles, c => Assert.False(c.isTrigger));
		var anim = Obstacle(p).GetComponent<Animator>();
		// Pausing sets obstacle animator speed to 0 and unpausing sets it back to 1.
		ci.PauseUnpauseObstacles(true);
		Assert.Equal(0f, anim.speed);
		ci.PauseUnpauseObstacles(false);
		Assert.Equal(1f, anim.speed);
		// The cleanup threshold lies between -30490 and -30510: the platform survives at the first
		// x and is removed and destroyed at the second.
		p.transform.localPosition = new Vector3(-30490, 0, 0);
		UnityHost.Step();
		Assert.Contains(p, gc.activePlatforms);
		p.transform.localPosition = new Vector3(-30510, 0, 0);
		UnityHost.Step();
		Assert.Empty(gc.activePlatforms);
		Assert.True(p == null);
	}

	[Fact]
	public void ObstaclePointReplacesChildFromList()
	{
		var pt = Info(Platform(0)).allObstaclePoints[0];
		var old = pt.transform.GetChild(0).gameObject;
		// ResetObstacles destroys the current child after a step and puts one desert obstacle at
		// the point's local origin, linked back through obstacleParent.
		pt.ResetObstacles(GameController.CurrentEnvironment.DESERT);
		UnityHost.Step();
		Assert.True(old == null);
		Assert.Equal(1, pt.transform.childCount);
		var c = pt.transform.GetChild(0);
		Assert.Contains(c.name, new[] { "CraterObstacle(Clone)", "StoneObstacle(Clone)" });
		Assert.Equal(new Vector3(0, 0, 0), c.localPosition);
		Assert.Same(pt.gameObject, c.GetComponent<ObstacleObject>().obstacleParent);
		// With isStatic false the forest pick comes from the tiger and monkey obstacles.
		pt.isStatic = false;
		pt.ResetObstacles(GameController.CurrentEnvironment.FOREST);
		UnityHost.Step();
		Assert.Contains(pt.transform.GetChild(0).name, new[] { "TigerObstacle(Clone)", "MonkeyObstacle(Clone)" });
	}

	[Fact]
	public void BoulderRollsStopsAndSpinsOnlyInGame()
	{
		var b = run.boulder.transform;
		var rock = b.GetChild(0);
		// The first 0.5 s step leaves the boulder at x 900.
		UnityHost.Step(0.5f);
		Assert.Equal(900f, b.localPosition.x);
		run.boulderBoss.SendMessage("OnTriggerEnter", Scenes.Child(run.boulder, "Boulder/Hitbox"));
		// In GAMEOVER the boulder neither moves nor spins.
		gc.currentState = GameController.GameStates.GAMEOVER;
		float z = rock.eulerAngles.z;
		UnityHost.Step(0.5f);
		Assert.Equal(900f, b.localPosition.x);
		Assert.Equal(z, rock.eulerAngles.z);
		gc.currentState = GameController.GameStates.GAME;
		UnityHost.Step(0.5f);
		// In GAME one 0.5 s step moves it 150 units left and turns the rock 45 degrees.
		Assert.Equal(750f, b.localPosition.x);
		Assert.Equal(z + 45, rock.eulerAngles.z, 3);
		// Once BoulderFront touches the stop point, the boulder stays at 750.
		Scenes.Child(run.boulder, "BoulderFront").SendMessage("OnTriggerEnter", run.rockStopPoint);
		UnityHost.Step(0.5f);
		Assert.Equal(750f, b.localPosition.x);
	}

	[Fact]
	public void CoinSpinsAndPickupLeavesAnimation()
	{
		var p = Platform(0);
		var coin = Info(p).coinsInCourse[0].transform;
		float y = coin.eulerAngles.y;
		UnityHost.Step(0.5f);
		// The coin spins 2.5 degrees per 0.5 s step.
		Assert.Equal(y + 2.5f, coin.eulerAngles.y, 3);
		var at = coin.localPosition;
		// Pickup adds one coin and parks the coin at y 10000. It spawns coinAnim at the coin's old
		// position, which gets an upward velocity of 200 after one step.
		Enter(Scenes.Child(p, "Coin/CoinCollider"));
		Assert.Equal(1, gc.coins);
		Assert.Equal(new Vector3(0, 10000, 0), coin.localPosition);
		var anim = p.GetComponentInChildren<CoinAnimMover>();
		Assert.Equal("coinAnim", anim.name);
		Assert.Equal(at, anim.transform.localPosition);
		UnityHost.Step();
		Assert.Equal(new Vector3(0, 200, 0), anim.GetComponent<Rigidbody>().velocity);
	}

	[Fact]
	public void AvatarSpriteCyclesAndPauses()
	{
		// Each call steps 0.2 s and returns the current sprite name: run frames go 1, 2, 0 and
		// jump frames go 1, 2, 1.
		string Next()
		{
			UnityHost.Step(0.2f);
			return run.avatar.characterObj.sprite2D.name;
		}
		Assert.Equal(new[] { "runSprites1", "runSprites2", "runSprites0" }, new[] { Next(), Next(), Next() });
		gc.currentCharAction = GameController.CharacterActions.JUMP;
		Assert.Equal(new[] { "jumpSprites1", "jumpSprites2", "jumpSprites1" }, new[] { Next(), Next(), Next() });
		// After PauseAnimation a further step leaves the sprite at jumpSprites1.
		run.avatar.PauseAnimation();
		Assert.Equal("jumpSprites1", Next());
	}

	[Fact]
	public void RampJumpShrinksBikeAndBouncesCoins()
	{
		var p = Platform(0);
		var ramp = Scenes.Child(p, "JumpLeftActivate");
		// The ramp cancels BOOST, starts the jump, disables its own collider and plays JumpLeft.
		// It also shrinks the bike and hands the course coins to coinsInUse, whose sprite reaches
		// frames1 after 0.1 s.
		gc.currentPowerupState = GameController.PowerupState.BOOST;
		Enter(ramp);
		Assert.True(gc.isJumping);
		Assert.False(ramp.enabled);
		Assert.Equal(GameController.PowerupState.NONE, gc.currentPowerupState);
		Assert.True(p.GetComponent<Animation>().IsPlaying("JumpLeft"));
		Assert.Equal(gc.MinimizeLeftRampScale, run.character.talroTorBike.localScale);
		Assert.Equal(Info(p).coinsInCourse, gc.coinsInUse);
		UnityHost.Step(0.1f);
		Assert.Equal("frames1", Info(p).coinsInCourse[0].GetComponentInChildren<SpriteRenderer>().sprite.name);
	}

	[Fact]
	public void FallZoneJumpsAndRecordsGap()
	{
		var p = Platform(0);
		// The platform is lowered to y -3, and the low point comes out 1.25 higher, at -1.75.
		p.transform.localPosition = new Vector3(0, -3, 0);
		var fz = (BoxCollider)Scenes.Child(p, "FallZone");
		gc.currentPowerupState = GameController.PowerupState.BOOST;
		// With fallZoneIdx left at its starting value no gap is recorded. Setting it to 3 makes
		// the next entry record gapCi and reset the index to 0.
		Enter(fz);
		Assert.Null(gc.gapCi);
		gc.fallZoneIdx = 3;
		Enter(fz);
		Assert.Same(Info(p), gc.gapCi);
		Assert.Equal(0, gc.fallZoneIdx);
		Assert.Equal(-1.75f, gc.tempGroundedLowPoint);
		Assert.True(gc.isFallingDead && Info(p).basicTiles[0].GetComponent<Collider>().isTrigger);
		Assert.True(gc.isJumping);
		Assert.Contains(gc.jumpControlSpeed, new[] { 0.9f, 1.25f });
		// The fall zone height follows frame parity: 700 on even frames and 600 on odd frames.
		Assert.Equal(Time.frameCount % 2 == 0 ? 700f : 600f, fz.size.y);
	}

	[Fact]
	public void PickupsFlyAndMysteryBox()
	{
		var ci = Info(Platform(0));
		var box = ci.mysteryBox.GetComponent<MysteryBoxAnimController>();
		var circle = Scenes.Child(ci.mysteryBox, "targetCircle");
		// The target circle does not hit the box before the magnet is taken.
		Enter(circle);
		Assert.False(box.isHit);
		var piece = Scenes.Add<CourseInfo>("MagnetPiece");
		// A Magnet-tagged trigger turns the magnet on and hands the course coins to coinsInUse,
		// and its piece is destroyed after a step.
		Enter(Scenes.Trigger("M", Scenes.Make("Holder", piece.gameObject), tag: "Magnet"));
		Assert.Equal(GameController.PowerupState.MAGNET, gc.currentPowerupState);
		Assert.Equal(GameController.MagnetState.ON, gc.magnetState);
		Assert.Equal(ci.coinsInCourse, gc.coinsInUse);
		Enter(circle);
		Assert.True(box.isHit);
		UnityHost.Step();
		Assert.True(piece == null);

		Enter(ci.mysteryBox.AddComponent<BoxCollider>());
		Assert.True(box.acquiredBox && gc.didGetMysteryBox && gc.isDoneGeneratingMysteryBox);
		var jet = Scenes.Make("Jet");
		// Fly and Ground tags switch isFlying on and off.
		Enter(Scenes.Trigger("F", jet, tag: "Fly"));
		Assert.True(gc.isFlying);
		Enter(Scenes.Trigger("G", jet, tag: "Ground"));
		Assert.False(gc.isFlying);

		// With the shield on, an obstacle hit turns the shield off and the run goes on.
		gc.shieldState = GameController.ShieldState.ON;
		gc.shieldTimer = 5;
		Enter(Obstacle(Platform(0)).transform.GetChild(0).gameObject.AddComponent<BoxCollider>());
		Assert.Equal(GameController.ShieldState.OFF, gc.shieldState);
		Assert.Equal(GameController.GameStates.GAME, gc.currentState);
	}

	[Fact]
	public void ParentlessTriggersReachFlyAndChangeBG()
	{
		// Triggers with no parent are still handled for the Fly tag and the ChangeBG name.
		Enter(Scenes.Trigger("F", null, tag: "Fly"));
		Assert.True(gc.isFlying);
		gc.currentEnv = GameController.CurrentEnvironment.DESERT;
		Enter(Scenes.Trigger("ChangeBG", null));
		Assert.All(gc.bgLayers[0].bgPieces, b => Assert.Equal("desertBG(Clone)", b.name));
	}

	[Fact]
	public void HitEndsRunUnlessInvulnerableOrBoosting()
	{
		var hit = Scenes.Child(Obstacle(Platform(0)).transform.GetChild(0).gameObject, "Hitbox");
		// Neither invulnerability nor BOOST ends the run.
		gc.isInvulnerable = true;
		Enter(hit);
		gc.isInvulnerable = false;
		gc.currentPowerupState = GameController.PowerupState.BOOST;
		Enter(hit);
		Assert.Equal(GameController.GameStates.GAME, gc.currentState);
		gc.currentPowerupState = GameController.PowerupState.NONE;
		gc.distance = 1234.9f;
		DataHolder.Instance.playerLocalHighscore = 10;
		Enter(hit);
		Assert.Equal(GameController.GameStates.GAMEOVER, gc.currentState);
		Assert.Equal(GameController.CharacterActions.HIT, gc.currentCharAction);
		// A normal hit ends the run with obsPoint 30. The score is distance truncated, so 1234.9
		// gives 1234, and it replaces the lower highscore of 10.
		Assert.Equal(30f, gc.obsPoint);
		Assert.Equal(1234, FBInfoManager.Score);
		Assert.Equal(1234, DataHolder.Instance.playerLocalHighscore);
		UnityHost.Step();
		// Distance stays at 1234.9 after a step.
		Assert.Equal(1234.9f, gc.distance);
	}

	[Fact]
	public void DeadzoneEndsRunAndFindsGapAbove()
	{
		Spawn(Platform(0));
		var p = Platform(1);
		var fz = Scenes.Child(p, "FallZone").transform.position;
		// The rider is placed 300 below the next platform's fall zone, inside a deadzone at y
		// -400. The deadzone ends the run as DEAD and still finds the gap above the rider. The low
		// point is -400 plus 1.25, giving -398.75, and the higher saved highscore is kept.
		run.rider.transform.localPosition = new Vector3(fz.x, fz.y - 300, 0);
		DataHolder.Instance.playerLocalHighscore = 5000;
		gc.fallZoneIdx = 3;
		Enter(Scenes.Trigger("Pit", null, 0, -400, "Deadzone"));
		Assert.Equal(GameController.GameStates.GAMEOVER, gc.currentState);
		Assert.Equal(GameController.CharacterActions.DEAD, gc.currentCharAction);
		Assert.Equal(5000, DataHolder.Instance.playerLocalHighscore);
		Assert.Same(Info(p), gc.gapCi);
		Assert.Equal(0, gc.fallZoneIdx);
		Assert.True(gc.isFallingDead);
		Assert.Equal(-398.75f, gc.tempGroundedLowPoint);
	}

	[Fact]
	public void HazardsPassedAreCounted()
	{
		var dh = DataHolder.Instance;
		var stump = (GameObject)Object.Instantiate(gc.hazardPrefabsHolder.forestStaticHazards[0]);
		var pass = Scenes.Child(stump, "Stump/HazardPassedTrigger");
		// Three exits (the stump trigger, the boulder trigger, and the stump again with
		// isTweakerGame set) leave a total of 2, with slots 2 and 5 marked and one bonfire and one
		// boulder jump counted.
		run.rider.SendMessage("OnTriggerExit", pass);
		run.rider.SendMessage("OnTriggerExit", Scenes.Trigger("HazardPassedTrigger", run.boulder.transform.GetChild(0).gameObject));
		dh.isTweakerGame = true;
		run.rider.SendMessage("OnTriggerExit", pass);
		Assert.Equal(2, dh.currentRunHazards);
		Assert.Equal(new[] { 0, 0, 1, 0, 0, 1, 0, 0, 0, 0 }, dh.currentRunHazardsList);
		Assert.Equal(1, dh.currentRunJumpBonfire);
		Assert.Equal(1, dh.currentRunJumpBoulder);
	}

	[Fact]
	public void ParticleSortUsesOwnMaterialCopy()
	{
		var go = Scenes.Make("Fx");
		go.AddComponent<ParticleSystem>();
		var ren = go.AddComponent<Renderer>();
		var mat = ren.sharedMaterial = new Material("M");
		// ParticleSort gives the renderer its own material copy with queue 3100, leaving the
		// shared material at 2000.
		go.AddComponent<ParticleSort>().renderQueue = 3100;
		UnityHost.Step();
		var copy = ren.material;
		Assert.NotSame(mat, copy);
		Assert.Equal(3100, copy.renderQueue);
		Assert.Equal(2000, mat.renderQueue);
		// Destroying the object destroys the copy but not the shared material.
		Object.Destroy(go);
		UnityHost.Step();
		Assert.True(copy == null && mat != null);
	}
}
