/*
 * Launches its object once at start by setting its Rigidbody velocity to speed units per second
 * along local up.
 */
using UnityEngine;

public class CoinAnimMover : MonoBehaviour {
	
	public float changeTimeInterval;
	public float speed;

	private bool coinAnim;
	private int coinAnimIndex;
	private float timer;
	
	void Start () {
		gameObject.GetComponent<Rigidbody>().velocity = transform.up * speed;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
