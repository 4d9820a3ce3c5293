using UnityEngine;

/// <summary>
/// Holds one profile entry's picture and its rank, name and score labels. It has no behaviour of
/// its own.
/// </summary>
public class ProfileDetails : MonoBehaviour
{
	public UITexture picTexture;
	public UILabel
			rankLabel, nameLabel, scoreLabel;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
