/*
 * Puts one randomly chosen obstacle under this point for the given environment. ResetObstacles
 * first destroys whatever children the point already has. It then picks the static or moving
 * prefab array for forest or desert, using the forest array for any other environment. The chosen
 * prefab is instantiated as a child at the point's local origin and told which point owns it, so
 * hit handling can later read the point's height through ObstacleObject.obstacleParent.
 */
using UnityEngine;

public class ObstaclePoint : MonoBehaviour 
{
		public GameObject[] forestObstacles;
		public GameObject[] desertObstacles;
		public GameObject[] forestMovingObstacles;
		public GameObject[] desertMovingObstacles;
		public bool isStatic;
	
		// Use this for initialization
		void Start () {

		}
	
		// Update is called once per frame
		void Update () {
	
		}

		public void ResetObstacles(GameController.CurrentEnvironment currentEnv)
		{
				// Destroy is deferred until the end of the frame, so childCount stays the same
				// while this loop runs and indexing by ctr still reaches every old child.
				for(int ctr = 0; ctr < this.transform.childCount; ++ctr)
				{
						Destroy (this.transform.GetChild (ctr).gameObject);
				}
			
				// get env
				GameObject[] obstacles = null;

				if(isStatic)
				{
						switch(currentEnv)
						{
								case GameController.CurrentEnvironment.FOREST:
								{
										obstacles = forestObstacles;
										break;
								}

								case GameController.CurrentEnvironment.DESERT:
								{
										obstacles = desertObstacles;
										break;
								}

								default:
								{
										obstacles = forestObstacles;
										break;
								}
						}
				}

				else
				{
						switch(currentEnv)
						{
								case GameController.CurrentEnvironment.FOREST:
								{
										obstacles = forestMovingObstacles;
										break;
								}

								case GameController.CurrentEnvironment.DESERT:
								{
										obstacles = desertMovingObstacles;
										break;
								}

								default:
								{
										obstacles = forestMovingObstacles;
										break;
								}
						}

				}

			// get random
				int randIdx = Random.Range(0, obstacles.Length);

				// RE-INSTANTIATE THE OBSTACLES
				GameObject currentChild = (GameObject) Instantiate(obstacles[randIdx]);
				currentChild.transform.parent = this.gameObject.transform;
				// Assigning transform.parent keeps the clone's world scale, so the prefab's own
				// local scale is set again here to make it relative to this point.
				currentChild.transform.localScale = new Vector3 (obstacles [randIdx].transform.localScale.x 			
				                                                , obstacles [randIdx].transform.localScale.y
					                                          	, obstacles [randIdx].transform.localScale.z);
				currentChild.transform.localPosition = new Vector3 (0, 0, 0);

				// This back-link is what SeparateTrigger.HitObject reads to record the height of
				// the obstacle that was hit.
				currentChild.GetComponent<ObstacleObject>().obstacleParent = this.gameObject;
		}
}
