using System.Collections;
using UnityEngine;
using Com.MidaTo.ObjectPooling;
using Com.MidaTo.Math;

/// <summary>
/// This class manages the Balloons Challenge.<para />
/// It is a TimedChallenge.
/// </summary>
public class BallChallenge : TimedChallenge
{
    /// <summary>
    /// The deflate rates of the balloons.
    /// </summary>
    [Header("Challenge Settings")]
    public float[] deflateRates;

    /// <summary>
    /// The inflate rate of the balloons.
    /// </summary>
    public float inflateRate;

    /// <summary>
    /// The minimum size of a balloon.
    /// </summary>
    public float minSize;

    /// <summary>
    /// The maximum size of a balloon.
    /// </summary>
    public float maxSize;

    /// <summary>
    /// The weights of the balloons difficulty.
    /// </summary>
    [Header("Challenge Level Settings")]
    public float[] pWeights;

    public Transform spawnPoint;
    public GameObject[] ballPrefabs;
    public LayerMask ballMask;
    public Animator pumpAnimator;
    public Animator pipeAnimator;
    public PressureGame pressureGame;
    public BallCamera cam;
    public AudioClip pumpFx;
    public AudioClip deflateFx;

    // The blend shape weight
    private float blendShapeWeight = 100.0f;

    // The Level Manager for the balloons challenge
    private BallLevelManager levelManager;

    /// <summary>
    /// The result of the raycast
    /// </summary>
    private RaycastHit hit;

    private int control;

    // The size of the balloon representing the level
    private float size;

    // The number of completed balloons
    private int inflatedBalls;
    private int deflatedBalls;

    // The balloons
    SkinnedMeshRenderer currentBall;
    private int currentIndex;
    private int blendShape;
    ComponentPooler<SkinnedMeshRenderer>[] balls;

    // A flag to pause the game. It is used by TutorialManager
    private bool ignoreInput;
    private bool checkPressure;

    /// <summary>
    /// Called at the first frame, initializes variables.
    /// </summary>
    private void Awake()
    {
        // Create the ball poolers
        balls = new ComponentPooler<SkinnedMeshRenderer>[3];
        for (int i = 0; i < 3; ++i)
            balls[i] = new ComponentPooler<SkinnedMeshRenderer>(10, 10, ballPrefabs[i], Initializer);

        // Set the initial size of the balloon to the minimum size
        size = minSize;

        levelManager = GetComponent<BallLevelManager>();
        view = GetComponent<LevelView>();
    }

    private void Start()
    {
        StartCoroutine(StartNewGame());
    }

    /// <summary>
    /// Initializes a pooled balloon on game start, sets its position and rotation.
    /// </summary>
    private void Initializer(GameObject go)
    {
        go.transform.parent = transform;
        go.transform.position = spawnPoint.position;
        go.transform.rotation = spawnPoint.rotation;
        go.SetActive(false);
    }

    /// <summary>
    /// Called every frame, checks for player input and game state.
    /// </summary>
    private void Update()
    {
        /// Check escape button for back functions
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            escapeCount++;

            if ((!started && !paused) || !paused)
            {
                escapeCount = 0;

                if (!started)
                    applicationPause = true;

                PauseGame();
            }
            else if (escapeCount > 0 && escapeCount < 2)
            {
                escapeText.gameObject.SetActive(true);
            }
            else if (escapeCount > 1)
            {
                ShowLoadingScreen();
                SceneController.instance.Loading("infiniteRunnerDalletia");
            }
        }

        // If the balloon is too deflated...
        if (blendShapeWeight * 100 < 1 && !ignoreInput && !checkPressure && !paused)
        {
            ignoreInput = true;
            checkPressure = false;
            paused = true;

            control = 0;

            // If this is the tutorial...
            if (levelManager.Tutorial && TutorialManager.Instance.HasTutorialsLeft())
            {
                TutorialManager.Instance.ShowPressureTutorial();
            }
            else
            {
                // Start the pressure game
                float speed = ((deflateRates[currentIndex] / deflateRates[2]) * 4);
                pressureGame.StartCoroutine(pressureGame.PlayPressureGame(speed, 0.3f, 0.7f, Mathf.CeilToInt(4 + (4 - speed))));
            }
        }
        

        if (started && !ignoreInput)
        {
            // If player has tapped this frame...
            if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
            {
                if (checkPressure)
                    pressureGame.StartCoroutine(pressureGame.CheckSuccess());
                else if (!paused)
                {
                    Vector3 touchPosition = Input.GetTouch(0).position;
                    Ray ray = Camera.main.ScreenPointToRay(new Vector3(touchPosition.x, touchPosition.y, Camera.main.nearClipPlane));

                    // If the tap is on the pump...
                    if (Physics.Raycast(ray, out hit, 10, ballMask) && hit.transform.tag == "Pump")
                        Inflate();
                }
            }

            // Deflate at each frame until the balloon bursts
            if (!paused)
                Deflate();
        }
        else if (timeLeft < 0 && !paused && !checkPressure && !ignoreInput)
        {
            Deflate();
        }
    }

    /// <summary>
    /// Starts the inflate animation and sfx.
    /// </summary>
    public void Inflate()
    {
        float changeRate = inflateRate * control * Time.fixedDeltaTime;

        size += changeRate;
        blendShapeWeight = MathBang.Clamp01(blendShapeWeight - changeRate);
        currentBall.SetBlendShapeWeight(blendShape, blendShapeWeight * 100.0f);

        // Play the pump sfx and animation
        ChallengeAudio.Instance.PlayPlayerSound(pumpFx);
        pumpAnimator.SetTrigger("Pump");
        pipeAnimator.SetTrigger("Pump");
    }

    /// <summary>
    /// Starts the deflate animation.
    /// </summary>
    public void Deflate()
    {
        /// Reduces the size of the current balloon
        float changeRate = deflateRates[currentIndex] * control * Time.deltaTime;
        blendShapeWeight = MathBang.Clamp01(blendShapeWeight + changeRate);
        currentBall.SetBlendShapeWeight(blendShape, blendShapeWeight * 100.0f);
    }

    /// <summary>
    /// Handles the balloon complete animation, spawns new balloon.
    /// </summary>
    IEnumerator CompleteBall()
    {
        // Reset the size of the balloon
        size = minSize;

        SkinnedMeshRenderer previousBall = currentBall;
        int prevBlendShape = blendShape;

        // Reset the blend shape of the current balloon
        blendShapeWeight = 100.0f;

        // Get the new balloon
        currentBall = NextBall();

        float sTime = Time.time;

        // Cut the balloon attached to the player
        // Move the balloons forward
        for (var t = 0.0f; t < 1.0f; t += Time.fixedDeltaTime / 3)
        {
            previousBall.transform.position -= Physics.gravity * Time.fixedDeltaTime / 5;

            // Spawn and attach the new balloon to the player
            if (Time.time - sTime > 0.5f && ignoreInput)
            {
                currentBall.gameObject.SetActive(true);
                cam.SwitchTarget(currentBall.transform);

                control = 1;
                ignoreInput = false;
            }

            yield return new WaitForFixedUpdate();
        }

        cam.SwitchTarget(currentBall.transform);

        // Reset the blend shape of the old balloon
        previousBall.gameObject.SetActive(false);
        previousBall.SetBlendShapeWeight(prevBlendShape, 0.0f);
    }

    /// <summary>
    /// Handles the balloon burst animation, spawns new balloon.
    /// </summary>
    IEnumerator RestartBall()
    {
        ignoreInput = true;
        deflatedBalls++;
        control = 6;

        ChallengeAudio.Instance.PlayPlayerSound(deflateFx);

        // Deflate the balloon until it is completeled deflated
        while (blendShapeWeight < 0.9f)
        {
            Deflate();
            yield return new WaitForFixedUpdate();
        }

        // Reset the balloon size
        size = minSize;

        control = 1;
        ignoreInput = false;
    }

    /// <summary>
    /// Chooses the next balloon, gets it from the pooler.
    /// </summary>
    SkinnedMeshRenderer NextBall()
    {
        int ballType = Random.Range(0, 99);
        blendShape = Random.Range(0, 5);
        SkinnedMeshRenderer ball;

        // Check which balloon is next
        if (ballType >= pWeights[0] + pWeights[1])
        {
            currentIndex = 2;
            ball = balls[2].GetNext();
        }
        else if (ballType >= pWeights[0])
        {
            currentIndex = 1;
            ball = balls[1].GetNext();
        }
        else
        {
            currentIndex = 0;
            ball = balls[0].GetNext();
        }

        ball.SetBlendShapeWeight(blendShape, 100.0f);
        ball.transform.rotation = spawnPoint.rotation;
        ball.transform.position = spawnPoint.position;

        return ball;
    }

     public void PressureSuccess(bool success)
    {
        if (checkPressure)
        {
            checkPressure = false;

            if (success)
            {
                inflatedBalls++;
                scoreText.text = string.Empty + inflatedBalls;
                StartCoroutine(CompleteBall());
            }
            else
                StartCoroutine(RestartBall());

            paused = false;
        }
    }

    public void CheckPressure()
    {
        ignoreInput = false;
        checkPressure = true;
    }

    public void IgnoreInput()
    {
        ignoreInput = true;
    }

    /// <summary>
    /// Starts new game, overrides TimedChallenge generic method.
    /// </summary>
    public override IEnumerator StartNewGame()
    {
        // Disable the game
        started = false;

        ///Hide the escape text
        escapeText.gameObject.SetActive(false);

        // Retrieve and update this level settings
        RetrieveSettings();

        // Initialize score
        inflatedBalls = 0;
        deflatedBalls = 0;
        scoreText.text = "0";

        // The initial size of the balloon is the minimum size
        size = minSize;

        control = 1;
        blendShapeWeight = 100.0f;

        currentBall = NextBall();
        currentBall.gameObject.SetActive(true);
        cam.SwitchTarget(currentBall.transform);

        paused = false;

        // Run the generic start function
        yield return StartCoroutine(base.StartNewGame());

        if (paused)
            yield break;

        // Wait for the player to start
        if (levelManager.Tutorial)
        {
            TutorialManager.Instance.ShowTutorial();
            yield return new WaitWhile(() => paused);
        }

        // Start the game
        started = true;
        ignoreInput = false;
        checkPressure = false;
    }

    /// <summary>
    /// Overrides TimedChallenge pause function.
    /// </summary>
    public override void PauseGame()
    {
        // Run the TimedChallenge pause function
        base.PauseGame();

        control = 0;
        ignoreInput = true;

        // Pause the tutorial if is playing
        if (TutorialManager.Instance.IsTutorialPlaying())
        {
            TutorialManager.Instance.PauseTutorial();
            return;
        }

        if (checkPressure)
            pressureGame.Pause(true);
    }

    /// <summary>
    /// Resumes game, overrides TimedChallenge generic method.
    /// </summary>
    protected override IEnumerator Resume()
    {
        // Retrieve and update this level settings
        RetrieveSettings();

        // Resume tutorial
        if (TutorialManager.Instance.IsTutorialPlaying())
        {
            TutorialManager.Instance.ResumeTutorial();
            yield break;
        }

        // Run the generic resume function
        if (checkPressure)
        {
            yield return StartCoroutine(base.Resume());

            ignoreInput = true;
            paused = true;
            control = 0;

            float speed = ((deflateRates[currentIndex] / deflateRates[2]) * 4);
            pressureGame.StartCoroutine(pressureGame.PlayPressureGame(speed, 0.4f, 0.6f, Mathf.CeilToInt(4 + (4 - speed))));
        }
        else
        {
            yield return StartCoroutine(base.Resume());
            ignoreInput = false;
            control = 1;
        }
    }

    /// <summary>
    /// Overrides TimedChallenge restart function.
    /// </summary>
    public override void RestartGame()
    {
        // Reset the tutorial
        if (levelManager.Tutorial && TutorialManager.Instance.HasTutorialsLeft())
            TutorialManager.Instance.ResetTutorial();

        paused = false;
        started = false;
        inflatedBalls = 0;
        deflatedBalls = 0;

        size = minSize;

        /// Reset the scale of the current balloon
        currentBall.gameObject.SetActive(false);
        currentBall.SetBlendShapeWeight(blendShape, 0.0f);

        pressureGame.StopAllCoroutines();

        // Run the TimedChallenge restart function
        base.RestartGame();
    }

    /// <summary>
    /// Stops game and animates buttons, overrides TimedChallenge generic method.
    /// </summary>
    public override void GameOver()
    {
        // Disable the game
        started = false;
        paused = true;
        pressureGame.GameOver();

        // Result panel strings
        string[] challengeResults = { "PALLONI GONFIATI", "BONUS" };

        // Compute the points
        int finalBonus = (int)((((float)inflatedBalls - deflatedBalls) / Mathf.Max(1, inflatedBalls + deflatedBalls)) * bonusRate + bonusRate * levelManager.DifficultyCoeff);
        if (finalBonus < 0) finalBonus = 0;

        // Result panel values
        int[] challengeResultValues = { inflatedBalls, finalBonus };

        // Compute the score
        int finalScore = inflatedBalls * pointRate + finalBonus;

        // Add experience and get new record
        levelManager.AddExperience(finalScore);
        StartCoroutine(view.ShowFinishScreen(challengeResults, challengeResultValues, finalScore, levelManager.IsNewRecord(finalScore)));
    }


    /// <summary>
    /// Sets the tutorial defaults.
    /// </summary>
    public override void ForceTutorial()
    {
        levelManager.Tutorial = true;
    }

    /// <summary>
    /// Pauses the game for the tutorial, overrides TimedChallenge method.
    /// </summary>
    public override void PauseForTutorial()
    {
        control = 0;
        ignoreInput = true;
        paused = true;
    }

    /// <summary>
    /// Resumes the game from the tutorial, overrides TimedChallenge method.
    /// </summary>
    public override void ResumeFromTutorial()
    {
        control = 1;
        ignoreInput = false;
        paused = false;
        levelManager.Tutorial = false;
    }

    private void RetrieveSettings()
    {
        levelManager.ComputeLevelSettings();
        pWeights[0] = levelManager.EasyWeight;
        pWeights[1] = levelManager.MediumWeight;
        pWeights[2] = levelManager.HardWeight;
    }
}
