/*
 * Runs the opening of a run: it shows the saved high score and coins, plays an intro timeline,
 * then hands over to the game once the player passes z = 0. StartGame sets isStarted and plays the
 * timeline. Update then watches the timeline to ease the player's speed back and enable the follow
 * camera, and watches the player's position to show the in-game panel. Multiplayer and No_intro
 * matches hide the intro panel and call StartGame at once. Deactivating this object runs
 * OnDisable, which destroys it together with the runner animator's parent.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Intro : MonoBehaviour
{
    public GameObject inGame_Panel;
    public GameObject istruzioni;
    public GameObject introPanel;
    public AudioClip campanellaAudio;
    public Text highScoreTxt;
    public Text coinCollectedTxt;
    public Animator introUI;
    public Player playerScript;
    FollowCamera followCamera;
    public PlayableDirector timelinePlayable;
    bool isStarted;
    bool cameraIsStarted;

    public Animator playerHighAnimator;
    public GameObject countdown;

    public Image avatarRival;

    public GameObject[] gOtoDestroy;

    private void Awake()
    {
        followCamera = Camera.main.GetComponent<FollowCamera>();
    }
    void Start()
    {
        //Animazione personaggio in runner
        playerHighAnimator.SetBool("grounded", true);

        highScoreTxt.text = PlayerPrefs.GetInt("HighScore", 0).ToString();
        // The coin count shown is the saved total plus the CoinCache value.
        coinCollectedTxt.text = (PlayerPrefs.GetInt("CollectedCoin", 0) + PlayerPrefs.GetInt("CoinCache", 0)).ToString();

        if (SceneController.instance.matchType == MatchType.Multiplayer_first ||
            SceneController.instance.matchType == MatchType.Multiplayer_second ||
            SceneController.instance.matchType == MatchType.No_intro)
        {
            introPanel.SetActive(false);
            StartGame();
        }

    }

    private void ShowMultiplayerUIInGame(bool isMultiplayer)
    {
        if (isMultiplayer)
        {
            avatarRival.sprite = SceneController.instance.GetAvatar(SceneController.instance.rivalAvatar);
            avatarRival.gameObject.SetActive(true);
        }
        else
        {
            avatarRival.gameObject.SetActive(false);
        }
    }


    void Update()
    {
        //animation utils
        if (timelinePlayable.state == PlayState.Paused && isStarted == true)
        {
            EndTimeline();
            isStarted = false;
        }

        // Enables the follow camera once, 1.4 seconds into the timeline; cameraIsStarted stops it
        // being enabled again.
        if (timelinePlayable.time > 1.4f && !cameraIsStarted)
        {
            followCamera.enabled = true;
            cameraIsStarted = true;
        }

        //player out the trigger
        if (playerScript.transform.position.z > 0)
        {
            // Control is handed over only if the Tutorial preference equals 1; otherwise
            // canControl stays false.
            playerScript.canControl = (PlayerPrefs.GetInt("Tutorial", 0) == 1);
            followCamera.onlyZfollow = false;
            inGame_Panel.SetActive(true);
            DestroyGameObject();
            // Deactivating runs OnDisable, which destroys this object, so this hand-off happens
            // once.
            gameObject.SetActive(false);
        }
    }

    public void DestroyGameObject()
    {
        for (int i = 0; i < gOtoDestroy.Length; i++)
        {
            Object.Destroy(gOtoDestroy[i]);
        }
    }

    public void StartGame()
    {
        // A match started from the multiplayer home screen is played as Normal, and only
        // Multiplayer_second shows the rival avatar.
        if (SceneController.instance.matchType == MatchType.MultiplayerHome)
        {
            SceneController.instance.matchType = MatchType.Normal;
        }
        ShowMultiplayerUIInGame(SceneController.instance.matchType == MatchType.Multiplayer_second);
        introUI.SetTrigger("start");
        isStarted = true;
        // The 470 boost lasts until EndTimeline eases speed back to initialSpeed over 1.5 seconds.
        playerScript.speed = 470;
        playerScript.preside.enabled = true;
        timelinePlayable.Play();
        playerHighAnimator.SetTrigger("StartRun");
        // Invoke calls the method by name, so renaming active_countdown would stop the countdown
        // appearing after 2 seconds.
        Invoke("active_countdown", 2);
        AudioManager.instance.PlaySoundCoin(campanellaAudio);

    }

    public void EndTimeline()
    {
        LeanTween.value(playerScript.speed, playerScript.initialSpeed, 1.5f).setOnUpdate((float val) =>
        {
            playerScript.speed = val;
        });
        introPanel.SetActive(false);
    }

    public void active_countdown()
    {
        countdown.SetActive(true);
    }

    private void OnDisable()
    {

        if (playerHighAnimator != null)
        {
            Destroy(playerHighAnimator.transform.parent.gameObject);
        }
        Destroy(this.gameObject);
    }
}
