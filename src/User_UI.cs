/*
 * Shows one user entry with a play button. The button creates a challenge against that user on the
 * server and, once the challenge exists, switches to the match view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
public class User_UI : MonoBehaviour
{
    public Text nickname;
    public Image avatar;
    public Button playBtn;

    public SearchRival searchRival;
    public GameObject searchPanel;

    public void SetUI(User u)
    {
        nickname.text = u.nickname;
        avatar.sprite = SceneController.instance.GetAvatar(u.avatar);

        // The row can be reused for other users, so old listeners are removed first; otherwise one
        // click would create matches for every user ever shown here.
        playBtn.onClick.RemoveAllListeners();
        playBtn.onClick.AddListener(() =>
        {
            CreateMatch(u.id);
        });
        this.gameObject.SetActive(true);
    }

    public void CreateMatch(int rival_id)
    {
        Dictionary<string, string> d = new Dictionary<string, string>();
        // Whole seconds since the Unix epoch, measured on local time; e.g. 1.5e16 elapsed ticks
        // divided by 10^7 gives 1,500,000,000.
        int seed = (int)((DateTime.Now.Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond);
        d.Add("seed", seed.ToString());
        d.Add("rival_id", rival_id.ToString());

        // Requires a stored token; without one, Post returns before sending and this callback does
        // not run.
        ServerAPI.instance.Post("challenges", d, true, CallBack_MatchCreated);
        AlertManager.instance.ShowLoading();
    }

    private void CallBack_MatchCreated(UnityWebRequest www)
    {
        if (www.isNetworkError || www.isHttpError)
        {
            // A 406 shows the server's response text as the message; a 401 means the stored
            // session is no longer accepted.
            if(www.responseCode == 406)
            {
                AlertManager.instance.ShowAlert(www.downloadHandler.text);
            }
            else if (www.responseCode == 401)
            {
                AlertManager.instance.ShowAlert("è stato effettuato il login da un altro dispositivo! \u0008 rieffettua il login e riprova");
            }
            else
            {
                AlertManager.instance.ShowAlert("Errore di connessione");
            }
           
            Debug.Log(www.downloadHandler.text);
        }
        else
        {
            // The body is parsed as a single Challenge and passed to searchRival as the match to
            // show.
            Challenge c = JsonUtility.FromJson<Challenge>(www.downloadHandler.text);
            searchRival.SetMatchUI(c, true);
            searchPanel.SetActive(false);
        }
        // Runs on every path to close the loading overlay opened in CreateMatch.
        AlertManager.instance.HideLoading();
    }
}
