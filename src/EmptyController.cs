using UnityEngine;

public class EmptyController : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // This scene only opens MainMenu, which must be in the build settings for LoadLevel to
        // find it.
        Application.LoadLevel("MainMenu"); 
	}
	
	// Update is called once per frame
	void Update () {
	}
}
