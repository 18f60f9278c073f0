/*
 * The badge on the multiplayer button: it shows the count of new notifications and hides at 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class BadgeNotificationController : MonoBehaviour
{
    public static BadgeNotificationController instance;

    public GameObject badge;
    public Text count_Txt;

    void Awake()
    {
        instance = this;
    }

    public void SetBadgeUI(int n)
    {
        count_Txt.text = n.ToString();
        badge.SetActive(n > 0);
    }
}
