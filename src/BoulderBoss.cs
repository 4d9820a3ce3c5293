/*
 * Starts a boulder rolling when a collider enters this trigger and that collider's grandparent
 * carries a BoulderMover.
 */
using UnityEngine;

public class BoulderBoss : MonoBehaviour {
	float previousOffset;
	
	void Start(){
	
	}
	// Update is called once per frame
	void Update () {
	
	
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.transform.parent.parent != null)
		{
			GameObject parentObstacle = other.transform.parent.parent.gameObject;
			BoulderMover bm = parentObstacle.GetComponent<BoulderMover>();
			
			if(bm != null) // found boulder
			{
				bm.StartRoll();
			}
		}
	}
}
