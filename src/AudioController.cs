/*
 * Plays sound effects through four AudioSources wired in the scene. Awake publishes the most
 * recent instance as Instance. Each Play method swaps in a clip by index and then plays it, so the
 * index must lie inside that clip array.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {
	public static AudioController Instance{get; private set;}

	public AudioSource basicSFXSource;
	public AudioClip[] basicSFXClips;
	public AudioSource deathSFXSource;
	public AudioClip[] deathSFXClips;
	public AudioSource loopingSFXSource;
	public AudioSource powerupLoopSFXSource;

	void Awake()
	{
		Instance = this;
	}

	public void PlayViaBasicSFX(int idx)
	{
		basicSFXSource.clip = basicSFXClips[idx];
		basicSFXSource.Play();
	}

	public void PlayDeathSFX(int idx)
	{
		deathSFXSource.clip = deathSFXClips[idx];
		deathSFXSource.Play();
	}

	public void StopLoopingSFX()
	{
		loopingSFXSource.Stop();
	}

	public void StopPowerupLoopSFX()
	{
		powerupLoopSFXSource.Stop();
	}
}
