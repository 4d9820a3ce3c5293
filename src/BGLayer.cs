/*
 * Holds the serializable data for one background layer: its tag, the live pieces, the piece
 * prefabs for each environment, the rightmost piece, and a forced piece index that starts at -1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class BGLayer {
	public string tagName;
	public List<GameObject> bgPieces;
	public CourseInfo[] bgForestPiecePrefabs;
	public CourseInfo[] bgDesertPiecePrefabs;
	public int forceBGPieceIdx = -1;
	public GameObject rightmostBGPiece;
}
