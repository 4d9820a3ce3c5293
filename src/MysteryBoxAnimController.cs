/*
 * Two flags recording whether the mystery box was hit and whether it was acquired.
 */
using UnityEngine;

public class MysteryBoxAnimController : MonoBehaviour {
	public bool isHit;
	public bool acquiredBox;
}
