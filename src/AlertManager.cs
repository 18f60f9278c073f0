/*
 * The app's message box and loading panel, kept across scenes. An alert shows one message with a
 * close button, or with a confirm button too; each button hides the alert and runs the callback
 * its caller passed. A scene opens without the loading panel of the screen that left it.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AlertManager : MonoBehaviour
{
    public static AlertManager instance;

    public GameObject alert_Pnl;
    public Text message_Txt;
    public GameObject confirm_Btn;
    public Text confirm_Txt;
    public GameObject loading_Pnl;

    private Action onConfirm;
    private Action onClose;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
            SceneManager.sceneLoaded += (scene, mode) => HideLoading();
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void ShowAlert(string message, bool twoButtons = false, string confirmText = "", Action onConfirm = null)
    {
        ShowAlertWithEventOnCloseBtn(message, twoButtons, confirmText, onConfirm, null);
    }

    public void ShowAlertWithEventOnCloseBtn(string message, bool twoButtons, string confirmText, Action onConfirm, Action onClose)
    {
        message_Txt.text = message;
        confirm_Txt.text = confirmText;
        confirm_Btn.SetActive(twoButtons);
        this.onConfirm = onConfirm;
        this.onClose = onClose;
        alert_Pnl.SetActive(true);
    }

    public void ClickConfirm()
    {
        alert_Pnl.SetActive(false);
        Action action = onConfirm;
        onConfirm = onClose = null;
        if (action != null) action();
    }

    public void ClickClose()
    {
        alert_Pnl.SetActive(false);
        Action action = onClose;
        onConfirm = onClose = null;
        if (action != null) action();
    }

    public void ShowLoading()
    {
        loading_Pnl.SetActive(true);
    }

    public void HideLoading()
    {
        loading_Pnl.SetActive(false);
    }
}
