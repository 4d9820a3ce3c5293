/*
 * Moves its object left at boulderMoveSpeed units per second from StartRoll until StopRoll, and
 * only while the controller tagged Controller is in the GAME state.
 */
using UnityEngine;

public class BoulderMover : MonoBehaviour {

	public float boulderMoveSpeed;

	bool isRolling;

	GameController gameControl;

	// Use this for initialization
	void Start () {
		gameControl = GameObject.FindGameObjectWithTag("Controller").GetComponent<GameController>();
		isRolling = false;
	
	}
	
	// Update is called once per frame
	void Update () {

		if(gameControl != null && gameControl.currentState == GameController.GameStates.GAME && isRolling == true)
		{
			transform.Translate(-boulderMoveSpeed*Time.deltaTime, 0, 0);
		}
	}

	public void StartRoll ()
	{
		isRolling = true;
	}

	public void StopRoll ()
	{
		isRolling = false;
	}
}
