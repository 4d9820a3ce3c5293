/*
 * Cycles a SpriteRenderer through frames while playing. Time scaled by speed accumulates, and once
 * it exceeds changeTimeInterval the next frame is shown, wrapping to the first, and the timer
 * restarts. Example: speed 1 and interval 0.1 switch frames roughly every tenth of a second. Stop
 * rewinds to frame 0 but leaves the current sprite showing.
 */
using UnityEngine;

public class UniversalSpriteAnimator : MonoBehaviour {
	public Sprite[] frames;
	public float changeTimeInterval = 0.1f;
	public float speed = 1f;

	private SpriteRenderer spriteRenderer;
	private bool isPlaying;
	private int frameIndex;
	private float timer;

	void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	// Update is called once per frame
	void Update () {
		if(isPlaying)
		{
			timer += Time.deltaTime * speed;

			if(timer > changeTimeInterval)
			{
				frameIndex = (frameIndex + 1) % frames.Length;
				spriteRenderer.sprite = frames[frameIndex];
				timer = 0;
			}
		}
	}

	public void Play()
	{
		isPlaying = true;
	}

	public void Stop()
	{
		isPlaying = false;
		frameIndex = 0;
		timer = 0;
	}
}
