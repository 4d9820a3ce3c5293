/*
 * Keeps a single DataHolder across scene loads. The first one to wake becomes Instance and
 * survives loads, and any later copy destroys its own GameObject. It holds the local highscore and
 * the hazard tallies for the current run.
 */
using UnityEngine;

public class DataHolder : MonoBehaviour {
	public static DataHolder Instance{get; private set;}

	public bool isTweakerGame;
	public int playerLocalHighscore;
	public int currentRunHazards;
	public int[] currentRunHazardsList = new int[10];
	public int currentRunJumpBonfire;
	public int currentRunJumpBoulder;

	void Awake()
	{
		if(Instance != null && Instance != this)
		{
			Destroy(this.gameObject);
		}
		else
		{
			Instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
	}
}
