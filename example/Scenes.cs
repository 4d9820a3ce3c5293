// The editor's part for the start and tests: builds each scene of the game in code, with blank placeholder art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Facebook;
using UnityEngine;

/// <summary>
/// Counts answers that arrive as UpdateResult and fnReceiveErrorMessage. Both are private and
/// reached only by name as Unity messages, and Call compares their sum before and after a request.
/// </summary>
public class RegistrationScreen : MonoBehaviour
{
	public int results, errors;

	void UpdateResult()
	{
		results++;
	}

	void fnReceiveErrorMessage()
	{
		errors++;
	}
}

/// <summary>
/// Handles to the main menu objects, which Program drives and reads.
/// </summary>
public class Menu
{
	public FBHandler fb;
	public MainMenuController controller;
	public UILabel nameLabel;
	public UITexture picture;
	public GameObject leaderBoard;
}

/// <summary>
/// Handles to the ground-runner scene objects, which Program triggers and inspects.
/// </summary>
public class Run
{
	public GameController gc;
	public GameObject rider, boulder;
	public SeparateTrigger trigger;
	public CharacterObject character;
	public AvatarAnimController avatar;
	public PlatformSpawner spawner;
	public BGDestroyer destroyer;
	public BGScroller scroller;
	public BoulderBoss boulderBoss;
	public Collider rockStopPoint;
	public Renderer sparks;
}

public static class Scenes
{
	/// <summary>
	/// The parent is set before the position, so x and y are local to the parent; without a parent
	/// they are world coordinates.
	/// </summary>
	public static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged")
	{
		var go = new GameObject(name) { tag = tag };
		if (parent)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// Creates a named object as Make does and attaches a T to it, returning the component.
	/// </summary>
	public static T Add<T>(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged") where T : Component, new()
	{
		return Make(name, parent, x, y, tag).AddComponent<T>();
	}

	/// <summary>
	/// A BoxCollider flagged as a trigger, so it can be sent to scripts' OnTriggerEnter and
	/// OnTriggerExit.
	/// </summary>
	public static BoxCollider Trigger(string name, GameObject parent, float x = 0, float y = 0, string tag = "Untagged")
	{
		var box = Add<BoxCollider>(name, parent, x, y, tag);
		box.isTrigger = true;
		return box;
	}

	/// <summary>
	/// Follows a slash-separated path through direct children, matching the first child with each
	/// name. For example, "Coin/CoinCollider" finds Coin under root, then CoinCollider under Coin.
	/// A missing name makes First throw, and the result is null if the last object has no Collider.
	/// </summary>
	public static Collider Child(GameObject root, string path)
	{
		var t = root.transform;
		foreach (var name in path.Split('/'))
			t = Enumerable.Range(0, t.childCount).Select(t.GetChild).First(c => c.name == name);
		return t.GetComponent<Collider>();
	}

	/// <summary>
	/// Uses reflection over the target's public fields of type Sprite[], filling each with count
	/// blank sprites named after the field plus an index, such as basicTileSprites0 to
	/// basicTileSprites2.
	/// </summary>
	static void FillSprites(object target, int count = 3)
	{
		foreach (var f in target.GetType().GetFields().Where(f => f.FieldType == typeof(Sprite[])))
			f.SetValue(target, Enumerable.Range(0, count).Select(i => new Sprite { name = f.Name + i }).ToArray());
	}

	/// <summary>
	/// Tests done before every frame and sleeps 2 ms between frames so background threads such as
	/// the HTTP server can answer. It returns done()'s final value, false on timeout, without
	/// throwing.
	/// </summary>
	public static bool StepUntil(Func<bool> done, int frames = 1000)
	{
		for (int i = 0; i < frames && !done(); i++)
		{
			UnityHost.Step();
			Thread.Sleep(2);
		}
		return done();
	}

	public static void Boot()
	{
		Make("EmptyController").AddComponent<EmptyController>();
		UnityHost.Step();
	}

	public static void Intro()
	{
		Make("Intro").AddComponent<PlayMovie>();
		UnityHost.Step();
	}

	/// <summary>
	/// DataHolder and DBConnector are created first so later scripts can find their Instance. The
	/// loading object and logged-in layout start hidden, and ProfileRow becomes a prefab row with
	/// picture, rank, name and score widgets.
	/// </summary>
	public static Menu MainMenu()
	{
		Make("DataHolder").AddComponent<DataHolder>();
		Make("DBConnector").AddComponent<DBConnector>();
		var menu = new Menu { controller = Make("MainMenuController").AddComponent<MainMenuController>() };
		menu.controller.loadingGameObject = Make("Loading");
		menu.controller.loadingGameObject.SetActive(false);
		menu.controller.loggedInLayout = Make("LoggedInLayout");
		menu.controller.loggedInLayout.SetActive(false);
		menu.controller.loginButton = Make("LoginButton");
		menu.nameLabel = Add<UILabel>("UserNameLabel");
		menu.picture = Add<UITexture>("PicTexture");
		menu.leaderBoard = Make("LeaderBoard");
		var row = UnityHost.Prefab(Make("ProfileRow")).AddComponent<ProfileDetails>();
		row.picTexture = Add<UITexture>("Picture", row.gameObject);
		row.rankLabel = Add<UILabel>("Rank", row.gameObject);
		row.nameLabel = Add<UILabel>("Name", row.gameObject);
		row.scoreLabel = Add<UILabel>("Score", row.gameObject);

		// Every picture query for the ids me, 100, 200 and 300 answers with a file URI to the same
		// empty file.
		string blank = Path.Combine(Path.GetTempPath(), "blank.png");
		File.WriteAllBytes(blank, new byte[0]);
		// Not logged in and not cancelling, so FB.Login succeeds as user 100. The /me answer names
		// Ana with two friends, and the scores answer has three entries: 900, 500 and 100.
		FB.IsLoggedIn = false;
		FB.LoginCancelled = false;
		FB.UserId = "100";
		FB.Graph = new Dictionary<string, string> {
			["/me?fields=id,first_name,friends.limit(100).fields(first_name,id)"] = "{\"id\":\"100\",\"first_name\":\"Ana\",\"friends\":{\"data\":[{\"first_name\":\"Ben\",\"id\":\"200\"},{\"first_name\":\"Cy\",\"id\":\"300\"}]}}",
			["/app/scores?fields=score,user.limit(20)"] = "{\"data\":[{\"score\":900,\"user\":{\"id\":\"200\",\"name\":\"Ben\"}},{\"score\":500,\"user\":{\"id\":\"100\",\"name\":\"Ana\"}},{\"score\":100,\"user\":{\"id\":\"300\",\"name\":\"Cy\"}}]}",
		};
		foreach (var id in new[] { "me", "100", "200", "300" })
			FB.Graph[Util.GetPictureURL(id, 128, 128)] = "{\"data\":{\"url\":\"" + new Uri(blank).AbsoluteUri + "\"}}";

		// FBHandler is wired to the menu and the row prefab before the step that runs it.
		menu.fb = Make("FBHandler").AddComponent<FBHandler>();
		menu.fb.mainMenuController = menu.controller;
		menu.fb.leaderBoard = menu.leaderBoard;
		menu.fb.profilePrefab = row;
		UnityHost.Step();
		return menu;
	}

	/// <summary>
	/// Reuses the DataHolder and DBConnector left by MainMenu if they are still alive. It then
	/// points the connector at serverUrl and gives it a fresh RegistrationScreen receiver.
	/// </summary>
	public static DBConnector Connector(string serverUrl)
	{
		if (!DataHolder.Instance)
			Make("DataHolder").AddComponent<DataHolder>();
		if (!DBConnector.Instance)
			Make("DBConnector").AddComponent<DBConnector>();
		DBConnector.Instance.serverUrl = serverUrl;
		DBConnector.Instance.receiver = Make("RegistrationScreen");
		DBConnector.Instance.receiver.AddComponent<RegistrationScreen>();
		UnityHost.Step();
		return DBConnector.Instance;
	}

	/// <summary>
	/// Records the answer count before calling CallJSP, then steps until it rises. The screen is
	/// returned whether or not an answer came.
	/// </summary>
	public static RegistrationScreen Call(string mode, string input1 = "", string input2 = "", string input3 = "")
	{
		var screen = DBConnector.Instance.receiver.GetComponent<RegistrationScreen>();
		int answers = screen.results + screen.errors;
		DBConnector.Instance.CallJSP(mode, input1, input2, input3);
		StepUntil(() => screen.results + screen.errors > answers);
		return screen;
	}

	/// <summary>
	/// Builds a hazard prefab named "&lt;name&gt;Obstacle". The Animator goes on before
	/// ObstacleObject, whose Awake looks it up. The body is tagged Obstacle and holds Hitbox, with
	/// HazardPassedTrigger 50 units ahead.
	/// </summary>
	static GameObject Hazard(string name)
	{
		var root = UnityHost.Prefab(Make(name + "Obstacle"));
		root.AddComponent<Animator>();
		root.AddComponent<ObstacleObject>();
		var body = Make(name, root, 0, 0, "Obstacle");
		Trigger("Hitbox", body);
		Trigger("HazardPassedTrigger", body, 50);
		return root;
	}

	/// <summary>
	/// Builds a background piece prefab 500 wide, tagged with its layer's tag, with Marker at the
	/// right edge (+250) and FirstMarker at the left edge (-250).
	/// </summary>
	static CourseInfo Piece(string name, string tag)
	{
		var piece = UnityHost.Prefab(Make(name, null, 0, 0, tag)).AddComponent<CourseInfo>();
		piece.courseWidth = 500;
		Trigger("Marker", piece.gameObject, 250);
		Trigger("FirstMarker", piece.gameObject, -250);
		return piece;
	}

	/// <summary>
	/// Builds a platform prefab 500 wide with MarkerPlatform at the right edge, one static obstacle
	/// point at (200, 30), basic and left-edge tiles with colliders, a fall zone, and a coin with a
	/// four-frame Bounce animator. It also adds a mystery box and a JumpLeftActivate trigger.
	/// </summary>
	static CourseInfo Platform(string name, bool transition = false)
	{
		var root = UnityHost.Prefab(Make(name));
		root.AddComponent<Animation>();
		var ci = root.AddComponent<CourseInfo>();
		ci.courseWidth = 500;
		Trigger("MarkerPlatform", root, 250);
		var point = Add<ObstaclePoint>("ObstaclePoint", root, 200, 30);
		point.isStatic = true;
		ci.allObstaclePoints.Add(point);
		ci.basicTiles.Add(Add<SpriteRenderer>("Tile", root));
		ci.basicTiles[0].gameObject.AddComponent<BoxCollider>();
		ci.edgeLeftTiles.Add(Add<SpriteRenderer>("EdgeLeft", root, -250));
		ci.edgeLeftTiles[0].gameObject.AddComponent<BoxCollider>();
		var fallZone = Trigger("FallZone", root, 300).gameObject;
		ci.fallZones = new[] { fallZone };
		ci.fallZoneTriggers = new[] { fallZone };
		var coin = Make("Coin", root, 100, 50, "Coin");
		coin.AddComponent<RotateCoin>();
		Trigger("CoinCollider", coin);
		var bounce = Add<SpriteRenderer>("Bounce", coin).gameObject.AddComponent<UniversalSpriteAnimator>();
		FillSprites(bounce, 4);
		ci.coinsInCourse.Add(coin);
		ci.mysteryBox = Add<MysteryBoxAnimController>("MysteryBox", root, 400, 80, "MysteryBox").gameObject;
		Trigger("targetCircle", ci.mysteryBox);
		Trigger("JumpLeftActivate", root, 150);
		if (transition)
		{
			// SafeMarker sits under a "Markers" child so that Child(platform,
			// "Markers/SafeMarker") can reach it.
			Trigger("ChangeBG", root, -200);
			Trigger("SafeMarker", Make("Markers", root), 200);
		}
		return ci;
	}

	public static Run GroundRunner()
	{
		// Loads the level and steps once before building. DataHolder is created only if none
		// survived.
		Application.LoadLevel("GroundRunner");
		UnityHost.Step();
		if (!DataHolder.Instance)
			Make("DataHolder").AddComponent<DataHolder>();
		var audio = Make("AudioController");
		var sources = Enumerable.Range(0, 4).Select(i => audio.AddComponent<AudioSource>()).ToArray();
		var sound = audio.AddComponent<AudioController>();
		sound.basicSFXSource = sources[0];
		sound.deathSFXSource = sources[1];
		sound.loopingSFXSource = sources[2];
		sound.powerupLoopSFXSource = sources[3];
		// Eleven basic and eight death clips, so PlayViaBasicSFX needs an index from 0 to 10 and
		// PlayDeathSFX one from 0 to 7.
		sound.basicSFXClips = Enumerable.Range(0, 11).Select(i => new AudioClip { name = "sfx" + i }).ToArray();
		sound.deathSFXClips = Enumerable.Range(0, 8).Select(i => new AudioClip { name = "death" + i }).ToArray();

		var run = new Run { gc = Make("GameController", null, 0, 0, "Controller").AddComponent<GameController>() };
		var gc = run.gc;
		gc.runSpeed = 100;
		gc.minDistToBGTransition = 200;
		gc.OriginalScale = Vector3.one;
		gc.MinimizeLeftRampScale = gc.MinimizeRightRampScale = new Vector3(0.8f, 0.8f, 1);
		FillSprites(gc);
		gc.hazardPrefabsHolder = Make("HazardPrefabsHolder").AddComponent<HazardPrefabsHolder>();
		gc.hazardPrefabsHolder.forestStaticHazards = new[] { Hazard("Stump"), Hazard("Log") };
		gc.hazardPrefabsHolder.forestMobileHazards = new[] { Hazard("Tiger"), Hazard("Monkey") };
		gc.hazardPrefabsHolder.desertStaticHazards = new[] { Hazard("Crater"), Hazard("Stone") };
		gc.hazardPrefabsHolder.desertMobileHazards = new[] { Hazard("Snake"), Hazard("Boar") };
		gc.forestPlatformPrefabs = new[] { Platform("forestPlatform") };
		gc.desertPlatformPrefabs = new[] { Platform("desertPlatform") };
		gc.forestTransitionPlatform = Platform("forestTransition", true);
		gc.desertTransitionPlatform = Platform("desertTransition", true);
		// The first platform sits at x 0 under Course. AddPlatformPiece copies the last platform's
		// parent, so later platforms land under Course too, starting at x 500.
		var first = (GameObject)UnityEngine.Object.Instantiate(gc.forestPlatformPrefabs[0].gameObject);
		first.transform.parent = Make("Course").transform;
		gc.activePlatforms.Add(first);
		first.GetComponent<CourseInfo>().UpdateObstaclePoints(gc);
		first.GetComponent<CourseInfo>().UpdatePlatformPieceSprites();

		var layer = new BGLayer { tagName = "BGFar", bgPieces = new List<GameObject>() };
		layer.bgForestPiecePrefabs = new[] { Piece("forestBG", layer.tagName) };
		layer.bgDesertPiecePrefabs = new[] { Piece("desertBG", layer.tagName) };
		var background = Make("Background");
		// Four forest pieces, each 500 wide, placed edge to edge at x -1000, -500, 0 and 500.
		for (int i = 0; i < 4; i++)
		{
			var piece = (GameObject)UnityEngine.Object.Instantiate(layer.bgForestPiecePrefabs[0].gameObject);
			piece.transform.parent = background.transform;
			piece.transform.localPosition = new Vector3(-1000 + 500 * i, 0, 0);
			layer.bgPieces.Add(piece);
		}
		gc.bgLayers = new[] { layer };

		// The rider is tagged Player and is also gc.character. SeparateTrigger and CharacterObject
		// share the same bike transform and coin animation prefab.
		run.rider = gc.character = Make("Rider", null, 0, 0, "Player");
		var bike = Make("TalroTorBike", run.rider).transform;
		var coinAnim = UnityHost.Prefab(Make("CoinAnim"));
		coinAnim.AddComponent<Rigidbody>();
		coinAnim.AddComponent<CoinAnimMover>().speed = 200;
		run.trigger = run.rider.AddComponent<SeparateTrigger>();
		run.trigger.gameControl = gc;
		run.trigger.talroTorBike = bike;
		run.trigger.coinToInstance = coinAnim;
		run.character = run.rider.AddComponent<CharacterObject>();
		run.character.gameControl = gc;
		run.character.talroTorBike = bike;
		run.character.coinToInstance = coinAnim;
		run.avatar = run.rider.AddComponent<AvatarAnimController>();
		run.avatar.gameController = gc;
		run.avatar.characterObj = run.rider.AddComponent<UI2DSprite>();
		FillSprites(run.avatar);

		run.spawner = Make("PlatformSpawner").AddComponent<PlatformSpawner>();
		run.spawner.gameControl = gc;
		run.destroyer = Make("BGDestroyer").AddComponent<BGDestroyer>();
		run.destroyer.gameControl = gc;
		run.scroller = Make("Clouds").AddComponent<BGScroller>();
		run.scroller.scrollSpeed = 50;
		// Three clouds, each 2000 wide, with centres at -3000, -1000 and 1000, so they meet edge
		// to edge.
		for (int i = 0; i < 3; i++)
		{
			var cloud = Add<CourseInfo>("Cloud" + i, run.scroller.gameObject, -3000 + 2000 * i);
			cloud.courseWidth = 2000;
			run.scroller.activeBGs.Add(cloud);
		}

		// The boulder starts at x 900 with BoulderFront 40 behind it. BoulderBoss is a trigger at
		// x 1000 and RockStopPoint one at x 300.
		run.boulder = Make("BoulderObstacle", null, 900);
		run.boulder.AddComponent<Animator>();
		run.boulder.AddComponent<ObstacleObject>().obstacleParent = run.boulder;
		run.boulder.AddComponent<BoulderMover>().boulderMoveSpeed = 300;
		var rock = Make("Boulder", run.boulder, 0, 0, "Boulder");
		rock.AddComponent<RotatingBoulder>().rotationAngleSpeed = 90;
		Trigger("Hitbox", rock);
		Trigger("BoulderFront", run.boulder, -40).gameObject.AddComponent<BoulderTrigger>().bm = run.boulder.GetComponent<BoulderMover>();
		run.boulderBoss = Trigger("BoulderBoss", null, 1000).gameObject.AddComponent<BoulderBoss>();
		run.rockStopPoint = Trigger("RockStopPoint", null, 300);

		var sparks = Make("Sparks");
		sparks.AddComponent<ParticleSystem>();
		run.sparks = sparks.AddComponent<Renderer>();
		// The material is given through sharedMaterial, so reading Renderer.material later yields
		// the renderer's own copy.
		run.sparks.sharedMaterial = new Material("Sparks");
		sparks.AddComponent<ParticleSort>();
		UnityHost.Step();
		return run;
	}
}
