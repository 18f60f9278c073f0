/*
 * Plays its clip once on the shared environment source when started.
 */
using UnityEngine;

public class ChallengeSound : MonoBehaviour
{
    public AudioClip clip;

    void Start()
    {
        ChallengeAudio.Instance.PlayEnvironmentSound(clip);
    }

}
