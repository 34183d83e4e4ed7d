/*
 * Fades one AudioSource's volume. Awake mutes it and Start requests a fade-in. Update moves the
 * volume toward 0.55 once LocalInfo exists and its loading screen is off, or toward 0 for a
 * fade-out, and clears each flag when its target is reached. The coroutines set a flag and wait
 * for Update to clear it; CambiarMusica then swaps the clip and plays it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FadeMusica : MonoBehaviour
{
 
    public AudioClip musicaSweetHome;
    public AudioClip musicaChallenge;

    private LocalInfo info;
    private bool musicaFadeIn;
    private bool musicaFadeOut;

    public virtual void Awake()
    {
        ((AudioSource) GetComponent(typeof(AudioSource))).audio.volume = 0;
        info = (LocalInfo) FindObjectOfType(typeof(LocalInfo));
    }

    public virtual void Start()
    {
        musicaFadeIn = true;
    }

    public virtual void Update()
    {
        // Re-running Awake also resets the volume to 0 each frame until a LocalInfo is found.
        if (!info) Awake();

        if (musicaFadeIn && info && !info.loading_screen){
            ((AudioSource) transform .GetComponent(typeof(AudioSource))).audio.volume = Mathf.MoveTowards(((AudioSource) transform .GetComponent(typeof(AudioSource))).audio.volume, 0.55f, Time.deltaTime);
            // MoveTowards returns the target exactly, so equality is reached.
            if (((AudioSource) transform.GetComponent(typeof(AudioSource))).audio.volume == 0.55f)
            musicaFadeIn = false;
        }
        

        // When both flags are set in one frame, both moves are applied in this order.
        if (musicaFadeOut){
            ((AudioSource) transform .GetComponent(typeof(AudioSource))).audio.volume = Mathf.MoveTowards(((AudioSource) transform .GetComponent(typeof(AudioSource))).audio.volume, 0, Time.deltaTime);
            if (((AudioSource) transform.GetComponent(typeof(AudioSource))).audio.volume == 0)
            musicaFadeOut = false;

        }

    }

    public virtual IEnumerator StopMusic()
    {
        musicaFadeOut = true;
        while (musicaFadeOut) yield return null;
    }

    /// <summary>
    /// Only ids 0 and 1 fade; any other id just replays the current clip.
    /// </summary>
    public virtual IEnumerator CambiarMusica(int musica_id)
    {
        if (musica_id == 0)
        {
            musicaFadeOut = true;
            while (musicaFadeOut) yield return null;
            audio.clip = musicaChallenge;
        }
        else if (musica_id == 1)
        {
            musicaFadeIn = true;
            while (musicaFadeIn) yield return null;
            audio.clip = musicaSweetHome;
        }
        audio.Play();
    }


}
