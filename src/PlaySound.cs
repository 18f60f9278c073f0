/*
 * Plays the assigned clip once on the environment channel when the object starts.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour {

	public AudioClip sound;
	void Start() {
		AudioManager.instance.PlaySoundEnvironment(sound);
	}

}
