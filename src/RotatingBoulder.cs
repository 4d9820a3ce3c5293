using UnityEngine;

public class RotatingBoulder : MonoBehaviour 
{
		public float rotationAngleSpeed;
		private GameController gameControl;

		// Use this for initialization
		void Start () 
		{
				// Needs an object tagged Controller carrying a GameController when this starts.
				gameControl = GameObject.FindGameObjectWithTag("Controller").GetComponent<GameController>();
		}
	
		// Update is called once per frame
		void Update () 
		{
		
				// Spins about the local Z axis only while the game state is GAME.
				if(gameControl != null && gameControl.currentState == GameController.GameStates.GAME)
				this.transform.Rotate (Vector3.forward, rotationAngleSpeed*Time.deltaTime);
		}
}
