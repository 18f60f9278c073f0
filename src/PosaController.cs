/*
 * Runs the pose screen. OnEnable takes the high-poly character's animator and resets the
 * per-character pose indexes. PoseLeft and RightLeft step the index with wraparound and map it
 * into the "posa" blend value from 0 to 1. SaveScreenShot hides the UI, waits for the frame to
 * finish, saves the screen to the gallery, then restores the UI and shows a result alert.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;

public class PosaController : MonoBehaviour {

	public Canvas UI_Canvas;

	public Text avvisoTxt;
	public Flash flashScript;

	public AudioClip flashAudio;

	public GameObject loading_Pnl;
	public GameObject avviso_Pnl;

	public Transform playerHigh;


	public int[] nAnimCharacter;

	private int currentCharacter;
	private int[] currentPose;

	public Animator playerAnimator;

	
	void OnEnable() {
		playerAnimator = playerHigh.GetChild(0).GetComponent<Animator>();

		currentCharacter = PlayerPrefs.GetInt("CharacterSelected", 0);
		// Pose indexes start at 0 each time the screen is enabled, with one slot per character.
		currentPose = new int[nAnimCharacter.Length];
	}



	public void PoseLeft() {
		// For example, with 4 poses index 0 wraps to 3, and posa becomes 3 / 3 = 1.
		currentPose[currentCharacter] = (currentPose[currentCharacter] <= 0 ? nAnimCharacter[currentCharacter] - 1 : currentPose[currentCharacter] - 1) ;
		currentPose[currentCharacter] = currentPose[currentCharacter] % nAnimCharacter[currentCharacter];
		playerAnimator.SetFloat("posa", (currentPose[currentCharacter] * 1f) / (nAnimCharacter[currentCharacter] - 1f));
	}

	public void RightLeft() {
		currentPose[currentCharacter] = (currentPose[currentCharacter] + 1) % nAnimCharacter[currentCharacter];
		playerAnimator.SetFloat("posa", (currentPose[currentCharacter] * 1f) / (nAnimCharacter[currentCharacter] - 1f));
	}

	public void SaveScreenShot() {
		StartCoroutine(SaveScreenShot_Coroutine());
	}

	IEnumerator SaveScreenShot_Coroutine() {
		bool success = true;
		UI_Canvas.enabled = false;
		// Waiting for the end of the frame makes ReadPixels capture a frame drawn without the
		// canvas.
		yield return new WaitForEndOfFrame();
		Texture2D snap = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		try {
			snap.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			snap.Apply();
			NativeGallery.SaveToGallery(snap, "NewSchool", "new_school_{0}.png");
		} catch (IOException ex) {
			Debug.LogException(ex);
			success = false;
		} finally {
			UI_Canvas.enabled = true; //When we are done, always make the UI visible again!
			Destroy(snap);
			loading_Pnl.SetActive(true);
			flashScript.CameraFlash(false);
			AudioManager.instance.PlaySoundPlayer(flashAudio);
		}
		if(!success) {
			AlertManager.instance.ShowAlert("Errore durante il salvataggio");
		} else {
			AlertManager.instance.ShowAlert("Foto salvata con successo");
		}
	} 


}
