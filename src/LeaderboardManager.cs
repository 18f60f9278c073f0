/*
 * Fills the leaderboard panel each time it is enabled. With no network it alerts and closes, and
 * with no stored token it swaps to the login panel. Otherwise it sends a request, and
 * Callback_LeaderBoard fills the player's own row and up to ten entries. The loading indicator is
 * hidden only on success; on error the panel closes after an alert.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class LeaderboardManager : MonoBehaviour
{


    public Image avatar;
    public Text nickname;
    public Text like;
    public Text position;
    public GameObject login_Pnl;
    public UserLeaderboard_UI[] userLeaderboard_UI;

    void OnEnable()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            AlertManager.instance.ShowAlert("Connessione Assente", false, string.Empty);
            this.gameObject.SetActive(false);
            return;
        }

        string token = PlayerPrefs.GetString("Token", string.Empty);
        if (token.Equals(string.Empty))
        {
            this.gameObject.SetActive(false);
            login_Pnl.SetActive(true);
            return;
        }
        AlertManager.instance.ShowLoading();
        ServerAPI.instance.Get("leaderboard", true, Callback_LeaderBoard);

    }

    void Callback_LeaderBoard(UnityWebRequest www)
    {
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("error");
            Debug.Log(www.downloadHandler.text);
            AlertManager.instance.ShowAlert("Errore connessione", false, string.Empty);
            this.gameObject.SetActive(false);
        }
        else
        {

            LeaderboardStruct result = JsonUtility.FromJson<LeaderboardStruct>(www.downloadHandler.text);

            avatar.sprite = SceneController.instance.GetAvatar(result.user.avatar);

            nickname.text = result.user.nickname;
            like.text = result.user.leaderboard.ToString();
            position.text = "#" + result.user.rank.ToString();

            // Ten rows are always walked, so userLeaderboard_UI needs at least ten items. Rows
            // beyond the returned entries are hidden: for example, 4 entries show rows 0–3 and
            // hide rows 4–9.
            for (int i = 0; i < 10; i++)
            {
                if (i < result.leaderboard.Length)
                {
                    userLeaderboard_UI[i].SetUser(result.leaderboard[i]);
                    userLeaderboard_UI[i].gameObject.SetActive(true);
                }
                else
                {
                    userLeaderboard_UI[i].gameObject.SetActive(false);
                }
            }
            AlertManager.instance.HideLoading();
        }


    }
}
