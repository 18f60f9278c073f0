/*
 * Drives a settings panel: two audio toggles, a notification switch, tutorial resets and the
 * logged-in user block. Each volume toggle is a bool written to the AudioMixer parameter and to
 * PlayerPrefs under the same name, 0 dB for on and -80 dB for off, and read back in OnEnable.
 * Logout goes through ServerAPI and clears the local session only once the server answers without
 * error.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Networking;

public class SettingsMenu : MonoBehaviour
{

    public AudioMixer audioMixer;

    public Image buttonBG;
    public Image buttonFx;

    public Text fxTxt;
    public Text bgTxt;
    public Sprite FxOn;
    public Sprite FxOff;
    public Sprite BgOn;
    public Sprite BgOff;

    public GameObject user_Pnl;
    public GameObject login_Pnl;

    public Image profile_image;
    public Text nickname;

    /// <summary>
    /// When true, OnEnable skips switching between the login and user panels and leaves both as
    /// they are.
    /// </summary>
    public bool isPauseMenu;

    public Toggle NotificationToggle;
    private bool bgVolume;
    private bool fxVolume;


    void OnEnable()
    {
        // A stored 0 means on, so a missing key (default 0) starts with sound on; any other value,
        // such as -80, reads as off.
        bgVolume = PlayerPrefs.GetFloat("BgVolume", 0) == 0;
        fxVolume = PlayerPrefs.GetFloat("FxVolume", 0) == 0;
        NotificationToggle.isOn = PlayerPrefs.GetInt("Notification", 0) == 1;


        SetUIVolumeBg();
        SetUIVolumeFx();

        if (!isPauseMenu)
        {
            // With no stored token the login panel is shown; otherwise the user panel is filled
            // from PlayerPrefs.
            if (PlayerPrefs.GetString("Token", string.Empty).Equals(string.Empty))
            {
                user_Pnl.SetActive(false);
                login_Pnl.SetActive(true);
            }
            else
            {
                SetUserUI();
            }
        }
    }


    public void SetUserUI()
    {
        nickname.text = PlayerPrefs.GetString("Nickname", "nickname");
        // Falls back to "nickname" and "Default" when the keys are absent, for example after
        // logout deletes them.
        profile_image.sprite = SceneController.instance.GetAvatar(PlayerPrefs.GetString("Avatar", "Default"));
        user_Pnl.SetActive(true);
        login_Pnl.SetActive(false);
    }

    public void Logout()
    {
        // token is false, so this request is sent even when no token is stored.
        ServerAPI.instance.Post("logout", null, false, CallBack_logout);
    }

    private void CallBack_logout(UnityWebRequest www)
    {
        // On error nothing local is cleared and the user stays logged in on this device.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.downloadHandler.text);
            AlertManager.instance.ShowAlert("Errore connessione");
        }
        else
        {
            user_Pnl.SetActive(false);
            login_Pnl.SetActive(true);
            // Clears the session keys; LastNickname is not deleted here, so ActiveNotification can
            // still send it later.
            PlayerPrefs.DeleteKey("Token");
            PlayerPrefs.DeleteKey("Nickname");
            PlayerPrefs.DeleteKey("Avatar");
            PlayerPrefs.DeleteKey("Password");
            PlayerPrefs.DeleteKey("LocalChallenge");
            OneSignal.DeleteTag("nickname");
            NotificationManager.instance.ResetNotify(true);
            AlertManager.instance.ShowAlert("Logout effettuato");
        }
    }

    public void ActiveNotification(bool isActive)
    {
        if (isActive)
        {
            NotificationManager.instance.EnableNotification();
            // Reads LastNickname, not Nickname; an empty value skips sending the tag.
            string nick = PlayerPrefs.GetString("LastNickname", string.Empty);
            if (!nick.Equals(string.Empty))
            {
                OneSignal.SendTag("nickname", nick);
            }

        }
        else
        {
            OneSignal.DeleteTag("nickname");
        }
        // Saved as 1 or 0 and read back in OnEnable to set NotificationToggle.
        PlayerPrefs.SetInt("Notification", isActive ? 1 : 0);
    }

    public void ActiveAlertTutorial()
    {
        AlertManager.instance.ShowAlert("Sei sicuro di voler ripristinare il tutorial?", true, "RIPRISTINA", ResetTutorial);
    }

    public void ActiveAlertTutorialInPlay()
    {
        AlertManager.instance.ShowAlert("Sei sicuro di voler ripristinare il tutorial?", true, "RIPRISTINA", ResetTutorialInPlay);
    }

    /// <summary>
    /// Zeroes every tutorial flag, then asks the first active tile to show its tutorial; that tile
    /// must be a TileScriptIniziale, or the cast throws.
    /// </summary>
    public void ResetTutorial()
    {
        PlayerPrefs.SetInt("TutorialMenu", 0);
        PlayerPrefs.SetInt("EggTutorial", 0);
        PlayerPrefs.SetInt("BallTutorial", 0);
        PlayerPrefs.SetInt("DanceTutorial", 0);
        PlayerPrefs.SetInt("BalanceTutorial", 0);
        PlayerPrefs.SetInt("Tutorial", 0);
        PlayerPrefs.SetInt("TutorialSfidaAmico", 0);

        ((TileScriptIniziale)TileManager.instance.activeTile[0]).ActiveTutorial();
    }
    /// <summary>
    /// Sets the same flags without touching any tile; a TileScriptIniziale that starts afterwards
    /// shows its tutorial because Tutorial reads 0.
    /// </summary>
    public void ResetTutorialInPlay()
    {
        PlayerPrefs.SetInt("TutorialMenu", 0);
        PlayerPrefs.SetInt("EggTutorial", 0);
        PlayerPrefs.SetInt("BallTutorial", 0);
        PlayerPrefs.SetInt("DanceTutorial", 0);
        PlayerPrefs.SetInt("BalanceTutorial", 0);
        PlayerPrefs.SetInt("TutorialSfidaAmico", 0);
        PlayerPrefs.SetInt("Tutorial", 0);
    }

    public void ClickBgVolume()
    {
        bgVolume = !bgVolume;
        SetUIVolumeBg();
    }


    public void ClickFxVolume()
    {
        fxVolume = !fxVolume;
        SetUIVolumeFx();
    }

    /// <summary>
    /// Applies bgVolume to the sprite, label, mixer and PlayerPrefs in one step, so the saved value
    /// matches what OnEnable will read back.
    /// </summary>
    void SetUIVolumeBg()
    {
        if (bgVolume)
        {
            buttonBG.sprite = BgOn;
            bgTxt.text = "Musica: sì";
            audioMixer.SetFloat("BgVolume", 0f);
            PlayerPrefs.SetFloat("BgVolume", 0f);
        }
        else
        {
            buttonBG.sprite = BgOff;
            bgTxt.text = "Musica: no";
            // -80 dB is the AudioMixer's lowest level, which is effectively silent.
            audioMixer.SetFloat("BgVolume", -80);
            PlayerPrefs.SetFloat("BgVolume", -80f);
        }
    }

    void SetUIVolumeFx()
    {
        if (fxVolume)
        {
            buttonFx.sprite = FxOn;
            fxTxt.text = "Effetti: sì";
            audioMixer.SetFloat("FxVolume", 0f);
            PlayerPrefs.SetFloat("FxVolume", 0f);
        }
        else
        {
            buttonFx.sprite = FxOff;
            fxTxt.text = "Effetti: no";
            audioMixer.SetFloat("FxVolume", -80);
            PlayerPrefs.SetFloat("FxVolume", -80f);
        }
    }
}
