// Stand-in for the NGUI widgets that the scripts use: they hold their value, nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
}

public class UI2DSprite : MonoBehaviour
{
	public Sprite sprite2D;
}

public class UIAtlas : MonoBehaviour { }
