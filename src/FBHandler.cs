/*
 * Connects the player to Facebook and fills the main menu with their name, picture and a score
 * leaderboard. Awake starts the SDK with the component disabled, and both SetInit and a successful
 * login lead to OnLoggedIn. OnLoggedIn sends three independent requests: profile with friends, the
 * player's picture, and app scores. The profile and picture callbacks each call
 * checkIfUserDataReady, so the menu layout switches only after both have arrived, in either order.
 * Pictures load in two steps: a Graph API call that returns an image URL, then a coroutine
 * download.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;

public class FBHandler : MonoBehaviour {
    public MainMenuController mainMenuController;

    private byte[] imageData;

    private delegate void LoadPictureCallback(Texture texture);
    /// <summary>
    /// Asks for id, first name and up to 100 friends with their first names and ids; APICallback
    /// parses both profile and friends from this one response.
    /// </summary>
    private string meQueryString = "/me?fields=id,first_name,friends.limit(100).fields(first_name,id)";
    public GameObject leaderBoard;
    public ProfileDetails profilePrefab;
    public float firstYPosition;
    private static List<object> friends = null;
    private static Dictionary<string, string> profile = null;
    private static List<object> scores = null;
    private static Dictionary<string, Texture> friendImages = new Dictionary<string, Texture>();

    private FBHandler instance;

    //Unity
    private GameObject userNameLabelGameObject;
    private GameObject imageTextureGameObject;
    private UILabel userNameLabel;
    private UITexture profilePicTexture;

    private bool haveUserPicture;

    private void Awake() {
        if (instance != null && instance != this) {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        instance = this;

        // Kept disabled until the SDK reports readiness through SetInit.
        enabled = false;
        FB.Init(SetInit, OnHideUnity);
    }

    // Use this for initialization
    private void Start() {

    }

    // Update is called once per frame
    private void Update() {

    }

    private void SetInit() {
        enabled = true; // "enabled" is a property inherited from MonoBehaviour

        // A session left from an earlier run skips the login dialog and goes straight to loading
        // data.
        if (FB.IsLoggedIn) {
            Util.Log("Already logged in");
            OnLoggedIn();
        }
    }

    private void OnHideUnity(bool isGameShown) {

    }

    public void ConnectToFacebook() {
        // The loading indicator shown here is hidden again in PopulateFBInfo, or in LoginCallback when the login fails.
        FB.Login("public_profile, email,user_friends, publish_actions", LoginCallback);
        mainMenuController.loadingGameObject.SetActive(true);
    }

    private void LoginCallback(FBResult result) {
        Util.Log("LoginCallback");
        if (FB.IsLoggedIn) {
            OnLoggedIn();
        } else {
            mainMenuController.loadingGameObject.SetActive(false);
        }
    }

    private void OnLoggedIn() {
        Util.Log("Logged in. ID: " + FB.UserId);

        // Reqest player info and profile picture
        FB.API(meQueryString, HttpMethod.GET, APICallback);
        LoadPictureAPI(Util.GetPictureURL("me", 128, 128), MyPictureCallback);
        QueryScores();
    }

    private void APICallback(FBResult result) {
        userNameLabelGameObject = GameObject.Find("UserNameLabel");
        userNameLabel = userNameLabelGameObject.GetComponent("UILabel") as UILabel;
        // On error the message is shown in the name label and the same query is sent again, with
        // no limit on attempts.
        if (result.Error != null) {
            userNameLabel.text = result.Error;
            FB.API(meQueryString, HttpMethod.GET, APICallback);
            return;
        }

        profile = Util.DeserializeJSONProfile(result.Text);
        // Setting Username here is half of the condition tested in checkIfUserDataReady.
        FBInfoManager.Username = profile["first_name"];
        friends = Util.DeserializeJSONFriends(result.Text);
        userNameLabel.text = FBInfoManager.Username;
        checkIfUserDataReady();
    }

    private void MyPictureCallback(Texture texture) {
        Util.Log("MyPictureCallback");
        // A failed download yields a null texture here, which restarts the whole two-step picture
        // load.
        if (texture == null) {
            LoadPictureAPI(Util.GetPictureURL("me", 128, 128), MyPictureCallback);
            return;
        }
        FBInfoManager.UserTexture = texture;
        haveUserPicture = true;
        checkIfUserDataReady();
    }

    private void ScoresCallback(FBResult result) {
        // Responses that arrive once the GroundRunner scene is loaded are dropped, so no
        // leaderboard rows are built there.
        if (Application.loadedLevelName == "GroundRunner") {
            return;
        }
        Util.Log("ScoresCallback");
        if (result.Error != null) {
            Util.LogError(result.Error);
            return;
        }
        scores = new List<object>();
        List<object> scoresList = Util.DeserializeScores(result.Text);
        for (int i = 0; i < scoresList.Count; i++) {
            Dictionary<string, object> entry = (Dictionary<string, object>)scoresList[i];

            Dictionary<string, object> user = (Dictionary<string, object>)entry["user"];
            string userId = (string)user["id"];

            // Phase out local user score cheating check
            if (string.Equals(userId, FB.UserId)) {
                // If the local score beats the server's, e.g. server 120 and local 150, the entry
                // is rewritten to 150 and HighScore becomes 150; otherwise the server value is
                // used for both.
                int serverScore = getScoreFromEntry(entry);
                Util.Log("Local players score on server is " + serverScore);
                if (serverScore < FBInfoManager.Score) {
                    Util.Log("Locally overriding with just acquired score: " + FBInfoManager.Score);
                    serverScore = FBInfoManager.Score;
                }

                // Stored as a string; getScoreFromEntry still reads it because Convert.ToInt32
                // accepts strings as well as numbers.
                entry["score"] = serverScore.ToString();
                FBInfoManager.HighScore = serverScore;
            }

            scores.Add(entry);

            GameObject newRow = (GameObject)Instantiate(profilePrefab.gameObject);
            newRow.transform.parent = leaderBoard.transform;
            newRow.transform.localScale = Vector3.one;
            // Rows step down 100 units each: with firstYPosition 200 the third row (i = 2) sits at
            // 0.
            newRow.transform.localPosition = new Vector3(0, firstYPosition - (i * 100), 0);
            ProfileDetails pd = newRow.GetComponent<ProfileDetails>();
            // Rank follows the order the server returned; the sort below reorders only the scores
            // list, not these rows.
            pd.rankLabel.text = (i + 1).ToString();
            pd.nameLabel.text = (string)user["name"];
            pd.scoreLabel.text = getScoreFromEntry(entry) + string.Empty;
            // The delegate captures this row's pd, so each picture lands on its own row; a null
            // texture leaves that row's picture unchanged.
            LoadPictureAPI(Util.GetPictureURL(userId, 128, 128), delegate(Texture pictureTexture) {
                if (pictureTexture != null) {
                    pd.picTexture.mainTexture = pictureTexture;
                }
            });
        }

        // Sort scores by highest first!
        scores.Sort(delegate(object firstObj, object secondObj) {
            // Negating the comparison sorts highest first: for scores 50 and 80 the result is
            // -(-1) = 1, so 80 is placed before 50.
            return -getScoreFromEntry(firstObj).CompareTo(getScoreFromEntry(secondObj));
        });
    }

    private void QueryScores() {
        FB.API("/app/scores?fields=score,user.limit(20)", HttpMethod.GET, ScoresCallback);
    }

    private int getScoreFromEntry(object obj) {
        Dictionary<string, object> entry = (Dictionary<string, object>)obj;
        return Convert.ToInt32(entry["score"]);
    }

    private void checkIfUserDataReady() {
        // Whichever of the profile and picture callbacks finishes second triggers PopulateFBInfo.
        if (haveUserPicture && !string.IsNullOrEmpty(FBInfoManager.Username))
            PopulateFBInfo();
    }

    private IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback) {
        WWW www = new WWW(url);
        yield return www;
        callback(www.texture);
    }

    private void LoadPictureAPI(string url, LoadPictureCallback callback) {
        FB.API(url, HttpMethod.GET,
        result => {
            // On error the callback is never invoked, so the caller receives neither a texture nor
            // null.
            if (result.Error != null) {
                return;
            }
            string imageUrl = Util.DeserializePictureURLString(result.Text);
            StartCoroutine(LoadPictureEnumerator(imageUrl, callback));
        });
    }
    private void PopulateFBInfo() {
        imageTextureGameObject = GameObject.Find("PicTexture");
        profilePicTexture = imageTextureGameObject.GetComponent("UITexture") as UITexture;
        profilePicTexture.mainTexture = FBInfoManager.UserTexture;
        // Hide loading gameobject
        mainMenuController.loadingGameObject.SetActive(false);
        // Switches the menu to its logged-in layout.
        mainMenuController.SetFBLayout(true);
    }

}
