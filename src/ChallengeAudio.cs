/*
 * Routes game sounds to four audio sources and publishes the most recently awoken instance in a
 * static field, so other components can play clips without holding a reference. On wake it also
 * hooks the tap sound onto every button under the UI parent, inactive ones included.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeAudio : MonoBehaviour {
    public static ChallengeAudio Instance;
    
    public AudioSource coin;
    public AudioSource player;
    public AudioSource environment;
    public AudioSource background;
    public AudioClip tap;

    public Transform uiParent;

    void Awake() {
        Instance = this;
        var buttons = uiParent.GetComponentsInChildren<Button>(true);
        for(int i = 0; i < buttons.Length; i++)
            buttons[i].onClick.AddListener(() => PlayTap());
    }

	public void RestartBackground()
    {
        background.Stop();
        background.Play();
    }

    public void ChangeBackground(AudioClip clip)
    {
        background.Stop();
        background.clip = clip;
        background.Play();
    }

	public void PlayCoinSound(AudioClip clip) {
		// PlayOneShot layers the clip on the source without replacing its assigned clip, so
		// overlapping coin sounds do not cut each other off.
		coin.PlayOneShot(clip);
	}

    public void PlayEnvironmentSound(AudioClip clip)
    {
        environment.PlayOneShot(clip);
    }

    public void PlayPlayerSound(AudioClip clip)
    {
        player.PlayOneShot(clip);
    }

    public void PlayTap()
    {
        player.PlayOneShot(tap);
    }

}
