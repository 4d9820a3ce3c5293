// The start: plays Unity's part, running each scene of the game and printing what the game's scripts did.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Prefixes each reported line with "&gt; ", keeping results apart from other console output
	/// such as the server's SMS lines.
	/// </summary>
	static void Say(string line)
	{
		Console.WriteLine("> " + line);
	}

	/// <summary>
	/// Formats each object as its name and local x, joined by commas, so two platforms 500 apart
	/// read as "name 0, name 500".
	/// </summary>
	static string Xs(System.Collections.Generic.IEnumerable<GameObject> pieces)
	{
		return string.Join(", ", pieces.Select(p => p.name + " " + p.transform.localPosition.x));
	}

	public static void Main()
	{
		// A fixed seed makes UnityEngine.Random picks, such as the platform prefab chosen in
		// AddPlatformPiece, repeat from run to run.
		UnityEngine.Random.InitState(7);
		Scenes.Boot();
		Say("boot loaded level: " + Application.loadedLevelName);
		Scenes.Intro();
		Say("intro movie: " + Handheld.playedMovie);

		var menu = Scenes.MainMenu();
		menu.fb.ConnectToFacebook();
		// FB.Login and FB.API answer on a later host frame, so this reads the menu before any
		// Facebook answer has arrived.
		Say("login pressed, loading shown: " + menu.controller.loadingGameObject.activeSelf);
		// Steps until the logged-in layout shows and the leaderboard has one row for each of the
		// three score entries set in Scenes.MainMenu. StepUntil gives up after 1000 frames without
		// throwing.
		Scenes.StepUntil(() => menu.controller.loggedInLayout.activeSelf && menu.leaderBoard.transform.childCount == 3);
		Say("name label: " + menu.nameLabel.text + ", picture arrived: " + (menu.picture.mainTexture != null) + ", login button shown: " + menu.controller.loginButton.activeSelf);
		for (int i = 0; i < menu.leaderBoard.transform.childCount; i++)
		{
			var row = menu.leaderBoard.transform.GetChild(i).GetComponent<ProfileDetails>();
			Say("leaderboard row: " + row.rankLabel.text + ". " + row.nameLabel.text + " " + row.scoreLabel.text + " at y " + row.transform.localPosition.y);
		}

		// FreePort takes an unused loopback port and releases it. HttpListener prefixes must end
		// in a slash, hence the added "/".
		string url = "http://127.0.0.1:" + GameServer.FreePort();
		using (var server = new GameServer(url + "/"))
		{
			var db = Scenes.Connector(url);
			var data = db.dataBank.userData;
			// Scenes.Call steps frames until the RegistrationScreen counts one more answer, or
			// 1000 frames pass, so each Say reads userData after that.
			Scenes.Call("REGISTER", "09170000001", "0");
			Say("REGISTER " + data.number + ": resultBool " + data.resultBool);
			// Sends back the code the server stored for this number on REGISTER. SentCode gives
			// null if no code was stored.
			Scenes.Call("VERIFICATIONCODE", server.SentCode("09170000001"));
			Say("VERIFICATIONCODE with the code sent: resultBool " + data.resultBool);
			Scenes.Call("VERIFYSUBSCRIPTION");
			Say("VERIFYSUBSCRIPTION: resultBool " + data.resultBool + ", MINSubsStatus " + data.MINSubsStatus);
			// The server stores gems and coins only when both are non-empty, so the fetch with
			// empty counts reads back the stored pair instead.
			Scenes.Call("UPDATERESOURCESCOUNT", "update", "5", "120");
			Say("UPDATERESOURCESCOUNT with counts: updateResourceCount " + data.updateResourceCount);
			Scenes.Call("UPDATERESOURCESCOUNT", "fetch", "", "");
			Say("UPDATERESOURCESCOUNT read back: gems " + data.gemsCount + ", coins " + data.coinsCount);
			// The server answers a path it does not serve with 404 and an empty body, which drives
			// DBConnector's error handling.
			db.serverUrl = url + "/missing";
			Scenes.Call("VERIFYSUBSCRIPTION");
			Say("call to a wrong path: error code " + data.errorCode);
		}

		var run = Scenes.GroundRunner();
		var gc = run.gc;
		for (int i = 0; i < 30; i++)
			UnityHost.Step();
		Say("running: state " + gc.currentState + ", action " + gc.currentCharAction + ", distance " + gc.distance.ToString("0") + ", platforms: " + Xs(gc.activePlatforms));

		// Delivers the first platform's MarkerPlatform collider as if it had touched the spawner's
		// trigger. The newest platform is then read as the last entry.
		run.spawner.SendMessage("OnTriggerEnter", Scenes.Child(gc.activePlatforms[0], "MarkerPlatform"));
		var added = gc.activePlatforms.Last();
		Say("MarkerPlatform to spawner: platforms: " + Xs(gc.activePlatforms) + ", new obstacle " + added.GetComponent<CourseInfo>().allObstaclePoints[0].transform.GetChild(0).name);

		// A coin collider reaching the rider; one frame is stepped before reading the coin count,
		// the coin's height and the CoinAnimMover child.
		run.rider.SendMessage("OnTriggerEnter", Scenes.Child(gc.activePlatforms[0], "Coin/CoinCollider"));
		UnityHost.Step();
		Say("coin to rider: coins " + gc.coins + ", coin moved to y " + gc.activePlatforms[0].GetComponent<CourseInfo>().coinsInCourse[0].transform.localPosition.y + ", pickup animation " + gc.activePlatforms[0].GetComponentInChildren<CoinAnimMover>().name);

		var layer = gc.bgLayers[0];
		// bgPieces[0] was built as the leftmost piece, at x -1000.
		run.destroyer.SendMessage("OnTriggerEnter", Scenes.Child(layer.bgPieces[0], "Marker"));
		UnityHost.Step();
		Say("background Marker to BGDestroyer: pieces " + Xs(layer.bgPieces));

		// Lets distSinceBGTransition, which Update raises by runSpeed × deltaTime, grow past
		// minDistToBGTransition, set to 200 in GroundRunner.
		for (int i = 0; i < 3; i++)
			UnityHost.Step(1);
		// Repeats FirstMarker, at most 20 sends, until currentEnv leaves FOREST. rolls equals the
		// number of sends when the environment changes, but ends at 21 if all 20 fail, because the
		// final test still increments it.
		int rolls = 0;
		while (gc.currentEnv == GameController.CurrentEnvironment.FOREST && rolls++ < 20)
			run.spawner.SendMessage("OnTriggerEnter", Scenes.Child(layer.bgPieces[0], "FirstMarker"));
		Say("FirstMarker to spawner after " + gc.distSinceBGTransition.ToString("0") + ": environment " + gc.currentEnv + " on roll " + rolls + ", transitioning " + gc.isBGTransitioning + ", transition platform due " + gc.shouldGenerateTransPlatform);
		// When a transition is due, AddPlatformPiece places the current environment's transition
		// platform and sets safeMarker.
		run.spawner.SendMessage("OnTriggerEnter", Scenes.Child(gc.activePlatforms.Last(), "MarkerPlatform"));
		var transition = gc.activePlatforms.Last();
		Say("MarkerPlatform to spawner: added " + transition.name + ", safeMarker " + gc.safeMarker);
		// ChangeBG and Markers/SafeMarker exist only on platforms built with transition set in
		// Scenes.Platform.
		run.rider.SendMessage("OnTriggerEnter", Scenes.Child(transition, "ChangeBG"));
		UnityHost.Step();
		Say("ChangeBG: pieces " + Xs(layer.bgPieces) + ", tile sprite " + gc.activePlatforms[0].GetComponent<CourseInfo>().basicTiles[0].sprite);
		run.rider.SendMessage("OnTriggerEnter", Scenes.Child(transition, "Markers/SafeMarker"));
		UnityHost.Step();
		Say("SafeMarker: environment " + gc.currentEnv + ", transitioning " + gc.isBGTransitioning + ", distSinceBGTransition " + gc.distSinceBGTransition.ToString("0") + ", obstacles " + string.Join(", ", gc.activePlatforms.Select(p => p.GetComponent<CourseInfo>().allObstaclePoints[0].transform.GetChild(0).name)));

		for (int i = 0; i < 3; i++)
			UnityHost.Step(1);
		// After three more steps, FirstMarker from the second background piece is sent once, and
		// the output shows whether another transition began.
		run.spawner.SendMessage("OnTriggerEnter", Scenes.Child(layer.bgPieces[1], "FirstMarker"));
		Say("FirstMarker to spawner after " + gc.distSinceBGTransition.ToString("0") + ": environment " + gc.currentEnv + ", transitioning " + gc.isBGTransitioning);

		var cloud = run.scroller.activeBGs[0];
		// The clouds are 2000 wide and scroll at scrollSpeed 50; their positions are printed
		// before and after twenty steps of 1.
		Say("clouds before: " + string.Join(", ", run.scroller.activeBGs.Select(c => c.name + " " + c.transform.localPosition.x)));
		for (int i = 0; i < 20; i++)
			UnityHost.Step(1);
		Say("clouds after 20 s: " + string.Join(", ", run.scroller.activeBGs.Select(c => c.name + " " + c.transform.localPosition.x)));

		// The boulder's Hitbox reaches BoulderBoss first; then RockStopPoint reaches BoulderFront,
		// with a step of 0.5 after each.
		run.boulderBoss.SendMessage("OnTriggerEnter", Scenes.Child(run.boulder, "Boulder/Hitbox"));
		UnityHost.Step(0.5f);
		Say("boulder trigger: boulder at x " + run.boulder.transform.localPosition.x + ", spin " + run.boulder.transform.GetChild(0).eulerAngles.z);
		Scenes.Child(run.boulder, "BoulderFront").SendMessage("OnTriggerEnter", run.rockStopPoint);
		UnityHost.Step(0.5f);
		Say("RockStopPoint: boulder stays at x " + run.boulder.transform.localPosition.x);
		// In Unity, Renderer.material returns the renderer's own material instance, so the queue
		// printed belongs to that copy.
		Say("sparks: render queue " + run.sparks.material.renderQueue + " on the renderer's copy of " + run.sparks.material.name);

		// Walks from ObstaclePoint to the hazard placed under it, then to that hazard's body,
		// which carries Hitbox and HazardPassedTrigger as built in Scenes.Hazard.
		var obstacle = gc.activePlatforms[0].GetComponent<CourseInfo>().allObstaclePoints[0].transform.GetChild(0).GetChild(0).gameObject;
		// Leaving HazardPassedTrigger stands for riding past the hazard. DataHolder tallies the
		// count and its ten-slot list.
		run.rider.SendMessage("OnTriggerExit", Scenes.Child(obstacle, "HazardPassedTrigger"));
		Say("hazard " + obstacle.name + " passed: hazards " + DataHolder.Instance.currentRunHazards + ", slots " + string.Join(" ", DataHolder.Instance.currentRunHazardsList));

		// Hits the body's Hitbox, then steps ten frames. EndGame, once reached, sets
		// FBInfoManager.Score to the whole part of distance and raises the local highscore if it
		// was beaten.
		run.rider.SendMessage("OnTriggerEnter", Scenes.Child(obstacle, "Hitbox"));
		for (int i = 0; i < 10; i++)
			UnityHost.Step();
		Say("obstacle hit: state " + gc.currentState + ", action " + gc.currentCharAction + ", sprite " + run.avatar.characterObj.sprite2D + ", obsPoint " + gc.obsPoint + ", score " + FBInfoManager.Score + ", local highscore " + DataHolder.Instance.playerLocalHighscore);
	}
}
