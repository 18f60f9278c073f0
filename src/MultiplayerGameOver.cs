/*
 * Fills the multiplayer result screen from a challenge. A closed challenge puts the challenger in
 * slot 1 and the rival in slot 2 and shows both scores and the local player's points.
 * SetClosedChallengeData then colours the result and crowns a slot. An open challenge shows only
 * the rival's data, in slot 1, with the challenger in slot 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerGameOver : MonoBehaviour
{
    public Image avatar1;
    public Image avatar2;
    public Text nickname1;
    public Text nickname2;
    public Text pts1;
    public Text pts2;
    public Text coin1;
    public Text coin2;
    public Text like1;
    public Text like2;
    public Image background1;
    public Image background2;
    public Text esito;
    public GameObject corona1;
    public GameObject corona2;
    public Image risultato;
    public Color win;
    public Color lose;
    public Color draw;
    public Text myLike;

    public void SetUI(Challenge c)
    {

        if (ChallengeController.IsClosed(c))
        {
            SetPlayer(2, c.rival);
            SetPlayer(1, c.challenger);

            esito.text = (ChallengeController.IAmChallenger(c) && ChallengeController.IAmWinner(c) ? c.challenger.leaderboard : c.rival.leaderboard).ToString();

            SetChallengeScore(2, ChallengeController.RivalData(c));
            SetChallengeScore(1, ChallengeController.ChallengerData(c));
            myLike.text = (ChallengeController.IAmChallenger(c) ? c.challenger_leaderboard : c.rival_leaderboard).ToString();
            myLike.transform.parent.gameObject.SetActive(true);

            if (ChallengeController.IsDraw(c))
            {
                SetClosedChallengeData(0, c);
            }
            else
            {
                // The slot that won: 1 the challenger, 2 the rival.
                SetClosedChallengeData(ChallengeController.winnerIsChallenger(c) ? 1 : 2, c);
            }


        }
        else
        {
            SetPlayer(1, c.rival);
            SetPlayer(2, c.challenger);

            SetChallengeScore(1, ChallengeController.RivalData(c));
        }
    }

    /// <summary>
    /// uitype 1 selects the slot 1 widgets, and any other value selects slot 2; the same rule holds
    /// in SetChallengeScore.
    /// </summary>
    void SetPlayer(int uitype, User user)
    {
        (uitype == 1 ? avatar1 : avatar2).sprite = SceneController.instance.GetAvatar(user.avatar);
        (uitype == 1 ? nickname1 : nickname2).text = user.nickname;
    }

    void SetChallengeScore(int uitype, ChallengeUserData data)
    {
        (uitype == 1 ? pts1 : pts2).text = data.score.ToString();
        (uitype == 1 ? coin1 : coin2).text = data.money.ToString();
        (uitype == 1 ? like1 : like2).text = data.leaderboard.ToString();
    }

    void SetClosedChallengeData(int winUser, Challenge c)
    {
        // 0 means a draw: both backgrounds and the result image take the draw colour, and no crown
        // is shown.
        if (winUser == 0)
        {
            esito.text = "HAI PAREGGIATO!";
            risultato.color = draw;
            background1.color = draw;
            background2.color = draw;
        }
        else
        {
            // The text and the result colour follow IAmWinner, the crown the slot that won, and
            // each background follows which side won.
            esito.text = ChallengeController.IAmWinner(c) ? "HAI VINTO!" : "HAI PERSO!";
            risultato.color = ChallengeController.IAmWinner(c) ? win : lose;
            risultato.gameObject.SetActive(true);
            background1.color = ChallengeController.winnerIsChallenger(c) ? win : lose;
            background2.color = ChallengeController.winnerIsRival(c) ? win : lose;
            background1.gameObject.SetActive(true);
            background2.gameObject.SetActive(true);
            (winUser == 1 ? corona1 : corona2).SetActive(true);
        }

    }
}
