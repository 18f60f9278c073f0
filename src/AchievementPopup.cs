/*
 * The home's achievement popup: SetAchievement opens it with a copy of the given achievement in
 * place of the one it showed.
 */
using UnityEngine;

public class AchievementPopup : BasePopup
{
    public Transform content;
    BaseAchievement shown;

    public void SetAchievement(BaseAchievement achievement)
    {
        if (shown != null)
            Destroy(shown.gameObject);
        shown = Instantiate(achievement, content);
        gameObject.SetActive(true);
    }
}
