/*
 * Shows a finished challenge from the local player's side: slot 1 is always the local player,
 * labelled TU, and slot 2 is the opponent. Bar colours follow win, draw or loss, and SetScoreBar
 * divides the width between the two bars by each player's share of the score.
 */
using UnityEngine;
using UnityEngine.UI;

public class Match_Completed : MonoBehaviour
{
    public Text User1;
    public Text User2;
    public Text esito;
    public Text Score1;
    public Text Score2;
    public Image profile_image1;
    public Image profile_image2;
    public Color ColorWin;
    public Color ColorLose;
    public Color ColorDraw;
    public Image barUser1;
    public Image barUser2;
    public GameObject win1;
    public GameObject win2;

    public void SetMatch(Challenge c)
    {
        User userA, userB;
        if (ChallengeController.IAmChallenger(c))
        {
            userA = c.challenger;
            userB = c.rival;
        }
        else
        {
            userA = c.rival;
            userB = c.challenger;
        }

        Score1.text = ChallengeController.IAmChallenger(c) ? c.challenger_leaderboard.ToString() : c.rival_leaderboard.ToString();
        // Score2 shows the other player's score from Score1: when the local player is the rival,
        // it shows the challenger's score.
        Score2.text = ChallengeController.IAmRival(c) ? c.challenger_leaderboard.ToString() : c.rival_leaderboard.ToString();
        profile_image1.sprite = SceneController.instance.GetAvatar(userA.avatar);
        profile_image2.sprite = SceneController.instance.GetAvatar(userB.avatar);
        User1.text = "TU";
        User2.text = userB.nickname;

        if (ChallengeController.IAmWinner(c))
        {
            barUser1.color = ColorWin;
            barUser2.color = ColorLose;
        }
        else if (ChallengeController.IsDraw(c))
        {
            barUser1.color = ColorDraw;
            barUser2.color = ColorDraw;
        }
        else
        {
            barUser1.color = ColorLose;
            barUser2.color = ColorWin;
        }

        if (ChallengeController.IAmChallenger(c))
        {
            SetScoreBar(c.challenger_leaderboard, c.rival_leaderboard);
        }
        else
        {
            SetScoreBar(c.rival_leaderboard, c.challenger_leaderboard);
        }

        win1.SetActive(ChallengeController.IAmWinner(c));
        win2.SetActive(ChallengeController.IAmChallenger(c) ? ChallengeController.winnerIsRival(c) : ChallengeController.winnerIsChallenger(c));
    }

    private void SetScoreBar(int scoreA, int scoreB)
    {
        int sum = scoreA + scoreB;
        // The local share is scoreA / sum, and an even split is used when neither side scored. For
        // example, 30 vs 10 gives 1 - 10/40 = 0.75.
        float valueA = sum == 0 ? 0.5f : 1 - (float)scoreB / sum;


        // Clamped to 0.1–0.9 so neither bar disappears; 50 vs 0 gives 1.0, which is clamped to
        // 0.9.
        valueA = valueA < 0.1f ? 0.1f : valueA;
        valueA = valueA > 0.9f ? 0.9f : valueA;

        barUser2.rectTransform.anchorMin = Vector2.right * valueA;

        float valueB = 1 - valueA;


        valueB = valueB < 0.1f ? 0.1f : valueB;
        valueB = valueB > 0.9f ? 0.9f : valueB;

        // Both bars meet at valueA: bar 2 starts there and bar 1 ends there. On an even split, bar
        // 1 stops at 0.49.
        barUser1.rectTransform.anchorMax = (valueA == 0.5f) ? new Vector2(0.49f, 1) : new Vector2(valueA, 1);
    }
}
