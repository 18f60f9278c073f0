/*
 * Steps the player through an ordered list of tutorial panels for a challenge, pausing the
 * challenge while a panel shows and resuming it when the panel closes. The tutorial field is the
 * index of the current panel. The close methods advance it, ShowTutorial wraps it back to zero
 * once every panel has been shown, and ForceTutorial resets it and hands control to the challenge.
 * Dance, balance and pressure variants cast the challenge to their own subclass, and the pressure
 * variant runs its own timed tap exercise. DelayInput briefly disables the scene's EventSystem.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using Com.MidaTo.Math;
using Com.MidaTo.Graphics.UI;

/** Reference to the tutorial ui */

//depending on the minigame this class implements different functions to behave appropriately
public class TutorialManager : MonoBehaviour {

	private static TutorialManager instance;
	public static TutorialManager Instance
	{
		get
		{
			if (instance == null) 
			{
				instance = (TutorialManager) FindObjectOfType(typeof(TutorialManager));
				if (instance == null) 
				{
					Debug.LogError("An instance of " + typeof(TutorialManager) + 
						" is needed in the scene, but there is none.");
				}
			}
			return instance;
		}
	}
    public TimedChallenge challenge;
    //Reference to the images of the tutorials
	public GameObject[] tutorialPanels;
    public GameObject resumeButton;
    public GameObject restartButton;
    public Text retryText;
    public Text successText;
    public GameObject[] directions;
    public RectTransform swipe;
    public Image pressureHandle;
    public Image pressureBar;
    public Image timer;
    public Text timerText;

	/// <summary>
	/// Index of the current panel in tutorialPanels; it equals the array length once every panel
	/// has been shown.
	/// </summary>
	private int tutorial;
	private EventSystem eventSystem;
    private bool tap;
    private Animator swipeAnimator;
    /// <summary>
    /// Starting position of the swipe hint, restored whenever the hint or the tutorial is reset.
    /// </summary>
    private Vector3 swipePos;
    private bool pressureTutorial;
    /// <summary>
    /// Set by PauseTutorial so that IsTutorialPlaying still reports true while the panel is hidden.
    /// </summary>
    private bool paused;
	void Awake () {
		Instance.enabled = true;
		//disable the tutorial messages
		eventSystem = (EventSystem)FindObjectOfType (typeof(EventSystem));
        // All direction hints start hidden; ShowDanceMove and ShowDirectionalTutorial turn single
        // ones on.
        if (directions != null)
        {
            foreach (GameObject g in directions)
            {
                g.SetActive(false);
            }
        }
        if(swipe != null)
        {
            swipePos = swipe.localPosition;
            swipeAnimator = swipe.GetComponent<Animator>();
        }
	}
        
    

	public void ShowTutorial () {
		// After the last panel, the sequence starts over at the first one.
		if (tutorial == tutorialPanels.Length) {
			ResetTutorial ();
		}
        tutorialPanels [tutorial].SetActive (true);
		challenge.PauseForTutorial ();
	}

    public void ShowDanceTutorial()
    {
        ShowTutorial();
        StartCoroutine(((DanceChallenge)challenge).WaitForTutorialInput(retryText));
    }

    public void ShowPressureTutorial()
    {
        ShowTutorial();
        StartCoroutine(PressureTutorial());
    }

	public void CloseTutorial () {
		tutorialPanels [tutorial].SetActive (false);
		// The index advances before HasTutorialsLeft runs, so the check sees the panels still to
		// come; if any remain, the challenge is asked to force the next one.
		tutorial++;
		challenge.ResumeFromTutorial ();
        // Closing a panel this way shows resume and hides restart, the reverse of ForceTutorial.
        resumeButton.SetActive(true);
        restartButton.SetActive(false);
        if (HasTutorialsLeft()) {
			challenge.ForceTutorial();
		}
        if (directions != null)
        {
            for (int i = directions.Length,j = 0;j < i;j++)
            {
                directions[j].SetActive(false);
            }
        }
        if (swipe != null)
        {
            swipe.localPosition = swipePos;
            swipeAnimator.Rebind();
        }
    }

    public void CloseFirstBalanceTutorial()
    {
        tutorialPanels[tutorial].SetActive(false);
        // Clamped to at most the array length, so ShowTutorial then wraps an index that ran past
        // the end back to zero.
        tutorial = MathBang.Clamp(++tutorial, 0, tutorialPanels.Length);
        ShowTutorial();
    }

    public void ClosePressureTutorial()
    {
        tutorialPanels[tutorial].SetActive(false);
        tutorial = MathBang.Clamp(++tutorial, 0, tutorialPanels.Length);
        // Cleared before the next panel shows so that PauseTutorial and ResumeTutorial no longer
        // treat it as the pressure exercise.
        pressureTutorial = false;
        ShowTutorial();
    }

    public void CloseAfterPressureTutorial()
    {
        CloseTutorial();
        ((BallChallenge)challenge).PressureSuccess(true);
    }

    /// <summary>
    /// Shows the success text for its fade-in plus 0.4 seconds before moving to the next panel.
    /// </summary>
    public IEnumerator CloseDanceTutorial()
    {
        successText.gameObject.SetActive(true);
        yield return StartCoroutine(GUIAnimator.FadeIn(successText, successText.rectTransform.localPosition, 0.3f));
        yield return new WaitForSeconds(0.4f);
        successText.gameObject.SetActive(false);
        tutorialPanels[tutorial].SetActive(false);
        tutorial = MathBang.Clamp(++tutorial, 0, tutorialPanels.Length);
        ShowTutorial();
    }

	public bool HasTutorialsLeft () {
		if (tutorialPanels.Length - tutorial == 0){
			return false;
		}
		return true;
	}

    public bool IsTutorialPlaying()
    {
        if (paused)
            return true;
		// Any panel active in the hierarchy counts, not only the current one.
		for (int i = tutorialPanels.Length, j = 0; j < i; j++) {
			if (tutorialPanels [j].activeInHierarchy) {
				return true;
			}
		}

        return false;
	}

    public void PauseTutorial()
    {
        // Stops the coroutines the pressure exercise started on the texts and the handle, along
        // with its own loop, so it starts from the beginning on resume.
        if (pressureTutorial)
        {
            successText.StopAllCoroutines();
            retryText.StopAllCoroutines();
            pressureHandle.StopAllCoroutines();
            StopAllCoroutines();
        }
        tutorialPanels[tutorial].SetActive(false);
        paused = true;
    }

    public void ResumeTutorial()
    {
        paused = false;
        if (pressureTutorial)
        {
            // If the success text is showing, the tap already succeeded before the pause, so the
            // tutorial moves on instead of replaying.
            if (successText.gameObject.activeInHierarchy)
            {
                ClosePressureTutorial();
                return;
            }
            tutorialPanels[tutorial].SetActive(true);
            StartCoroutine(PressureTutorial());
        }
        tutorialPanels[tutorial].SetActive(true);
        challenge.PauseForTutorial();
    }

	public void ResetTutorial () {
		tutorial = 0;
		for (int i = tutorialPanels.Length, j = 0; j < i; j++) {
			tutorialPanels [j].SetActive (false);
		}
        if (swipe != null)
        {
            swipe.localPosition = swipePos;
            swipeAnimator.Rebind();
        }
    }

	public void ForceTutorial () {
		challenge.ForceTutorial ();
        resumeButton.SetActive(false);
        restartButton.SetActive(true);
        ResetTutorial ();
    }

    public IEnumerator DelayInput()
    {
        // Disabling the EventSystem blocks all UI input until the wait ends.
        eventSystem.enabled = false;
        yield return new WaitForSeconds(1f);
        eventSystem.enabled = true;
    }

    public IEnumerator DelayInput(float delay)
    {
        eventSystem.enabled = false;
        yield return new WaitForSeconds(delay);
        eventSystem.enabled = true;
    }

    public void ShowDanceMove(DanceMove m)
    {
        if (directions != null)
        {
            for (int i = directions.Length, j = 0; j < i; j++)
            {
                directions[j].SetActive(false);
            }
        }
        swipe.localPosition = swipePos;
        swipe.gameObject.SetActive(true);
        // The animator receives the move's enum value divided by 3, so value 2 gives about 0.67;
        // the same value picks the direction hint.
        swipeAnimator.SetFloat("Dir", (int)m / 3f);
        directions[(int)m].SetActive(true);
    }

    public void RecordDownInput()
    {
        ((DanceChallenge)challenge).ReceiveBeginTouchInput(Input.GetTouch(0).position);
    }

    public void RecordUpInput()
    {
        ((DanceChallenge)challenge).ReceiveEndTouchInput(Input.GetTouch(0).position);
    }

    public void RecordTapInput()
    {
        tap = true;
    }

    IEnumerator PressureTutorial()
    {
        pressureTutorial = true;
        // The bar's half width minus half the handle width bounds the handle's travel so it stays
        // inside the bar; these bounds are applied on the vertical axis.
        float handleSize = pressureHandle.rectTransform.sizeDelta.x/2;
        float barSize = pressureBar.rectTransform.sizeDelta.x / 2 - handleSize;
        Vector3 minPos = new Vector3(0f, -barSize, 0f);
        Vector3 maxPos = new Vector3(0f, barSize, 0f);
        float value = 0f;
        float currentTime = 0f;
        pressureBar.gameObject.SetActive(true);
        // Bar and handle slide in from 2002 units away with an elastic ease; only the handle's
        // one-second move is waited on.
        pressureBar.StartCoroutine(GUIAnimator.EasingMove(pressureBar, Vector3.up*2002f, Vector3.zero, EasingFunction.Ease.EaseInOutElastic, 1f));
        pressureHandle.gameObject.SetActive(true);
        yield return pressureHandle.StartCoroutine(GUIAnimator.EasingMove(pressureHandle, Vector3.down*2002f, minPos, EasingFunction.Ease.EaseInOutElastic, 1f));
        yield return new WaitForSeconds(0.5f);
        // Runs for up to ten seconds of frame time; a failed tap resets the clock.
        while (currentTime <= 10)
        {
            // Taps in the first second are discarded, because tap is cleared every frame in which
            // no tap is judged.
            if (tap && currentTime >1f)
            {
                // A tap counts only when the handle is in the middle band, 0.3 to 0.7 of the way
                // between its bounds.
                if (value >=0.3f && value <= 0.7f)
                {
                    successText.gameObject.SetActive(true);
                    yield return successText.StartCoroutine(GUIAnimator.ScaleIn(successText,Vector3.zero, 0.5f));
                    yield return new WaitForSeconds(0.5f);
                    successText.gameObject.SetActive(false);
                    ClosePressureTutorial();
                    // UI input stays blocked for half a second after the next panel appears.
                    yield return DelayInput(0.5f);
                    tap = false;
                    yield break;
                }
                else
                {
                    tap = false;
                    retryText.gameObject.SetActive(true);
                    yield return retryText.StartCoroutine(GUIAnimator.ScaleIn(retryText, Vector3.zero, 0.5f));
                    yield return new WaitForSeconds(0.5f);
                    retryText.gameObject.SetActive(false);
                    currentTime = 0f;
                }
            }
            else
            {
                tap = false;
            }
            // -cos(2t) starts at -1, reaches 1 at t = π/2 (about 1.57 s) and repeats every π
            // seconds; the RelativeClamp result places the handle and is tested against the
            // success band.
            value = MathBang.RelativeClamp(-Mathf.Cos(currentTime*2), -1f,1f,0f, 1f);
            pressureHandle.rectTransform.localPosition = Vector3.Lerp(minPos, maxPos, value);
            currentTime += Time.deltaTime;
            timer.fillAmount = currentTime/10f;
            // Counts down whole seconds, so at 3.4 s it shows 7.
            timerText.text = string.Empty+(10-Mathf.FloorToInt(currentTime));
            yield return new WaitForEndOfFrame();
        }
    }

    public void ShowDirectionalTutorial(Vector3 dir, Vector3 baseDir)
    {
        // A positive dot product means dir lies within 90 degrees of baseDir, which chooses the
        // first hint; otherwise the second is shown.
        if(Vector3.Dot(baseDir, dir) > 0)
        {
            directions[0].SetActive(true);
        }
        else
        {
            directions[1].SetActive(true);
        }
        tutorialPanels[tutorial].SetActive(true);
        challenge.PauseForTutorial();
        // Blocks UI input for one second after the panel appears.
        StartCoroutine(DelayInput());
    }
}
