using UnityEngine;

public class BoulderTrigger : MonoBehaviour {

	public BoulderMover bm;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Stops the linked boulder when it reaches an object named "RockStopPoint".
	/// </summary>
	public void OnTriggerEnter (Collider other)
	{
		if(other.name == "RockStopPoint")
		{
			bm.StopRoll ();
		}
	}
}
