/*
 * A persistent singleton that starts push notifications when the stored setting is on, and keeps a
 * count of unread notifications shown on a badge. Received notifications raise the count and
 * ResetNotify clears it; both refresh the badge only when asked to.
 */
using UnityEngine;

using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class NotificationManager : MonoBehaviour {
    public static NotificationManager instance;

    public string[] textNotification;
    int nNotify = 0;

    /// <summary>
    /// The first instance survives scene loads, and later copies destroy their own GameObject.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else if(instance != this)
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start () {
        if (PlayerPrefs.GetInt("Notification", 0) == 1)
            EnableNotification();
    }
	public void EnableNotification()
    {
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null)
            .HandleNotificationOpened(HandleNotificationOpened)
            .HandleNotificationReceived(HandleNotificationReceived)
            .EndInit();

        // Notifications that arrive while the app is in focus are not displayed by OneSignal.
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.None;
    }

    private void HandleNotificationReceived(OSNotification notification)
    {
        Debug.Log("HandlerNotification");
        // Bodies that contain "terminata" are not counted, and the badge is refreshed only while
        // the active scene is "infiniteRunnerDalletia".
        if (!notification.payload.body.Contains("terminata"))
            IncreaseNotify(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("infiniteRunnerDalletia"));
    }

    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {

    }

    public void IncreaseNotify(int n, bool updateUI)
    {
        nNotify += n;
        if (updateUI)
            BadgeNotificationController.instance.SetBadgeUI(nNotify);
    }

    public void ResetNotify(bool updateUI)
    {
        nNotify = 0;
        if (updateUI)
            BadgeNotificationController.instance.SetBadgeUI(nNotify);
    }
    void RegisterForNotif()
    {

    }
    void ScheduleNotification()
    {

    }
   
}
