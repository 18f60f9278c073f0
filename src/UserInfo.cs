/*
 * What the device keeps of the signed-in user: the minigames of the completed daily challenges,
 * comma-separated.
 */
using System;
using UnityEngine;

[Serializable]
public class UserInfo
{
    public string getCompleteMinigames()
    {
        return PlayerPrefs.GetString("CompleteMinigames", "");
    }

    public void setCompleteMinigames(string completeMinigames)
    {
        PlayerPrefs.SetString("CompleteMinigames", completeMinigames);
    }
}
