/*
 * The home screen: one panel per HomeUIState (statePanels, in the enum's order), the achievement
 * popup and the delete button the challenge rows share.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeUIManager : ManagerSingletone<HomeUIManager>
{
    public GameObject[] statePanels;
    public AchievementPopup achievement;
    public Button delete;

    public void SetState(HomeUIState newState)
    {
        for (int i = 0; i < statePanels.Length; i++)
            statePanels[i].SetActive(i == (int)newState);
    }
}
