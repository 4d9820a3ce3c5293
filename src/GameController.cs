/*
 * Holds the state of one run and moves the course along. In the GAME state, Update slides every
 * active platform left by runSpeed × deltaTime each frame and adds the same step to distance and
 * distSinceBGTransition. AddPlatformPiece appends the next platform flush against the last one.
 * When a transition is due it uses the current environment's transition platform; otherwise it
 * picks a random prefab. Other scripts flip flags and counters through the small setters, and
 * EndGame stops the run and turns distance into the score.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameController : MonoBehaviour {
	public enum GameStates {GAME, GAMEOVER};
	public enum CharacterActions {IDLE, RUN, JUMP, FALLING, DEAD, HIT};
	public enum CurrentEnvironment {FOREST, DESERT};
	public enum PowerupState {NONE, MAGNET, BOOST};
	public enum MagnetState {OFF, ON};
	public enum ShieldState {OFF, ON};

	public GameStates currentState;
	public CharacterActions currentCharAction;
	public CurrentEnvironment currentEnv;
	public CurrentEnvironment lastGeneratedEnv;
	public PowerupState currentPowerupState;
	public MagnetState magnetState;
	public ShieldState shieldState;

	public GameObject character;
	public BGLayer[] bgLayers;
	public List<GameObject> activePlatforms;
	public CourseInfo[] forestPlatformPrefabs;
	public CourseInfo[] desertPlatformPrefabs;
	public CourseInfo forestTransitionPlatform;
	public CourseInfo desertTransitionPlatform;
	public HazardPrefabsHolder hazardPrefabsHolder;

	public Sprite[] basicTileSprites;
	public Sprite[] edgeLeftTileSprites;
	public Sprite[] edgeRightTileSprites;
	public Sprite[] edgeSoloTileSprites;
	public Sprite[] edgeLeftStrTileSprites;
	public Sprite[] edgeRightStrTileSprites;
	public Sprite[] edgeSoloStrTileSprites;
	public Sprite[] leftRampTileSprites;
	public Sprite[] moundTileSprites;
	public Sprite[] moundCornerLeftSprites;
	public Sprite[] moundCornerRightSprites;
	public Sprite[] rightRampTileSprites;
	public Sprite[] halfMoundTileSprites;
	public int currentNewLayerInUse;

	public float runSpeed;
	public float distance;
	public float distSinceBGTransition;
	public float minDistToBGTransition;
	public bool isBGTransitioning;
	public bool shouldGenerateTransPlatform;
	public bool safeMarker;

	public bool isJumping;
	public bool currJumpRight;
	public bool needsDoubleJump;
	public float jumpControlSpeed;
	public Vector3 OriginalScale;
	public Vector3 MinimizeLeftRampScale;
	public Vector3 MinimizeRightRampScale;

	public int coins;
	public List<GameObject> coinsInUse;
	public float shieldTimer;
	public bool isInvulnerable;
	public bool isFlying;
	public bool isFallingDead;
	public float tempGroundedLowPoint;
	public bool didGetMysteryBox;
	public bool isDoneGeneratingMysteryBox;

	public int fallZoneIdx;
	public CourseInfo gapCi;
	public CourseInfo lastTouchedCourseInfo;
	public float obsPoint;

	void Start () {
		currentState = GameStates.GAME;
		currentCharAction = CharacterActions.RUN;
	}

	// Update is called once per frame
	void Update () {
		if(currentState == GameStates.GAME)
		{
			// Example: runSpeed 100 and deltaTime 0.02 give a step of 2, so each platform moves 2
			// units left and distance rises by 2. Nothing advances while the state is GAMEOVER.
			float step = runSpeed * Time.deltaTime;
			foreach(GameObject platform in activePlatforms)
			{
				platform.transform.Translate(-step, 0, 0);
			}
			distance += step;
			distSinceBGTransition += step;

			// The shield only counts down during GAME, and it is switched off once the timer
			// reaches zero or below.
			if(shieldState == ShieldState.ON)
			{
				shieldTimer -= Time.deltaTime;
				if(shieldTimer <= 0)
				{
					onShieldPowerUpTimerStop();
				}
			}
		}
	}

	public void AddPlatformPiece()
	{
		// Precondition: activePlatforms must hold at least one platform, otherwise the index Count
		// - 1 is out of range.
		GameObject lastPlatform = activePlatforms[activePlatforms.Count - 1];
		CourseInfo nextPiece = null;

		// A due transition is used once. Clearing the flag here makes the next call go back to
		// random platforms, and safeMarker records that a transition platform was placed.
		if(shouldGenerateTransPlatform)
		{
			nextPiece = (currentEnv == CurrentEnvironment.DESERT) ? desertTransitionPlatform : forestTransitionPlatform;
			shouldGenerateTransPlatform = false;
			safeMarker = true;
		}
		else
		{
			CourseInfo[] nextChoices = (currentEnv == CurrentEnvironment.DESERT) ? desertPlatformPrefabs : forestPlatformPrefabs;
			// The integer Random.Range excludes its maximum, so any index from 0 to Length - 1 can
			// be picked. The array must not be empty.
			nextPiece = nextChoices[Random.Range(0, nextChoices.Length)];
		}

		GameObject platform = (GameObject)Instantiate(nextPiece.gameObject);
		// The new platform shares the parent of the last one and sits at that platform's x plus
		// its courseWidth. Example: last at x -30 with width 500 puts the new one at 470, at the
		// same y and z.
		platform.transform.parent = lastPlatform.transform.parent;
		platform.transform.localPosition = new Vector3(lastPlatform.transform.localPosition.x + lastPlatform.GetComponent<CourseInfo>().courseWidth, lastPlatform.transform.localPosition.y, lastPlatform.transform.localPosition.z);
		activePlatforms.Add(platform);

		CourseInfo info = platform.GetComponent<CourseInfo>();
		// Obstacle points and tile sprites are set only after the platform is placed and listed.
		info.UpdateObstaclePoints(this);
		info.UpdatePlatformPieceSprites();
		lastGeneratedEnv = currentEnv;
	}

	public bool IsCharBoosting()
	{
		return currentPowerupState == PowerupState.BOOST;
	}

	public bool IsShielding()
	{
		return shieldState == ShieldState.ON;
	}

	public bool IsCharInvul()
	{
		return isInvulnerable;
	}

	public void SetFallingDead(bool isDead)
	{
		isFallingDead = isDead;
	}

	public void SetTempGroundedLowPoint(float lowPoint)
	{
		tempGroundedLowPoint = lowPoint;
	}

	public void SwitchToJetpack()
	{
		isFlying = true;
	}

	public void SwitchToGround()
	{
		isFlying = false;
	}

	public void AddCoin()
	{
		coins++;
	}

	public void LoadMagnetAndCoins()
	{
		magnetState = MagnetState.ON;
		// Calling this again adds every platform's coins to coinsInUse a second time.
		foreach(GameObject platform in activePlatforms)
		{
			coinsInUse.AddRange(platform.GetComponent<CourseInfo>().coinsInCourse);
		}
	}

	public void onShieldPowerUpTimerStop()
	{
		shieldState = ShieldState.OFF;
		shieldTimer = 0;
	}

	/// <summary>
	/// Cause 1 sets DEAD and cause 2 sets HIT; any other cause leaves the current action unchanged.
	/// </summary>
	public void EndGame(int cause)
	{
		currentState = GameStates.GAMEOVER;
		if(cause == 1)
		{
			currentCharAction = CharacterActions.DEAD;
		}
		if(cause == 2)
		{
			currentCharAction = CharacterActions.HIT;
		}

		// The cast drops the fraction, so a distance of 1234.9 scores 1234. DataHolder.Instance
		// must exist, and the highscore only rises.
		FBInfoManager.Score = (int)distance;
		if(FBInfoManager.Score > DataHolder.Instance.playerLocalHighscore)
		{
			DataHolder.Instance.playerLocalHighscore = FBInfoManager.Score;
		}
	}
}
