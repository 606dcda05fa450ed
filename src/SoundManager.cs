/*
 * Plays sound effects through one AudioSource, taking the clip from GameResources.SFXs at the
 * SFXType's integer value.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sound effects.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private static SoundManager s_Instance = null;

	public static SoundManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
				if (s_Instance == null)
					s_Instance = new GameObject("SoundManager").AddComponent<SoundManager>();
			}
			return s_Instance;
		}
	}

	void OnApplicationQuit()
	{
		s_Instance = null;
	}

	public AudioSource audioSource;

	// the clips of GameResources' SFX table
	public void PlaySFX(SFXType sfxType, Vector3 pos, float volume = 1f)
	{
		AudioClip[] sfxs = GameResources.SFXs;
		AudioClip clip = sfxs != null && (int)sfxType < sfxs.Length ? sfxs[(int)sfxType] : null;
		if (clip != null && audioSource != null)
		{
			audioSource.volume = volume;
			audioSource.clip = clip;
			// Play restarts the single source, cutting off any effect still sounding; the volume
			// stays set for later plays.
			audioSource.Play();
		}
	}
}
