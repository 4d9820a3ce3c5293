/*
 * Cycles the character's sprite through a frame array for the current action at a fixed rate.
 * Update adds up frame time and, once it passes changeTimeInterval, ChangeSprite advances that
 * action's index and assigns the frame to characterObj. Each action keeps its own index, so
 * returning to an action resumes its cycle where it stopped. PauseAnimation and UnpauseAnimation
 * stop and restart the timer.
 */
using UnityEngine;

public class AvatarAnimController : MonoBehaviour {
	public GameController gameController;
	public UI2DSprite characterObj; //instance
	public Sprite[] idleSprites;
	public Sprite[] runSprites;
	public Sprite[] jumpSprites;
	public Sprite[] fallingSprites;
	public Sprite[] deadSprites;
	public Sprite[] hitSprites;

	private float timer;
	private float changeTimeInterval;
	
	private int idleIndex;
	private int runIndex;
	private int jumpIndex;
	private int fallingIndex;
	private int deadIndex;
	private int hitIndex;

	private bool isPaused;

	void Start()
	{
		changeTimeInterval = 0.1f;
	}
	
	void Update()
	{
		if (!isPaused)
		{
			//for character animations
			timer += Time.deltaTime;
			
			if (timer > changeTimeInterval)
			{
				ChangeSprite(gameController.currentCharAction);
				// Resetting to zero instead of subtracting the interval drops any overshoot, so
				// after a 0.13 s wait the next change still needs a full 0.1 s.
				timer = 0;
			}
		}
	}
	
	void ChangeSprite(GameController.CharacterActions state)
	{
		if (state == GameController.CharacterActions.IDLE)
		{
			// The index is incremented before use, so each array needs at least one sprite, and
			// element 0 is first shown only after a wrap.
			idleIndex++;
			
			if (idleIndex >= idleSprites.Length)
			{
				idleIndex = 0;
			}
			
			characterObj.sprite2D = idleSprites[idleIndex];
		}
		
		if (state == GameController.CharacterActions.RUN)
		{
			runIndex++;
			
			if (runIndex >= runSprites.Length)
			{
				runIndex = 0;
			}

			characterObj.sprite2D = runSprites[runIndex];
		}

		if (state == GameController.CharacterActions.JUMP)
		{
			jumpIndex++;
			
			if (jumpIndex >= jumpSprites.Length)
			{
				// Wraps to 1, not 0, so the jump cycle loops over elements 1 onward and never
				// shows element 0; jumpSprites therefore needs at least two entries.
				jumpIndex = 1;
			}
			
			characterObj.sprite2D = jumpSprites[jumpIndex];
		}

		if (state == GameController.CharacterActions.FALLING)
		{
			fallingIndex++;

			if (fallingIndex >= fallingSprites.Length)
			{
				fallingIndex = 0;
			}

			characterObj.sprite2D = fallingSprites[fallingIndex];
		}

		if (state == GameController.CharacterActions.DEAD)
		{
			deadIndex++;

			if (deadIndex >= deadSprites.Length)
			{
				deadIndex = 0;
			}

			characterObj.sprite2D = deadSprites[deadIndex];
		}

		if (state == GameController.CharacterActions.HIT)
		{
			hitIndex++;

			if (hitIndex >= hitSprites.Length)
			{
				hitIndex = 0;
			}

			characterObj.sprite2D = hitSprites[hitIndex];
		}
	}

	public void PauseAnimation()
	{
		isPaused = true;
	}

	public void UnpauseAnimation()
	{
		isPaused = false;
	}
}
