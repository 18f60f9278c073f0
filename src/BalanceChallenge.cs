/*
 * Runs a timed balancing minigame in which the player character walks while random sideways pushes
 * tip a balance value and screen taps counter them. Awake spawns a random hallway and the selected
 * player, and StartNewGame resets state before starting the Pusher and CheckBalance coroutines,
 * which share balance, pushForce and the paused/started flags with Update. Update turns taps into
 * inputForce and folds everything into balance each frame through CalcBalance. Leaning past 0.9
 * triggers YouLose, which flings the bucket at the camera before GameOver converts the accumulated
 * score and band counters into points and experience.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Com.MidaTo.Graphics.UI;
using Com.MidaTo.Math;

public class BalanceChallenge : TimedChallenge
{
    [Header("Challenge Settings")]
    public float balanceScale = 0.001f;

    [HideInInspector]
    public float balance;

	public Transform player;
    public Transform bucket;

	public Transform startPos;
	public Transform endPos;

    public RectTransform balancePanel;
	public Slider balanceSlider;
	public Text status;

    public Image[] timers;
    public Image[] pushBGs;
    public Image[] pushDirs;

    public Sprite[] dirSprites;
    public Image slime;

    public BalanceCamera cam;

    public CharacterSelector selector;

    public AudioClip fly;
    public AudioClip slimeFx;
    public AudioClip tap;

    public GameObject[] hallways;
    public Transform hwPos;

	public float sensitivity;
	public float minPushLength;
	public float maxPushLength;

	public float minPushForce;
	public float maxPushForce;

    [Header("Challenge Level Settings")]
    public float balanceFalloff;
    public float minPushDelay;
    public float maxPushDelay;

    [Header("Labels")]
    public Image[] scoreLabels;
    [HideInInspector]
    public float completition;

    private BalanceLevelManager levelManager;
	private BalancePlayer playerScript;
    private Animator playerAnim;
	private Animation bucketAnim;

	private float inputForce;
	private float pushForce;
    private float score;
    private int prevPushDir;
    private float perfectCount;
    private float goodCount;
    private Vector3 balancePos;
    private int scoreIndex;
    private int prevIndex;

    /// <summary>
    /// Hashing the animator parameter names once avoids a string lookup on every SetFloat/SetBool
    /// call.
    /// </summary>
    private static class AnimHashIDs
    {
        public static int balanceFloat = Animator.StringToHash("Balance");
        public static int fallSpeedFloat = Animator.StringToHash("FallSpeed");
        public static int startedBool = Animator.StringToHash("Started");
    }

    private void Awake()
    {
        // Int Random.Range excludes its upper bound, so any index from 0 to hallways.Length - 1
        // can be picked.
        int randomSelection = UnityEngine.Random.Range(0,hallways.Length);
        
        GameObject hw = GameObject.Instantiate(hallways[randomSelection], hwPos.position, hwPos.rotation);
        hw.transform.parent = hwPos;
        hw.transform.localPosition = Vector3.zero;

        levelManager = GetComponent<BalanceLevelManager>();
        view = GetComponent<LevelView>();

        GameObject playerObject = selector.GetPlayer(startPos.position, startPos.rotation);
        player = playerObject.transform;
        playerObject.transform.localPosition = Vector3.zero;
        playerScript = playerObject.GetComponent<BalancePlayer>();
        playerAnim = playerObject.GetComponent<Animator>();

		bucketAnim = bucket.GetComponent<Animation>();

        // Handing the spawned player to the camera here, during Awake, means the camera's Start
        // parents itself to this instance rather than to whatever was assigned in the inspector.
        cam.player = playerObject.transform;
    }

	private void Start()
	{
        playerAnim.SetFloat(AnimHashIDs.balanceFloat, 0f);
        playerAnim.SetBool(AnimHashIDs.startedBool, started);
        cam.ResetCamera();

        // The panel's resting position is cached so StartNewGame can restore it after YouLose has
        // slid it off screen.
        balancePos = balancePanel.localPosition;

        StartCoroutine(StartNewGame());
	}

	private void Update()
	{
        if (Input.GetKeyDown (KeyCode.Escape)) 
        {
            escapeCount++;
            // The first Escape while unpaused pauses the game and resets escapeCount. While
            // paused, the next press reaches 1 and shows the exit hint, and the one after reaches
            // 2 and loads the other scene.
            if ((!started && !paused) || (!paused))
            {
                escapeCount = 0;
                if (!started)
                    applicationPause = true;
                PauseGame();
            }
            else 
            {
                if (escapeCount > 0 && escapeCount < 2)
                {
                    escapeText.gameObject.SetActive(true);
                }
                else if (escapeCount > 1)
                {
                    ShowLoadingScreen();
                    SceneController.instance.Loading("infiniteRunnerDalletia");
                }
            }
        }
        
		if (!paused && started)
		{
			if(MathBang.Abs(balance) <= 0.9f)
			{
				if(Input.touchCount > 0)
				{
					if(Input.GetTouch(0).phase == TouchPhase.Began)
					{
						// The touch x is normalized by screen width, so taps on the right half
						// give a positive inputForce and taps on the left half a negative one.
						// Only the Began frame sets a force, so each tap is a one-frame impulse of
						// sensitivity * balanceScale.
						float tap = (Input.GetTouch(0).position.x / Screen.width);
						if(tap > 0.5f)
						{
							inputForce = sensitivity * balanceScale;
						}
						else
						{
							inputForce = -sensitivity * balanceScale;
						}
                        ChallengeAudio.Instance.PlayCoinSound(this.tap);
					}
					else
					{
						inputForce = 0;
					}
				}
				else
				{
					inputForce = 0;
				}
				
				CalcBalance();

				// The slider is negated because inputForce and pushForce are subtracted in
				// CalcBalance, so a right tap lowers balance.
				balanceSlider.value = -balance;

				playerAnim.SetFloat(AnimHashIDs.balanceFloat, balance, 0.15f, Time.deltaTime);
			}
			else
			{
                // Past the 0.9 threshold the animator is snapped to the full lean side. Setting
                // paused stops every coroutine loop from advancing, so YouLose runs only once.
                playerAnim.SetFloat(AnimHashIDs.balanceFloat, MathBang.Sign(balance));
                
                paused = true;
	            StartCoroutine(YouLose());
			}
		}
	}

	/// <summary>
	/// Moves the player from startPos to endPos over totalTime and publishes the progress as
	/// completition, which BalanceCamera reads to pull the camera from startDist toward endDist.
	/// Paused frames leave t unchanged.
	/// </summary>
	private IEnumerator PlayerMovement()
	{
		player.position = startPos.position;
		float t = 0f;
        while (started)
        {
            if (!paused)
            {
                player.position = Vector3.Lerp(startPos.position, endPos.position, t);
                t += Time.deltaTime / totalTime;

                completition = t;
            }
            yield return new WaitForEndOfFrame();
        }
	}

	/// <summary>
	/// Alternates a random wait with a random push. t advances by the time each cycle consumes, so
	/// push strength ramps from minPushForce toward maxPushForce over the game. For example, with
	/// totalTime 60, a delay of 2 and a length of 1, t gains 0.05, giving Lerp(min, max, 0.05) *
	/// dir.
	/// </summary>
	private IEnumerator Pusher()
	{
		float t = 0f;
        while (started)
		{
            if (!paused)
            {
                float pushDelay = UnityEngine.Random.Range(minPushDelay, maxPushDelay);

                int dir = MathBang.Sign(UnityEngine.Random.Range(-1, 1));

                yield return Timer(0, pushDelay, dir);

                // The directional tutorial is shown only after the first warning countdown, and
                // the loop waits while the tutorial keeps the game paused.
                if (levelManager.Tutorial && TutorialManager.Instance.HasTutorialsLeft())
                {
                    TutorialManager.Instance.ShowDirectionalTutorial(-dir * Vector3.right, Vector3.right);
                    yield return new WaitWhile(() => paused);
                }

                float pushLength = UnityEngine.Random.Range(minPushLength, maxPushLength);

                t += (pushDelay + pushLength) / totalTime;
                pushForce = MathBang.Lerp(minPushForce, maxPushForce, t) * dir;

                yield return Timer(1, pushLength, dir);
                prevPushDir = dir;

                // Clearing pushForce after each push leaves only falloff and taps acting on
                // balance until the next push.
                pushForce = 0f;
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }
		}
	}

    /// <summary>
    /// Timer 0 is the warning countdown, whose fill drains from 1 to 0 over time. Timer 1 is the
    /// active push, whose fill grows from 0 to 1. Any other index throws. The two sets of images
    /// are toggled so only the active one shows, and the direction sprites are reassigned only when
    /// the direction changes.
    /// </summary>
    private IEnumerator Timer(int timer, float time, int dir)
    {
        int d = dir < 0 ? 0 : 1;

        int fillAmount;
        int fillDir;
        if (timer == 0)
        {
            if (dir != prevPushDir)
            {
                pushDirs[0].sprite = dirSprites[d];
                pushDirs[1].sprite = dirSprites[d];
            }
            timers[0].enabled = true;
            timers[1].enabled = false;
            pushBGs[0].enabled = true;
            pushBGs[1].enabled = false;
            pushDirs[0].enabled = true;
            pushDirs[1].enabled = false;
            fillAmount = 1;
            fillDir = -1;
        }
        else if (timer == 1)
        {
            timers[1].enabled = true;
            timers[0].enabled = false;
            pushBGs[1].enabled = true;
            pushBGs[0].enabled = false;
            pushDirs[1].enabled = true;
            pushDirs[0].enabled = false;
            fillAmount = 0;
            fillDir = 1;
        }
        else
        {
            throw new ArgumentOutOfRangeException();
        }

        float t = 0;
        timers[timer].fillAmount = fillAmount;
        while (t < time)
        {
            if (!paused)
            {
                // Paused frames skip both the fill update and the clock, so the countdown resumes
                // where it stopped.
                timers[timer].fillAmount = fillAmount + (t / time) * fillDir;
                t += Time.deltaTime;
            }
            yield return new WaitForEndOfFrame();
        }
        
    }

    /// <summary>
    /// Scores once per physics step by how far balance leans: beyond 0.8 earns 1, beyond 0.4 earns
    /// 3, beyond 0.2 earns 7.5 plus 0.75 good, and otherwise 10 plus 1.25 perfect. Indexes 0 to 3
    /// select the visible label, so scoreLabels needs at least four entries.
    /// </summary>
    private IEnumerator CheckBalance()
    {
        score = 0;
        Color good = Color.green;
        Color mid = Color.yellow;
        int index = 0;
        prevIndex = scoreIndex;
        while (started)
        {
            if (!paused)
            {
                var b = MathBang.Abs(balance);
                if (b > 0.8f)
                {
                    score += 1;
                    index = 3;
                }
                else if(b > 0.4f)
                {
                    score += 3;
                    index = 2;
                }
                else if(b > 0.2f)
                {
                    score += 7.5f;
                    goodCount+= 0.75f;
                    index = 1;
                }
                else
                {
                    score += 10;
                    perfectCount+= 1.25f;
                    index = 0;
                }

                // Labels are hidden by zero scale rather than deactivated. Only the previously
                // shown one is shrunk when the band changes.
                if (scoreIndex != index)
                {
                    scoreLabels[scoreIndex].rectTransform.localScale = Vector3.zero;
                    scoreLabels[index].rectTransform.localScale = Vector3.one;
                    scoreIndex = index;
                }
            }
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Falloff pushes balance further toward whichever side it already leans, the push subtracts,
    /// and the tap impulse subtracts directly. For example, with balance 0.1, falloff 6.5, no push
    /// and scale 0.001, balance grows by 0.0065 per frame. The result is clamped to [-1, 1].
    /// </summary>
    private float CalcBalance()
	{
		balance = balance + ((balanceFalloff * MathBang.Sign(balance)) - pushForce) * balanceScale - inputForce;
		balance = MathBang.Clamp(balance, -1f, 1f);

		return balance;
	}

    public override IEnumerator StartNewGame()
    {
        started = false;

        // Level-derived falloff and delays overwrite the inspector values before each game.
        RetrieveSettings();

        selector.ResetPlayer(player.gameObject, startPos.position, startPos.rotation);
        playerScript.ResetPlayer();
        playerAnim.speed = 0;

        bucket.gameObject.SetActive(true);
        bucketAnim.Play();
        escapeText.gameObject.SetActive(false);
        
        score = 0;
        perfectCount = 0;
        goodCount = 0;
        scoreIndex = 0;
        prevIndex = 0;
        int count = scoreLabels.Length;
        for (int i = 0; i < count; i++)
        {
            scoreLabels[i].rectTransform.localScale = Vector3.zero;
        }
        timers[0].enabled = false;
        timers[1].enabled = false;
        balance = 0f;
		inputForce = 0f;
        balanceSlider.value = 0f;
        balancePanel.localPosition = balancePos;

        yield return StartCoroutine(base.StartNewGame());

        // A pause during the base countdown abandons startup here.
        if (paused)
            yield break;

        if (levelManager.Tutorial)
        {
            TutorialManager.Instance.ShowTutorial();
            yield return new WaitWhile(()=>paused);
        }

        scoreLabels[0].rectTransform.localScale = Vector3.one;
        started = true;
        playerAnim.SetBool(AnimHashIDs.startedBool, started);
		playerScript.Move();

         // Both loops exit on their own once started turns false.
         StartCoroutine(Pusher());
          StartCoroutine(CheckBalance());

		cam.ResetCamera();

        bucketAnim.Play();
        slime.gameObject.SetActive(false);
        slime.rectTransform.localPosition = Vector3.zero;
    }

    public override void PauseGame()
    {
        base.PauseGame();
        if (TutorialManager.Instance.IsTutorialPlaying())
        {
            TutorialManager.Instance.PauseTutorial();
        }
        bucketAnim.Stop();
        playerAnim.speed = 0;
    }

    protected override IEnumerator Resume()
    {
        yield return StartCoroutine(base.Resume());
        if (TutorialManager.Instance.IsTutorialPlaying())
        {
            TutorialManager.Instance.ResumeTutorial();
        }
        // Clearing inputForce keeps a tap from before the pause from being applied on the first
        // resumed frame.
        inputForce = 0;
        bucketAnim.Play();
        playerAnim.speed = 1;
    }

    public override void RestartGame()
    {
        if (levelManager.Tutorial && TutorialManager.Instance.HasTutorialsLeft())
        {
            TutorialManager.Instance.ResetTutorial();
        }
        started = false;
        paused = false;
        // Stopping coroutines here ends Pusher, CheckBalance and any YouLose sequence before the
        // base restart begins a new game.
        StopAllCoroutines();
        base.RestartGame();
    }

	public override void GameOver()
    {
        for (int i = 0, count = scoreLabels.Length; i < count; i++)
        {
            scoreLabels[i].rectTransform.localScale = Vector3.zero;
        }

        started = false;
        paused = true;
        string[] finish = { "PRECISIONE", "BONUS" };
        // Dividing score by the number of physics steps in totalTime gives the average per-step
        // score, at most 10, which the multiplication by 10 scales toward 100. For example, with
        // 60 s and fixedDeltaTime 0.02 there are 3000 steps, and all-perfect play gives 30000 /
        // 3000 * 10 = 100.
        int[] points = { (int)((score / (totalTime / Time.fixedDeltaTime)) * 10), BonusPoints() };
        if (points[0] < 0)
        {
            points[0] = 0;
        }
        if (points[1] < 0)
        {
            points[1] = 0;
        }
        int totalPoints = points[0] * pointRate + points[1];
        levelManager.AddExperience(totalPoints);
        StartCoroutine(view.ShowFinishScreen(finish, points, totalPoints, levelManager.IsNewRecord(totalPoints)));
    }

    /// <summary>
    /// Converts elapsed time into physics steps to rate the share of steps spent in the top bands,
    /// then adds bonusRate scaled by the difficulty coefficient. For example, with all-perfect play
    /// over 60 s at 0.02, perfectCount is 3750, and 3750 / (1.25 * 60) * 0.02 = 1, giving bonusRate
    /// plus the difficulty bonus.
    /// </summary>
    public int BonusPoints()
    {
        if (goodCount > 0)
        {
            return (int)(((perfectCount + goodCount) / (2 * (totalTime - timeLeft))) * Time.fixedDeltaTime * bonusRate + (bonusRate * levelManager.DifficultyCoeff));
        }
        return (int)((perfectCount / (1.25f * (totalTime - timeLeft))) * Time.fixedDeltaTime * bonusRate + (bonusRate * levelManager.DifficultyCoeff));
    }

    public override void ForceTutorial()
    {
        levelManager.Tutorial = true;
    }

    public override void PauseForTutorial()
    {
        base.PauseForTutorial();
        bucketAnim.Stop();
        playerAnim.speed = 0;
    }

    public override void ResumeFromTutorial()
    {
        base.ResumeFromTutorial();
        levelManager.Tutorial = false;
        inputForce = 0;
        bucketAnim.Play();
        playerAnim.speed = 1;
    }

    private void RetrieveSettings()
    {
        levelManager.ComputeLevelSettings();
        balanceFalloff = levelManager.BalanceFalloff;
        minPushDelay = levelManager.MinPushDelay;
        maxPushDelay = levelManager.MaxPushDelay;
    }

    private IEnumerator YouLose()
    {
        for (int i = 0, count = scoreLabels.Length; i < count; i++)
        {
            scoreLabels[i].rectTransform.localScale = Vector3.zero;
        }

        // Reparenting detaches the bucket from the moving player so its flight happens in the
        // player's parent space.
        bucket.parent = player.parent;
        started = false;
        balance = 0;
        // The camera is frozen while the bucket flies toward its position, then resumed once the
        // slime overlay appears.
        cam.Stop();

        bucketAnim.Stop();
        balanceSlider.StartCoroutine(GUIAnimator.EasingMove(balancePanel, balancePos, balancePos + Vector3.up * 1100, EasingFunction.Ease.EaseOutElastic, 2f));

        yield return FlightOfTheSlimey(0.4f);

        slime.gameObject.SetActive(true);
        cam.Resume();
        yield return slime.StartCoroutine(GUIAnimator.Move(slime, slime.rectTransform.localPosition, new Vector3(0, -2300, 0), 2f));
        yield return new WaitForSeconds(0.3f);
        playerAnim.SetBool(AnimHashIDs.startedBool, false);

        GameOver();
    }

    /// <summary>
    /// t runs from 0 to 1 over time seconds. The bucket follows a parabolic arc toward the camera
    /// while its x rotation eases toward 120 degrees. Each sound flag makes its clip play once,
    /// when the rotation passes 5 and 50 degrees.
    /// </summary>
    private IEnumerator FlightOfTheSlimey(float time)
    {
        float t = 0;
        Vector3 startPos = bucket.position;
        Vector3 dir = cam.transform.position - bucket.position;
        bool playFly = true;
        bool playSlime = true;

        while(t < 1f)
        {
            bucket.position = startPos + EvaluateTrajectory(dir.normalized, dir.magnitude * 0.9f, 0.8f, time * 2f, t);
            var x = EasingFunction.EaseInBack(0, 120, t);
            
            if(playFly && x > 5)
            {
                ChallengeAudio.Instance.PlayEnvironmentSound(fly);
                playFly = false;
            }
            if(playSlime && x > 50)
            {
                ChallengeAudio.Instance.PlayPlayerSound(slimeFx);
                playSlime = false;
            }

            bucket.rotation = Quaternion.Euler(x, 0, 0);
            t += Time.deltaTime / time;
            yield return new WaitForEndOfFrame();
        }

        bucket.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds a parabola with zeros at 0 and range and a peak of yMax at range / 2. dir.y is
    /// ignored, and the height comes only from y. With the call above, which passes flyTime = 0.8
    /// and dt up to 1, z reaches 0.625 * range, where y is 0.9375 * yMax.
    /// </summary>
    public Vector3 EvaluateTrajectory(Vector3 dir, float range, float yMax, float flyTime, float dt)
    {
        float z = (range / flyTime) * dt / 2;

        float a = -4 * yMax / range / range;
        float b = 4 * yMax / range;

        float y = a * z * z + b * z;

        return new Vector3(dir.x * z, y, dir.z * z);
    }
}
