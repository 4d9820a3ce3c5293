/*
 * Marks an obstacle, keeping its parent object, its own Animator (looked up in Awake) and an
 * activation flag.
 */
using UnityEngine;

public class ObstacleObject : MonoBehaviour {
	public GameObject obstacleParent;
	public Animator ownAnimator;
	public bool isActivated;

	void Awake()
	{
		ownAnimator = GetComponent<Animator>();
	}
}
