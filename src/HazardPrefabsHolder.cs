/*
 * Lists the static and mobile hazard prefabs for the forest and the desert.
 */
using UnityEngine;

public class HazardPrefabsHolder : MonoBehaviour {
	public GameObject[] forestStaticHazards;
	public GameObject[] forestMobileHazards;
	public GameObject[] desertStaticHazards;
	public GameObject[] desertMobileHazards;
}
