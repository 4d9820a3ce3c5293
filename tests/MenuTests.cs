/*
 * Exercises the menu scenes, the connector's server requests and the Facebook login flow, each
 * test on a freshly reset UnityHost. Server tests start a GameServer on a free local port and
 * point the connector scene at it. They then run requests through Scenes.Call and read the outcome
 * from the connector's user data. Login tests build the main menu, call ConnectToFacebook and step
 * frames with Scenes.StepUntil until the name, picture and leaderboard rows appear. Some tests
 * first change FB.Graph or FB.LoginCancelled to force a failure.
 */
using System.Linq;
using System.Net;
using Facebook;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Built once per test instance from GameServer.FreePort; the server and the connector scene
	/// both take this URL.
	/// </summary>
	string url = "http://127.0.0.1:" + GameServer.FreePort();

	public MenuTests()
	{
		// xUnit builds a new instance for each test, so this runs before every test.
		// UnityHost.Reset does not touch the static FBInfoManager values, so they are cleared here
		// as well.
		UnityHost.Reset();
		FBInfoManager.Username = null;
		FBInfoManager.UserTexture = null;
		FBInfoManager.Score = 0;
		FBInfoManager.HighScore = 0;
	}

	/// <summary>
	/// Callers wrap the result in using so the server is disposed when the test ends.
	/// </summary>
	GameServer Serve()
	{
		var server = new GameServer(url + "/");
		Scenes.Connector(url);
		return server;
	}

	/// <summary>
	/// Where the results of Scenes.Call land: the user data of the current DBConnector instance.
	/// </summary>
	DataBank.UserData Data => DBConnector.Instance.dataBank.userData;

	/// <summary>
	/// Shared login steps; Assert.True fails the test if StepUntil gives false before three
	/// leaderboard rows and the logged-in layout appear.
	/// </summary>
	Menu LogIn()
	{
		var menu = Scenes.MainMenu();
		menu.fb.ConnectToFacebook();
		Assert.True(Scenes.StepUntil(() => menu.leaderBoard.transform.childCount == 3 && menu.controller.loggedInLayout.activeSelf));
		return menu;
	}

	/// <summary>
	/// Row i is the ProfileDetails on the i-th child of the leaderboard.
	/// </summary>
	static ProfileDetails Row(Menu menu, int i) => menu.leaderBoard.transform.GetChild(i).GetComponent<ProfileDetails>();

	[Fact]
	public void IntroPlaysMovieCancelOnInput()
	{
		Scenes.Intro();
		Assert.Equal("intro.mp4 (CancelOnInput)", Handheld.playedMovie);
	}

	[Fact]
	public void LevelGoalsDefaultToMinusOne()
	{
		var req = new LevelRequirements();
		int coins = req.coinsToCollect;
		Assert.All(new[] { req.distance, req.jumpTimes, req.totalHazardsCleared, req.crocsCleared, req.bouldersCleared, req.bonfiresCleared, req.useItemTimes, coins }, v => Assert.Equal(-1, v));
	}

	[Fact]
	public void RegisterAndCodeSubscribeNumber()
	{
		using (var server = Serve())
		{
			// The code the server sent for this number must verify; afterwards the number is saved
			// in PlayerPrefs and its subscription reads Ongoing.
			Scenes.Call("REGISTER", "0917001", "0");
			Assert.True(Data.resultBool);
			Scenes.Call("VERIFICATIONCODE", server.SentCode("0917001"));
			Assert.True(Data.resultBool);
			Assert.Equal("0917001", PlayerPrefs.GetString("UserMobileNumber"));
			Scenes.Call("VERIFYSUBSCRIPTION");
			Assert.Equal("Ongoing", Data.MINSubsStatus);
		}
	}

	[Fact]
	public void WrongCodeFailsAndNumberExpired()
	{
		using (var server = Serve())
		{
			Scenes.Call("REGISTER", "0917002", "0");
			// Picks a code that cannot match: a sent 9999 is answered with 8888, and any other
			// code with 9999.
			Scenes.Call("VERIFICATIONCODE", server.SentCode("0917002") == "9999" ? "8888" : "9999");
			Assert.False(Data.resultBool);
			Scenes.Call("VERIFYSUBSCRIPTION");
			Assert.False(Data.resultBool);
			Assert.Equal("Expired", Data.MINSubsStatus);
		}
	}

	[Fact]
	public void NumberFromOtherDeviceIsMultipleLogin()
	{
		using (var server = Serve())
		using (var web = new WebClient())
		{
			// Registers the number straight over HTTP with device_id=other, using transType 4 to
			// ask for a code and 7 to submit it; UploadString with an empty body posts each
			// request.
			string q = url + "/services/game/api/input_alpha2.jsp?number=0917003&password=YOUR_SERVICE_PASSWORD&sId=YOUR_SERVICE_ID&device_id=other&transType=";
			Assert.Equal("Success", web.UploadString(q + "4&resend=0", ""));
			Assert.Equal("1", web.UploadString(q + "7&code=" + server.SentCode("0917003"), ""));
			// Verifying the same number from this device then reports a multiple login.
			PlayerPrefs.SetString("UserMobileNumber", "0917003");
			Scenes.Call("VERIFYSUBSCRIPTION");
			Assert.True(Data.isInMultipleLogin);
		}
	}

	[Fact]
	public void ResourceCountsStoredThenReadBack()
	{
		using (Serve())
		{
			PlayerPrefs.SetString("UserMobileNumber", "0917004");
			// Stores 5 gems and 120 coins; the fetch with empty values then leaves
			// updateResourceCount false and reads both counts back.
			Scenes.Call("UPDATERESOURCESCOUNT", "update", "5", "120");
			Assert.True(Data.updateResourceCount);
			Scenes.Call("UPDATERESOURCESCOUNT", "fetch", "", "");
			Assert.False(Data.updateResourceCount);
			Assert.Equal(("5", "120"), (Data.gemsCount, Data.coinsCount));
		}
	}

	[Fact]
	public void FetchPrizeAndMissingPageError()
	{
		using (var server = Serve())
		{
			PlayerPrefs.SetString("UserMobileNumber", "0917005");
			server.SetPrize("0917005", "Free ride");
			Scenes.Call("FETCHPRIZE");
			Assert.Equal("Free ride", Data.prizeInfo);
			Assert.True(Data.resultBool);
			// Points later requests at a path the server does not serve, so the check fails with
			// one error on screen and error code 404.
			DBConnector.Instance.serverUrl = url + "/missing";
			var screen = Scenes.Call("VERIFYSUBSCRIPTION");
			Assert.Equal(1, screen.errors);
			Assert.Equal("404", Data.errorCode);
		}
	}

	[Fact]
	public void LoginFillsMenuAndLeaderboard()
	{
		var menu = Scenes.MainMenu();
		menu.fb.ConnectToFacebook();
		// Loading shows at once, before any frame is stepped.
		Assert.True(menu.controller.loadingGameObject.activeSelf);
		Assert.True(Scenes.StepUntil(() => menu.leaderBoard.transform.childCount == 3 && menu.controller.loggedInLayout.activeSelf));
		Assert.Equal("Ana", menu.nameLabel.text);
		Assert.NotNull(menu.picture.mainTexture);
		Assert.False(menu.controller.loginButton.activeSelf);
		Assert.False(menu.controller.loadingGameObject.activeSelf);
		// Each row joins rank, name, score and y position. Rows sort by score, highest first, and
		// sit 100 units apart: 900 at 0, 500 at -100 and 100 at -200.
		var rows = Enumerable.Range(0, 3).Select(i => Row(menu, i)).Select(r => r.rankLabel.text + " " + r.nameLabel.text + " " + r.scoreLabel.text + " " + r.transform.localPosition.y);
		Assert.Equal(new[] { "1 Ben 900 0", "2 Ana 500 -100", "3 Cy 100 -200" }, rows);
	}

	[Fact]
	public void GraphErrorShownThenRetried()
	{
		var menu = Scenes.MainMenu();
		// Removes the response for the profile query so that it fails, and the name label then
		// shows an error containing that query. Once the entry is restored, a retry fills in Ana
		// and finishes the login.
		string me = FB.Graph.Keys.First(k => k.StartsWith("/me?"));
		string json = FB.Graph[me];
		FB.Graph.Remove(me);
		menu.fb.ConnectToFacebook();
		Assert.True(Scenes.StepUntil(() => menu.nameLabel.text != null));
		Assert.Contains(me, menu.nameLabel.text);
		Assert.True(Scenes.StepUntil(() => FBInfoManager.UserTexture != null));
		FB.Graph[me] = json;
		Assert.True(Scenes.StepUntil(() => menu.nameLabel.text == "Ana", 5));
		Assert.True(menu.controller.loggedInLayout.activeSelf);
		Assert.False(menu.controller.loadingGameObject.activeSelf);
	}

	[Fact]
	public void CancelledLoginHidesLoading()
	{
		var menu = Scenes.MainMenu();
		// A cancelled login leaves the player logged out, and one stepped frame is enough to hide
		// the loading indicator.
		FB.LoginCancelled = true;
		menu.fb.ConnectToFacebook();
		UnityHost.Step();
		Assert.False(FB.IsLoggedIn);
		Assert.False(menu.controller.loadingGameObject.activeSelf);
	}

	[Fact]
	public void HigherLocalScoreOverridesRow()
	{
		// A local score of 700 beats Ana's 500, so her row, still second between 900 and 100,
		// shows 700 and the high score becomes 700.
		FBInfoManager.Score = 700;
		var menu = LogIn();
		Assert.Equal("700", Row(menu, 1).scoreLabel.text);
		Assert.Equal(700, FBInfoManager.HighScore);
	}

	[Fact]
	public void NoRowsInGroundRunner()
	{
		// Starts in the GroundRunner level: LoadLevel only flags the change and the Step carries
		// it out. The extra Step after login gives rows a frame to appear, and none do.
		Application.LoadLevel("GroundRunner");
		UnityHost.Step();
		var menu = Scenes.MainMenu();
		menu.fb.ConnectToFacebook();
		Assert.True(Scenes.StepUntil(() => menu.controller.loggedInLayout.activeSelf));
		UnityHost.Step();
		Assert.Equal(0, menu.leaderBoard.transform.childCount);
	}
}
