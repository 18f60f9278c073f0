using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Com.MidaTo.Math;
using Com.MidaTo.Graphics.UI;

/// <summary>
/// This class manages the pressure game for the Balloons Challenge.
/// </summary>
public class PressureGame : MonoBehaviour
{
    public BallChallenge challenge;

    public MaskableGraphic panel;
    public Image pressureBar;
    public Image handle;
    public Image success;
    public Image fail;
    public Image timer;

    public Text timerText;

    public Slider.Direction direction;
    public Color panelColor;

    public GameObject countdown;

    public AudioClip wrongFx;
    public AudioClip correctFx;

    // This game manages the handle position and size
    private float value;
    private float minTargetValue;
    private float maxTargetValue;

    private float maxTime;

    private Vector3 minPos;
    private Vector3 maxPos;

    // Used for the circle motion of the handle
    private float speed;

    // Flags that check if it has to move and if it has won
    private bool move;
    private float currentTime;
    private bool isSuccess;
    private bool paused;

    // Start is called before the first frame update
    private void Awake()
    {
        // Compute minimum and maximum positions
        float minMax = pressureBar.rectTransform.sizeDelta.x / 2 - handle.rectTransform.sizeDelta.x / 2;
        minPos = new Vector3(0, -minMax, 0);
        maxPos = new Vector3(0, minMax, 0);

        value = 0;
    }

    /// <summary>
    /// Starts the game.
    /// </summary>
    public IEnumerator PlayPressureGame(float speed, float minTarget, float maxTarget, float maxTime)
    {
        this.speed = speed;
        this.minTargetValue = minTarget;
        this.maxTargetValue = maxTarget;
        this.maxTime = maxTime;
        paused = false;

        timerText.text = string.Empty + maxTime;

        isSuccess = false;
        timer.fillAmount = 1;

        // Enter the game
        yield return StartCoroutine(PressureEnter());

        // Start moving the handle
        move = true;

        challenge.CheckPressure();

        float time = 0;
        while (move)
        {
            if (!paused)
            {
                // Move the handle from the start to the end
                value = MathBang.RelativeClamp(-Mathf.Cos(time * speed), -1, 1, 0, 1);
                handle.rectTransform.localPosition = Vector3.Lerp(minPos, maxPos, value);

                // If the game is over, check if the player has won
                time += Time.deltaTime;
                if (time > maxTime)
                {
                    value = 0;

                    StartCoroutine(CheckSuccess());
                    timer.fillAmount = 0;
                    timerText.text = "0";

                    yield break;
                }

                timer.fillAmount = 1 - (time / maxTime);
                timerText.text = string.Empty + (maxTime - Mathf.FloorToInt(time));

                yield return new WaitForEndOfFrame();
            }
            else
                yield break;
        }
    }

    /// <summary>
    /// Called by the button, checks if the player has won.
    /// </summary>
    public IEnumerator CheckSuccess()
    {
        // Stop moving the handle
        move = false;

        // If player has won...
        if (value >= minTargetValue && value <= maxTargetValue)
        {
            // Set flag
            isSuccess = true;
            challenge.IgnoreInput();

            // Show the success sign
            success.gameObject.SetActive(true);

            ChallengeAudio.Instance.PlayCoinSound(correctFx);

            // Animate the success sign
            yield return success.StartCoroutine(GUIAnimator.ScaleIn(success, Vector3.zero, 0.5f));
            yield return new WaitForSeconds(0.5f);
            success.StartCoroutine(GUIAnimator.ScaleOut(success, Vector3.zero, 0.4f));

            // Exit the game
            yield return StartCoroutine(PressureExit());
            challenge.PressureSuccess(true);
        }
        else
        {
            // Set flag
            isSuccess = false;
            challenge.IgnoreInput();

            // Show the fail sign
            fail.gameObject.SetActive(true);

            ChallengeAudio.Instance.PlayCoinSound(wrongFx);

            // Animate the fail sign
            yield return fail.StartCoroutine(GUIAnimator.ScaleIn(fail, Vector3.zero, 0.5f));
            yield return new WaitForSeconds(0.5f);
            fail.StartCoroutine(GUIAnimator.ScaleOut(fail, Vector3.zero, 0.4f));

            // Exit the game
            yield return StartCoroutine(PressureExit());
            challenge.PressureSuccess(false);
        }
    }

    public void Pause(bool pause)
    {
        if (pause)
        {
            paused = pause;

            panel.color = new Color(panelColor.r, panelColor.g, panelColor.b, 0);
            pressureBar.rectTransform.localPosition = Vector3.up * 2002;
            handle.rectTransform.localPosition = Vector3.down * 2002;

            panel.gameObject.SetActive(false);
            pressureBar.gameObject.SetActive(false);
            handle.gameObject.SetActive(false);

            StopAllCoroutines();
        }
    }

    public void GameOver()
    {
        if (move)
        {
            move = false;
            challenge.PressureSuccess(isSuccess);
        }
    }

    /// <summary>
    /// Animates the pressure bar and handle.
    /// </summary>
    IEnumerator PressureEnter()
    {
        panel.gameObject.SetActive(true);
        panel.StartCoroutine(GUIAnimator.FadeIn(panel, Vector3.zero, panelColor.a, 0.5f));

        pressureBar.gameObject.SetActive(true);
        pressureBar.StartCoroutine(GUIAnimator.EasingMove(pressureBar, Vector3.up * 2002, Vector3.zero, EasingFunction.Ease.EaseInOutElastic, 1.0f));

        handle.gameObject.SetActive(true);
        yield return handle.StartCoroutine(GUIAnimator.EasingMove(handle, Vector3.down * 2002, minPos, EasingFunction.Ease.EaseInOutElastic, 1.0f));

        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Animates the pressure bar and handle.
    /// </summary>
    IEnumerator PressureExit()
    {
        pressureBar.StartCoroutine(GUIAnimator.EasingMove(pressureBar, Vector3.zero, Vector3.up * 2002, EasingFunction.Ease.EaseOutExpo, 0.6f));
        handle.StartCoroutine(GUIAnimator.EasingMove(handle, handle.rectTransform.localPosition, Vector3.down * 2002, EasingFunction.Ease.EaseOutExpo, 0.6f));

        yield return panel.StartCoroutine(GUIAnimator.FadeOut(panel, Vector3.zero, 1f));
        panel.gameObject.SetActive(false);
    }
}
