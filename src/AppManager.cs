/*
 * Waits for the Login or SplashScreen scene to load, then unhooks itself and asks NetworkManager
 * for the leaderboard, so that request runs only once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AppManager : ManagerSingletone<AppManager>
{
    protected override void Awake()
    {
        base.Awake();
        SceneManager.sceneLoaded += LoadLogin;
    }

    public void LoadLogin(Scene scene, LoadSceneMode sceneMode)
    {
        if (scene.name == "Login" || scene.name == "SplashScreen")
        {
            SceneManager.sceneLoaded -= LoadLogin;
            NetworkManager.Instance.GetLeaderboard();
        }
    }
}
