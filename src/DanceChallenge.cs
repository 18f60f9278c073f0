/*
 * Runs the swipe-based dance challenge. Each frame, Update pairs a touch start with a touch end,
 * turns the swipe into a DanceMove, and asks MovesManager how that move matches the image
 * currently in the hittable band. OutcomeEffect then turns the resulting GestureOutcome into
 * counters, score text, dancer triggers, sounds and camera shake. StartNewGame must run before
 * play: it pulls interval settings from DanceLevelManager, resets counters, picks one of two
 * animator and music pairs, and only then starts scrolling. When MovesManager runs out of moves it
 * calls DelayedGameOver, and GameOver turns the counters into points and a bonus for the finish
 * screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.MidaTo.Math;
using Com.MidaTo.Graphics.UI;
using UnityEngine.UI;

public class DanceChallenge : TimedChallenge
{
    /// <summary>
    /// Animator trigger hashes are computed once, so the per-outcome SetTrigger calls do not hash
    /// the names every time.
    /// </summary>
    private static class AnimHashIds
    {
        public static int forwardTrigger  = Animator.StringToHash("Forward");
        public static int backwardTrigger = Animator.StringToHash("Backward");
        public static int rightTrigger    = Animator.StringToHash("Right");
        public static int leftTrigger     = Animator.StringToHash("Left");
        public static int errorTrigger    = Animator.StringToHash("Error");
        public static int bowTrigger      = Animator.StringToHash("Bow");
    }

    #region Level settings
    /// <summary>
    /// goodSize is handed to every ScrollingImage through SetGoodSize and sets the height of the
    /// Good bands on either side of the Perfect band. gestureSensitivity is the minimum dot product
    /// between the swipe direction and an axis, so 0.8 accepts swipes within about 37 degrees of
    /// that axis.
    /// </summary>
    [Header("Challenge Settings")]
    public float goodSize = 100.0f;
    /// <summary>
    /// At 0.7 the cones around neighbouring axes overlap slightly, because cos 45° is about 0.707;
    /// the check order in GetMoveFromGesture then decides which axis wins.
    /// </summary>
    [Range(0.7f, 1.0f)]
    public float gestureSensitivity = 0.8f;
    #endregion

    #region Challenge Settings
    /// <summary>
    /// Overwritten by RetrieveSettings from DanceLevelManager at each StartNewGame, then read by
    /// MovesManager.StartScrolling.
    /// </summary>
    [Header("Challenge Level Settings")]
    public float minInterval;
    public float maxInterval;
    #endregion

    //      Private variables          //
    private Vector2 beginTouch = Vector2.zero;
    /// <summary>
    /// Vector2.zero in beginTouch and endTouch means not yet recorded. A gesture is judged only
    /// once both are non-zero, and every consumer clears both afterwards.
    /// </summary>
    private Vector2 endTouch   = Vector2.zero;

    private DanceLevelManager levelManager;

    #region Challenge status
    private CameraShake shake;

    /// <summary>
    /// Per-game tallies, reset in StartNewGame. The score shows good plus perfect, and all four
    /// counters feed Points and BonusPoints.
    /// </summary>
    private int goodCount;
    private int perfectCount;
    private int missedCount;
    private int wrongCount;

    /// <summary>
    /// Counts every judged swipe and every image that left the band unanswered.
    /// </summary>
    private int totalCount;
    #endregion

    //      Public variables      //
    [HideInInspector]
    public MovesManager movesManager;

    /// <summary>
    /// Seconds the dancers bow before GameOver; zero skips the bow.
    /// </summary>
    public float gameOverDelay;

    public Image tooSoonText;
    public Image goodText;
    public Image perfectText;
    public Image missedText;
    public Image wrongText;

    public Transform cursor;

    public Transform playerPos;
    public Transform friendPos;
    /// <summary>
    /// Replaced in Start by the Animators of the spawned characters.
    /// </summary>
    public Animator  playerAnim;
    public Animator  friendAnim;
    public RuntimeAnimatorController dancerAnimator;
    public AnimatorOverrideController sambaOverride;

    /// <summary>
    /// Index 0 plays with dancerAnimator and index 1 with sambaOverride.
    /// </summary>
    public AudioClip[] music;
    public AudioClip wrongFx;
    public AudioClip correctFx;

    public CharacterSelector selector;

    private void Awake()
    {
        // Turns off the base timer; the game ends instead when MovesManager calls DelayedGameOver.
        useTimer = false;

        movesManager = GetComponent<MovesManager>();
        levelManager = GetComponent<DanceLevelManager>();
        view         = GetComponent<LevelView>();

        shake = Camera.main.GetComponent<CameraShake>();
    }

    private void Start()
    {
        // The characters are spawned at the anchor transforms, and their Animators replace any
        // assigned in the inspector. They must exist before StartNewGame touches playerAnim and
        // friendAnim.
        GameObject player = selector.GetPlayer(playerPos.position, playerPos.rotation);
        playerAnim = player.GetComponent<Animator>();
        GameObject friend = selector.GetFriend(friendPos.position, friendPos.rotation);
        friendAnim = friend.GetComponent<Animator>();
        StartCoroutine(StartNewGame());
    }

    private void Update()
    {
        //Escape button behaviour
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The condition reduces to !paused. When the game is not paused, the first press
            // pauses it and zeroes escapeCount. While paused, the next press (count 1) shows
            // escapeText and a further press (count 2) loads the runner scene.
            escapeCount++;
            if ((!started && !paused) || !paused)
            {
                //Gioco non in pausa
                escapeCount = 0;
                if (!started)
                {
                    // Pressing Escape before play has started is flagged as an application pause.
                    applicationPause = true;
                }
                PauseGame();
            }
            else
            {
                if(escapeCount > 0 && escapeCount < 2)
                {
                    escapeText.gameObject.SetActive(true);
                }
                else if(escapeCount > 1)
                {
                    ShowLoadingScreen();
                    SceneController.instance.Loading("infiniteRunnerDalletia");
                }
            }
        }

        // Only the first touch is read. Began stores the start, Moved drags the cursor in world
        // space one unit in front of the camera, and Ended stores the end.
        if (started && !paused)
        {
            //Game started
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    beginTouch = touch.position;
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    Vector3 point = new Vector3(touch.position.x, touch.position.y, 1.0f);
                    point = Camera.main.ScreenToWorldPoint(point);
                    cursor.position = point;
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    endTouch = touch.position;
                }
            }

            //Something has been done?
            if (beginTouch != Vector2.zero && endTouch != Vector2.zero)
            {
                // Touches are cleared before the check, so each swipe is judged once. totalCount
                // grows for every judged swipe, including TooSoon ones.
                DanceMove input = GetMoveFromGesture(beginTouch, endTouch);

                endTouch   = Vector2.zero;
                beginTouch = Vector2.zero;

                GestureOutcome outcome = movesManager.CheckRightMove(input);
                OutcomeEffect(outcome, input);
                totalCount++;
            }
        }
    }

    /// <summary>
    /// Called by MovesManager when an image leaves the hittable band unanswered.
    /// </summary>
    public void AddMissed()
    {
        OutcomeEffect(GestureOutcome.Missed, DanceMove.None);
        totalCount++;
    }

    /// <summary>
    /// Normalises the swipe and tests it against up, down, right and left in that order, returning
    /// the first axis whose dot product exceeds gestureSensitivity. Example with 0.8: a swipe of
    /// (3, 4) normalises to (0.6, 0.8). Its dot with up is exactly 0.8, which is not greater, and
    /// its dot with right is only 0.6, so it returns None. A zero-length swipe normalises to zero
    /// and also yields None.
    /// </summary>
    private DanceMove GetMoveFromGesture(Vector2 start, Vector2 end)
    {
        Vector2 gesture = (end - start).normalized;

        if (Vector2.Dot(Vector2.up, gesture) > gestureSensitivity)
        {
            return DanceMove.Up;
        }
        else if (Vector2.Dot(Vector2.down, gesture) > gestureSensitivity)
        {
            return DanceMove.Down;
        }
        else if (Vector2.Dot(Vector2.right, gesture) > gestureSensitivity)
        {
            return DanceMove.Right;
        }
        else if (Vector2.Dot(Vector2.left, gesture) > gestureSensitivity)
        {
            return DanceMove.Left;
        }

        return DanceMove.None;
    }

    /// <summary>
    /// Maps an outcome to feedback. Good, Perfect and Wrong consume the oldest hittable image
    /// through RemoveAvailImage(false), so it is neither re-judged nor later counted as missed;
    /// TooSoon and Missed leave the queue alone. Each shake first stops the running one, so shakes
    /// never stack.
    /// </summary>
    private void OutcomeEffect(GestureOutcome oc, DanceMove move)
    {
        if (oc == GestureOutcome.TooSoon)
        {
            // TooSoon feedback is suppressed while the missed text is still showing, so the two do
            // not overlap.
            if (!missedText.gameObject.activeInHierarchy)
            {
                StartCoroutine(ShowText(tooSoonText));
                playerAnim.SetTrigger(AnimHashIds.errorTrigger);
                friendAnim.SetTrigger(AnimHashIds.errorTrigger);
                ChallengeAudio.Instance.PlayCoinSound(wrongFx);
                shake.StopAllCoroutines();
                shake.StartCoroutine(shake.Shake(Random.Range(0.1f, 0.4f), 0.3f));
            }
        }
        else if (oc == GestureOutcome.Good)
        {
            StartCoroutine(ShowText(goodText));
            movesManager.RemoveAvailImage(false);
            goodCount++;
            SetAnimators(move);
            // The score shows good plus perfect moves; wrong and missed moves do not subtract from
            // it.
            scoreText.text = "" + (perfectCount + goodCount);
            ChallengeAudio.Instance.PlayCoinSound(correctFx);
        }
        else if (oc == GestureOutcome.Perfect)
        {
            StartCoroutine(ShowText(perfectText));
            movesManager.RemoveAvailImage(false);
            perfectCount++;
            SetAnimators(move);
            scoreText.text = "" + (perfectCount + goodCount);
            ChallengeAudio.Instance.PlayCoinSound(correctFx);
        }
        else if (oc == GestureOutcome.Wrong)
        {
            StartCoroutine(ShowText(wrongText));
            movesManager.RemoveAvailImage(false);
            wrongCount++;
            playerAnim.SetTrigger(AnimHashIds.errorTrigger);
            friendAnim.SetTrigger(AnimHashIds.errorTrigger);
            ChallengeAudio.Instance.PlayCoinSound(wrongFx);
            shake.StopAllCoroutines();
            // Wrong draws its first shake argument from a higher range than TooSoon and Missed do.
            shake.StartCoroutine(shake.Shake(Random.Range(0.6f, 1.0f), 0.5f));
        }
        else if (oc == GestureOutcome.Missed)
        {
            StartCoroutine(ShowText(missedText));
            missedCount++;
            playerAnim.SetTrigger(AnimHashIds.errorTrigger);
            friendAnim.SetTrigger(AnimHashIds.errorTrigger);
            ChallengeAudio.Instance.PlayCoinSound(wrongFx);
            shake.StopAllCoroutines();
            shake.StartCoroutine(shake.Shake(Random.Range(0.1f, 0.4f), 0.3f));
        }
        else
        {
            Debug.LogError("Something went wrong. Unrecognized outcome");
        }
    }

    /// <summary>
    /// Pops the text in over 0.2 s, holds it for 0.4 s, then restores its position and hides it.
    /// The outer coroutine runs on this component, so StopAllCoroutines in ResetChallenge can cut
    /// it short; that is why ResetChallenge hides and zero-scales every text itself.
    /// </summary>
    private IEnumerator ShowText(MaskableGraphic text)
    {
        text.gameObject.SetActive(true);
        Vector3 start = text.rectTransform.localPosition;
        yield return text.StartCoroutine(GUIAnimator.ScaleIn(text, start, Vector3.one, 0.2f));

        yield return new WaitForSeconds(0.4f);

        text.rectTransform.localPosition = start;
        text.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the four directions trigger animations; None and any other value leave the dancers as
    /// they are.
    /// </summary>
    private void SetAnimators(DanceMove move)
    {
        switch (move)
        {
            case DanceMove.Up:
                playerAnim.SetTrigger(AnimHashIds.forwardTrigger);
                friendAnim.SetTrigger(AnimHashIds.forwardTrigger);
                break;
            case DanceMove.Down:
                playerAnim.SetTrigger(AnimHashIds.backwardTrigger);
                friendAnim.SetTrigger(AnimHashIds.backwardTrigger);
                break;
            case DanceMove.Right:
                playerAnim.SetTrigger(AnimHashIds.rightTrigger);
                friendAnim.SetTrigger(AnimHashIds.rightTrigger);
                break;
            case DanceMove.Left:
                playerAnim.SetTrigger(AnimHashIds.leftTrigger);
                friendAnim.SetTrigger(AnimHashIds.leftTrigger);
                break;
        }
    }

    /// <summary>
    /// Order matters. Settings are retrieved first because MovesManager.StartScrolling later copies
    /// minInterval and maxInterval from here. paused stays true through the base coroutine, so
    /// Update ignores input meanwhile.
    /// </summary>
    public override IEnumerator StartNewGame()
    {
        escapeText.gameObject.SetActive(false);

        RetrieveSettings();

        //Reset values
        goodCount      = 0;
        perfectCount   = 0;
        missedCount    = 0;
        wrongCount     = 0;
        totalCount     = 0;

        friendAnim.speed = 1.0f;
        playerAnim.speed = 1.0f;
        scoreText.text = "0";
        started        = false;
        paused         = true;

        // Coin flip: the samba override with music[1], or dancerAnimator with music[0].
        if (Random.Range(0.0f, 1.0f) >= 0.5f)
        {
            playerAnim.runtimeAnimatorController = sambaOverride;
            friendAnim.runtimeAnimatorController = sambaOverride;

            ChallengeAudio.Instance.ChangeBackground(music[1]);
        }
        else
        {
            playerAnim.runtimeAnimatorController = dancerAnimator;
            friendAnim.runtimeAnimatorController = dancerAnimator;
            ChallengeAudio.Instance.ChangeBackground(music[0]);
        }

        // If the base sequence leaves the game paused, setup stops here without starting play.
        yield return StartCoroutine(base.StartNewGame());

        //Is it paused?
        if (paused)
        {
            //Yep(Probably because user wants to exit)
            yield break;
        }
        // When the tutorial is due, play waits until something clears paused.
        if (levelManager.Tutorial)
        {
            TutorialManager.Instance.ShowDanceTutorial();
            yield return new WaitWhile(() => paused);
        }
        started = true;
        paused  = false;
        // goodSize must be pushed before scrolling begins so the first images use it.
        movesManager.SetGoodSize(goodSize);

        movesManager.StartScrolling();
    }
    
    //Player may decide to pause the game
    public override void PauseGame()
    {
        base.PauseGame();
        //Pausing movements and controls
        movesManager.paused = true;

        // Clearing the touches drops any half-made swipe so it is not judged after resuming.
        // Animator speed 0 freezes the dancers mid-pose.
        endTouch     = Vector2.zero;
        beginTouch   = Vector2.zero;

        friendAnim.speed = 0;
        playerAnim.speed = 0;
    }
    
    //Player may decide to resume the game
    protected override IEnumerator Resume ()
    {
        // Scrolling and the dancers resume only after the base resume coroutine finishes.
        yield return StartCoroutine(base.Resume());
        //Resuming movements and controls
        movesManager.paused = false;

        friendAnim.speed = 1.0f;
        playerAnim.speed = 1.0f;
    }

    //Player may decide to restart
    public override void RestartGame()
    {
        // Tutorial progress is reset only while the tutorial is still due and tutorials remain.
        if (levelManager.Tutorial && TutorialManager.Instance.HasTutorialsLeft())
        {
            TutorialManager.Instance.ResetTutorial();
        }

        started = false;
        paused  = false;

        // Stops this component's coroutines, clears the schedule and hides all feedback before the
        // base restart runs.
        ResetChallenge();
        ChallengeAudio.Instance.RestartBackground();
        
        base.RestartGame();
    }

    public override void GameOver()
    {
        started = false;
        paused  = true;

        movesManager.StopScrolling();

        //Initializing arrays
        string[] labels = new string[4];
        // Labels and values share indices: good, perfect, wrong, bonus. The missed count is not
        // listed but feeds the bonus.
        int[]   values = new int[4];

        labels[0] = "MOSSE BUONE";
        labels[1] = "MOSSE PERFETTE";
        labels[2] = "MOSSE SBAGLIATE";
        labels[3] = "BONUS";
            
        int points = Points();
        int bonus  = BonusPoints();

        // Negative points or bonus are floored to zero before being summed into the experience
        // total.
        if(points < 0)
        {
            points = 0;
        }

        if(bonus < 0)
        {
            bonus = 0;
        }

        values[0] = goodCount;
        values[1] = perfectCount;
        values[2] = wrongCount;
        values[3] = bonus;        

        int final = points + bonus;
        levelManager.AddExperience(final);

        StartCoroutine(view.ShowFinishScreen(labels, values, final, levelManager.IsNewRecord(final)));
    }

    /// <summary>
    /// Good moves weigh 0.5 and perfect moves 1.5, truncated before scaling. Example: 3 good and 2
    /// perfect give 4.5, so the result is 4 × pointRate.
    /// </summary>
    private int Points()
    {
        float value = (goodCount * 0.5f) + (perfectCount * 1.5f);
        return ((int)(value)) * pointRate;
    }

    /// <summary>
    /// When there are good or missed moves, the first ratio rewards good over missed and the second
    /// rewards perfect over wrong (with a denominator of at least 1). They are weighted 0.75 and 1,
    /// then halved. Example: 6 good and 2 missed give 0.5; 3 perfect and 1 wrong give 0.5; (0.375 +
    /// 0.5) / 2 = 0.4375 × bonusRate, truncated.
    /// </summary>
    private int BonusPoints()
    {
        if(goodCount + missedCount > 0)
        {
            float firstBonus  = MathBang.Clamp01((float)(goodCount - missedCount)/(goodCount + missedCount));
            float secondBonus = MathBang.Clamp01((float)(perfectCount - wrongCount)/Mathf.Max(1, perfectCount + wrongCount));

            return ((int)((firstBonus * 0.75f + secondBonus * 1.0f)/2.0f * bonusRate));
        }
        else
        {
            // Reached when no good and no missed moves were counted; only perfect minus wrong over
            // totalCount is then scored.
            return (int)(MathBang.Clamp01((float)(perfectCount - wrongCount)/ totalCount) * bonusRate);
        }
    }

    /// <summary>
    /// StopAllCoroutines also halts a pending StartNewGame or DelayedGameOver running on this
    /// component. Rebind returns both animators to their default state.
    /// </summary>
    private void ResetChallenge()
    {
        started = false;

        //Stopping any decreasing process
        StopAllCoroutines();

        endTouch   = Vector2.zero;
        beginTouch = Vector2.zero;

        movesManager.ResetScrolling();

        playerAnim.Rebind();
        friendAnim.Rebind();

        goodText.gameObject.SetActive(false);
        missedText.gameObject.SetActive(false);
        wrongText.gameObject.SetActive(false);
        perfectText.gameObject.SetActive(false);
        tooSoonText.gameObject.SetActive(false);

        // Zero scale clears any pop-in that was interrupted mid-way.
        goodText.rectTransform.localScale    = Vector3.zero;
        missedText.rectTransform.localScale  = Vector3.zero;
        wrongText.rectTransform.localScale   = Vector3.zero;
        perfectText.rectTransform.localScale = Vector3.zero;
        tooSoonText.rectTransform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Sets the persistent flag so the next StartNewGame shows the tutorial.
    /// </summary>
    public override void ForceTutorial()
    {
        levelManager.Tutorial = true;
    }

    public override void PauseForTutorial()
    {
        base.PauseForTutorial();

        endTouch = Vector2.zero;
        beginTouch = Vector2.zero;

        friendAnim.speed = 0;
        playerAnim.speed = 0;
    }

    /// <summary>
    /// Marks the tutorial as done persistently and drops any touches made during it.
    /// </summary>
    public override void ResumeFromTutorial()
    {
        base.ResumeFromTutorial();

        levelManager.Tutorial = false;
        beginTouch = Vector2.zero;
        endTouch = Vector2.zero;

        friendAnim.speed = 1.0f;
        playerAnim.speed = 1.0f;
    }

    /// <summary>
    /// Tutorial loop. It shows a random move from the first four enum values (integer Random.Range
    /// excludes 4), waits a frame at a time for a swipe to end, and repeats with the retry text
    /// until the swipe matches. Touches arrive through the same fields that Update and the Receive
    /// methods write.
    /// </summary>
    public IEnumerator WaitForTutorialInput(MaskableGraphic retry)
    {
        bool done = false;

        while (!done)
        {
            DanceMove move = (DanceMove)Random.Range(0, 4);
            TutorialManager.Instance.ShowDanceMove(move);

            // Waits only on endTouch; beginTouch is read as it stands when the swipe ends.
            while (endTouch == Vector2.zero)
            {
                yield return new WaitForEndOfFrame();
            }

            DanceMove input = GetMoveFromGesture(beginTouch, endTouch);

            if (move == input)
            {
                beginTouch = Vector2.zero;
                endTouch = Vector2.zero;

                TutorialManager.Instance.StartCoroutine(TutorialManager.Instance.CloseDanceTutorial());

                done = true;
            }
            else
            {
                done = false;

                StartCoroutine(ShowText(retry));

                beginTouch = Vector2.zero;
                endTouch = Vector2.zero;
            }
        }
    }

    /// <summary>
    /// Lets other components feed swipe endpoints into the same fields Update fills; the swipe is
    /// judged once both are set.
    /// </summary>
    public void ReceiveBeginTouchInput(Vector2 beginTouch)
    {
        this.beginTouch = beginTouch;
    }

    public void ReceiveEndTouchInput(Vector2 endTouch)
    {
        this.endTouch = endTouch;
    }

    public IEnumerator DelayedGameOver()
    { 
        if (gameOverDelay == 0)
        {
            GameOver();
            yield break;
        }

        playerAnim.SetTrigger(AnimHashIds.bowTrigger);
        friendAnim.SetTrigger(AnimHashIds.bowTrigger);

        yield return new WaitForSeconds(gameOverDelay);

        GameOver();
    }

    /// <summary>
    /// Recomputes from the current level, so a level change between games changes the intervals.
    /// </summary>
    private void RetrieveSettings()
    {
        levelManager.ComputeLevelSettings();

        minInterval = levelManager.MinInterval;
        maxInterval = levelManager.MaxInterval;
    }
}
