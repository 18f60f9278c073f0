/*
 * Drives the main menu: each click fires an animator trigger. Profile and home also tween the main
 * camera to that screen's fixed position over durationCameraAnimation. Multiplayer opens only with
 * a network connection and a stored token; otherwise it alerts or shows the login panel.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{


    public GameObject challenge_Pnl;
    public GameObject login_Pnl;
    public Animator menuAnimator;
    public GameObject profilo;
    public GameObject privacy_pnl;

    public float durationCameraAnimation = 0.5f;

    void Start()
    {
        ServerAPI.instance.SetLoginPanel(login_Pnl);
        // The privacy panel shows until the Privacy preference is set to a value other than 0.
        privacy_pnl.SetActive(PlayerPrefs.GetInt("Privacy", 0) == 0);
    }

    public void ClickProfilo()
    {
        menuAnimator.SetTrigger("ProfileEnter");
        profilo.SetActive(true);
        LeanTween.move(Camera.main.gameObject, new Vector3(3.61f, 0.74f, -51.4f), durationCameraAnimation);
    }

    public void ClickHome()
    {
        challenge_Pnl.SetActive(false);
        LeanTween.move(Camera.main.gameObject, new Vector3(2f, 1f, -52.4f), durationCameraAnimation);
        menuAnimator.SetTrigger("Home");
        System.GC.Collect();
    }

    public void ClickMultiplayer()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            AlertManager.instance.ShowAlert("Errore di connessione", false, string.Empty);
            return;
        }

        string token = PlayerPrefs.GetString("Token", string.Empty);
        if (token.Equals(string.Empty))
        {
            login_Pnl.SetActive(true);
            return;
        }
        menuAnimator.SetTrigger("Multiplayer");
    }


}
