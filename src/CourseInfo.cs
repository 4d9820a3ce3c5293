/*
 * Holds one course piece's layout data and keeps its tiles, colliders and obstacles in step with
 * the GameController. UpdateObstaclePoints should run first, because it stores the controller that
 * the other methods and Update read. It then gives the hazard prefab lists to every obstacle point
 * and resets the obstacles for the current environment. Each frame, Update makes the fall zones
 * solid while the character boosts, and it destroys the piece once it has scrolled far to the
 * left.
 */
using UnityEngine;
using System.Collections.Generic;

public class CourseInfo : MonoBehaviour {

	/// <summary>
	/// Width in local units; BGDestroyer and BGScroller place the next piece at this piece's x plus
	/// courseWidth.
	/// </summary>
	public float courseWidth;
	public List<ObstaclePoint> allObstaclePoints;
	public GameController gameControl;
	public GameObject mysteryBox;
	/// <summary>
	/// CharacterObject restarts these coins' bounce animators and adds them to coinsInUse whenever
	/// a jump starts on this course.
	/// </summary>
	public List<GameObject> coinsInCourse;
	/// <summary>
	/// Cleared when the player picks up this course's magnet.
	/// </summary>
	public bool magnetInCourse;
	public GameObject[] fallZones;
	public GameObject[] fallZoneTriggers;
	public GameObject[] continuePoints;
	public GameObject desertBG;
	public GameObject forestBG;
	
	//Sprite colliders
	public List<SpriteRenderer> basicTiles;
	public List<SpriteRenderer> edgeLeftTiles;
	public List<SpriteRenderer> edgeRightTiles;
	public List<SpriteRenderer> edgeSoloTiles;
	
	public List<SpriteRenderer> edgeLeftStrTiles;
	public List<SpriteRenderer> edgeRightStrTiles;
	public List<SpriteRenderer> edgeSoloStrTiles;
	
	public List<SpriteRenderer> leftRampTiles;
	public List<SpriteRenderer> moundTiles;
	public List<SpriteRenderer> moundCornerLeftTiles;
	public List<SpriteRenderer> moundCornerRightTiles;
	public List<SpriteRenderer> rightRampTiles;
	public List<SpriteRenderer> halfMoundTiles;

	/// <summary>
	/// Reskins every tile in the thirteen lists with the sprite at currentNewLayerInUse from the
	/// controller's matching array. Each of those arrays must have that index, and gameControl must
	/// already be set.
	/// </summary>
	public void UpdatePlatformPieceSprites()
	{
		foreach(SpriteRenderer tile in basicTiles)
		{
			tile.sprite = gameControl.basicTileSprites[gameControl.currentNewLayerInUse];
		}
		
		foreach(SpriteRenderer tile in edgeLeftTiles)
		{
			tile.sprite = gameControl.edgeLeftTileSprites[gameControl.currentNewLayerInUse];
		}
		
		foreach(SpriteRenderer tile in edgeRightTiles)
		{
			tile.sprite = gameControl.edgeRightTileSprites[gameControl.currentNewLayerInUse];
		}
		
		foreach(SpriteRenderer tile in edgeSoloTiles)
		{
			tile.sprite = gameControl.edgeSoloTileSprites[gameControl.currentNewLayerInUse];
		}
		
		//STR
		foreach(SpriteRenderer tile in edgeLeftStrTiles)
		{
			tile.sprite = gameControl.edgeLeftStrTileSprites[gameControl.currentNewLayerInUse];
		}
		
		foreach(SpriteRenderer tile in edgeRightStrTiles)
		{
			tile.sprite = gameControl.edgeRightStrTileSprites[gameControl.currentNewLayerInUse];
		}
		
		foreach(SpriteRenderer tile in edgeSoloStrTiles)
		{
			tile.sprite = gameControl.edgeSoloStrTileSprites[gameControl.currentNewLayerInUse];
		}
		
		foreach(SpriteRenderer tile in leftRampTiles)
		{
			tile.sprite = gameControl.leftRampTileSprites[gameControl.currentNewLayerInUse];
		}
		
		foreach(SpriteRenderer tile in moundTiles)
		{
			tile.sprite = gameControl.moundTileSprites[gameControl.currentNewLayerInUse];
		}
		
		foreach(SpriteRenderer tile in moundCornerLeftTiles)
		{
			tile.sprite = gameControl.moundCornerLeftSprites[gameControl.currentNewLayerInUse];
		}
		
		foreach(SpriteRenderer tile in moundCornerRightTiles)
		{
			tile.sprite = gameControl.moundCornerRightSprites[gameControl.currentNewLayerInUse];
		}
		
		foreach(SpriteRenderer tile in rightRampTiles)
		{
			tile.sprite = gameControl.rightRampTileSprites[gameControl.currentNewLayerInUse];
		}
		
		foreach(SpriteRenderer tile in halfMoundTiles)
		{
			tile.sprite = gameControl.halfMoundTileSprites[gameControl.currentNewLayerInUse];
		}
	}

	public void UpdateObstaclePoints(GameController controller)
	{
		// The controller must be stored first: ResetAllObstacles reads gameControl.currentEnv, and
		// Update skips the fall-zone work while gameControl is null.
		gameControl = controller;
		
		foreach(ObstaclePoint p in allObstaclePoints)
		{
			p.forestObstacles = gameControl.hazardPrefabsHolder.forestStaticHazards;
			p.forestMovingObstacles = gameControl.hazardPrefabsHolder.forestMobileHazards;
			
			p.desertObstacles = gameControl.hazardPrefabsHolder.desertStaticHazards;
			p.desertMovingObstacles = gameControl.hazardPrefabsHolder.desertMobileHazards;
		}
		
		ResetAllObstacles();
	}
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(gameControl != null)
		{
			for(int i = 0; i < fallZones.Length; ++i)
			{
				if(fallZones[i] != null)
				{
					// Fall zones are triggers normally and become solid while the character
					// boosts. The check runs every frame, so they turn back into triggers when the
					// boost ends.
					fallZones[i].GetComponent<Collider>().isTrigger = !gameControl.IsCharBoosting();
				}
			}
		}
		
		
		// Past local x -30500 the piece removes itself from activePlatforms before it is
		// destroyed, so that list drops its entry.
		if(transform.localPosition.x < -30500)
		{
			if(gameControl != null)
			{
				gameControl.activePlatforms.Remove(this.gameObject);
			}
			Destroy(this.gameObject);
		}
	}

	public void ResetAllObstacles()
	{
		foreach(ObstaclePoint op in allObstaclePoints)
		{
			op.ResetObstacles(gameControl.currentEnv);
		}
	}

	/// <summary>
	/// Sets isTrigger on each tile's collider in the same thirteen lists; true lets bodies pass
	/// through the tiles and false makes them solid. Every tile needs a Collider.
	/// </summary>
	public void FlipFlopColliders(bool isCollTrigger)
	{
		foreach(SpriteRenderer sr in basicTiles)
		{
			Collider col = sr.GetComponent<Collider>();
			col.isTrigger = isCollTrigger;
		}
		
		foreach(SpriteRenderer sr in edgeLeftTiles)
		{
			Collider col = sr.GetComponent<Collider>();
			col.isTrigger = isCollTrigger;
		}
		
		foreach(SpriteRenderer sr in edgeRightTiles)
		{
			Collider col = sr.GetComponent<Collider>();
			col.isTrigger = isCollTrigger;
		}
		
		foreach(SpriteRenderer sr in edgeSoloTiles)
		{
			Collider col = sr.GetComponent<Collider>();
			col.isTrigger = isCollTrigger;
		}
		
		foreach(SpriteRenderer sr in edgeLeftStrTiles)
		{
			Collider col = sr.GetComponent<Collider>();
			col.isTrigger = isCollTrigger;
		}
		
		foreach(SpriteRenderer sr in edgeRightStrTiles)
		{
			Collider col = sr.GetComponent<Collider>();
			col.isTrigger = isCollTrigger;
		}
		
		foreach(SpriteRenderer sr in edgeSoloStrTiles)
		{
			Collider col = sr.GetComponent<Collider>();
			col.isTrigger = isCollTrigger;
		}
		
		foreach(SpriteRenderer sr in leftRampTiles)
		{
			Collider col = sr.GetComponent<Collider>();
			col.isTrigger = isCollTrigger;
		}
		
		foreach(SpriteRenderer sr in moundTiles)
		{
			Collider col = sr.GetComponent<Collider>();
			col.isTrigger = isCollTrigger;
		}
		
		foreach(SpriteRenderer sr in moundCornerLeftTiles)
		{
			Collider col = sr.GetComponent<Collider>();
			col.isTrigger = isCollTrigger;
		}
		
		foreach(SpriteRenderer sr in moundCornerRightTiles)
		{
			Collider col = sr.GetComponent<Collider>();
			col.isTrigger = isCollTrigger;
		}
		
		foreach(SpriteRenderer sr in rightRampTiles)
		{
			Collider col = sr.GetComponent<Collider>();
			col.isTrigger = isCollTrigger;
		}
		
		foreach(SpriteRenderer sr in halfMoundTiles)
		{
			Collider col = sr.GetComponent<Collider>();
			col.isTrigger = isCollTrigger;
		}
	}

	public void PauseUnpauseObstacles(bool shouldPause)
	{
		foreach(ObstaclePoint op in allObstaclePoints)
		{
			// Uses the first ObstacleObject under each point, so every point must hold one. Speed
			// 0 freezes its animator, and 1 resumes it at normal rate.
			ObstacleObject oo = op.gameObject.GetComponentInChildren<ObstacleObject>();
			if(shouldPause == true)
			{
				oo.ownAnimator.speed = 0;
			}
			else
			{
				oo.ownAnimator.speed = 1f;
			}
		}
	}
}
