/*
 * Turns the player's trigger contacts into GameController state. OnTriggerEnter checks the entered
 * collider's name or tag against each case in turn. Ramp and fall-zone triggers start a jump: they
 * set isJumping, clear the powerup, register the course's coins and restart a course animation.
 * The matching deactivate triggers clear isJumping and restore the bike scale. Magnet and
 * mystery-box contacts grant or mark powerups, and obstacles either use up an active shield or end
 * the run through HitObject.
 */
using UnityEngine;

public class CharacterObject : MonoBehaviour {

	public GameController gameControl;
	public Transform talroTorBike;
	public TalroTorAnimationContrller talrotorAnimationController;
	public GameObject coinToInstance;
	public GameObject coinParent;
	private Vector3 coinPos;
	private Vector3 parentPos;
	private Transform parentTransform;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}


	public void OnTriggerStay(Collider other)
	{
	}
	
	void OnCollisionEnter(Collision collision)
	{

		print ("collided: " + collision.collider.name);
	}

	public void OnTriggerEnter(Collider other)
	{
		//----------------------> DESERT LEFT RAMP START CODE
		if(other.name == "JumpLeftActivate" && !gameControl.isJumping)
		{
			// Searches the trigger and its ancestors for the CourseInfo whose coins and Animation
			// this jump uses.
			CourseInfo ci = other.transform.GetComponentInParent<CourseInfo>();
			
			gameControl.currentPowerupState = GameController.PowerupState.NONE;
			gameControl.isJumping = true;
			
			AudioController.Instance.PlayViaBasicSFX(4);
			
			for(int i = 0; i < ci.coinsInCourse.Count; ++i)
			{
				UniversalSpriteAnimator bounceAnimator = ci.coinsInCourse[i].GetComponentInChildren<UniversalSpriteAnimator>();
				bounceAnimator.Stop();
				bounceAnimator.speed = 1.35f;
				gameControl.coinsInUse.Add(ci.coinsInCourse[i]);
				bounceAnimator.Play();
			}
						
			BoxCollider bc = other.GetComponent<BoxCollider>();
			// Disabling the activation collider keeps it from starting the same jump again while
			// the player still overlaps it.
			bc.enabled = false;
			
			Animation anim = ci.transform.GetComponent<Animation>();
			// Rewinding, sampling and stopping before Play makes the clip restart from its first
			// frame even if it is already playing or has finished.
			anim["JumpLeft"].time = 0;
			anim.Rewind("JumpLeft");
			anim.Sample();
			anim.Stop();
			anim.Play("JumpLeft");
			
			gameControl.currJumpRight = false;
			
			// The bike keeps this ramp scale until a deactivate trigger restores OriginalScale.
			talroTorBike.localScale = gameControl.MinimizeLeftRampScale;
		}
		
		if(other.name == "JumpLeftDeactivate")
		{
			gameControl.isJumping = false;
			talroTorBike.localScale = gameControl.OriginalScale;
		}
		//----------------------> DESERT LEFT RAMP END CODE
		
		
		
		//----------------------> DESERT RIGHT RAMP START CODE
		if(other.name == "JumpRightActivate" && !gameControl.isJumping)
		{
			CourseInfo ci = other.transform.GetComponentInParent<CourseInfo>();
			
			gameControl.currentPowerupState = GameController.PowerupState.NONE;
			gameControl.isJumping = true;
			
			AudioController.Instance.PlayViaBasicSFX(4);
			
			for(int i = 0; i < ci.coinsInCourse.Count; ++i)
			{
				UniversalSpriteAnimator bounceAnimator = ci.coinsInCourse[i].GetComponentInChildren<UniversalSpriteAnimator>();
				bounceAnimator.Stop();
				bounceAnimator.speed = 1.35f;
				gameControl.coinsInUse.Add(ci.coinsInCourse[i]);
				bounceAnimator.Play();
			}
						
			BoxCollider bc = other.GetComponent<BoxCollider>();
			bc.enabled = false;
			
			Animation anim = ci.transform.GetComponent<Animation>();
			
			anim.Rewind("JumpRight");
			anim.Sample();
			
			anim.Stop();
			
			anim.Play("JumpRight");
			
			// currJumpRight records the ramp direction: left ramps set it false, right ramps set
			// it true.
			gameControl.currJumpRight = true;

			talroTorBike.localScale = gameControl.MinimizeRightRampScale;
		}

		if(other.name == "JumpRightDeactivate")
		{
			gameControl.isJumping = false;
			talroTorBike.localScale = gameControl.OriginalScale;
		}


		if (other.name == "targetCircle") {
			// The course sits two levels above the target circle. With the magnet on, a mystery
			// box that is not yet hit is marked hit, so the sound plays only once per box.
			CourseInfo tempCourse = other.transform.parent.parent.gameObject.GetComponent<CourseInfo>();

			Animation courseAnim = tempCourse.transform.GetComponent<Animation>();

			courseAnim.CrossFade("UnityTarget");

			if (gameControl.magnetState == GameController.MagnetState.ON && tempCourse.mysteryBox.GetComponent<MysteryBoxAnimController>().isHit == false)
			{
				AudioController.Instance.PlayViaBasicSFX(10);
				MysteryBoxAnimController m = tempCourse.mysteryBox.GetComponent<MysteryBoxAnimController>();
				m.isHit = true;
			}
		}

		//----------------------> DESERT RIGHT RAMP END CODE

		//old magnet trigger

		if(other.tag == "Magnet")
		{
			AudioController.Instance.PlayViaBasicSFX(7);

			GameObject cp = other.transform.parent.parent.gameObject;
			CourseInfo ci = cp.GetComponent<CourseInfo>();
			ci.magnetInCourse = false;
			
			Destroy (cp);
			gameControl.currentPowerupState = GameController.PowerupState.MAGNET;
			gameControl.LoadMagnetAndCoins();
			
		}

		
		
		// ------------------------------> FALL ZONES START CODE	
		if(other.name == "FallZone")
		{
			//Set the current fall zone
			CourseInfo ci = other.transform.parent.GetComponent<CourseInfo>();
		
			bool currentFallZone = false;
			
			// Frame-count parity picks the zone's trigger height: even frames make the box 700
			// tall and odd frames make it 600, both centred 10 units up.
			if (Time.frameCount % 2 == 0)
			{
				currentFallZone = true;
			}
			
			//Collider
			BoxCollider col = other.GetComponent<BoxCollider>();
			
			if (currentFallZone)
			{
				col.center = new Vector3(0, 10f, 1);
				col.size = new Vector3(1, 700f, 0f);
			}
			else
			{
				col.center = new Vector3(0, 10f, 1);
				col.size = new Vector3(1, 600f, 0f);
			}
			
			//Set jump variables
			gameControl.currentPowerupState = GameController.PowerupState.NONE;
			// Unlike the ramps, a fall zone starts a jump even when isJumping is already set.
			gameControl.isJumping = true;
			
			AudioController.Instance.PlayViaBasicSFX(4);
			
			for(int i = 0; i < ci.coinsInCourse.Count; ++i)
			{
				UniversalSpriteAnimator bounceAnimator = ci.coinsInCourse[i].GetComponentInChildren<UniversalSpriteAnimator>();
				bounceAnimator.Stop();
				bounceAnimator.speed = 1.35f;
				gameControl.coinsInUse.Add(ci.coinsInCourse[i]);
				bounceAnimator.Play();
			}
			
			
			
			Animation anim = ci.transform.GetComponent<Animation>();
			float speed = 1.3f;
			
			// Range(0, 101) yields 0 to 100, so 20 of 101 values (about 19.8%) play nonJump at
			// speed 1.3, and the rest play a jump clip.
			int chance = Random.Range(0, 101);
			
			if(chance < 20)
			{
				anim[ "nonJump" ].time = 0;
   				anim[ "nonJump" ].speed = speed;
   				anim.Play("nonJump");
				speed = 0.9f;
			}
			else
			{
				// Yields 0 to 34, so 4 of 35 values (about 11.4%) pick JumpNewRight and the other
				// 31 pick JumpNew.
				int r = Random.Range(0, 35);
				
				if(r < 4)
				{
					anim.Rewind("JumpNewRight");
		   			anim.Sample();
					anim.Stop();
					anim.Play("JumpNewRight");
				}
				else
				{
					anim.Rewind("JumpNew");
		   			anim.Sample();
					anim.Stop();
					anim.Play("JumpNew");
				}
				
				speed = 1.25f;
			}
			
			//Controller animation speed
			gameControl.jumpControlSpeed = speed;
			
			anim.enabled = true;
		}
		
		if (other.name == "JumpLeftDeactivate")
		{
			talroTorBike.localScale = gameControl.OriginalScale;
			gameControl.isJumping = false;
		}
		
		if (other.name == "JumpNewDeactivate")
		{
			talroTorBike.localScale = gameControl.OriginalScale;
			gameControl.isJumping = false;
		}

		if(other.name == "Balloon45")
		{
			ObstacleObject oo = other.transform.GetComponent<ObstacleObject>();
			oo.isActivated = true;
		}
		
		// ------------------------------> FALL ZONES END CODE
		

		//Old Magnet Powerup and hit Mystery Box
		if (other.tag == "MagnetBox")
		{
			AudioController.Instance.PlayViaBasicSFX(10);

			// The course sits three levels above the MagnetBox collider.
			CourseInfo ci = other.transform.parent.parent.parent.gameObject.GetComponent<CourseInfo>();
			ci.mysteryBox.GetComponent<MysteryBoxAnimController>().isHit = true;
		}
		
		// SlopingGround is excluded even when tagged Obstacle, so it never counts as a hit.
		if((other.tag == "Obstacle" || other.tag == "Boulder") && other.name!="SlopingGround")
		{
			// An active shield absorbs one hit: it is switched off, its timer is stopped, and the
			// run continues.
			if(gameControl.shieldState == GameController.ShieldState.ON){
				AudioController.Instance.PlayViaBasicSFX(9);
				gameControl.shieldState = GameController.ShieldState.OFF;
				gameControl.onShieldPowerUpTimerStop();
			} else {
				HitObject(0, other);
			}
		}

	}

	public void OnTriggerExit(Collider other)
	{
		if(other.tag == "WaterCollider")
		{
			AudioController.Instance.StopLoopingSFX();
		}
	}

	/// <summary>
	/// Plays the hit sound, records the obstacle's height in obsPoint and picks a death sound from
	/// the collider parent's name. It ends the run only when type is 0.
	/// </summary>
	public void HitObject(int type, Collider other)
	{
		AudioController.Instance.StopLoopingSFX();
		AudioController.Instance.PlayViaBasicSFX(6);
		
		ObstacleObject oo = null;
		GameObject checkParent = other.gameObject;
		// Walks up from the collider's own object until an ObstacleObject is found, so the
		// collider may sit at any depth below the obstacle root.
		while(oo == null)
		{
			oo = checkParent.GetComponent<ObstacleObject>();
			checkParent = checkParent.transform.parent.gameObject;
		}
		gameControl.obsPoint = oo.obstacleParent.transform.position.y;
		
		if(other.transform.parent.name == "Monkey")
		{
			AudioController.Instance.PlayDeathSFX(0);
		}
		
		if(other.transform.parent.name == "Log" || other.transform.parent.name == "Stump")
		{
			AudioController.Instance.PlayDeathSFX(1);
		}
		
		if(other.transform.parent.name == "Tiger")
		{
			AudioController.Instance.PlayDeathSFX(2);
		}
		
		if(other.transform.parent.name == "Crater")
		{
			AudioController.Instance.PlayDeathSFX(3);
		}
		
		// Any parent name containing Boulder matches here, while every other death sound needs an
		// exact name; a name matching none plays no death sound.
		if(other.transform.parent.name.Contains("Boulder") || other.transform.parent.name == "Stone")
		{
			AudioController.Instance.PlayDeathSFX(4);
		}
		
		if(other.transform.parent.name == "Puddle")
		{
			AudioController.Instance.PlayDeathSFX(5);
		}
		
		if(other.transform.parent.name == "Boar")
		{
			AudioController.Instance.PlayDeathSFX(6);
		}
		
		if(other.transform.parent.name == "Snake")
		{
			AudioController.Instance.PlayDeathSFX(7);
		}
		
		if(type == 0)
		{
			gameControl.EndGame(2);
		}
	}

	void fnInstanceCoinAnim()
	{
		// Spawns a copy of coinToInstance named coinAnim under parentTransform at coinPos, with
		// uniform scale 31.45.
		GameObject coinGo = Instantiate (coinToInstance) as GameObject;
		coinGo.transform.parent = parentTransform;
		coinGo.transform.localPosition = coinPos;
		coinGo.name = "coinAnim";
		coinGo.transform.localScale = new Vector3(31.45f, 31.45f, 31.45f);
	}
}
