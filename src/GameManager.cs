/*
 * Sets up the scene on Start by resetting the time scale, keeping the screen awake, counting app
 * launches and choosing the background music by match type. Its public methods serve UI actions
 * for reloading, audio, privacy, pausing, the tutorial countdown and quitting. Coins are held as a
 * server-confirmed total plus a local cache of unsent changes, which UpdateCoins pushes and
 * UpdateUIPtsAndCoin displays summed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class GameManager : MonoBehaviour
{
    //V-Game
    public GameObject pause_Btn;

    public AudioClip home_Audio;
    public AudioClip infiniterunner_Audio;
    public AudioClip click_Audio;

    public Animation countdown;
    
    //Shared
    public GameObject gameObjectToDestroy;
    public MenuManager menuManager;
    public Text score, coin;

    public Player player;
    
    // Use this for initialization
    private void Start ()
    {
        Time.timeScale = 1f;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Destroy(gameObjectToDestroy);

        int timesAppOpened = PlayerPrefs.GetInt("OpenApp", 0);
        timesAppOpened++;
        PlayerPrefs.SetInt("OpenApp", timesAppOpened);
        
        if (SceneController.instance.matchType.Equals(MatchType.MultiplayerHome)) menuManager.ClickMultiplayer();

        // Normal and MultiplayerHome get the home track; every other match type gets the runner
        // track.
        switch (SceneController.instance.matchType)
        {
            case MatchType.Normal:
            case MatchType.MultiplayerHome:
                AudioManager.instance.background_AudioSource.clip = home_Audio;
                AudioManager.instance.background_AudioSource.Play();
                break;
            default:
                AudioManager.instance.background_AudioSource.clip = infiniterunner_Audio;
                AudioManager.instance.background_AudioSource.Play();
                break;
        }
    }

    public void UpdateUIPtsAndCoin()
    {
        score.text = PlayerPrefs.GetInt("HighScore", 0).ToString();
        // Shows the server-confirmed coin total plus any changes the server has not yet accepted.
        coin.text = (PlayerPrefs.GetInt("CollectedCoin", 0) + PlayerPrefs.GetInt("CoinCache", 0)).ToString();
    }
    
    public void Riavvia(int type)
    {
        // Maps 0 to 4 onto match types for the reload; any other value does nothing.
        switch (type)
        {
            case 0:
                SceneController.instance.ReloadScene(MatchType.No_intro);
                break;
            case 1:
                SceneController.instance.ReloadScene(MatchType.Normal);
                break;
            case 2:
                SceneController.instance.ReloadScene(MatchType.Multiplayer_first);
                break;
            case 3:
                SceneController.instance.ReloadScene(MatchType.Multiplayer_second);
                break;
            case 4:
                SceneController.instance.ReloadScene(MatchType.MultiplayerHome);
                break;
        }
    }

    public void ClickAudio()
    {
        AudioManager.instance.PlaySoundPlayer(click_Audio);
    }

    public void StartAudioInfiniteRunner()
    {
        AudioManager.instance.background_AudioSource.clip = infiniterunner_Audio;
        AudioManager.instance.background_AudioSource.Play();
    }
    
    public void Pausa()
    {
        pause_Btn.SetActive(true);
    }

    public void ClickPrivacy()
    {
        // The privacy page opens only after the parental gate calls back.
        ParentalGate.instance.ShowParentalControl(delegate ()
        {
            Application.OpenURL("https://app-privacy.example/apps/privacy.html");
        });
    }

    public void ClickAcceptPrivacy()
    {
        PlayerPrefs.SetInt("Privacy",1);
    }

    public void QuitApp()
    {
        Application.Quit();
    }
    private void OnApplicationPause(bool pauseStatus)
    {
        // Pauses only while the player is in control and alive, so backgrounding when control is
        // off or after death does not show the pause button.
        if (pauseStatus && player.canControl && !player.isDead)
        {
            Pausa();
        }
    }

    //V-Game
    public void ResetTimeScale()
    {
        Time.timeScale = 1f;
    }

    public void FineTutorial()
    {
        StartCoroutine(EndTutorial());
    }

    private IEnumerator EndTutorial()
    {
        countdown.Play("countdown321");
        // A realtime wait lets the four seconds pass even if the time scale has been set to zero.
        yield return new WaitForSecondsRealtime(4f);
        player.canControl = true;
        player.speed = player.initialSpeed;
    }

    public void UpdateCoins(int delta)
    {
        int cc = PlayerPrefs.GetInt("CollectedCoin", 0);
        int cache = PlayerPrefs.GetInt("CoinCache", 0);
        // The delta goes into the cache first, so it survives a failed request and is sent again
        // as part of the next total.
        PlayerPrefs.SetInt("CoinCache", cache + delta);
        // Example: with CollectedCoin 100, cache 5 and delta 10, the cache is stored as 15 and
        // money/115 is posted; on success CollectedCoin becomes 115 and the cache 0.
        ServerAPI.instance.Post("money/" + (cc + cache + delta), null, true, (UnityWebRequest www) =>
        {
            if (!(www.isNetworkError || www.isHttpError))
            {
                PlayerPrefs.SetInt("CoinCache", 0);
                PlayerPrefs.SetInt("CollectedCoin", cc + cache + delta);
            }
            else Debug.Log(www.downloadHandler.text);
            UpdateUIPtsAndCoin();
        });
    }
}
