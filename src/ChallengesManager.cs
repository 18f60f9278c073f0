/*
 * Tracks the daily challenges the user has completed. It counts them, plays each newly completed
 * one's achievement once and updates the n/4 counter. When all four are done after the tutorial,
 * it opens the completed popup, records the used minigames and notifies the server. seenChallenges
 * carries the achievements shown on the previous call.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using static NetworkManager;

public class ChallengesManager : ManagerSingletone<ChallengesManager>
{
    public TextMeshProUGUI numeroChallengeGiocate;
    public GameObject panel;
    public BasePopup completed;
    public List<string> seenChallenges;

    public void Clear()
    {
        // Makes the completed popup unclosable, plays the lose sound and switches home to the
        // singleplayer state.
        completed.canClose=false;
        RemoteAudioManager.Instance.PlayLose();
        HomeUIManager.Instance.SetState(HomeUIState.Singleplayer);
    }

    public void DisplayChallenges(Dictionary<string, object> challenges)
    {      
        int number = 0;

        List<string> tmpSeenChallenges = new List<string>();
        foreach (KeyValuePair<string, object> entry in challenges)
        {
            if (entry.Value != null && entry.Key != "used")
            {
                number++;
                // Each non-null value but the used list is unboxed as int and picks prefab
                // AC(value+1), so 0 loads AC1. A non-int value throws InvalidCastException, and a
                // missing prefab fails at achievement.name.
                int index = (int)challenges[entry.Key];
                BaseAchievement achievement = Resources.Load("Animations/Prefabs/Achievements/AC" + (index + 1), typeof(BaseAchievement)) as BaseAchievement;
                if (!seenChallenges.Contains(achievement.name))
                {
                    RemoteAudioManager.Instance.PlayOK();
                    HomeUIManager.Instance.achievement.SetAchievement(achievement);
                }
                tmpSeenChallenges.Add(achievement.name);
            }
        }
        // The list is replaced rather than merged, so an achievement that is absent from one call
        // plays again when it returns.
        seenChallenges = tmpSeenChallenges;

        // A count of 0 hides the panel and closes the popup, and 1 to 4 show the panel; higher
        // counts leave it as it was.
        switch (number)
        {
            case 0:
                panel.SetActive(false);
                completed.PopupClose();
                break;
            case 1:
                panel.SetActive(true);
                break;
            case 2:
                panel.SetActive(true);
                break;
            case 3:
                panel.SetActive(true);
                break;
            case 4:
                panel.SetActive(true);
                break;
        }

        numeroChallengeGiocate.text = number + "/4";
        if (number >= 4 && NetworkManager.Instance.tutorial.Completed) 
        {
            completed.gameObject.SetActive(true);
            string completeMinigame = UserInfoManager.Instance.user.getCompleteMinigames();
            // Appends the used value, with spaces removed, to a comma-separated list, adding a
            // comma only when the list already has content.
            completeMinigame += (completeMinigame == "" ? "" : ",") + challenges["used"].ToString().Replace(" ", "");
            UserInfoManager.Instance.user.setCompleteMinigames(completeMinigame);
            StartCoroutine(NetworkManager.DestroyObject(NetworkManager.Instance.UtenteCompletatoChallenge(null)));

        }
    }

    public void Display_Challenges(Dictionary<string, bool> challenges)
    {
        int index = 0;
        List<string> tmpSeenChallenges = new List<string>();
        foreach (KeyValuePair<string, bool> entry in challenges)
        {
            if (entry.Value)
            {
                // The achievement number comes from the entry's position in enumeration order, not
                // from its key, so a true third entry loads AC3.
                BaseAchievement achievement = Resources.Load("Animations/Prefabs/Achievements/AC" + (index + 1), typeof(BaseAchievement)) as BaseAchievement;
                if (!seenChallenges.Contains(achievement.name))
                {
                    RemoteAudioManager.Instance.PlayOK();
                    HomeUIManager.Instance.achievement.SetAchievement(achievement);
                }
                tmpSeenChallenges.Add(achievement.name);
            }
            index++;
        }
        seenChallenges = tmpSeenChallenges;
    }
}
