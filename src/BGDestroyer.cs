/*
 * Recycles background pieces and platforms when their marker children enter this trigger. A
 * background marker destroys that layer's piece and may switch the environment between forest and
 * desert. A random prefab for the current environment is then spawned after the layer's last
 * piece, so the layer's piece count stays the same. A platform marker removes its platform from
 * activePlatforms and destroys it.
 */
using UnityEngine;

public class BGDestroyer : MonoBehaviour {
	public GameController gameControl;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Only the first layer whose tagName matches the marker parent's tag is handled, then the loop
	/// breaks. The layer must keep at least one piece after the removal, because its last remaining
	/// piece positions the new one.
	/// </summary>
	private void HandleBGTriggers(BGLayer[] bgLayers, Collider other)
	{
		foreach(BGLayer layer in bgLayers)
		{
			if((other.name == "Marker") && (other.transform.parent.tag == layer.tagName))
			{
				GameObject delBG = other.transform.parent.gameObject;
				layer.bgPieces.Remove(delBG);
				Destroy(delBG);
				
				GameObject lastBG = layer.bgPieces[layer.bgPieces.Count - 1];
				if(!gameControl.isBGTransitioning)
				{
					switch(gameControl.currentEnv)
					{
					case GameController.CurrentEnvironment.FOREST:
						// Range(0, 100) yields 0 to 99, so 50 of 100 values switch to desert; the
						// desert branch switches back on 20 of 100. No switch happens while
						// isBGTransitioning is set.
						int chance = Random.Range(0, 100);
						if(chance >= 50)
						{
							gameControl.currentEnv = GameController.CurrentEnvironment.DESERT;
							print ("DESERT!");
							
							gameControl.isBGTransitioning = true;
							gameControl.shouldGenerateTransPlatform = true;
						}
						break;
					case GameController.CurrentEnvironment.DESERT:
						int chance2 = Random.Range(0, 100);
						if(chance2 < 20)
						{
							gameControl.currentEnv = GameController.CurrentEnvironment.FOREST;
							print ("FOREST!");
							
							gameControl.isBGTransitioning = true;
							gameControl.shouldGenerateTransPlatform = true;
						}
						break;
					}
				}
				
				CourseInfo[] availableBGList = null;
				switch(gameControl.currentEnv)
				{
				case GameController.CurrentEnvironment.FOREST:
					availableBGList = layer.bgForestPiecePrefabs;
					break;
				case GameController.CurrentEnvironment.DESERT:
					availableBGList = layer.bgDesertPiecePrefabs;
					break;
				}
				
				int nextPieceIdx = Random.Range(0, availableBGList.Length);
				CourseInfo newBG = availableBGList[nextPieceIdx];
				
				GameObject bg = (GameObject)Instantiate(newBG.gameObject);
				bg.transform.parent = lastBG.transform.parent;
				
				bg.transform.localScale = new Vector3(lastBG.transform.localScale.x, lastBG.transform.localScale.y, lastBG.transform.localScale.z);
				
				CourseInfo prevBGInfo = lastBG.GetComponent<CourseInfo>();
				// The new piece starts one course width to the right of the last one: a last piece
				// at x 2000 with courseWidth 1024 puts it at 3024.
				bg.transform.localPosition = new Vector3(lastBG.transform.localPosition.x + prevBGInfo.courseWidth, lastBG.transform.localPosition.y, lastBG.transform.localPosition.z);
				
				layer.bgPieces.Add(bg);
				
				break;
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		HandleBGTriggers(gameControl.bgLayers, other);
		
		if(other.name == "MarkerPlatform")
		{
			gameControl.activePlatforms.Remove(other.transform.parent.gameObject);
			Destroy(other.transform.parent.gameObject);
		}
	}
	
	/// <summary>
	/// Repeats the platform removal on each later physics step while a marker stays inside, not
	/// only on first contact.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		if(other.name == "MarkerPlatform")
		{
			gameControl.activePlatforms.Remove(other.transform.parent.gameObject);
			Destroy(other.transform.parent.gameObject);
		}
	}
}
