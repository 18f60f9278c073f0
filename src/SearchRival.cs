/*
 * Drives the rival-search panel: enabling it posts a new challenge with a time-based seed, and the
 * server's reply fills both players' avatars and nicknames. The searchFriend flag, set by
 * SetMatchUI and cleared on disable, makes OnEnable skip the request when the panel opens with a
 * challenge already in hand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SearchRival : MonoBehaviour
{
	//references
	public GameObject loading;
	public GameObject matchUI;
	public Image avatar1;
	public Image avatar2;
	public Text nickname1;
	public Text nickname2;
	public MultiplayerMenu multiplayerMenu;

	public bool searchFriend;

	private void OnEnable()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			AlertManager.instance.ShowAlert("Connessione Assente", false);
			gameObject.SetActive(false);
		} else {
			if (searchFriend)
				return;
			matchUI.gameObject.SetActive (false);
			loading.gameObject.SetActive (true);
			var _params = new Dictionary<string, string> ();
			// Whole seconds since the Unix epoch, sent to the server as the challenge seed.
			int seed = (int)((DateTime.Now.Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond);
			_params.Add ("seed", seed.ToString());
			ServerAPI.instance.Post ("challenges", _params, true, CallBack_MatchCreated);
		}

	}

	private void OnDisable()
	{
		searchFriend = false;
	}

	///<summary>
	/// Callback di creazione della challenge per il player invocata
	///</summary>
	/// <param name="www">Richiesta.</param>
	void CallBack_MatchCreated(UnityEngine.Networking.UnityWebRequest www)
	{
		// A 406 shows the server's own response text and a 401 a logged-in-elsewhere message;
		// every error path ends with the panel closed.
		if (www.isNetworkError || www.isHttpError)
		{
			if (www.responseCode == 406){
                AlertManager.instance.ShowAlert(www.downloadHandler.text, false);
            }
			else if (www.responseCode == 401)
            {
				//è stato effettuato il login da un altro dispositivo! rieffettua il login e riprova
				AlertManager.instance.ShowAlert("è stato effettuato il login da un altro dispositivo! \b rieffettua il login e riprova", false);
            }
			else
			{
				AlertManager.instance.ShowAlert("Errore di connessione", false);
				gameObject.SetActive(false);
			}
            Debug.Log(www.downloadHandler.text + " " + www.responseCode + " " + www.error);
			gameObject.SetActive(false);
        }
		else
		{
			Challenge c = JsonUtility.FromJson<Challenge>(www.downloadHandler.text);
			SetMatchUI(c);
        }
	}

	public void SetMatchUI(Challenge c, bool _searchFriend = false)
	{

		avatar1.sprite = SceneController.instance.GetAvatar(c.challenger.avatar);
		nickname1.text = c.challenger.nickname;
		avatar2.sprite = SceneController.instance.GetAvatar(c.rival.avatar);
		nickname2.text = c.rival.nickname;
		loading.SetActive(false);
		matchUI.SetActive(true);
		// searchFriend is set before SetActive so that, if the panel was inactive, OnEnable
		// returns early instead of posting a new challenge.
		_searchFriend = searchFriend = true;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Refreshes the menu's challenge list before hiding this panel.
	/// </summary>
	public void ReturnMultiplayerMenu()
	{
		multiplayerMenu.GetChallenge();
		gameObject.SetActive(false);
	}
}
