/*
 * Keeps the background layers fed with pieces and rebuilds them when the environment changes. A
 * single instance registers itself in Awake. When a layer's "FirstMarker" reaches its trigger, it
 * may flip the current environment between forest and desert with a 50% roll, and then it destroys
 * that marker. Platform markers reaching the trigger ask GameController for a new platform piece.
 * ErasePlatformsThenGenerate is called from outside, from SeparateTrigger on "ChangeBG". It
 * updates the platform sprites, throws away every background piece and lays four fresh pieces end
 * to end for the current environment. The GameController fields it changes, currentEnv,
 * isBGTransitioning and shouldGenerateTransPlatform, are shared with the rest of the game.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformSpawner : MonoBehaviour
{	
		public GameController gameControl;
		/// <summary>
		/// Singleton access, used by SeparateTrigger to call ErasePlatformsThenGenerate.
		/// </summary>
		public static PlatformSpawner Instance { get; private set; }
		float previousOffset = 0f;
	
		// Use this for initialization
		void Start ()
		{

		}

		/// <summary>
		/// Keeps the first spawner it sees as Instance and destroys the GameObject of any later
		/// duplicate.
		/// </summary>
		void Awake ()
		{
				if (Instance != null && Instance != this) {
						Destroy (this.gameObject);
				} else {
						Instance = this;
				}
		}

		// Update is called once per frame
		void Update ()
		{
		}

		void OnTriggerEnter (Collider other)
		{	
				// Both platform markers and fly triggers request exactly one new platform piece
				// each time they enter.
				if (other.name == "MarkerPlatform" || other.name == "FlyTrigger") {
						gameControl.AddPlatformPiece ();
				}

				if (other.name == "SafeMarker") {
				}
			
			
				// for each bg layer
				foreach (BGLayer bg in gameControl.bgLayers) {
						// Only a "FirstMarker" whose parent carries this layer's tag is handled,
						// and the break after it stops at the first layer that matches.
						if (other.name == "FirstMarker" && other.transform.parent.tag == bg.tagName) {
								// get the right piece
								GameObject prevPiece = bg.bgPieces [bg.bgPieces.Count - 1];
								
								bool changeEnv = false;
								
								// A switch is only considered when the data holder exists, no
								// transition is already running, the game is not a tweaker game
								// and enough distance has passed since the last transition.
								if (DataHolder.Instance != null && !gameControl.isBGTransitioning && !DataHolder.Instance.isTweakerGame && gameControl.distSinceBGTransition > gameControl.minDistToBGTransition) {
										switch (gameControl.currentEnv) {
										case GameController.CurrentEnvironment.FOREST:
												// Random.Range with ints excludes the upper bound,
												// so chance is 0 to 99 and values 50 to 99 switch
												// the environment, which is 50 of 100 outcomes.
												int chance = Random.Range (0, 100);
												if (chance >= 50) {
														gameControl.currentEnv = GameController.CurrentEnvironment.DESERT;
														print("DESERT!");
														changeEnv = true;
												}
												break;
												
										case GameController.CurrentEnvironment.DESERT:
												int chance2 = Random.Range (0, 100);
												if (chance2 >= 50) {
														gameControl.currentEnv = GameController.CurrentEnvironment.FOREST;
														print("FOREST!");
														changeEnv = true;
												}
	
												break;
										}
								}
				
								CourseInfo[] nextChoices = null;
				
								// randomly instantiate under current env
								switch (gameControl.currentEnv) {
								case GameController.CurrentEnvironment.FOREST:
										nextChoices = bg.bgForestPiecePrefabs;
										break;
		
								case GameController.CurrentEnvironment.DESERT:
										nextChoices = bg.bgDesertPiecePrefabs;
										break;
								}
								
								// A non-negative forceBGPieceIdx replaces the random pick. It must
								// then be a valid index into both the forest and desert arrays.
								int nextPieceIdx = Random.Range (0, nextChoices.Length);
		
								if (bg.forceBGPieceIdx >= 0) {
										nextPieceIdx = bg.forceBGPieceIdx;
								}
								CourseInfo nextPiece = nextChoices [nextPieceIdx];
								
								// set change variable
								if (changeEnv) {
										// These flags only go on when the roll above actually
										// changed the environment. SeparateTrigger clears
										// isBGTransitioning again on "SafeMarker".
										gameControl.isBGTransitioning = true;
										gameControl.shouldGenerateTransPlatform = true;
								}

								// Destroying the marker stops the same piece from being handled
								// again.
								Destroy (other.gameObject);
								break;
						}
				}
		}

		/// <summary>
		/// Handles a layer's "FirstMarker" that is already overlapping and so raised no enter
		/// event, sending it through the same path as OnTriggerEnter.
		/// </summary>
		void OnTriggerStay (Collider other)
		{
				foreach (BGLayer bg in gameControl.bgLayers) {
						if (other.name == "FirstMarker" && other.transform.parent.tag == bg.tagName) {
								OnTriggerEnter (other);
								break;
						}
				}
		}
	
		public void ErasePlatformsThenGenerate ()
		{
		// Layer index 0 stands for forest and 1 for desert, and any other environment leaves the
		// previous value unchanged.
		if(gameControl.currentEnv == GameController.CurrentEnvironment.FOREST)
		{
			gameControl.currentNewLayerInUse = 0;
		}
		
		if(gameControl.currentEnv == GameController.CurrentEnvironment.DESERT)
		{
			gameControl.currentNewLayerInUse = 1;
		}

		// update all platforms' sprites
		for(int ctr = 0; ctr < gameControl.activePlatforms.Count; ++ctr)
		{
			gameControl.activePlatforms[ctr].GetComponent<CourseInfo>().UpdatePlatformPieceSprites();
		}
		
				foreach (BGLayer bg in gameControl.bgLayers) {
						Transform oldParent = null;
						// Each old piece is first moved 10000 units up, because Destroy only takes
						// effect at the end of the frame and this hides it at once.
						for (int ctr = 0; ctr < bg.bgPieces.Count; ++ctr) {
								// erase layers
								bg.bgPieces [ctr].transform.localPosition = new Vector3 (bg.bgPieces [ctr].transform.localPosition.x, 	
				                                                         bg.bgPieces [ctr].transform.localPosition.y + 10000f,
				                                                         bg.bgPieces [ctr].transform.localPosition.z);
								// The parent of the first old piece becomes the parent of the new
								// pieces. If the layer had no pieces, oldParent stays null and the
								// new pieces land at the scene root.
								if (oldParent == null) {
										oldParent = bg.bgPieces [ctr].transform.parent;
								}

								Destroy (bg.bgPieces [ctr]);
						}
						bg.bgPieces = new List<GameObject> ();

		
								GameObject prevNewPlatform = null;

										// Builds four pieces in a row. The first goes at local x
										// -1000, and each later one starts at the previous piece's
										// x plus that piece's courseWidth. With widths of 20 that
										// gives -1000, -980, -960 and -940.
										for (int piecectr = 0; piecectr < 4; ++piecectr) {
						
												CourseInfo[] nextChoices = null;
						
												// randomly instantiate under current env
												switch (gameControl.currentEnv) {
												case GameController.CurrentEnvironment.FOREST:
														nextChoices = bg.bgForestPiecePrefabs;
														break;
						
												case GameController.CurrentEnvironment.DESERT:
														nextChoices = bg.bgDesertPiecePrefabs;
														break;
												}
						
												int nextPieceIdx = Random.Range (0, nextChoices.Length);
						
												if (bg.forceBGPieceIdx >= 0) {
														nextPieceIdx = bg.forceBGPieceIdx;
												}
												CourseInfo nextPiece = nextChoices [nextPieceIdx];
						
												Vector3 newPos = new Vector3 (-1000f, 0f, 0f);
						
												if (piecectr != 0) {
														prevNewPlatform = bg.bgPieces [bg.bgPieces.Count - 1];
														newPos = prevNewPlatform.transform.localPosition;
												}
						
												// INSTANTIATE
												GameObject platform = (GameObject)Instantiate (nextPiece.gameObject);
												platform.transform.parent = oldParent;
												platform.transform.localScale = new Vector3 (nextPiece.transform.localScale.x,
											                                             nextPiece.transform.localScale.y,
											                                             nextPiece.transform.localScale.z);
						
												if (piecectr != 0) {
						
														CourseInfo prevInfo = prevNewPlatform.GetComponent<CourseInfo>();

														platform.transform.localPosition = new Vector3 (prevNewPlatform.transform.localPosition.x
									                                                 	    + prevInfo.courseWidth,
									                                                        prevNewPlatform.transform.localPosition.y,
									                                                        prevNewPlatform.transform.localPosition.z);
												} else {
														platform.transform.localPosition = newPos;
												}
						
												bg.bgPieces.Add (platform);
										}
					
				
						// The last piece laid becomes the layer's rightmost piece.
						bg.rightmostBGPiece = bg.bgPieces [bg.bgPieces.Count - 1];
			
				}
		}
}
