/*
 * Fills one row for an open challenge and wires its buttons. Play reloads the scene as the second
 * multiplayer match with the challenge's seed and id. Decline asks for confirmation, posts a
 * decline to the server and, on success, has MultiplayerMenu fetch the challenges again. Each
 * button is shown only when ChallengeController reports that its action applies.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Match_Pending : MonoBehaviour
{
    public Text rival;
    public Button play_Btn;
    public Button decline_Btn;
    public Image profile_image;
    public Text time;
    string rivalAvatar;
    MultiplayerMenu multiplayerMenu;
    int id_match;
    private void Start() {
        multiplayerMenu = FindObjectOfType<MultiplayerMenu>();
    }
    public void SetMatch(Challenge c)
    {
        var other = ChallengeController.Other(c);

        rival.text = other.nickname;
        profile_image.sprite = SceneController.instance.GetAvatar(other.avatar);
        rivalAvatar = ChallengeController.IAmChallenger(c) ? c.rival.avatar : c.challenger.avatar;
        time.text = (ChallengeController.IAmChallenger(c) && ChallengeController.IsSent(c) ||
        (ChallengeController.IAmRival(c) && ChallengeController.IsAccepted(c)))
        ? "In attesa dell'avversario" : c.date;
        id_match = c.id;
        // Listeners are cleared first so a reused row does not also run handlers from an earlier
        // challenge.
        play_Btn.onClick.RemoveAllListeners();
        play_Btn.onClick.AddListener(() => { Accept_Match(c.id, c.seed); });
        play_Btn.gameObject.SetActive(ChallengeController.IsPlayable(c));
        decline_Btn.onClick.RemoveAllListeners();
        decline_Btn.onClick.AddListener(() => { Decline_MatchAlert(); });
        decline_Btn.gameObject.SetActive(ChallengeController.IsReclinable(c));
    }

    public void Accept_Match(int id, int seed)
    {
        AlertManager.instance.ShowLoading();
        // The rival avatar is stored on SceneController before the reload so the next scene can
        // show it.
        SceneController.instance.rivalAvatar = rivalAvatar;
        SceneController.instance.ReloadScene(MatchType.Multiplayer_second, seed, id);
    }
    void DeclineMatch_callBack(UnityWebRequest www)
    {
        Debug.Log("decline mathcallback");
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.downloadHandler.text);
            Debug.Log(www.responseCode);
            AlertManager.instance.ShowAlert("Errore connessione", false, string.Empty);
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            multiplayerMenu.GetChallenge();
        }
    }

    public void Decline_MatchAlert()
    {
        Debug.Log("decline mathc");
        AlertManager.instance.ShowAlert("Sei sicuro di voler eliminare la partita", true, "Elimina", Decline_Match);
    }

    public void Decline_Match()
    {
        Debug.Log(name);
        Debug.Log(id_match);
        AlertManager.instance.ShowLoading();
        ServerAPI.instance.Post("challenges/" + id_match + "/decline", null, true, DeclineMatch_callBack);
    }


}
