/*
 * Plays the ok and lose clips as one-shots on one shared source, so that calls in quick succession
 * overlap.
 */
using UnityEngine;

public class RemoteAudioManager : ManagerSingletone<RemoteAudioManager>
{
    public AudioSource source;
    public AudioClip ok;
    public AudioClip lose;

    public void PlayOK()
    {
        source.PlayOneShot(ok);
    }

    public void PlayLose()
    {
        source.PlayOneShot(lose);
    }
}
