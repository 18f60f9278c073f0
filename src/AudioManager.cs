/*
 * Plays the runner's sounds across scenes: the background music, and one-shots on the player,
 * coin and environment sources.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioSource background_AudioSource;
    public AudioSource player_AudioSource;
    public AudioSource coin_AudioSource;
    public AudioSource environment_AudioSource;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void PlaySoundPlayer(AudioClip clip)
    {
        player_AudioSource.PlayOneShot(clip);
    }

    public void PlaySoundCoin(AudioClip clip)
    {
        coin_AudioSource.PlayOneShot(clip);
    }

    public void PlaySoundEnvironment(AudioClip clip)
    {
        environment_AudioSource.PlayOneShot(clip);
    }
}
