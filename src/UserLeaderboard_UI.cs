/*
 * Fills one leaderboard row with a user's nickname and leaderboard value.
 */
using UnityEngine;
using UnityEngine.UI;
public class UserLeaderboard_UI : MonoBehaviour
{
    public Text nickname;
    public Text score;

    public void SetUser(UserLeaderboard user)
    {
        nickname.text = user.nickname;
        score.text = user.leaderboard.ToString();
    }
}
