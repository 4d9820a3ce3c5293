/*
 * Static holder for the player's Facebook name, picture and scores, readable from any scene.
 */
using UnityEngine;

public static class FBInfoManager {
	public static string Username;
	public static Texture UserTexture;
	public static int Score;
	public static int HighScore;
}
