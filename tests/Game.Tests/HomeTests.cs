/*
 * J2, J12-J15: the home menu, character selection, pose photo, settings and the notifications
 * badge, through the infiniteRunnerDalletia layout (and the server stand-in for Logout).
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// These tests start from the home layout and check its screens through their hierarchy paths,
/// advancing time with StandIn and reading saved state from PlayerPrefs.
/// </summary>
public class HomeTests : OnlineTest
{
    static GameObject Go(string path) { return GameObject.Find(path); }

    static void Click(string path) { Go(path).GetComponent<Button>().OnPointerClick(null); }

    /// <summary>The alert's message while it shows, else null.</summary>
    static string Alert() { return AlertManager.instance.alert_Pnl.activeSelf ? AlertManager.instance.message_Txt.text : null; }

    /// <summary>The home, then the profile screen and one of its screens opened by its button.</summary>
    static void OpenFromProfile(string button)
    {
        // Each screen is reached in two clicks from the home: the profile button, then the named
        // button inside the profile.
        StartGame();
        Click("Canvas/Menu/Profilo");
        Click("Canvas/Profilo/" + button);
    }

    /// <summary>Answers the parental gate the privacy link opens: right or wrong.</summary>
    static void AnswerGate(bool right)
    {
        Click("Canvas/Privacy/PrivacyLink");
        // The question's first and third space-separated tokens are multiplied. With tokens 6 and
        // 7 the answer is 42, or 43 when a wrong answer is wanted.
        string[] q = Go("Canvas/ParentalGate/Gate/Question").GetComponent<Text>().text.Split(' ');
        int answer = int.Parse(q[0]) * int.Parse(q[2]) + (right ? 0 : 1);
        Go("Canvas/ParentalGate/Gate/Answer").GetComponent<InputField>().text = answer.ToString();
        Click("Canvas/ParentalGate/Gate/Confirm");
    }

    [Fact]
    public void J2_menu_buttons_move_the_camera_check_connection_and_token_open_privacy_through_the_gate_and_quit()
    {
        PlayerPrefs.SetInt("HighScore", 321);
        PlayerPrefs.SetInt("CollectedCoin", 40);
        PlayerPrefs.SetInt("CoinCache", 2);
        StartGame();
        Click("Canvas/Menu/Profilo");
        StandIn.RunFor(0.6f);
        Assert.True(Go("Canvas/Profilo").activeSelf);
        // The coins shown add the saved 40 and the cached 2, giving 42.
        Assert.Equal(("321", "42"), (Go("Canvas/Profilo/HighScore").GetComponent<Text>().text, Go("Canvas/Profilo/Coins").GetComponent<Text>().text));
        Assert.Equal("click", AudioManager.instance.player_AudioSource.played.Last().name);
        // The profile button moves the main camera to a fixed spot. The home button moves it back
        // and removes both the profile and challenge screens.
        Assert.Equal(new Vector3(3.61f, 0.74f, -51.4f), Camera.main.transform.position);
        Click("Canvas/Menu/OpenSfide");
        Click("Canvas/Menu/HomeButton");
        StandIn.RunFor(0.6f);
        Assert.Null(Go("Canvas/Profilo"));
        Assert.Null(Go("Canvas/Sfide"));
        Assert.Equal(new Vector3(2f, 1f, -52.4f), Camera.main.transform.position);

        // The multiplayer button checks reachability first, then the saved session. Offline it
        // alerts, online but signed out it opens the login, and signed in it opens the multiplayer
        // screen.
        StandIn.InternetReachable = false;
        Click("Canvas/Menu/MultiplayerButton");
        Assert.Equal("Errore di connessione", Alert());
        StandIn.InternetReachable = true;
        Click("Canvas/Menu/MultiplayerButton");
        StandIn.Step();
        Assert.NotNull(Go("Canvas/Login"));
        Assert.Null(Go("Canvas/Multiplayer"));
        SignIn("token-giulia");
        Click("Canvas/Menu/MultiplayerButton");
        StandIn.Step();
        Assert.NotNull(Go("Canvas/Multiplayer"));

        // A right answer closes the gate and opens the privacy page once; accepting saves the
        // choice and closes the privacy screen.
        AnswerGate(true);
        Assert.Null(Go("Canvas/ParentalGate/Gate"));
        Assert.Equal(new[] { "https://app-privacy.example/apps/privacy.html" }, StandIn.OpenedUrls);
        Click("Canvas/Privacy/Accept");
        Assert.Equal(1, PlayerPrefs.GetInt("Privacy"));
        Assert.Null(Go("Canvas/Privacy"));

        // The menu tutorial shows until its OK, which starts the dock icons bobbing one after another.
        RectTransform[] icons = Go("Canvas/Dock").GetComponent<DockIconAnimation>().icon;
        // OK is saved so the tutorial doesn't show again. After a second, the first icon is at the
        // top of its 20-unit bob while the third is still on its way.
        Click("Canvas/Dock/TutorialMenu/Ok");
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialMenu"));
        Assert.Null(Go("Canvas/Dock/TutorialMenu"));
        StandIn.RunFor(1f);
        Assert.Equal(20f, icons[0].anchoredPosition.y, 3);
        Assert.InRange(icons[2].anchoredPosition.y, 1f, 19f);

        // Quit leaves the request flag set for the test to read.
        Click("Canvas/Menu/Quit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void Parental_gate_refuses_a_wrong_answer_and_closes_without_opening()
    {
        StartGame();
        // A wrong answer closes the gate, and closing the gate from its own button also opens
        // nothing.
        AnswerGate(false);
        Assert.Null(Go("Canvas/ParentalGate/Gate"));
        Click("Canvas/Privacy/PrivacyLink");
        Click("Canvas/ParentalGate/Gate/Close");
        Assert.Empty(StandIn.OpenedUrls);
    }

    [Fact]
    public void J12_character_arrows_move_through_the_models_and_closing_swaps_the_runner_model()
    {
        OpenFromProfile("OpenSelect");
        Text name = Go("Canvas/Profilo/SelectCharacter/Nome").GetComponent<Text>();
        Assert.Equal("Dipendente", name.text);
        // Each arrow waits 0.4 s for the model to move. This sequence lands on the character at
        // index 1, which closing saves.
        foreach (string arrow in new[] { "Right", "Left", "Left", "Left", "Right" })
        {
            Click("Canvas/Profilo/SelectCharacter/" + arrow);
            StandIn.RunFor(0.4f);
        }
        Assert.Equal("Stagista", name.text);
        Transform high = Go("HighPoly_Player").transform;
        // The high-poly preview's model sits at its parent's origin.
        Assert.Equal(Vector3.zero, high.GetChild(0).localPosition);

        // Closing swaps the runner's model for the low-poly version of the pick and rebinds the
        // player's animator and the coin manager's zaino to it. It leaves one root motion
        // component, one high-poly child and no models under the selection holder.
        Click("Canvas/Profilo/SelectCharacter/Home");
        StandIn.Step();
        Assert.Equal(1, PlayerPrefs.GetInt("CharacterSelected"));
        Transform model = Object.FindObjectOfType<Player>().transform.GetChild(0);
        Assert.Equal("Stagista_Low(Clone)", model.name);
        Assert.Same(model.GetComponent<Animator>(), Object.FindObjectOfType<Player>().animator);
        Assert.Same(model.Find("zaino").gameObject, CoinManager.instance.zaino);
        Assert.Single(Object.FindObjectsOfType<RootMotion>());
        Assert.Equal("Stagista_High(Clone)", high.GetChild(0).name);
        Assert.Equal(1, high.childCount);
        Assert.Equal(0, Go("Characters").transform.childCount);
    }

    [Fact]
    public void J13_pose_photo_steps_the_pose_saves_a_png_to_the_gallery_flashes_and_alerts()
    {
        OpenFromProfile("OpenPosa");
        Animator model = Go("HighPoly_Player").transform.GetChild(0).GetComponent<Animator>();
        // Each PoseRight click steps the pose parameter by a third for this character.
        Click("Canvas/Profilo/Posa/PoseRight");
        Assert.Equal(1f / 3f, model.GetFloat("posa"), 4);

        Canvas ui = Go("Canvas").GetComponent<Canvas>();
        // The canvas is off during the capture frame and back on for the next one.
        Click("Canvas/Profilo/Posa/Photo");
        Assert.False(ui.enabled);
        StandIn.Step();
        Assert.True(ui.enabled);
        string[] photos = Directory.GetFiles(NativeGallery.GalleryPath("NewSchool"), "new_school_*.png");
        // The first four bytes are the PNG signature, so the single saved file is a PNG image.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(Assert.Single(photos))[..4]);
        Assert.Equal("Foto salvata con successo", Alert());
        Assert.Equal(new[] { "click", "flash" }, AudioManager.instance.player_AudioSource.played.Select(c => c.name));
        Image flash = Go("Canvas/Flash/White").GetComponent<Image>();
        // The white flash fades over about a second: it is partly clear at 0.4 s and fully clear
        // by 1 s.
        StandIn.RunFor(0.4f);
        Assert.InRange(flash.color.a, 0.1f, 0.9f);
        StandIn.RunFor(0.6f);
        Assert.Equal(0f, flash.color.a);

        // After the alert is closed, a second photo flashes again.
        AlertManager.instance.ClickClose();
        Click("Canvas/Profilo/Posa/Photo");
        StandIn.RunFor(0.4f);
        Assert.InRange(flash.color.a, 0.1f, 0.9f);
    }

    [Fact]
    public void Pose_index_wraps_both_ways_for_the_selected_character()
    {
        // For character 2 the pose runs from 0 to 1, and stepping past either end wraps to the
        // other.
        PlayerPrefs.SetInt("CharacterSelected", 2);
        OpenFromProfile("OpenPosa");
        Animator model = Go("HighPoly_Player").transform.GetChild(0).GetComponent<Animator>();
        Click("Canvas/Profilo/Posa/PoseLeft");
        Assert.Equal(1f, model.GetFloat("posa"));
        Click("Canvas/Profilo/Posa/PoseRight");
        Assert.Equal(0f, model.GetFloat("posa"));
    }

    [Fact]
    public void J14_settings_set_volumes_notifications_show_the_user_log_out_and_reset_tutorials()
    {
        SignIn("token-giulia");
        PlayerPrefs.SetString("Nickname", "Giulia");
        PlayerPrefs.SetString("LastNickname", "Giulia");
        PlayerPrefs.SetString("Avatar", "caponetto");
        PlayerPrefs.SetInt("Tutorial", 1);
        OpenFromProfile("OpenSettings");
        SettingsMenu settings = Go("Canvas/Profilo/Settings").GetComponent<SettingsMenu>();
        Assert.Equal("Giulia", settings.nickname.text);
        Assert.Equal("caponetto", settings.profile_image.sprite.name);
        Assert.Null(Go("Canvas/Login"));

        // Toggling music once and effects twice leaves music muted at -80 dB and effects at 0 dB,
        // both in the mixer and in the saved prefs, with labels and sprites to match.
        Click("Canvas/Profilo/Settings/Musica");
        Click("Canvas/Profilo/Settings/Effetti");
        Click("Canvas/Profilo/Settings/Effetti");
        settings.audioMixer.GetFloat("BgVolume", out float bg);
        settings.audioMixer.GetFloat("FxVolume", out float fx);
        Assert.Equal((-80f, 0f), (bg, fx));
        Assert.Equal((-80f, 0f), (PlayerPrefs.GetFloat("BgVolume"), PlayerPrefs.GetFloat("FxVolume")));
        Assert.Equal(("Musica: no", "bg_off"), (settings.bgTxt.text, settings.buttonBG.sprite.name));
        Assert.Equal(("Effetti: sì", "fx_on"), (settings.fxTxt.text, settings.buttonFx.sprite.name));

        // Turning notifications on tags the device with the nickname and saves 1; turning them off
        // removes the tags and saves 0.
        settings.NotificationToggle.isOn = true;
        Assert.Equal("Giulia", OneSignal.tags["nickname"]);
        Assert.Equal(1, PlayerPrefs.GetInt("Notification"));
        settings.NotificationToggle.isOn = false;
        Assert.Empty(OneSignal.tags);
        Assert.Equal(0, PlayerPrefs.GetInt("Notification"));

        // The reset needs the alert's confirm. It clears the tutorial key and brings back the
        // runner's tutorial tile.
        Click("Canvas/Profilo/Settings/ResetTutorial");
        Click("AlertManager/Alert/Confirm");
        Assert.Equal(0, PlayerPrefs.GetInt("Tutorial", 1));
        Assert.NotNull(Go("TileIniziale/Tutorial"));

        // A tag is set again so that the logout's clearing of tags can be seen.
        OneSignal.SendTag("nickname", "Giulia");
        Click("Canvas/Profilo/Settings/User/Logout");
        // A successful logout removes the token, nickname and avatar, clears the tags, shows the
        // login and drops the user panel.
        Assert.True(StandIn.RunUntil(() => Alert() == "Logout effettuato", 5f));
        Assert.False(PlayerPrefs.HasKey("Token") || PlayerPrefs.HasKey("Nickname") || PlayerPrefs.HasKey("Avatar"));
        Assert.Empty(OneSignal.tags);
        Assert.NotNull(Go("Canvas/Login"));
        Assert.Null(Go("Canvas/Profilo/Settings/User"));

        // The same reset can also be reached from the settings in the in-game pause menu.
        PlayerPrefs.SetInt("Tutorial", 1);
        Go("GameManager").GetComponent<GameManager>().Pausa();
        Click("Canvas/Pausa/Buttons/OpenSettings");
        Click("Canvas/Pausa/Buttons/SettingsInPlay/ResetTutorial");
        Click("AlertManager/Alert/Confirm");
        Assert.Equal(0, PlayerPrefs.GetInt("Tutorial", 1));
    }

    [Fact]
    public void Logout_failing_alerts_and_keeps_the_session()
    {
        SignIn("token-giulia");
        OpenFromProfile("OpenSettings");
        // With the server down, the logout alerts once its request fails, and it keeps the saved
        // token and the user panel.
        Server.Stop();
        Click("Canvas/Profilo/Settings/User/Logout");
        Assert.True(StandIn.RunUntil(() => Alert() == "Errore connessione", 20f));
        Assert.Equal("token-giulia", PlayerPrefs.GetString("Token"));
        Assert.NotNull(Go("Canvas/Profilo/Settings/User"));
    }

    [Fact]
    public void J15_notifications_raise_the_badge_when_enabled_except_terminata_and_reset_clears_it()
    {
        StartGame();
        // Notifications are not enabled, so a received one raises no badge count.
        OneSignal.Receive("Nuova sfida da Marco");
        Assert.Null(Go("Canvas/Menu/MultiplayerButton/Badge/Count"));

        // StandIn is reset so the game starts again with notifications turned on.
        StandIn.Reset();
        PlayerPrefs.SetInt("Notification", 1);
        StartGame();
        GameObject badge = Go("Canvas/Menu/MultiplayerButton/Badge").GetComponent<BadgeNotificationController>().badge;
        // Of the three bodies received, two raise the count; ResetNotify(true) then removes the
        // count.
        foreach (string body in new[] { "Nuova sfida da Marco", "Sfida terminata", "Marco ha giocato" })
            OneSignal.Receive(body);
        Assert.True(badge.activeSelf);
        Assert.Equal("2", Go("Canvas/Menu/MultiplayerButton/Badge/Count/Text").GetComponent<Text>().text);
        NotificationManager.instance.ResetNotify(true);
        Assert.Null(Go("Canvas/Menu/MultiplayerButton/Badge/Count"));
    }
}
