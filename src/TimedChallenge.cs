/*
 * Base for timed challenges: StartNewGame runs a four-second countdown and then a per-second Timer
 * that calls the subclass's GameOver when it reaches zero. A shared paused flag freezes both.
 * PauseGame and ResumeGame drive the pause menu, and resuming replays the countdown, while a pause
 * that came before the game started leads to a full restart. Tutorials pause and resume through
 * the same flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;

public abstract class TimedChallenge : MonoBehaviour {
	public int totalTime = 30;
	public GameObject loadingBG;
	public Text timeText;
	public Animation countdown;
	public GameObject overlay;
	public GameObject finishScreen;
	public GameObject pauseMenu;
	public Button homeButton;
	public Text scoreText;
	public int pointRate;
	public int bonusRate;
    [HideInInspector]
    public int timeLeft;
	public Text escapeText;

	protected LevelView view;
	protected bool paused = false;
	protected bool started = false;
	protected int escapeCount = 0;
    protected bool useTimer = true;
    /// <summary>
    /// Set when the app is backgrounded or when pausing while started is false; it makes ResumeGame
    /// restart and cuts a paused countdown short.
    /// </summary>
    protected bool applicationPause = false;

	private void OnEnable(){
        // Clearing first keeps repeated enables from stacking duplicate listeners, and the loading
        // screen is shown before the scene load is requested.
        homeButton.onClick.RemoveAllListeners ();
		homeButton.onClick.AddListener(() => ShowLoadingScreen());
		homeButton.onClick.AddListener (() => SceneController.instance.Loading ("infiniteRunnerDalletia"));

		if (Debug.isDebugBuild && AntialiasingButton.Instance != null && AntialiasingButton.Instance.visible) {
			QualitySettings.antiAliasing =  AntialiasingButton.Instance.GetAntialiasing();
		}
	}

	private void OnApplicationPause(bool pauseState){
		// Going to the background pauses the game unless the finish screen is already showing.
		if (pauseState && !finishScreen.activeInHierarchy) {
			applicationPause = true;
			PauseGame ();
		}
	}

	private void OnDisable(){
		// Leaves anti-aliasing off once the challenge is inactive, undoing any level applied in
		// OnEnable.
		QualitySettings.antiAliasing = 0;
	}

	private void OnDestroy(){
		QualitySettings.antiAliasing = 0;
	}

	public virtual IEnumerator StartNewGame(){

		paused = false;

		if (timeText != null) {
			timeText.text = totalTime + string.Empty;
		}

		yield return Countdown (false);

		if(useTimer)
			StartCoroutine (Timer ());

	}

	public virtual void RestartGame(){
		StopAllCoroutines ();

		overlay.SetActive (false);
		finishScreen.SetActive (false);
		pauseMenu.SetActive (false);

		if (timeText != null) {
			timeText.text = string.Empty + totalTime;
		}

		StartCoroutine (StartNewGame ());
	}

	public virtual void PauseGame(){
		paused = true;
		overlay.SetActive (true);
		pauseMenu.SetActive (true);
		if (!started) {
			applicationPause = true;
		}
	}

	public virtual void ResumeGame(){
		// A pause that came before the game started is not resumed mid-countdown; the game
		// restarts from scratch instead.
		if (!started && applicationPause) {
			applicationPause = false;
			paused = true;
			RestartGame ();
			return;
		}
		overlay.SetActive (false);
		pauseMenu.SetActive (false);
		StartCoroutine (Resume());
	}

	protected virtual IEnumerator Resume(){
        applicationPause = false;
        // Countdown runs with resume true so it advances while paused is still true, and paused
        // clears only after it finishes.
        yield return StartCoroutine(Countdown(true));
		paused = false;
	}

	public virtual void PauseForTutorial(){
        paused = true;
	}

	public virtual void ResumeFromTutorial(){
        paused = false;
	}

	public abstract void GameOver ();

	public abstract void ForceTutorial ();

	protected virtual IEnumerator Timer(){

		timeLeft = totalTime;

		float t = 0;
		do {
			// Only unpaused frame time counts, so each decrement is one unpaused second; with
			// totalTime 30, GameOver runs after 30 ticks.
			while (t < 1) {
				if (!paused) {
					t += Time.deltaTime;
				}

				yield return new WaitForEndOfFrame ();
			}
				
			timeLeft--;
			t = 0;

			// Pads single digits, so 7 shows as "07".
			if (timeLeft > 9) {
				timeText.text = timeLeft + string.Empty;
			} else {
				timeText.text = "0" + timeLeft + string.Empty;
			}


		} while(timeLeft > 0);

		GameOver ();
	}

	public void ShowLoadingScreen(){
		loadingBG.SetActive (true);
	}

	private IEnumerator Countdown(bool resume){
		float t = 0;
        countdown.gameObject.SetActive(true);
		while (t < 1) {
			if (!paused || resume) {
				// Dividing by 4 makes the countdown last four seconds.
				t += Time.deltaTime / 4f;
            } else if(applicationPause){
                // While paused outside a resume, an application pause ends the countdown early;
                // otherwise the countdown waits in place.
                countdown.gameObject.SetActive(false);
                yield break;
            }

			yield return new WaitForEndOfFrame ();
		}
        countdown.gameObject.SetActive(false);
	}
}
