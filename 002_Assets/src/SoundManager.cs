/*
 * Creates one persistent object on first use and plays named clips from Resources/Sounds through
 * its own AudioSource.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	private static SoundManager instance;

	public static SoundManager Instance
	{
		get
		{
			if (!instance)
			{
				GameObject obj = new GameObject("SoundManager");
				DontDestroyOnLoad(obj);
				obj.AddComponent(typeof(AudioSource));
				instance = (SoundManager)obj.AddComponent(typeof(SoundManager));
			}
			return instance;
		}
	}

	public virtual void Play(string sound_name)
	{
		AudioClip clip = (AudioClip)Resources.Load("Sounds/" + sound_name, typeof(AudioClip));
		// Each call swaps the clip on the single source, so one sound plays at a time.
		audio.clip = clip;
		audio.Play();
	}
}
