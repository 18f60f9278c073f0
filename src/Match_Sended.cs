/*
 * Fills a row for a challenge awaiting the other player: their nickname, their avatar and a fixed
 * waiting message.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Match_Sended : MonoBehaviour
{
    public Text rival;
    public Image profile_image;
    public Text time;

    public void SetMatch(Challenge c)
    {
        var other = ChallengeController.Other(c);

        rival.text = other.nickname;
        profile_image.sprite = SceneController.instance.GetAvatar(other.avatar);
        time.text = "IN ATTESA DELL'AVVERSARIO";
    }
}
