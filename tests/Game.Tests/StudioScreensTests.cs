/*
 * J29-J33, the screens from the studio's other scenes. They have no scene here: each test builds
 * the objects the screen holds, wires their fields and steps the engine.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StudioScreensTests : OnlineTest
{
    /// <summary>
    /// The GameObject gets its own name, and SetParent with false keeps local values; a null parent
    /// leaves it at the scene root.
    /// </summary>
    static Component Add(Type type, string name, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent(type);
    }

    /// <summary>
    /// This is the typed form of Add, which casts the component that AddComponent returns.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component { return (T)Add(typeof(T), name, parent); }

    /// <summary>
    /// Images are compared by the name of the sprite they show.
    /// </summary>
    static string Sprite(Image image) { return image.sprite.name; }

    /// <summary>
    /// Home sets both fields, and Played and the tests read them.
    /// </summary>
    RemoteAudioManager audio;
    HomeUIManager home;

    /// <summary>The home with its managers, signed in and the leaderboard loaded.</summary>
    void Home(string token = "token-giulia")
    {
        // The invariant culture makes numbers format predictably, as in 12,345; one J30 test
        // switches culture briefly and restores it.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        audio = Add<RemoteAudioManager>("Audio");
        audio.source = audio.gameObject.AddComponent<AudioSource>();
        // These are named clips, so Played can count by reference how often each went through the
        // source.
        audio.ok = new AudioClip { name = "ok" };
        audio.lose = new AudioClip { name = "lose" };
        home = Add<HomeUIManager>("Home");
        // The single state panel starts inactive, so Clear activating it shows in J29.
        home.statePanels = new[] { new GameObject("Singleplayer") };
        home.statePanels[0].SetActive(false);
        home.achievement = Add<AchievementPopup>("Achievement", home.transform);
        // The popup's content is its own transform, so spawned achievements become its children
        // and GetComponentInChildren finds them.
        home.achievement.content = home.achievement.transform;
        home.achievement.gameObject.SetActive(false);
        // The delete button is shared by every challenge row, and J30 checks that DisplayChallenge
        // shows or hides it and wires its click.
        home.delete = Add<Button>("Delete", home.transform);
        Add<ServerAPI>("ServerAPI");
        Add<NetworkManager>("Network");
        Add<UserInfoManager>("UserInfo");
        // The managers must exist before SignIn, and the step lets them start before the
        // leaderboard request.
        SignIn(token);
        StandIn.Step();
        // The old array is kept so the load counts as done once the field holds a different array,
        // within five seconds.
        UserLeaderboard[] before = NetworkManager.Leaderboard.leaderboard;
        NetworkManager.Instance.GetLeaderboard();
        Assert.True(StandIn.RunUntil(() => NetworkManager.Leaderboard.leaderboard != before, 5));
        // The holder is inactive so the AC1 to AC4 prefabs registered as resources stay idle; the
        // copies loaded from them are named like AC2(Clone).
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        for (int i = 1; i <= 4; i++)
            StandIn.AddResource("Animations/Prefabs/Achievements/AC" + i, Add<BaseAchievement>("AC" + i, holder.transform).gameObject);
    }

    int Played(AudioClip clip) { return audio.source.played.Count(c => c == clip); }

    /// <summary>
    /// This builds the challenge dictionary as c0, c1 and so on; Done(0, 1) gives c0 = 0 and c1 =
    /// 1, which DisplayChallenges counts as 2 of 4.
    /// </summary>
    static Dictionary<string, object> Done(params int[] achievements)
    {
        var done = new Dictionary<string, object>();
        for (int i = 0; i < achievements.Length; i++)
            done["c" + i] = achievements[i];
        return done;
    }

    [Fact]
    public void J29_DisplayChallenges_counts_shows_each_new_achievement_once_and_reports_the_fourth()
    {
        Home();
        PlayerPrefs.SetInt("Tutorial", 1);
        var challenges = Add<ChallengesManager>("Challenges");
        challenges.numeroChallengeGiocate = Add<TextMeshProUGUI>("Count", challenges.transform);
        challenges.panel = new GameObject("Panel");
        challenges.panel.SetActive(false);
        challenges.completed = Add<BasePopup>("Completed");
        challenges.completed.gameObject.SetActive(false);

        // With two entries the counter reads 2/4, the panel opens and ok plays once per entry;
        // after one step the popup holds the AC2 copy.
        challenges.DisplayChallenges(Done(0, 1));
        Assert.Equal("2/4", challenges.numeroChallengeGiocate.text);
        Assert.True(challenges.panel.activeSelf);
        Assert.Equal(2, Played(audio.ok));
        StandIn.Step();
        Assert.Equal("AC2(Clone)", home.achievement.GetComponentInChildren<BaseAchievement>().name);
        // Below four entries the completed popup stays hidden.
        Assert.False(challenges.completed.gameObject.activeSelf);

        Dictionary<string, object> four = Done(0, 1, 2, 3);
        // The used entry is passed with a space, and it is stored on the user as 0,3 and sent to
        // the server as complete_minigames.
        four["used"] = "0, 3";
        challenges.DisplayChallenges(four);
        Assert.Equal("4/4", challenges.numeroChallengeGiocate.text);
        // Only the two new entries play ok, so the total goes from 2 to 4 and the earlier ones are
        // not shown again.
        Assert.Equal(4, Played(audio.ok));
        Assert.True(challenges.completed.gameObject.activeSelf);
        Assert.Equal("0,3", UserInfoManager.Instance.user.getCompleteMinigames());
        Assert.True(StandIn.RunUntil(() => StandIn.Logs.Any(l => l.Contains("{\"complete_minigames\":\"0,3\"}")), 5));

        // The bool form leaves seenChallenges holding only AC2 and plays no sound.
        challenges.Display_Challenges(new Dictionary<string, bool> { { "a", false }, { "b", true } });
        Assert.Equal(new[] { "AC2" }, challenges.seenChallenges);
        Assert.Equal(4, Played(audio.ok));

        // An empty dictionary gives 0/4 and hides both the panel and the completed popup.
        challenges.DisplayChallenges(Done());
        Assert.Equal("0/4", challenges.numeroChallengeGiocate.text);
        Assert.False(challenges.panel.activeSelf || challenges.completed.gameObject.activeSelf);

        // Clear makes the completed popup unclosable, plays lose once and reopens the state panel.
        challenges.Clear();
        Assert.False(challenges.completed.canClose);
        Assert.Equal(1, Played(audio.lose));
        Assert.True(home.statePanels[0].activeSelf);
    }

    /// <summary>A challenge row with every text, image and panel the row's prefab wires.</summary>
    static ChallengeDisplay Row()
    {
        var row = Add<ChallengeDisplay>("Row");
        // GetFields returns the public fields; each gets a child badge object.
        foreach (FieldInfo f in typeof(ChallengeDisplay).GetFields())
        {
            Transform badge = new GameObject(f.Name + "Badge").transform;
            badge.SetParent(row.transform, false);
            // GameObject fields take the badge itself, and Component fields take a new component
            // of their own type under the badge; fields of other types, such as strings, are left
            // as they are.
            if (f.FieldType == typeof(GameObject))
                f.SetValue(row, badge.gameObject);
            else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(NetworkManager))
                f.SetValue(row, Add(f.FieldType, f.Name, badge));
        }
        // The NetworkManager field is skipped by the loop and set to the running singleton
        // instead.
        row.networkManager = NetworkManager.Instance;
        return row;
    }

    /// <summary>Giulia (1, 120 points) challenges Marco (2, 95 points) at Balance.</summary>
    static Challenge Match(int winner, string state, int whoiam)
    {
        // Winner 0 means no winner yet, and whoiam picks which side is viewing.
        return new Challenge
        {
            id = 1, seed = 2, state = state, whoiam = whoiam, winner_id = winner, challenger_id = 1, rival_id = 2,
            challenger = new User { id = 1, nickname = "Giulia", avatar = "dipendente" },
            rival = new User { id = 2, nickname = "Marco", avatar = "caponetto" },
            challenger_score = 12345, rival_score = 678, challenger_leaderboard = 120, rival_leaderboard = 95,
            date = DateTime.Now.AddDays(2).ToString("M/d/yyyy", CultureInfo.InvariantCulture),
        };
    }

    [Fact]
    public void J30_DisplayChallenge_fills_the_row_and_wires_the_shared_delete_button()
    {
        Home();
        var ids = new List<string>();
        for (int i = 0; i < 2; i++)
        {
            string created = null;
            ServerAPI.instance.Post("challenges", new Dictionary<string, string> { { "seed", "2" }, { "rival_id", "2" } }, true, www => created = www.downloadHandler.text);
            Assert.True(StandIn.RunUntil(() => created != null, 5));
            ids.Add(JsonUtility.FromJson<Challenge>(created).id.ToString());
        }
        ChallengeDisplay other = Row();
        other.id = ids[0];
        // A second row is displayed first, so only the last DisplayChallenge decides what the
        // shared delete button removes.
        other.DisplayChallenge(Match(0, "player_1_played", 1), new ChallengeUserData());
        ChallengeDisplay row = Row();
        row.id = ids[1];

        // Viewed as challenger (whoiam 1), the score is challenger_score 12345, the icon is the
        // rival's avatar, the prize is +30 from money and rank 2 is shown.
        row.DisplayChallenge(Match(0, "player_1_played", 1), new ChallengeUserData { money = 30 });
        Assert.Equal("Minigame_balance_empty_05", Sprite(row.challengeTypeImage));
        Assert.Equal("challange_panel_wait", Sprite(row.challengeStateImage));
        Assert.Equal("caponetto_01", Sprite(row.rivalIcon));
        Assert.Equal("12,345", row.yourScoreText.text);
        Assert.Equal("Giulia Marco", row.challangerScoreText.text + " " + row.rivalScoreText.text);
        Assert.StartsWith("Ends in 1d ", row.challangeDateText.text);
        Assert.Equal("+30", row.leaderboardPrizeText.text);
        Assert.True(row.leaderboardRank.gameObject.activeSelf);
        Assert.Equal("2", row.leaderboardRank.text);

        row.OpenRivalLeaderboard();
        row.OpenChallengerLeaderboard();
        Assert.True(row.rivalLeaderboardPanel.activeSelf && row.challengerLeaderboardPanel.activeSelf);
        row.CloseRivalLeaderboard();
        row.CloseChallengerLeaderboard();
        Assert.False(row.rivalLeaderboardPanel.activeSelf || row.challengerLeaderboardPanel.activeSelf);

        Assert.True(home.delete.gameObject.activeSelf);
        // The click comes after 2.1 seconds of running, and the delete request shows up as a new
        // log line.
        StandIn.RunFor(2.1f);
        int logs = StandIn.Logs.Count;
        home.delete.OnPointerClick(null);
        string open = null;
        Assert.True(StandIn.RunUntil(() => StandIn.Logs.Count > logs, 5));
        ServerAPI.instance.Challenge("waitingOrPlayable", (UnityEngine.Networking.UnityWebRequest www) => open = www.downloadHandler.text);
        Assert.True(StandIn.RunUntil(() => open != null, 5));
        // The open list is a bare JSON array, so it is wrapped as an Items object for JsonHelper;
        // only ids[0] is left, so the button deleted the second row's challenge.
        Assert.Equal(new[] { ids[0] }, JsonHelper.FromJson<Challenge>("{\"Items\":" + open + "}").Select(c => c.id.ToString()));
    }

    [Fact]
    public void J30_Unfinished_challenge_with_the_opponent_missing_from_the_leaderboard_hides_the_rank()
    {
        Home("token-marco");
        ChallengeDisplay row = Row();
        // Viewed as rival (whoiam 2), the score is rival_score 678 and the icon is the
        // challenger's avatar.
        Challenge c = Match(0, "created", 2);
        c.challenger_leaderboard = 70;
        bool clicked = false;
        home.delete.onClick.AddListener(() => clicked = true);
        CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
        // Displaying under ar-SA still gives Ends in 1d, so the date reading does not follow the
        // current culture.
        row.DisplayChallenge(c, new ChallengeUserData());
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.StartsWith("Ends in 1d ", row.challangeDateText.text);
        Assert.False(row.leaderboardRank.gameObject.activeSelf);
        // The challenger's 70 shows as #70 while the rank object stays hidden.
        Assert.Equal("#70", row.leaderboardRankText.text);
        Assert.Equal("dipendente_01", Sprite(row.rivalIcon));
        Assert.Equal("678", row.yourScoreText.text);
        Assert.False(home.delete.gameObject.activeSelf);
        // The button is hidden, but onClick.Invoke still runs the listener added above, so the
        // test proves the row left it in place.
        home.delete.onClick.Invoke();
        Assert.True(clicked);
    }

    [Fact]
    public void J30_Finished_rows_show_win_and_lose_and_a_draw_as_still_running()
    {
        Home();
        ChallengeDisplay row = Row();
        // Winner 1 matches the viewing challenger, so the row shows win; winner 2 shows lose.
        row.DisplayChallenge(Match(1, "closed", 1), new ChallengeUserData());
        Assert.Equal("challange_panel_win", Sprite(row.challengeStateImage));
        Assert.Equal("Challenge\nfinished.", row.challangeDateText.text);
        // A finished row writes the rival's 95 into the rank text but hides the rank object.
        Assert.Equal("95", row.leaderboardRank.text);
        Assert.False(row.leaderboardRank.gameObject.activeSelf);
        row.DisplayChallenge(Match(2, "closed", 1), new ChallengeUserData());
        Assert.Equal("challange_panel_lose", Sprite(row.challengeStateImage));
        // A closed challenge with winner 0 is shown as still running, with the wait image, an Ends
        // in date and the rank shown.
        row.DisplayChallenge(Match(0, "closed", 1), new ChallengeUserData());
        Assert.Equal("challange_panel_wait", Sprite(row.challengeStateImage));
        Assert.StartsWith("Ends in ", row.challangeDateText.text);
        Assert.True(row.leaderboardRank.gameObject.activeSelf);
    }

    CrowdManager Crowd()
    {
        var lines = Add<LinesManager>("Lines");
        lines.numLines = 3;
        Add<PlayerManager>("Player").playerState = Add<PlayerState>("State");
        PlayerManager.Instance.playerState.linesManager = lines;
        // The setup uses three lanes, difficulty index 2 and five NPCs, each at spline percent 5
        // and each also in the desator list.
        Add<Settings>("Settings").settingsData.leaderboard.difficultIndex = 2;
        var crowd = Add<CrowdManager>("Crowd");
        for (int i = 0; i < 5; i++)
        {
            var npc = Add<NPC>("NPC" + i);
            npc.spliner = npc.gameObject.AddComponent<Spliner>();
            npc.spliner.result.percent = 5;
            crowd.npcList.Add(npc);
        }
        crowd.desatorNpcList.AddRange(crowd.npcList);
        // OnfirstLine is static and shared between tests, so it starts empty here.
        NPC.OnfirstLine.Clear();
        return crowd;
    }

    [Fact]
    public void J31_Crowd_distractors_are_capped_at_the_lanes_skip_the_ignored_and_reset()
    {
        CrowdManager crowd = Crowd();
        // Five distractors are asked for but only three are placed, one per lane, and each gets
        // destratore 30.
        crowd.CrowdChaosDesator(5, 2, new List<NPC>());
        Assert.Equal(3, NPC.OnfirstLine.Count);
        Assert.All(NPC.OnfirstLine, npc => Assert.Equal(30, npc.destratore));

        // CorridaCrowdManager(1) empties OnfirstLine and sets destratore back to 0 on every NPC.
        crowd.CorridaCrowdManager(1);
        Assert.Empty(NPC.OnfirstLine);
        Assert.All(crowd.npcList, npc => Assert.Equal(0, npc.destratore));

        List<NPC> ignored = crowd.npcList.Take(4).ToList();
        // With the first four NPCs ignored, ten repeats check that an ignored NPC is never picked
        // and that each pick gets destratore 2.
        for (int i = 0; i < 10; i++)
        {
            crowd.CrowdChaosDesator(5, 1, ignored, true);
            Assert.DoesNotContain(NPC.OnfirstLine, ignored.Contains);
            Assert.All(NPC.OnfirstLine, npc => Assert.Equal(2, npc.destratore));
        }
        // Only NPC 4 can be picked, so it ends up as the single entry.
        Assert.Equal(new[] { crowd.npcList[4] }, NPC.OnfirstLine);

        var destabilizator = Add<DestabilizatorCrowdManager>("Destabilizator");
        destabilizator.npcList = crowd.npcList;
        // DestabilizatorCrowd(3, 1f) writes three log lines that contain path.
        destabilizator.DestabilizatorCrowd(3, 1f);
        Assert.Equal(3, StandIn.Logs.Count(l => l.Contains("path")));
    }

    [Fact]
    public void J31_Prenderpercorso_at_its_bounds()
    {
        CrowdManager crowd = Crowd();
        Spliner spliner = crowd.npcList[0].spliner;
        // With step 20 the results are 4.0 to 20, 4.2 to 30, 8.0 to 40 and 8.2 to 40.
        foreach (var (percent, step) in new[] { (4.0, 20), (4.2, 30), (8.0, 40), (8.2, 40) })
        {
            spliner.result.percent = percent;
            Assert.Equal(step, crowd.prenderpercorso(20, spliner));
        }
    }

    [Fact]
    public void J32_PopupText_spawns_hides_and_clears_the_last_texts()
    {
        PopupTextObj popups = null;
        // The builder runs when Home loads, so the popup objects are part of that scene.
        StandIn.AddScene("Home", () =>
        {
            popups = Add<PopupTextObj>("Popups");
            popups.popupTextGR = new GameObject("Texts");
            popups.fortunaPopupTextGR = new GameObject("Fortuna");
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Home");
        Func<GameObject, string> text = go => go.GetComponent<TextMeshProUGUI>().text;

        // SpawnStatic(0) adds no child to the text group.
        PopupText.SpawnStatic(0);
        Assert.Equal(0, popups.popupTextGR.transform.childCount);
        PopupText.SpawnStatic(5);
        GameObject five = popups.lastPoppedText;
        // The true argument sends 7 to the fortuna group instead of the normal one.
        PopupText.SpawnStatic(7, true);
        GameObject seven = popups.lastFortunaPoppedText;
        Assert.Equal("5 7", text(five) + " " + text(seven));
        Assert.Same(popups.fortunaPopupTextGR.transform, seven.transform.parent);
        StandIn.RunFor(0.6f);
        Assert.True(five.activeSelf);
        // After 0.6 seconds the 5 is still active at scale 1.2, checked to three decimals.
        Assert.Equal(1.2f, five.transform.localScale.x, 3);

        PopupText.SpawnStatic(9);
        StandIn.Step();
        // One step after 9 is spawned, both earlier texts are destroyed and compare equal to null.
        Assert.True(five == null && seven == null);
        GameObject nine = popups.lastPoppedText;
        PopupText.SpawnStatic("Bravo");
        // The string text goes to the normal group and the tutorial text to the fortuna group, and
        // 9 stays active.
        PopupText.SpawnTutorialStatic("Swipe");
        StandIn.Step();
        Assert.True(nine.activeSelf);
        Assert.Equal("Bravo Swipe", text(popups.lastPoppedText) + " " + text(popups.lastFortunaPoppedText));
        Assert.Same(popups.fortunaPopupTextGR.transform, popups.lastFortunaPoppedText.transform.parent);

        // RemovelastText hides the last text in each group.
        PopupText.RemovelastText();
        Assert.False(popups.lastPoppedText.activeSelf || popups.lastFortunaPoppedText.activeSelf);
    }

    [Fact]
    public void J33_ScrollSelected_picks_one_past_the_open_toggle_up_to_the_last_purchase()
    {
        // Three purchases make index 2 the highest index Selected can reach.
        Add<NetworkManager>("Network").purchases.AddRange(new[] { "a", "b", "c" });
        var scroll = Add<ScrollSelected>("Purchases");
        var group = scroll.gameObject.AddComponent<ToggleGroupOpenClose>();
        group.toggles = new[] { Add<Toggle>("0"), Add<Toggle>("1"), Add<Toggle>("2") };
        group.toggles[0].isOn = true;
        // With toggle 0 open, Selected is one past it, 1; with toggle 2 open it would be 3, so it
        // is capped at 2.
        Assert.Equal(1, scroll.Selected);
        group.toggles[0].isOn = false;
        group.toggles[2].isOn = true;
        Assert.Equal(2, scroll.Selected);
        // CenterOn(1f) sets the vertical normalized position of the ScrollRect on the same object
        // to 1.
        scroll.CenterOn(1f);
        Assert.Equal(1f, scroll.GetComponent<ScrollRect>().verticalNormalizedPosition);
    }
}
