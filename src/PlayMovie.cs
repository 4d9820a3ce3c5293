using UnityEngine;

public class PlayMovie : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Plays full screen on a black background. Any input cancels it.
		Handheld.PlayFullScreenMovie ("intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput); 
	}
		
		// Update is called once per frame
		void Update () {
				
		}
}
