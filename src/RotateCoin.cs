using UnityEngine;

public class RotateCoin : MonoBehaviour 
{
		public float rotateSpeed = 5f;

		// Use this for initialization
		void Start () {

		}
	
		// Update is called once per frame
		void Update () {
			// Speed is in degrees per second about the local Y axis. Scaling by deltaTime keeps it
			// independent of frame rate.
			this.transform.Rotate(0, rotateSpeed*Time.deltaTime, 0);
		}
}
