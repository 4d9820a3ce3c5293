/*
 * Reacts to everything the player's trigger volume touches and turns it into game events on
 * GameController. Obstacles and animal heads end the run through HitObject unless the character is
 * invulnerable, boosting or shielding. Gaps mark the character as falling and record which gap was
 * entered. A "Deadzone" ends the run and raycasts upward to find the gap above. Coins, fly and
 * ground zones, mystery boxes and background markers each call their own handlers. Leaving a
 * "HazardPassedTrigger" adds to the per-hazard counts in DataHolder. The coin position fields are
 * written in OnTriggerEnter just before fnInstanceCoinAnim reads them.
 */
using UnityEngine;

public class SeparateTrigger : MonoBehaviour 
{
    public GameController gameControl;
    public Transform talroTorBike;
	public TalroTorAnimationContrller talrotorAnimationController;

		/// <summary>
		/// coinToInstance is the prefab spawned as the pickup animation. parentTransform and
		/// coinPos hold the collected coin's placement for that spawn.
		/// </summary>
		public GameObject coinToInstance, coinParent;
		private Vector3 coinPos, parentPos;
		private Transform parentTransform;

    // Use this for initialization
    void Start () 
    {			
    }
	
    // Update is called once per frame
    void Update () 
    {
				// Draws a blue ray 20000 units straight up from the character in the Scene view,
				// the same direction the Deadzone raycast uses.
				Debug.DrawRay(gameControl.character.transform.position, new Vector3(0f, 20000f, 0f), Color.blue);
    }

		/// <summary>
		/// Runs every physics step while overlapping. The DEAD and HIT checks keep an obstacle or
		/// head from ending the run again once the character is already dying or hit.
		/// </summary>
		public void OnTriggerStay(Collider other)
		{
				// remove trigger sa obstacle for monkey and venus para d nagkakaconflict hehe
				if (other.name != "HazardPassedTrigger" && other.transform.parent != null && other.transform.parent.tag == "Obstacle"  && !gameControl.IsCharInvul() && !gameControl.IsCharBoosting() && !gameControl.IsShielding()
				    && gameControl.currentCharAction != GameController.CharacterActions.DEAD && gameControl.currentCharAction != GameController.CharacterActions.HIT)
				{
				HitObject (0, other);
				}
				
				else if (other.name == ("VenusHead") || other.name == "SnakeHead" || other.name == "VultureHead") {
						if (!gameControl.IsCharInvul() && !gameControl.IsCharBoosting() && !gameControl.IsShielding() && gameControl.currentCharAction != GameController.CharacterActions.DEAD
						    && gameControl.currentCharAction != GameController.CharacterActions.HIT)
						{
								HitObject (0, other);
						}
				}
				
				// Falling is flagged even while boosting. Only when not boosting is the gap's
				// CourseInfo, on the trigger's parent, told to swap colliders and stored.
				if (other.name == "FallZone") {
						gameControl.SetFallingDead (true);
						
						if (!gameControl.IsCharBoosting()) {
								CourseInfo gapInfo = other.transform.parent.gameObject.GetComponent<CourseInfo> ();
								gapInfo.FlipFlopColliders (true);
								// The last fallZoneTriggers entry equal to this trigger sets
								// fallZoneIdx. When none match, the previous index is kept.
								for (int ctr = 0; ctr < gapInfo.fallZoneTriggers.Length; ++ctr) {
										if (gapInfo.fallZoneTriggers [ctr] == other.gameObject) {
												gameControl.fallZoneIdx = ctr;
										}
								}
								gameControl.gapCi = gapInfo;
								gameControl.lastTouchedCourseInfo = gapInfo;
								gameControl.SetFallingDead (true);
								// The temporary ground low point sits 1.25 above the trigger, so a
								// trigger at y = 2 gives 3.25.
								gameControl.SetTempGroundedLowPoint (other.transform.position.y + 1.25f);
								
						}
				}


				// Matches any name containing "FZTrigger" and does the same gap bookkeeping, but
				// sets falling only when not boosting.
				if(other.transform.name.Contains("FZTrigger"))
				{
						if (!gameControl.IsCharBoosting()) {
								CourseInfo gapInfo = other.transform.parent.gameObject.GetComponent<CourseInfo> ();
								gapInfo.FlipFlopColliders (true);
								for (int ctr = 0; ctr < gapInfo.fallZoneTriggers.Length; ++ctr) {
										if (gapInfo.fallZoneTriggers [ctr] == other.gameObject) {
												gameControl.fallZoneIdx = ctr;
										}
								}
								gameControl.gapCi = gapInfo;
								gameControl.lastTouchedCourseInfo = gapInfo;
								gameControl.SetFallingDead (true);
								gameControl.SetTempGroundedLowPoint (other.transform.position.y + 1.25f);
								
						}
				}
		}

		void OnCollisionEnter(Collision collision)
		{
				print("collided: " + collision.collider.name);
		}
	
    public void OnTriggerEnter(Collider other)
    {
				// needsDoubleJump stays true from entering a "ClearTrigger" until OnTriggerExit
				// clears it.
				if(other.name == "ClearTrigger")
				{
						gameControl.needsDoubleJump = true;
				}

				if (other.name == "FallZone") {
						gameControl.SetFallingDead (true);
						
						if (!gameControl.IsCharBoosting()) {
								CourseInfo gapInfo = other.transform.parent.gameObject.GetComponent<CourseInfo> ();
								gapInfo.FlipFlopColliders (true);
								for (int ctr = 0; ctr < gapInfo.fallZoneTriggers.Length; ++ctr) {
										if (gapInfo.fallZoneTriggers [ctr] == other.gameObject) {
												gameControl.fallZoneIdx = ctr;
										}
								}
								gameControl.gapCi = gapInfo;
								gameControl.lastTouchedCourseInfo = gapInfo;
								gameControl.SetFallingDead (true);
								gameControl.SetTempGroundedLowPoint (other.transform.position.y + 1.25f);
								
						}
				}
				
				if(other.transform.name.Contains("FZTrigger"))
				{
						if (!gameControl.IsCharBoosting()) {
								CourseInfo gapInfo = other.transform.parent.gameObject.GetComponent<CourseInfo> ();
								gapInfo.FlipFlopColliders (true);
								for (int ctr = 0; ctr < gapInfo.fallZoneTriggers.Length; ++ctr) {
										if (gapInfo.fallZoneTriggers [ctr] == other.gameObject) {
												gameControl.fallZoneIdx = ctr;
										}
								}
								gameControl.gapCi = gapInfo;
								gameControl.lastTouchedCourseInfo = gapInfo;
								gameControl.SetFallingDead (true);
								gameControl.SetTempGroundedLowPoint (other.transform.position.y + 1.25f);
								
						}
				}

				// Because the branches below are joined by else-if, a Deadzone hit skips the
				// obstacle, head, fly, ground and coin checks for this collider.
				if(other.tag == "Deadzone")
				{
						// play ded
						AudioController.Instance.StopLoopingSFX();
						AudioController.Instance.StopPowerupLoopSFX();
						AudioController.Instance.PlayViaBasicSFX(6);
						// The run is ended before the gap is looked up, and EndGame gets 1 here,
						// while HitObject passes 2.
						gameControl.EndGame(1);
						
						
						// get gap
						RaycastHit[] hits;
						// Casts up to 20000 units straight up from the character to find the
						// "FallZone" it fell through. Every FallZone hit goes through the block
						// below, so the last one processed wins.
						hits = Physics.RaycastAll (gameControl.character.transform.position, new Vector3 (0f, 1f, 0f), 20000f);
						
						foreach (RaycastHit hit in hits) {
								if (hit.collider.name == "FallZone") {
										CourseInfo gapInfo = hit.collider.transform.parent.gameObject.GetComponent<CourseInfo> ();
										gapInfo.FlipFlopColliders (true);
										// Unlike the trigger branches, this matches against the
										// gap's fallZones array, not fallZoneTriggers.
										for (int ctr = 0; ctr < gapInfo.fallZones.Length; ++ctr) {
												if (gapInfo.fallZones [ctr] == hit.collider.gameObject) {
														gameControl.fallZoneIdx = ctr;
												}
										}
										gameControl.gapCi = gapInfo;
										gameControl.lastTouchedCourseInfo = gapInfo;
										gameControl.SetFallingDead (true);
										// The low point is taken from the Deadzone's own height
										// plus 1.25, not from the FallZone hit.
										gameControl.SetTempGroundedLowPoint (other.transform.position.y + 1.25f);
								}
						}
				}
				
				// remove trigger sa obstacle for monkey and venus para d nagkakaconflict hehe
				else if (other.name != "HazardPassedTrigger" && other.transform.parent != null && other.transform.parent.tag == "Obstacle"  && !gameControl.IsCharInvul() && !gameControl.IsCharBoosting() && !gameControl.IsShielding())
				{
						// Any child of an "Obstacle"-tagged parent counts, except the
						// passed-trigger that is counted on exit.
						HitObject (0, other);
				}
				
				else if ((other.name == ("VenusHead") || other.name == "SnakeHead" || other.name == "VultureHead")
				         && !gameControl.IsCharInvul() && !gameControl.IsCharBoosting() && !gameControl.IsShielding()) {
						HitObject (0, other);
				}
				
				else if (other.tag == "Fly") {
						// Fly and ground zones switch the character's movement mode. Only one of
						// these branches runs for each collider.
						gameControl.SwitchToJetpack ();
				} else if (other.tag == "Ground") {
						gameControl.SwitchToGround ();
				}
				
				else if (other.transform.parent != null && other.transform.parent.tag == "Coin") {
						// Adds the coin and plays sound 3, then spawns the pickup animation where
						// the coin was.
						gameControl.AddCoin ();
						AudioController.Instance.PlayViaBasicSFX(3);

						// These must be set before fnInstanceCoinAnim, which reads them. The
						// animation goes under the coin's grandparent at the coin's local
						// position.
						parentTransform = other.transform.parent.parent;
						coinPos = other.transform.parent.localPosition;
						fnInstanceCoinAnim ();

						// The coin is moved 10000 units up instead of destroyed, which takes it
						// out of reach.
						other.transform.parent.localPosition = new Vector3(0f, 10000f, 0f);
				}
				
				// Starts the background rebuild for whatever environment is current at this
				// moment.
				if (other.name == "ChangeBG") {
						PlatformSpawner.Instance.ErasePlatformsThenGenerate ();
				}
				
				if (other.name == "SafeMarker") {
						// Reaching the safe marker ends the transition and restarts the distance
						// that PlatformSpawner compares with minDistToBGTransition.
						gameControl.safeMarker = false;
						
						gameControl.distSinceBGTransition = 0f;
						gameControl.isBGTransitioning = false;
						
						// reset obstacles
						if (other.transform.parent.parent.name.Contains ("desert")) {
								// The environment is read from the marker's grandparent name. The
								// match is case-sensitive, and names with neither word leave it
								// unchanged.
								gameControl.lastGeneratedEnv = GameController.CurrentEnvironment.DESERT;
								gameControl.currentEnv = GameController.CurrentEnvironment.DESERT;
						}
						
						if (other.transform.parent.parent.name.Contains ("forest")) {
								gameControl.lastGeneratedEnv = GameController.CurrentEnvironment.FOREST;
								gameControl.currentEnv = GameController.CurrentEnvironment.FOREST;
						}
						
						
						// Obstacles on every active platform are reset only after the environment
						// has been updated above.
						foreach (GameObject gP in gameControl.activePlatforms) {
								CourseInfo ci = gP.GetComponent<CourseInfo> ();
								ci.ResetAllObstacles ();
						}
				}

				if (other.transform.tag == "MysteryBox") 
				{
					AudioController.Instance.PlayViaBasicSFX(10);
						
						gameControl.didGetMysteryBox = true;
						gameControl.isDoneGeneratingMysteryBox = true;
						
						// The box's animator is looked up by type name and flagged as acquired.
						// The flags above tell GameController a box was taken.
						MysteryBoxAnimController anim = other.gameObject.GetComponent("MysteryBoxAnimController") as MysteryBoxAnimController;
						
						anim.acquiredBox = true;
				}
		}
	
    public void OnTriggerExit(Collider other)
    {
				if (other.name == "ClearTrigger") {
					gameControl.needsDoubleJump = false;
		}
		
		// Passed hazards are only counted outside tweaker games. Each known parent name increments
		// its own slot in currentRunHazardsList.
		if(other.transform.name == "HazardPassedTrigger" && !DataHolder.Instance.isTweakerGame)
		{
			DataHolder.Instance.currentRunHazards++;

			// CRATER
			if(other.transform.parent.name == "Crater")
			{
				// The slots are Crater 0, Puddle 1, Stump 2, Stone 3, Log 4, any name containing
				// Boulder 5, Tiger 6, Monkey 7, Boar 8 and Snake 9.
				DataHolder.Instance.currentRunHazardsList[0]++;
			}

			// LOG
			if(other.transform.parent.name == "Log")
			{
				DataHolder.Instance.currentRunHazardsList[4]++;
			}

			// MONKEY
			if(other.transform.parent.name == "Monkey")
			{
				DataHolder.Instance.currentRunHazardsList[7]++;
			}

			// PUDDLE
			if(other.transform.parent.name == "Puddle")
			{
				DataHolder.Instance.currentRunHazardsList[1]++;
			}

			// STONE
			if(other.transform.parent.name == "Stone")
			{
				DataHolder.Instance.currentRunHazardsList[3]++;
			}

			// STUMP
			if(other.transform.parent.name == "Stump")
			{
				DataHolder.Instance.currentRunHazardsList[2]++;
				// Stumps and boulders also feed their own jump counters besides the list slot.
				DataHolder.Instance.currentRunJumpBonfire++;
			}

			// BOULDER
			if(other.transform.parent.name.Contains("Boulder"))
			{
				DataHolder.Instance.currentRunHazardsList[5]++;
				DataHolder.Instance.currentRunJumpBoulder++;
			}

			// TIGER
			if(other.transform.parent.name == "Tiger")
			{
				DataHolder.Instance.currentRunHazardsList[6]++;
			}

			// BOAR
			if(other.transform.parent.name == "Boar")
			{
				DataHolder.Instance.currentRunHazardsList[8]++;
			}

			// SNAKE
			if(other.transform.parent.name == "Snake")
			{
				DataHolder.Instance.currentRunHazardsList[9]++;
			}
		}
    }

		/// <summary>
		/// Plays the hit sound, then finds the ObstacleObject that owns the collider. It checks the
		/// collider's own object first and then each ancestor in turn. The y position of that
		/// obstacle's spawn point is stored in obsPoint, and a death sound is chosen from the
		/// collider's parent name. Only type 0 ends the run, and every call shown passes 0.
		/// </summary>
		public void HitObject(int type, Collider other)
		{
			AudioController.Instance.StopLoopingSFX();
			AudioController.Instance.PlayViaBasicSFX(6);

			ObstacleObject ob = null;
			GameObject checkParent = other.gameObject;

			while(ob == null)
			{
				ob = checkParent.GetComponent<ObstacleObject>();
				checkParent = checkParent.transform.parent.gameObject;
			}

			gameControl.obsPoint = ob.obstacleParent.transform.position.y;

			// Death sounds by parent name are Monkey 0, Log or Stump 1, Tiger 2, Crater 3, Boulder
			// or Stone 4, Puddle 5, Boar 6 and Snake 7. A parent name matching none of these plays
			// no death sound.
			if (other.transform.parent.name == ("Monkey")) 
			{
				AudioController.Instance.PlayDeathSFX (0);
			}
			
			if (other.transform.parent.name == "Log" || other.transform.parent.name == "Stump")
			{
				AudioController.Instance.PlayDeathSFX (1);
			}
			
			if (other.transform.parent.name == ("Tiger"))
			{
				AudioController.Instance.PlayDeathSFX (2);
			}
			
			if (other.transform.parent.name == "Crater")
			{
				AudioController.Instance.PlayDeathSFX (3);
			}
			
			if (other.transform.parent.name.Contains ("Boulder") || other.transform.parent.name == "Stone")
			{
				AudioController.Instance.PlayDeathSFX (4);
			}
			
			if (other.transform.parent.name == "Puddle")
			{
				AudioController.Instance.PlayDeathSFX(5);
			}
			
			if (other.transform.parent.name == "Boar") 
			{
				AudioController.Instance.PlayDeathSFX (6);
			}
			
			if (other.transform.parent.name == "Snake") 
			{
				AudioController.Instance.PlayDeathSFX (7);
			}

			if(type == 0)
			gameControl.EndGame(2);
		}

		/// <summary>
		/// Spawns the coin pickup animation using parentTransform and coinPos from the coin branch
		/// of OnTriggerEnter, with a fixed uniform scale of 31.45.
		/// </summary>
		void fnInstanceCoinAnim()
		{
		GameObject instanceCoinAnim =  (GameObject) Instantiate(coinToInstance);
		instanceCoinAnim.transform.parent = parentTransform;
		instanceCoinAnim.transform.localPosition = coinPos;
		instanceCoinAnim.name = "coinAnim";
		instanceCoinAnim.transform.localScale = new Vector3 (31.45f, 31.45f, 31.45f);
		}
}
