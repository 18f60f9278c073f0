/*
 * The start and the scene loads (J1, J16), through the example's scene layouts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests : OnlineTest
{
    static GameObject Home() { return GameObject.Find("Canvas"); }

    /// <summary>
    /// The button is found by its hierarchy path and its pointer click is raised with no event
    /// data.
    /// </summary>
    static void Click(string path) { GameObject.Find(path).GetComponent<Button>().OnPointerClick(null); }

    [Fact]
    public void J1_scene_0_leads_to_the_home_counting_openings_with_music_and_privacy()
    {
        // StartGame runs scene 0 from fresh prefs, so OpenApp reads 1 after the first opening and
        // 2 after one reload.
        StartGame();
        Assert.Equal(1, PlayerPrefs.GetInt("OpenApp"));
        AudioSource music = AudioManager.instance.background_AudioSource;
        Assert.Equal("home", music.clip.name);
        Assert.True(music.isPlaying);
        Assert.True(GameObject.Find("Canvas/Privacy").activeSelf);

        Click("Canvas/Privacy/Accept");
        // Accepting destroys the privacy panel, so Find returns null, and stores Privacy as 1.
        Assert.Null(GameObject.Find("Canvas/Privacy"));
        Assert.Equal(1, PlayerPrefs.GetInt("Privacy"));

        GameObject firstHome = Home();
        SceneController.instance.ReloadScene(MatchType.Normal);
        // The reload counts as done only when a Canvas exists that is a different object from the
        // first one.
        Assert.True(StandIn.RunUntil(() => Home() != null && Home() != firstHome, 2f));
        StandIn.Step();
        Assert.Equal(2, PlayerPrefs.GetInt("OpenApp"));
        // transform.Find is used because GameObject.Find skips inactive objects; after the reload
        // the panel exists but stays hidden because Privacy is set.
        Assert.False(GameObject.Find("Canvas").transform.Find("Privacy").gameObject.activeSelf);
    }

    [Fact]
    public void J16_scene_loads_wait_for_SceneLoader_seed_Random_and_return_to_scene_0()
    {
        SignIn("token-sara");
        StartGame();
        Assert.True(StandIn.RunUntil(() => NetworkManager.User.nickname == "Sara", 2f));
        // Clearing User here means the null nickname after the load shows that the load alone does
        // not refill it.
        NetworkManager.User = default(UserLeaderboard);

        SceneController.instance.Loading("infiniteRunnerDalletia");
        StandIn.Step(2);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        // The Loading scene holds for more than 2.5 seconds and gives way within one more second.
        StandIn.RunFor(2.5f);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Assert.True(StandIn.RunUntil(() => SceneManager.GetActiveScene().name == "infiniteRunnerDalletia", 1f));
        Assert.Null(NetworkManager.User.nickname);

        SceneController.instance.ReloadScene(MatchType.Multiplayer_second, 1234, 7);
        // ReloadScene seeds Random with 1234, so the first draw after it equals the first draw
        // after InitState(1234).
        float drawn = Random.value;
        Random.InitState(1234);
        Assert.Equal(Random.value, drawn);
        Assert.Equal(7, SceneController.instance.id_match);
        StandIn.Step(2);

        // The inactive Login panel is reached through transform.Find; Accedi sends the game
        // through SplashScreen and back, and Sara's user is fetched again on the way.
        GameObject.Find("Canvas").transform.Find("Login").gameObject.SetActive(true);
        Click("Canvas/Login/Accedi");
        Assert.True(StandIn.RunUntil(() => SceneManager.GetActiveScene().name == "SplashScreen", 1f));
        Assert.True(StandIn.RunUntil(() => SceneManager.GetActiveScene().name == "infiniteRunnerDalletia", 5f));
        Assert.Equal("Sara", NetworkManager.User.nickname);
    }
}
