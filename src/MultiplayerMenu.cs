/*
 * Drives the multiplayer screen. On enable it opens the login panel when no token is stored;
 * otherwise it uploads locally saved challenge scores and fetches either the pending or the closed
 * challenges from the server. Server replies arrive in callbacks that fill fixed slot arrays, 20
 * for pending and 10 for closed, and toggle the empty-list placeholders. The loading indicator is
 * shown before each list request and hidden in its callback. Creating a match posts a time-based
 * seed and, on success, reloads the scene into the new match.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class MultiplayerMenu : MonoBehaviour {

    public GameObject login_Pnl;
    public Match_Pending[] matchPending;
    public Match_Completed[] matchClosed;
    public Button newMatch_Btn;
    public Challenge[] localChallenge;

    /// <summary>
    /// Chooses which list OnEnable fetches, and is set by SetClosedPanel.
    /// </summary>
    public bool closedPanelActive;

	//TEXT NO MATCH
	public GameObject noMatchSent;
	public Text pendingButtonTxt;
	public Text completedButtonTxt;
	public GameObject noMatchClosed;
	public Color gray;
    public GameObject tutorialRicerca;

    void OnEnable()
    {
        string token = PlayerPrefs.GetString("Token", string.Empty);
        if (token.Equals(string.Empty))
        {
            login_Pnl.SetActive(true);
        }
        else
        {
            // A stored JSON array of challenges whose scores were not yet sent. Their uploads
            // start before the list request but run independently of it.
            string json = PlayerPrefs.GetString("LocalChallenge", null);

            if (!json.Equals(string.Empty))
            {
                localChallenge = JsonHelper.FromJson<Challenge>(json);
                LoadLastChallengeToServer();
            }
            if (closedPanelActive)
                GetChallengeClosed();
            else
                GetChallenge();
        }
        // The search tutorial keeps showing until StopTutorialSfidaAmico stores 1 under the same
        // key.
        tutorialRicerca.SetActive(PlayerPrefs.GetInt("TutorialSfidaAmico", 0) == 0);
    }

    public void StopTutorialSfidaAmico()
    {
        PlayerPrefs.SetInt("TutorialSfidaAmico", 1);
    }

    void OnDisable()
    {
        // Needs at least 20 pending slots and 10 closed slots, which are the counts the callbacks
        // fill.
        for (int i = 0; i < 20; i++)
        {
            matchPending[i].gameObject.SetActive(false);
            if (i < 10)
                matchClosed[i].gameObject.SetActive(false);
        }


    }
    /// <summary>
    /// Sends only the last stored challenge. upload_local_callBack trims it and calls back here, so
    /// the array drains from last to first, one request at a time, and stops at length 0.
    /// </summary>
    private void LoadLastChallengeToServer()
    {
        if (localChallenge.Length <= 0)
            return;

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("score", localChallenge[localChallenge.Length-1].challenger_score.ToString());
        data.Add("leaderboard", "0");

        ServerAPI.instance.Post("challenges/" + localChallenge[localChallenge.Length - 1].id, data, true, upload_local_callBack);
    }

    void upload_local_callBack(UnityWebRequest www)
    {
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            Debug.Log(www.downloadHandler.text);
            // On failure the whole remaining array is saved again, so the next OnEnable retries
            // from the same entry.
            PlayerPrefs.SetString("LocalChallenge", JsonHelper.ToJson(localChallenge));
        }
        else
        {
            if (localChallenge.Length > 0)
            {
                // Example: with 3 stored entries, a success drops index 2, saves the 2 that are
                // left and posts the one that is now last.
                Array.Resize(ref localChallenge, localChallenge.Length - 1);
                PlayerPrefs.SetString("LocalChallenge", JsonHelper.ToJson(localChallenge));
                LoadLastChallengeToServer();
            }
            else
            {
               PlayerPrefs.SetString("LocalChallenge", JsonHelper.ToJson(localChallenge));
            }
        }
    }

    public void GetChallenge()
    {
        AlertManager.instance.ShowLoading();
        ServerAPI.instance.Challenge("waitingOrPlayable", Challenge_callBack, null, null);
    }
    
	public void GetChallengeClosed()
    {
        AlertManager.instance.ShowLoading();
        ServerAPI.instance.Challenge("closed", ChallengeClosed_callBack, null, null);
    }

   void ChallengeClosed_callBack(UnityWebRequest www, Transform content, GameObject prefab)
    {
        if (www.isNetworkError)
        {
            Debug.Log(www.error);
            AlertManager.instance.ShowAlert("Errore Connessione", false, string.Empty, null);
        }
        else if (www.isHttpError)
        {
            Debug.Log(www.error + www.responseCode);
            AlertManager.instance.ShowAlert("Errore Connessione", false, string.Empty, null);
        }
        else
        {
            // The reply is wrapped as the Items field of an object before it is parsed with
            // JsonHelper.
            string json = "{\"Items\":" + www.downloadHandler.text + "}";
            Challenge[] challenges = JsonHelper.FromJson<Challenge>(json);

            // Fills up to 10 slots and hides the unused ones; a reply longer than 10 shows only
            // its first 10 entries.
            for (int i = 0; i < 10; i++)
            {
                if (i < challenges.Length)
                {
                    matchClosed[i].SetMatch(challenges[i]);
                    matchClosed[i].gameObject.SetActive(true);
                }
                else
                    matchClosed[i].gameObject.SetActive(false);
            }

            if (challenges.Length > 0)
                noMatchClosed.SetActive(false);
            else
                noMatchClosed.SetActive(true);

        }
        AlertManager.instance.HideLoading();
    }
		
    void Challenge_callBack(UnityWebRequest www, Transform content, GameObject prefab)
    {
        if (www.isNetworkError)
        {
            Debug.Log(www.error);
            AlertManager.instance.ShowAlert("Errore Connessione", false, string.Empty, null);
        }
        else if (www.isHttpError)
        {
            AlertManager.instance.ShowAlert("Errore Connessione", false, string.Empty, null);
            Debug.Log(www.error  + www.responseCode);
        }
        else
        {
            string json = "{\"Items\":" + www.downloadHandler.text + "}";
            Challenge[] challenges = JsonHelper.FromJson<Challenge>(json);
            Debug.Log(www.downloadHandler.text);

            int n = challenges.Length;

			//NO MATCH OBJECT
            if (challenges.Length > 0)
                noMatchSent.SetActive(false);
            else
                noMatchSent.SetActive(true);

            // Example: 3 challenges set and show slots 0 to 2, and slots 3 to 19 are hidden.
            for (int i = 0; i < 20; i++)
            {
                if (i < n)
                {
                    matchPending[i].SetMatch(challenges[i]);
                }

                matchPending[i].gameObject.SetActive(i < n);
				
            }
        }
        // Runs on error too, so the badge count is cleared whenever the pending-list request
        // finishes.
        NotificationManager.instance.ResetNotify(true);
        AlertManager.instance.HideLoading();

    }

    public void CreateMatchMultiplayer()
    {
        AlertManager.instance.ShowLoading();
        Dictionary<string, string> data = new Dictionary<string, string>();

        // Seconds since the Unix epoch, measured from DateTime.Now (the local clock), narrowed to
        // int and sent as the match seed.
        int unixTimestampInSeconds = (int)((DateTime.Now.Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond);

        data.Add("seed", unixTimestampInSeconds.ToString());
        ServerAPI.instance.Post("challenges", data, true, CreateMatch_CallBack);
    }

    void CreateMatch_CallBack(UnityWebRequest www)
    {
        if (www.isNetworkError || www.isHttpError)
        {
            // The 406 and 401 replies show alerts without re-enabling the new-match button; only
            // other errors re-enable it.
            if (www.responseCode == 406)
            {
                AlertManager.instance.ShowAlert("Completa prima le partite in attesa per creare altre", false, string.Empty, null);
            }
            else if (www.responseCode == 401)
                AlertManager.instance.ShowAlert("è stato effettuato il login da un altro dispositivo! \b rieffettua il login e riprova", false, string.Empty, null);
            else
            {
                Debug.Log("error");
                Debug.Log(www.downloadHandler.text);
                newMatch_Btn.interactable = true;
            }
            
        }
        else
        {
            // A non-error reply other than 200 only leads to hiding the loading indicator.
            if (www.responseCode == 200)
            {
                
                newMatch_Btn.interactable = true;
                Challenge ch = JsonUtility.FromJson<Challenge>(www.downloadHandler.text);
                // The new match starts from the seed and id in the server's reply, not from the
                // seed sent locally.
                SceneController.instance.ReloadScene(MatchType.Multiplayer_first, ch.seed, ch.id);
            }
        }
        AlertManager.instance.HideLoading();
    }


    /// <summary>
    /// Shows the selected tab's text in white and the other in gray. The flag takes effect at the
    /// next OnEnable.
    /// </summary>
    public void SetClosedPanel(bool b)
    {
        closedPanelActive = b;
        if (b)
        {
            completedButtonTxt.color = Color.white;
            pendingButtonTxt.color = gray;
        }
        else
        {
            completedButtonTxt.color = gray;
            pendingButtonTxt.color = Color.white;
        }
    }
}
