using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using Com.MidaTo.Graphics.UI;

public class ScoreManager : MonoBehaviour
{
	public GameObject record;
	public GameObject x2_Icon;                      //flag in GO per vedere se mostrare il GO che vale il cohin x2
	public GameObject panelRewards;
	public AudioClip bgAudio;
	public AudioClip nononoAudio;
	public AudioClip x2CoinAudio;
	public GameObject loading_Pnl;
	public Text score_Txt;
	public Text coin_Txt;
	public LevelManager[] levelManager;
	public MultiplayerGameOver gameOverMultiplayer;
	public GameObject gameOverNormal;

	private int coinCollected;						//numero di monete raccolte
	private int score;								//punteggio della corsa (derivato dalla distanza del player)


	void Start ()
	{
        score = (int)CoinManager.instance.player.transform.position.z;
        coinCollected = CoinManager.instance.coinCollected;

        switch (SceneController.instance.matchType) {
			case MatchType.Normal:
			case MatchType.No_intro:

                ServerAPI.instance.UpdateCoins(coinCollected);
				int highscore = PlayerPrefs.GetInt("HighScore", 0);    //punteggio massimo memorizzato precedentemente
				if ( highscore < score)
				{
					PlayerPrefs.SetInt("HighScore", score);     //memorizza il punteggio massimo raggiunto
					record.SetActive(true);
				}
				// audio
				Invoke("PlaySoundNonono", 1.5f);
				if (PlayerPrefs.GetInt ("AlertSfide", 0) == 0) {
					foreach (LevelManager l in levelManager) {
						if (l.IsPlayable ()) {
							Invoke ("MostraAvviso", 1.5f);
							PlayerPrefs.SetInt ("AlertSfide", 1);
							break;
						}
					}
				}
				Invoke ("EnablePanelReward", 1.6f);
				StartCoroutine (GUIAnimator.Counter (score_Txt, string.Empty, score, 2f));
				StartCoroutine (GUIAnimator.Counter (coin_Txt, string.Empty, coinCollected, 2f));
                gameOverMultiplayer.gameObject.SetActive(false);
                gameOverNormal.SetActive(true);
                break;
            case MatchType.Multiplayer_first:
			case MatchType.Multiplayer_second:
                gameOverMultiplayer.gameObject.SetActive(true);
                gameOverNormal.SetActive(false);
				var dict = new Dictionary<string,string> ();
				dict.Add ("score", score.ToString ());
				dict.Add ("money", coinCollected.ToString ());
                ServerAPI.instance.Post("challenges/"+ SceneController.instance.id_match, dict, true, first_upload_callBack);
                AlertManager.instance.ShowLoading();
                break;
        }
        PlayerPrefs.SetInt("Tutorial", 1);
        PlayerPrefs.Save();
    }

    public void EnablePanelReward(){
		panelRewards.SetActive (Application.internetReachability != NetworkReachability.NotReachable);
    }

	public void MostraAvviso()
	{
		AlertManager.instance.ShowAlert("Nuove sfide disponibili!",false);
	}

	public void PlaySoundNonono()
	{
		AudioManager.instance.PlaySoundPlayer(nononoAudio);
	}

    public void PlayVideo()
    {
        AwesomeController.instance.PlayVideo(OnEndVideo);
        var data = new Dictionary<string, object>();
        data.Add("PlayVideo", 1);
        Analytics.CustomEvent("PLAY_VIDEO",data);
    }

    public void OnEndVideo()
	{
		panelRewards.SetActive(false);
		ServerAPI.instance.UpdateCoins(coinCollected);                  //memorizzo nuova quantitŕ di monete
		StartCoroutine(AnimationCoinX2());                              //chiamo anumazionje che raccoglie doppio bottino
        var data = new Dictionary<string, object>();
        data.Add("EndVideo", 1);
        Analytics.CustomEvent("END_VIDEO", data); 
    }

	IEnumerator AnimationCoinX2()
	{
		yield return new WaitForSeconds(1.5f);
		AudioManager.instance.PlaySoundPlayer(x2CoinAudio);
		x2_Icon.SetActive(true);
		x2_Icon.GetComponent<Animation>().Play("BumpCoin2");

		StartCoroutine(GUIAnimator.Counter(coin_Txt, string.Empty, coinCollected, coinCollected*2, 2f));
	}

	///<summary>
	/// Callback invocata al termine della post di scoreManager nel caso di Multiplayer
	///</summary>
	void first_upload_callBack(UnityEngine.Networking.UnityWebRequest www)
	{
		if (www.isNetworkError || www.isHttpError)
		{
			Debug.Log("errore");
			Debug.Log(www.downloadHandler.text);
            AlertManager.instance.ShowAlertWithEventOnCloseBtn("Errore connessione", true, "Riprova", UpdateScore, ReloadScene);

		}
		else
		{
            //se nn ci sono errori, carico la challenge (che viene restituita dalla post) e la inserisco nell'UI del GameOverMultiplayer
            Challenge c = JsonUtility.FromJson<Challenge>(www.downloadHandler.text);
			SetMultiplayerUI(c);
        }
    }

    public void ReloadScene()
    {
        SaveChallengeLocal();
        SceneController.instance.ReloadScene(MatchType.MultiplayerHome);
    }

	///<summary>
	/// Evento collegato al pulsante "Gioca ancora!" della Game Over Multiplayer, rintraccia la challenge corrente e la riavoia al server
	///</summary>
	public void UpdateScore()
    {
		var dict = new Dictionary<string, string>();
		dict.Add("score", score.ToString());
		dict.Add("money", coinCollected.ToString());
		ServerAPI.instance.Post("challenges/" + SceneController.instance.id_match, dict, true, first_upload_callBack);
	}

	///<summary>
	/// Insrisce i dati della challenge corrente negli elementi della game over multiplayer
	///</summary>
	///<param name="c">challenge corrente</param>
    void SetMultiplayerUI(Challenge c)
	{
        gameOverMultiplayer.SetUI(c);
		AlertManager.instance.HideLoading();
	}

	///<summary>
	/// Salva il nuovo oggetto challenge nel locale
	///</summary>
	void SaveChallengeLocal() {

        string local = PlayerPrefs.GetString("LocalChallenge", string.Empty);
		Challenge[] localArray = null, newLocalArray;
		if (local.Equals(string.Empty)) newLocalArray = new Challenge[1];
		else
		{
			localArray = JsonHelper.FromJson<Challenge>(local);
			newLocalArray = new Challenge[localArray.Length + 1];
			System.Array.Copy(localArray, newLocalArray, localArray.Length);
		}
		Challenge c = new Challenge();
		c.id = SceneController.instance.id_match.Value;
		c.challenger_score = score;
		newLocalArray[newLocalArray.Length - 1] = c;
		PlayerPrefs.SetString("LocalChallenge", JsonHelper.ToJson(newLocalArray));
	}

	void OnDestroy() {
        Analytics.FlushEvents();
    }
}
