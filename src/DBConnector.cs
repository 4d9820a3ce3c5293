/*
 * Talks to a remote game service and stores its replies for the UI. DBConnector is a singleton
 * that survives scene loads, and Start begins a connectivity poll. CallJSP stores the mode and its
 * inputs in fields, then starts CallPage, which builds a query-string URL for that mode, posts it
 * through WebAsync and waits. A reply is parsed by UpdateResultText into DataBank.userData and
 * announced to receiver with UpdateResult. A failed request yields an error code and an
 * fnReceiveErrorMessage message. A call made before the previous reply arrives overwrites the
 * shared fields.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;

//sending parameters

/* Generic Input values */
// sId
// transType

/* Registraction and Verification values */ 
// transaction types:
/*
	4 	-	register for unsubscribed msisdns
	7 	-	accept for verification

*/

[System.Serializable]
public class DataBank
{
	/// <summary>
	/// Results of the latest call, which receiver reads after UpdateResult. resultBool carries over
	/// between calls, while the three other flags are reset for each reply.
	/// </summary>
	[System.Serializable]
	public class UserData
	{
		public string number;
		public bool resultBool;
		public string resultString;
		public string prizeInfo;

		public bool isInMultipleLogin;

		public bool countResources =  false;
		public string MINSubsStatus;

		public string gemsCount;
		public string coinsCount;

		public bool updateResourceCount = false;

		public string errorCode;
	}

	public UserData userData;

	public DataBank ()
	{
		userData = new UserData();
	}
}

public class DBConnector : MonoBehaviour {
	[HideInInspector]
	public DataBank dataBank;

	/// <summary>
	/// Set in Awake to the first instance; any later copy destroys its own object.
	/// </summary>
	public static DBConnector Instance{get; private set;}

	/// <summary>
	/// Receives SendMessage for both results and errors, so it must be assigned before a reply
	/// arrives.
	/// </summary>
	[HideInInspector]
	public GameObject receiver;
	[HideInInspector]
	public string deviceIdentifier;

	/// <summary>
	/// Read by CallPage to build the URL and by UpdateResultText to choose how to parse the reply.
	/// </summary>
	string curMode;

	string sId; //service id
	public string mobileNumber; //subscriber mobile number
	string code;
	string transType; //sample: transactionType=1

	string password; //service password
	string resend; // values: 0 - false, 1 - true

	string fbID;

	string resourcesMode;
	string gemsCount;
	string coinsCount;
	string bestDistance;

	string outputText;

	public bool isInternetConnected = false;

	public string serverUrl = "http://203.0.113.10";

	public UILabel errorLabel;
	
	private string[] tempData = new string[15];
	private int found = 0;
	private int tempCtr = 0;
	
	private char[] delimiterChars = { ',', '.', ':', '\t', '\n'};
	private string[] words;

	/// <summary>
	/// One WebAsync serves every call; its requestState and txt are read after its enumerator
	/// finishes.
	/// </summary>
	private WebAsync webAsync = new WebAsync();

	bool doneVerify = false;
	
	public void Start(){
		sId = "YOUR_SERVICE_ID";
		mobileNumber = string.Empty;
		code = string.Empty;
		transType = string.Empty;

		password = "YOUR_SERVICE_PASSWORD";
		resend = string.Empty;

		fbID = string.Empty;
		deviceIdentifier = SystemInfo.deviceUniqueIdentifier;
		StartCoroutine ("CheckConnection");
	}
	
	void Update(){
	
	}

	void Awake()
	{
		if(Instance != null && Instance != this)
		{
			Destroy(this.gameObject);
		}
		else
		{
			Instance = this;
			
			dataBank = new DataBank();
			DontDestroyOnLoad(this.gameObject);
		}
	}
	
	/// <summary>
	/// Requests a fixed page, then starts itself again after three seconds, so the poll keeps
	/// running. On an error the flag turns false only after the wait; on success it turns true
	/// before the wait.
	/// </summary>
	private IEnumerator CheckConnection() {
		WWW internet = new WWW("http://www.google.com");
		yield return internet;
		
		if (internet.isDone) {
			if (!string.IsNullOrEmpty(internet.error))
			{
				yield return new WaitForSeconds(3);
				isInternetConnected = false;
				StartCoroutine ("CheckConnection");
			}
			else
			{
				isInternetConnected = true;
				yield return new WaitForSeconds(3);
				StartCoroutine ("CheckConnection");
			}
		}
		
	}
	
	//functions that can be called by other classes
	public void CallJSP(string mode, string input1, string input2, string input3){
		// An unrecognised mode still starts CallPage, which sends the base URL with no parameters.
		curMode = mode;
		deviceIdentifier = SystemInfo.deviceUniqueIdentifier;

		switch(mode){
		case "REGISTER":
			mobileNumber = input1;
			resend = input2;
			dataBank.userData.number = input1;
			break;
			
		case "VERIFICATIONCODE":
			code = input1;
			break;
			
		case "VERIFYSUBSCRIPTION":
			// This mode and the ones below it read the number that a VERIFICATIONCODE call saved
			// to PlayerPrefs.
			mobileNumber = PlayerPrefs.GetString("UserMobileNumber");
			break;
			
		case "FETCHPRIZE":
			mobileNumber = PlayerPrefs.GetString("UserMobileNumber");
			break;
		case "UPDATERESOURCESCOUNT":
			mobileNumber = PlayerPrefs.GetString("UserMobileNumber");
			
			resourcesMode = input1;
			
			gemsCount = input2;
			coinsCount = input3;
			bestDistance = DataHolder.Instance.playerLocalHighscore.ToString();
			break;
		default:
			break;
		}
		
		StartCoroutine("CallPage");
	}

	private void UpdateResultText()
	{
		dataBank.userData.resultString = outputText;
		print("outputText: " + outputText);

		dataBank.userData.isInMultipleLogin = false;
		dataBank.userData.countResources = false;
		dataBank.userData.updateResourceCount = false;

		if(curMode.Equals("UPDATERESOURCESCOUNT")){
			// A reply containing OK sets updateResourceCount; any other reply is parsed as values
			// separated by '|'.
			if(outputText.Contains("OK")){
				print("CONTAINS OK");
				dataBank.userData.resultBool = true;
				dataBank.userData.countResources = false;
				dataBank.userData.updateResourceCount = true;
			} else{
				dataBank.userData.resultBool = outputText.Contains("|");
				dataBank.userData.countResources = true;
				string[] tempArr = outputText.Split('|');
				// The loop runs once per element except the last, always copying the first two
				// fields. For example, "12|340" gives gems 12 and coins 340, while a reply with no
				// '|' leaves both counts unchanged and resultBool false.
				for(int i = 0; i < tempArr.Length - 1; i++){
					dataBank.userData.gemsCount = tempArr[0];
					dataBank.userData.coinsCount = tempArr[1];
				}
			}
			this.receiver.SendMessage("UpdateResult");
			return;
		}

		if(curMode.Equals("FETCHPRIZE")){
			dataBank.userData.prizeInfo = outputText;
			
			// Any reply other than exactly "0" counts as a prize, and the raw text is kept in
			// prizeInfo.
			if(outputText.Equals("0")){
				dataBank.userData.resultBool = false;
			} else{
				dataBank.userData.resultBool = true;
			}
		}

		if(curMode.Equals("VERIFYSUBSCRIPTION")){
			// A reply matching none of these cases leaves resultBool at its previous value. A
			// reply containing 4/ then sets it to Subscribed, and one containing multiple also
			// raises the multiple-login flag.
			switch(outputText){
			case "0":
				dataBank.userData.resultBool = true;
				dataBank.userData.MINSubsStatus = "Started";
				break;
			case "1":
				dataBank.userData.resultBool = true;
				dataBank.userData.MINSubsStatus = "Ongoing";
				break;
			case "2":
				dataBank.userData.resultBool = false;
				dataBank.userData.MINSubsStatus = "Expired";
				break;
			case "3":
				dataBank.userData.resultBool = false;
				dataBank.userData.MINSubsStatus = "InsufLoad";
				break;
			case "returnee":
				dataBank.userData.resultBool = false;
				dataBank.userData.MINSubsStatus = "Returnee";
				break;
			}

			if(outputText.Contains("4/")){
				dataBank.userData.resultBool = true;
				dataBank.userData.MINSubsStatus = "Subscribed";
			}
			
			if(outputText.Contains("multiple")){
				dataBank.userData.isInMultipleLogin = true;
			}
			
		} else if(!curMode.Equals("FETCHPRIZE")){
			// These modes succeed on exactly "1" or on any text containing Success. A multiple
			// reply sets only the flag and leaves resultBool as it was.
			if(outputText.Equals("1")|| outputText.Contains("Success")){

				dataBank.userData.resultBool = true;
			} else if (outputText.Contains("multiple")){
				dataBank.userData.isInMultipleLogin = true;

			} else {
				print("@@@@@@@@@@@@@@@@@@@resultBool : "+dataBank.userData.resultBool);

				dataBank.userData.resultBool = false;
			}
		}

		this.receiver.SendMessage("UpdateResult");
	}

	//Connect to the jsp using this function
	private IEnumerator CallPage(){
		string url = string.Empty;

		// Resource updates go to a separate endpoint; every other mode uses the same page with a
		// mode-specific transType.
		if(curMode.Equals("UPDATERESOURCESCOUNT")) url = serverUrl + "/services/game/api/gems_coins.jsp";
		else url = serverUrl + "/services/game/api/input_alpha2.jsp";
		
		if(curMode.Equals("REGISTER")){
			print("REGISTER");
			transType = "4";
			url = url + "?number=" + mobileNumber + "&password=" + password + "&sId=" + sId + "&transType=" + transType + "&resend=" + resend + "&device_id=" + deviceIdentifier;
		} else if(curMode.Equals("VERIFICATIONCODE")){
			// Reuses the number saved by REGISTER and stores it in PlayerPrefs, so REGISTER must
			// come before VERIFICATIONCODE, and the later modes depend on this call.
			mobileNumber = dataBank.userData.number;
			PlayerPrefs.SetString("UserMobileNumber", mobileNumber);

			transType = "7";
			url = url + "?number=" + mobileNumber + "&password=" + password + "&sId=" + sId + "&transType=" + transType + "&code=" + code + "&device_id=" + deviceIdentifier;
		}
		else if(curMode.Equals("VERIFYSUBSCRIPTION")){
			transType = "3";
			sId = "YOUR_SERVICE_ID";
			password = "YOUR_SERVICE_PASSWORD";
			url = url + "?number=" + mobileNumber + "&password=" + password + "&sId=" + sId + "&transType=" + transType + "&device_id=" + deviceIdentifier;
		}
		else if(curMode.Equals("FETCHPRIZE")){
			transType = "1";
			url = url + "?number=" + mobileNumber + "&password=" + password + "&sId=" + sId + "&transType=" + transType + "&fbId=" + fbID + "&device_id=" + deviceIdentifier;
		} else if (curMode.Equals("UPDATERESOURCESCOUNT")){

			url = url + "?number=" + mobileNumber + "&mode=" + resourcesMode + "&gems=" + gemsCount + "&coins=" + coinsCount + "&score=" + bestDistance;
		}

		System.Net.WebRequest requestAnyURL = System.Net.WebRequest.Create(url);
		// All parameters travel in the query string; the POST has no body.
		requestAnyURL.Method = "POST";
		
		System.Collections.IEnumerator e = webAsync.GetResponse(requestAnyURL); 
		// Passing on each step of WebAsync's enumerator lets this coroutine wait for the response
		// without blocking the frame.
		while (e.MoveNext()) { 
			yield return e.Current; 
		} 
		
		Debug.Log ("ERROR MESSAGE : " + webAsync.requestState.errorMessage);
		if(string.IsNullOrEmpty(webAsync.requestState.errorMessage))	
		{
			outputText = webAsync.txt.Trim();
			print(outputText + " : THERE IS A CONTENT ==========================");
			UpdateResultText();

		}
		else
		{			
			string errorStr = string.Empty;
			// The code is the three characters after the first '(': "Error (404)" gives 404. A
			// message with no '(' or too few characters after it leaves errorCode empty.
			int codeStart = webAsync.requestState.errorMessage.IndexOf("(") + 1;
			if(codeStart > 0 && codeStart + 3 <= webAsync.requestState.errorMessage.Length)
				errorStr = webAsync.requestState.errorMessage.Substring(codeStart, 3);

			dataBank.userData.errorCode = errorStr;
			
			this.receiver.SendMessage("fnReceiveErrorMessage");
		}
		
		StopCoroutine("ErrorCheck");
	}
}
