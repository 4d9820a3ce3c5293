/*
 * Scrolls a set of background pieces left each frame and recycles any piece whose local x drops
 * below -3500.449. That piece returns to availableBGs, and a random pooled piece, possibly the
 * same one, is placed one courseWidth right of the last active piece and appended to activeBGs.
 */
using UnityEngine;
using System.Collections.Generic;

public class BGScroller : MonoBehaviour {

	public List<CourseInfo> availableBGs;
	public List<CourseInfo> activeBGs;

	public float scrollSpeed = 1f;
	
	List<int> removeIdxs;
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		removeIdxs = new List<int>();
		for(int i=0; i< activeBGs.Count; i++)
		{
			CourseInfo bg = activeBGs[i];
			bg.transform.Translate(-scrollSpeed * Time.deltaTime, 0, 0);
			
			if(bg.transform.localPosition.x < -3500.449f)
			{	
				removeIdxs.Add(i);
			}
		}
		
		for(int i=0; i<removeIdxs.Count;i++)
		{
			availableBGs.Add(activeBGs[removeIdxs[i]]);
			activeBGs.RemoveAt(removeIdxs[i]);
			
			int rand = Random.Range(0, availableBGs.Count);
			
			CourseInfo lastBG = activeBGs[activeBGs.Count-1];
			availableBGs[rand].transform.localPosition = new Vector3(lastBG.transform.localPosition.x + lastBG.courseWidth, lastBG.transform.localPosition.y, lastBG.transform.localPosition.z);

			activeBGs.Add(availableBGs[rand]);
			availableBGs.RemoveAt(rand);
		}
	}
}
