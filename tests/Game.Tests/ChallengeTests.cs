/*
 * The minigame challenges (J23 to J28): levels and experience, the four challenge scenes, pause and
 * tutorials.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Com.MidaTo.Graphics.UI;
using Com.MidaTo.Math;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Every test drives its scenes through StandIn's simulated clock (RunFor for seconds, Step for
/// frames, RunUntil for a condition with a timeout). The saved state the game reads is seeded
/// through PlayerPrefs keys set before the scene starts.
/// </summary>
public class ChallengeTests : OnlineTest
{
    /// <summary>
    /// Looks up a UI component by its full hierarchy path from the scene root, so renaming an
    /// object in the layout breaks the lookups below.
    /// </summary>
    static T Ui<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }

    [Fact]
    public void J23_challenge_tabs_show_level_and_price_and_new_game_pays_and_opens_the_challenge()
    {
        SignIn("token-giulia");
        // 770 experience sits just under the 800 that the first level needs, so the tab reads
        // level 1 with the bar almost full.
        PlayerPrefs.SetInt("BallExperience", 770);
        StartGame();
        Ui<Button>("Canvas/Menu/OpenSfide").OnPointerClick(null);
        StandIn.RunFor(1.5f);
        Assert.Equal("- LIVELLO 1 -", Ui<Text>("Canvas/Sfide/Content/Ball/Level").text);
        Assert.Equal("770 / 800", Ui<Text>("Canvas/Sfide/Content/Ball/Experience").text);
        // The bar is 600 units wide at full experience and scales with the share earned: 600 × 770
        // / 800 = 577.5, checked to one decimal.
        Assert.Equal(600f * 770 / 800, Ui<Image>("Canvas/Sfide/Content/Ball/ExpBarBackground/ExpBar").rectTransform.sizeDelta.x, 1);
        Assert.Equal("100", Ui<Text>("Canvas/Sfide/Content/Ball/PriceTag/Price").text);
        // No coins have been set yet, so the price can't be paid and the inactive button opens the
        // shortage alert, which shows the same 100.
        Ui<Button>("Canvas/Sfide/Content/Ball/NewGameInactive").OnPointerClick(null);
        Assert.Equal("100", Ui<Text>("Canvas/Sfide/Content/Ball/PovertyAlert/Price").text);

        // A drag past a quarter of a tab moves to the next one, which refreshes its view.
        PlayerPrefs.SetInt("CollectedCoin", 130);
        var tabs = Ui<SfideMenu>("Canvas/Sfide");
        // Tabs are 1080 wide and a quarter of one is 270, so an offset of -300 is past it and the
        // release snaps to the second tab at -1080.
        tabs.content.localPosition = new Vector3(-300f, 0f, 0f);
        tabs.EndDrag();
        StandIn.RunFor(1.5f);
        Assert.Equal(-1080f, tabs.content.localPosition.x, 1);
        // 130 coins cover the 100 that the second challenge costs at level 1, so its new-game
        // button is live and the inactive one is hidden.
        Assert.True(tabs.views[1].newGame.interactable);
        Assert.False(tabs.views[1].newGameInactive.gameObject.activeSelf);

        tabs.views[1].newGame.OnPointerClick(null);
        Assert.True(StandIn.RunUntil(() => SceneManager.GetActiveScene().name == "Dance", 10f));
        StandIn.Step();
        // Starting the game pays the price from the saved coins (130 − 100 = 30), and the cache
        // stays empty.
        Assert.Equal(30, PlayerPrefs.GetInt("CollectedCoin"));
        Assert.Equal(0, PlayerPrefs.GetInt("CoinCache"));

        // The finish screen, as a challenge's GameOver opens it, levels up and reports the experience.
        var view = Object.FindObjectOfType<LevelView>();
        // 900 experience is more than level 1's 800, so the manager moves to level 2, whose
        // threshold is 1700. The screen then reads 900 / 1700 and shows the level to reach as 3.
        view.manager.AddExperience(900);
        view.StartCoroutine(view.ShowFinishScreen(new[] { "PUNTI", "BONUS" }, new[] { 800, 100 }, 900));
        StandIn.RunFor(10f);
        Assert.Equal("900 / 1700", view.experience.text);
        Assert.Equal("3", view.nextLevel.text);
        // Signed in with the server up, the finish screen sends the experience and leaves nothing
        // in the offline cache.
        Assert.Equal(0, PlayerPrefs.GetInt("DanceExpCache"));
    }

    [Fact]
    public void J23_experience_earned_offline_reaches_the_server_with_the_next_game()
    {
        SignIn("token-giulia");
        PlayerPrefs.SetInt("CollectedCoin", 1000);
        var egg = Play<EggChallenge>("Egg");
        // With the server stopped, the finish screen can't send its experience, so the experience
        // is kept in the offline cache instead.
        Server.Stop();
        string Finished()
        {
            // One hit out of two launches gives 1 × 10 points plus a +27 bonus at level 2, so the
            // total, index 3 of the finish values, is 37.
            Layout.Set(egg, "hitCount", 1);
            Layout.Set(egg, "launchCount", 2);
            egg.GameOver();
            return Finish(egg)[3];
        }
        Assert.Equal("37", Finished());
        Assert.Equal(37, PlayerPrefs.GetInt("EggExpCache"));

        // Once the server answers again, the next game's finish sends the cached 37 along with its
        // own 37. This empties the cache and adds both to the 40 that the server's record starts
        // with.
        ServerBack();
        egg.GetComponent<LevelView>().newGame.OnPointerClick(null);
        StandIn.RunFor(4.1f);
        Assert.Equal("37", Finished());
        Assert.Equal(0, PlayerPrefs.GetInt("EggExpCache"));
        Assert.Equal(40 + 37 + 37, Found("Giulia").egg);
    }

    [Fact]
    public void Level_rules_through_BallLevelManager()
    {
        // A fresh manager with no saved progress starts at level 1 with a price of 100.
        var manager = new GameObject("Ball").AddComponent<BallLevelManager>();
        Assert.Equal(1, manager.Level);
        Assert.Equal(100, manager.Price);

        manager.AddExperience(900);
        Assert.Equal(2, manager.Level);
        Assert.Equal(150, manager.Price);
        Assert.Equal(1700, manager.ExpToNextLevel);

        // Playability counts both coin stores: 100 saved plus 49 cached is 149, one short of the
        // level 2 price of 150, while 50 cached reaches it exactly.
        PlayerPrefs.SetInt("CollectedCoin", 100);
        PlayerPrefs.SetInt("CoinCache", 49);
        Assert.False(manager.IsPlayable());
        PlayerPrefs.SetInt("CoinCache", 50);
        Assert.True(manager.IsPlayable());

        // A score is a record only when it beats the stored one: 30 beats the empty record and is
        // kept, then 20 does not beat it.
        Assert.True(manager.IsNewRecord(30));
        Assert.False(manager.IsNewRecord(20));
        // A second manager on an object with the same name reads back the level and record the
        // first one left, so progress outlives the component.
        var reopened = new GameObject("Ball").AddComponent<BallLevelManager>();
        Assert.Equal(2, reopened.Level);
        Assert.Equal(30, reopened.Record);
    }

    /// <summary>A challenge opened from the home with its tutorial done, run past its countdown.</summary>
    static T Play<T>(string scene, int level = 2) where T : TimedChallenge
    {
        // Marking the tutorial as done skips its panels, and the level key sets the challenge's
        // starting level before the scene opens.
        PlayerPrefs.SetInt(scene + "Tutorial", 1);
        PlayerPrefs.SetInt(scene + "Level", level);
        OpenScene(scene);
        // 4.1 seconds carry the scene past its start countdown, so the timer is running when the
        // caller takes over.
        StandIn.RunFor(4.1f);
        return Object.FindObjectOfType<T>();
    }

    /// <summary>The finish screen once its counters ran: each score, then the total.</summary>
    static string[] Finish(TimedChallenge challenge)
    {
        // Waits up to a minute for the finish screen, then gives its counters eight seconds to
        // roll up to their final values before reading them.
        Assert.True(StandIn.RunUntil(() => challenge.finishScreen.activeSelf, 60f));
        StandIn.RunFor(8f);
        var view = challenge.GetComponent<LevelView>();
        // Returns the individual score texts in screen order followed by the total, so the last
        // element is the sum line.
        return view.scores.Select(t => t.text).Append(view.score.text).ToArray();
    }

    /// <summary>
    /// Lets a test pick one of the shared audio sources and read back the clips it has played.
    /// </summary>
    static List<AudioClip> Played(Func<ChallengeAudio, AudioSource> source) { return source(ChallengeAudio.Instance).played; }

    [Fact]
    public void J24_pump_taps_inflate_the_balloon_that_deflates_and_the_pressure_game_completes_it_until_time_out()
    {
        var ball = Play<BallChallenge>("Ball");
        var balloon = ball.GetComponentsInChildren<SkinnedMeshRenderer>().Single();
        float Weight() { return balloon.blendShapeWeights.Values.Max(); }
        // A blend-shape weight of 100 is the empty balloon, and lower weights mean a fuller one.
        StandIn.Tap(new Vector2(100f, 1800f));
        StandIn.Step(2);
        Assert.Equal(100f, Weight(), 3);
        // One pump takes about 20 off the weight. Five frames later the weight has crept back up
        // by 2 to 4 as the balloon deflates.
        ChallengeRun.Pump();
        StandIn.Step();
        Assert.InRange(Weight(), 80f, 81f);
        Assert.True(ball.pumpAnimator.GetBool("Pump"));
        Assert.Contains(ball.pumpFx, Played(a => a.player));
        StandIn.Step(5);
        Assert.InRange(Weight(), 82f, 85f);

        // Together with the first pump this makes six, which is enough to fill the balloon and
        // open the pressure game.
        for (int i = 0; i < 5; i++)
        {
            ChallengeRun.Pump();
            StandIn.Step(2);
        }
        StandIn.Step();
        Assert.True(ball.pressureGame.panel.gameObject.activeSelf);
        // Tapping while the moving handle is centred on the bar wins the pressure game and counts
        // one inflated balloon.
        Assert.True(StandIn.RunUntil(() => ChallengeRun.Centred(ball.pressureGame.handle, ball.pressureGame.pressureBar), 5f));
        StandIn.Tap(new Vector2(540f, 960f));
        StandIn.RunFor(3f);
        Assert.Equal("1", ball.scoreText.text);
        // The finish lists the balloons inflated and the bonus, then the total: 1 × 10 + 52 = 62,
        // which is also what gets saved as experience.
        Assert.Equal(new[] { "1", "+52", "62" }, Finish(ball));
        Assert.Equal(62, PlayerPrefs.GetInt("BallExperience"));
    }

    [Fact]
    public void J24_the_balloon_deflates_and_the_camera_turns_as_fast_at_any_frame_rate()
    {
        var ball = Play<BallChallenge>("Ball");
        var balloon = ball.GetComponentsInChildren<SkinnedMeshRenderer>().Single();
        ChallengeRun.Pump();
        StandIn.Step();
        (float, float) InAFifthOfASecond(float frameTime)
        {
            // Each run turns the camera 20° away, then steps one fifth of a second (10 frames at
            // 0.02 s or 20 frames at 0.01 s). It returns how much the weight rose and how far the
            // camera turned back.
            StandIn.FrameTime = frameTime;
            Quaternion turnedAway = Quaternion.Euler(0f, 20f, 0f);
            ball.cam.transform.rotation = turnedAway;
            float weight = balloon.blendShapeWeights.Values.Max();
            StandIn.Step(Mathf.RoundToInt(0.2f / frameTime));
            return (balloon.blendShapeWeights.Values.Max() - weight, Quaternion.Angle(turnedAway, ball.cam.transform.rotation));
        }
        var (deflated, turned) = InAFifthOfASecond(0.02f);
        var (deflatedFaster, turnedFaster) = InAFifthOfASecond(0.01f);
        // Matching results at both frame times show that deflation and camera turning scale with
        // frame time, not with frame count.
        Assert.InRange(deflated, 3f, 9f);
        Assert.Equal(deflated, deflatedFaster, 0.1f);
        Assert.InRange(turned, 0.5f, 1f);
        Assert.Equal(turned, turnedFaster, 0.05f);
    }

    [Fact]
    public void J25_moves_scroll_and_swipes_are_judged_too_soon_perfect_wrong_or_missed_until_the_last_move()
    {
        var dance = Play<DanceChallenge>("Dance");
        ChallengeRun.Swipe(DanceMove.Up);
        // A swipe made before any move has reached the band is judged too soon.
        StandIn.Step(5);
        Assert.True(dance.tooSoonText.gameObject.activeSelf);

        // The hit band is a local height between -585 and -535; the first scrolling image inside
        // it is the move to answer.
        ScrollingImage InBand() { return Object.FindObjectsOfType<ScrollingImage>().FirstOrDefault(i => i.transform.localPosition.y < -535f && i.transform.localPosition.y > -585f); }
        Assert.True(StandIn.RunUntil(() => InBand() != null, 20f));
        ChallengeRun.Swipe(InBand().move);
        StandIn.Step(5);
        Assert.True(dance.perfectText.gameObject.activeSelf);
        Assert.Equal("1", dance.scoreText.text);

        Assert.True(StandIn.RunUntil(() => InBand() != null, 20f));
        // Adding one modulo four picks a different one of the four moves, so this swipe is judged
        // wrong.
        ChallengeRun.Swipe((DanceMove)(((int)InBand().move + 1) % 4));
        StandIn.Step(5);
        Assert.True(dance.wrongText.gameObject.activeSelf);
        // Leaving the next move alone lets it scroll past the band and count as missed.
        Assert.True(StandIn.RunUntil(() => dance.missedText.gameObject.activeSelf, 20f));
        // The finish shows three counts, then the bonus and the total. One perfect is worth 10
        // points, and the miss and the wrong leave no bonus, so the total is 10.
        Assert.Equal(new[] { "0", "1", "1", "+0", "10" }, Finish(dance));
    }

    [Fact]
    public void J25_a_restart_mid_game_plays_the_new_moves_to_the_finish_screen()
    {
        var dance = Play<DanceChallenge>("Dance");
        StandIn.RunFor(5f);
        // Five seconds into play, the pause menu's tutorial option followed by restart starts the
        // scene over with the tutorial on.
        Click(GameObject.Find("Canvas").transform, "Pause");
        Click(dance.pauseMenu.transform, "Tutorial");
        Click(dance.pauseMenu.transform, "Restart");
        StandIn.RunFor(4.1f);
        var tutorial = TutorialManager.Instance;
        // The tutorial shows one direction at a time, and that direction's index is taken as the
        // move to swipe.
        ChallengeRun.TutorialSwipe(tutorial, (DanceMove)Array.FindIndex(tutorial.directions, d => d.activeSelf));
        Assert.True(StandIn.RunUntil(() => tutorial.tutorialPanels[1].activeSelf, 2f));
        Click(tutorial.tutorialPanels[1].transform, "Ok");
        ScrollingImage InBand() { return Object.FindObjectsOfType<ScrollingImage>().FirstOrDefault(i => i.transform.localPosition.y < -535f && i.transform.localPosition.y > -585f); }
        Assert.True(StandIn.RunUntil(() => InBand() != null, 20f));
        ChallengeRun.Swipe(InBand().move);
        StandIn.Step(5);
        Assert.True(dance.perfectText.gameObject.activeSelf);
        // After the restart, only the one perfect swipe of the new run counts: 10 points plus a
        // +25 bonus makes 35.
        Assert.Equal(new[] { "0", "1", "0", "+25", "35" }, Finish(dance));
    }

    [Fact]
    public void J26_taps_push_the_balance_away_from_their_side_and_past_0_9_the_bucket_falls()
    {
        var balance = Play<BalanceChallenge>("Balance");
        // The screen's middle is x = 540. A tap at 800 pushes the balance down and each tap at 200
        // pushes it up, by 0.04 to 0.06 per tap.
        foreach (float x in new[] { 800f, 200f, 200f })
        {
            float before = balance.balance;
            StandIn.Touch(new Vector2(x, 960f), TouchPhase.Began);
            StandIn.Step();
            Assert.Equal(x < 540f, balance.balance > before);
            Assert.InRange(Mathf.Abs(balance.balance - before), 0.04f, 0.06f);
        }
        // The tap sound plays through the coin source, not the player source.
        Assert.Contains(balance.tap, Played(a => a.coin));

        // Left alone, the balance drifts past its limit and the bucket falls, which ends the game
        // while time remains.
        Assert.True(StandIn.RunUntil(() => !balance.bucket.gameObject.activeSelf, 30f));
        Assert.True(balance.timeLeft > 0);
        // The total, the third finish value, is what gets saved as experience.
        Assert.Equal(int.Parse(Finish(balance)[2]), PlayerPrefs.GetInt("BalanceExperience"));
    }

    [Fact]
    public void J26_pushes_grow_toward_the_strongest_by_the_end_of_the_game()
    {
        var balance = Play<BalanceChallenge>("Balance");
        // The push force is private, so it is read by reflection on each frame.
        FieldInfo push = typeof(BalanceChallenge).GetField("pushForce", BindingFlags.NonPublic | BindingFlags.Instance);
        float strongest = 0f;
        // Resetting the balance to zero every frame keeps the bucket up until the last second, so
        // the force can grow for the whole game. The strongest push seen must reach 6 without
        // passing the maximum.
        while (balance.timeLeft > 1)
        {
            balance.balance = 0f;
            StandIn.Step();
            strongest = Mathf.Max(strongest, Mathf.Abs((float)push.GetValue(balance)));
        }
        Assert.InRange(strongest, 6f, balance.maxPushForce);
    }

    [Fact]
    public void J27_a_drag_from_the_spoon_throws_the_egg_hits_and_misses_count_until_time_out()
    {
        var egg = Play<EggChallenge>("Egg");
        // Throw drags the egg from the spoon; five frames later the egg must have left its
        // starting point.
        Egg first = ChallengeRun.Throw(egg);
        Vector3 start = first.transform.position;
        StandIn.Step(5);
        Assert.NotEqual(start, first.transform.position);
        // An egg landing on the main target counts a hit and shows the hit text.
        ChallengeRun.Splat(first, egg.principal.gameObject);
        StandIn.Step();
        Assert.Equal("1", egg.scoreText.text);
        Assert.True(egg.hitText.gameObject.activeSelf);
        // Waiting 1.5 seconds lets the next egg reach the spoon before the second throw.
        StandIn.RunFor(1.5f);
        // Landing on any other object, here a new one made for the purpose, counts a miss.
        ChallengeRun.Splat(ChallengeRun.Throw(egg), new GameObject("Muro"));
        StandIn.Step();
        Assert.True(egg.missedText.gameObject.activeSelf);
        // Two launches and one hit give 1 × 10 + 27 = 37.
        Assert.Equal(new[] { "2", "1", "+27", "37" }, Finish(egg));
    }

    [Fact]
    public void J27_a_touch_on_the_flying_egg_before_the_next_is_on_the_spoon_throws_nothing()
    {
        var egg = Play<EggChallenge>("Egg");
        // Short frames make the touch land while the first egg is still close to where it was
        // measured.
        StandIn.FrameTime = 0.01f;
        Egg first = ChallengeRun.Throw(egg);
        StandIn.Step();
        Vector2 at = egg.cam.WorldToScreenPoint(first.transform.position);
        // A full touch (down, drag and up) at the flying egg's screen position.
        foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended }) StandIn.Touch(at, phase);
        StandIn.RunFor(1.5f);
        // One egg still has a nonnegative time and one has a negative time, so the touch launched
        // no second egg.
        Assert.Single(Object.FindObjectsOfType<Egg>(), e => e.time >= 0f);
        Assert.Single(Object.FindObjectsOfType<Egg>(), e => e.time < 0f);
    }

    /// <summary>
    /// Clicks the button found at a relative path under the given parent.
    /// </summary>
    static void Click(Transform parent, string path) { parent.Find(path).GetComponent<Button>().OnPointerClick(null); }

    [Fact]
    public void J28_tutorial_panel_pause_resume_with_countdown_restart_and_escape_twice_back_to_the_runner()
    {
        // The tutorial key is not set here, so the scene shows its first panel after the
        // countdown.
        OpenScene("Egg");
        var egg = Object.FindObjectOfType<EggChallenge>();
        GameObject panel = TutorialManager.Instance.tutorialPanels[0];
        Transform canvas = GameObject.Find("Canvas").transform, pause = egg.pauseMenu.transform;
        StandIn.RunFor(4.1f);
        Assert.True(panel.activeSelf);
        // The timer holds at 30 while the panel is open.
        StandIn.RunFor(2f);
        Assert.Equal(30, egg.timeLeft);
        // OK closes the panel, plays the tap clip and starts the clock; one second has passed
        // after 1.5.
        Click(panel.transform, "Ok");
        Assert.False(panel.activeSelf);
        Assert.Contains(ChallengeAudio.Instance.tap, Played(a => a.player));
        StandIn.RunFor(1.5f);
        Assert.Equal(29, egg.timeLeft);

        // Pausing shows the menu without its antialiasing option.
        Click(canvas, "Pause");
        Assert.True(egg.pauseMenu.activeSelf);
        Assert.False(pause.Find("Antialiasing").gameObject.activeSelf);
        StandIn.RunFor(2f);
        // Resuming runs a countdown of about four seconds before the timer moves again: the timer
        // reads 29 after 3.9 s, and 28 once 4.6 s have passed and the countdown is gone.
        Click(pause, "Resume");
        Assert.False(egg.pauseMenu.activeSelf);
        Assert.True(egg.countdown.gameObject.activeSelf);
        StandIn.RunFor(3.9f);
        Assert.Equal(29, egg.timeLeft);
        StandIn.RunFor(0.7f);
        Assert.False(egg.countdown.gameObject.activeSelf);
        Assert.Equal(28, egg.timeLeft);

        Click(canvas, "Pause");
        // Choosing the tutorial hides Resume. Restart then resets the timer to 30 and shows the
        // first panel again after the countdown.
        Click(pause, "Tutorial");
        Assert.False(pause.Find("Resume").gameObject.activeSelf);
        Click(pause, "Restart");
        Assert.False(egg.pauseMenu.activeSelf);
        Assert.Equal("30", egg.timeText.text);
        StandIn.RunFor(4.1f);
        Assert.True(panel.activeSelf);
        Click(panel.transform, "Ok");

        // The first Escape pauses, the second shows the warning text, and the third leaves for the
        // runner scene.
        StandIn.PressKey(KeyCode.Escape);
        StandIn.Step();
        Assert.True(egg.pauseMenu.activeSelf);
        StandIn.PressKey(KeyCode.Escape);
        StandIn.Step();
        Assert.True(egg.escapeText.gameObject.activeSelf);
        StandIn.PressKey(KeyCode.Escape);
        Assert.True(StandIn.RunUntil(() => SceneManager.GetActiveScene().name == "infiniteRunnerDalletia", 10f));
    }

    [Theory]
    [InlineData("Ball")]
    [InlineData("Dance")]
    [InlineData("Balance")]
    public void Tutorial_variants_pressure_dance_and_directional_wait_for_their_input(string scene)
    {
        // No tutorial key is set here, so each scene opens its own tutorial after the countdown.
        OpenScene(scene);
        var tutorial = TutorialManager.Instance;
        GameObject[] panels = tutorial.tutorialPanels;
        StandIn.RunFor(4.1f);
        if (scene == "Ball")
        {
            // For the balloon, after the first panel, six pumps fill the tutorial balloon and the
            // pressure panel follows.
            Click(panels[0].transform, "Ok");
            StandIn.Step(2);
            for (int i = 0; i < 6; i++)
            {
                ChallengeRun.Pump();
                StandIn.Step(2);
            }
            StandIn.RunFor(2.5f);
            Assert.True(panels[1].activeSelf);
            // OK pressed before the handle is centred shows the retry text. The test then waits
            // for the handle to centre; OK moves to the third panel, and that panel's OK opens the
            // real pressure game.
            Click(panels[1].transform, "Ok");
            StandIn.Step(2);
            Assert.True(tutorial.retryText.gameObject.activeSelf);
            StandIn.RunFor(2.2f);
            Assert.True(StandIn.RunUntil(() => ChallengeRun.Centred(tutorial.pressureHandle, tutorial.pressureBar), 3f));
            Click(panels[1].transform, "Ok");
            Assert.True(StandIn.RunUntil(() => panels[2].activeSelf, 3f));
            Click(panels[2].transform, "Ok");
            Assert.True(StandIn.RunUntil(() => ((BallChallenge)tutorial.challenge).pressureGame.panel.gameObject.activeSelf, 1f));
        }
        else if (scene == "Dance")
        {
            int shown = Array.FindIndex(tutorial.directions, d => d.activeSelf);
            // A swipe one step off the shown direction gets the retry text, and a swipe in the
            // shown direction then passes to the next panel.
            ChallengeRun.TutorialSwipe(tutorial, (DanceMove)((shown + 1) % 4));
            StandIn.Step();
            Assert.True(tutorial.retryText.gameObject.activeSelf);
            shown = Array.FindIndex(tutorial.directions, d => d.activeSelf);
            ChallengeRun.TutorialSwipe(tutorial, (DanceMove)shown);
            Assert.True(StandIn.RunUntil(() => panels[1].activeSelf, 2f));
            Click(panels[1].transform, "Ok");
            StandIn.RunFor(3f);
            // Three seconds after OK, a move has scrolled below 400, so the game has started.
            Assert.Contains(Object.FindObjectsOfType<ScrollingImage>(), i => i.transform.localPosition.y < 400f);
        }
        else
        {
            var balance = (BalanceChallenge)tutorial.challenge;
            Click(panels[0].transform, "Ok");
            Assert.True(panels[1].activeSelf);
            Click(panels[1].transform, "Ok");
            Assert.True(StandIn.RunUntil(() =>
            {
                // On each check, whenever the balance strays past 0.1, the test taps on the side
                // that pushes it back toward zero, until the third panel shows.
                if (Mathf.Abs(balance.balance) > 0.1f) StandIn.Touch(new Vector2(balance.balance > 0f ? 800f : 200f, 960f), TouchPhase.Began);
                return panels[2].activeSelf;
            }, 10f));
            Assert.Single(tutorial.directions, d => d.activeSelf);
            // Exactly one direction shows, and it is the first one exactly when the game's first
            // push arrow uses the first direction sprite.
            Assert.Equal(balance.pushDirs[0].sprite == balance.dirSprites[0], tutorial.directions[0].activeSelf);
            Click(panels[2].transform, "Ok");
            float before = balance.balance;
            // Half a second after OK, the balance moves on its own.
            StandIn.RunFor(0.5f);
            Assert.NotEqual(before, balance.balance);
        }
        // All three paths end with the tutorial no longer playing.
        Assert.False(tutorial.IsTutorialPlaying());
    }

    [Theory]
    [InlineData(3, 1, 2, "+27")]
    [InlineData(1, 3, 2, "+0")]
    [InlineData(2, 0, 20, "+100")]
    public void Ball_bonus_rewards_completed_over_burst_balloons_and_the_level(int inflated, int burst, int level, string bonus)
    {
        // With 3 inflated and 1 burst at level 2 the bonus is +27, with 1 against 3 it is +0, and
        // with 2 clean at level 20 it is +100. The total adds 10 per inflated balloon, for example
        // 30 + 27 = 57.
        var ball = Play<BallChallenge>("Ball", level);
        Layout.Set(ball, "inflatedBalls", inflated);
        Layout.Set(ball, "deflatedBalls", burst);
        ball.GameOver();
        string[] finish = Finish(ball);
        Assert.Equal(bonus, finish[1]);
        Assert.Equal(inflated * 10 + int.Parse(bonus), int.Parse(finish[2]));
    }

    [Theory]
    [InlineData(4, 2, 0, 0, 6, "50", "+43")]
    [InlineData(0, 3, 1, 0, 4, "40", "+25")]
    [InlineData(1, 1, 3, 3, 8, "20", "+0")]
    [InlineData(2, 0, 0, 0, 2, "10", "+18")]
    public void Dance_points_count_good_half_and_perfect_one_and_a_half_and_the_bonus_weighs_misses_and_wrongs(int good, int perfect, int wrong, int missed, int total, string points, string bonus)
    {
        // In the rows, 4 good and 2 perfect give 4 × 0.5 + 2 × 1.5 = 5, shown as 50 points. 3
        // perfect give 4.5 yet show 40, so the fraction is dropped before scaling. The total adds
        // points and bonus, for example 50 + 43 = 93.
        var dance = Play<DanceChallenge>("Dance");
        Layout.Set(dance, "goodCount", good);
        Layout.Set(dance, "perfectCount", perfect);
        Layout.Set(dance, "wrongCount", wrong);
        Layout.Set(dance, "missedCount", missed);
        Layout.Set(dance, "totalCount", total);
        dance.GameOver();
        string[] finish = Finish(dance);
        Assert.Equal(bonus, finish[3]);
        Assert.Equal(int.Parse(points) + int.Parse(bonus), int.Parse(finish[4]));
    }

    [Theory]
    [InlineData(0.1f, "10")]
    [InlineData(-0.3f, "7")]
    [InlineData(0.6f, "3")]
    [InlineData(0.85f, "1")]
    public void Balance_precision_points_follow_how_far_the_balance_stays_from_the_middle(float held, string points)
    {
        // The score is zeroed, then the balance is held for 150 frames. Held at 0.1 it gives 10
        // points, at -0.3 it gives 7, at 0.6 it gives 3 and at 0.85 it gives 1.
        var balance = Play<BalanceChallenge>("Balance");
        Layout.Set(balance, "score", 0f);
        for (int i = 0; i < 150; i++)
        {
            balance.balance = held;
            StandIn.Step();
        }
        balance.GameOver();
        Assert.Equal(points, Finish(balance)[0]);
    }

    [Theory]
    [InlineData(1, 2, 2, "+27")]
    [InlineData(0, 3, 2, "+2")]
    [InlineData(3, 3, 20, "+100")]
    public void Egg_bonus_rewards_the_share_of_hits_and_the_level(int hits, int launches, int level, string bonus)
    {
        // 1 hit in 2 at level 2 gives +27, no hits in 3 still gives +2, and 3 of 3 at level 20
        // gives +100.
        var egg = Play<EggChallenge>("Egg", level);
        Layout.Set(egg, "hitCount", hits);
        Layout.Set(egg, "launchCount", launches);
        egg.GameOver();
        Assert.Equal(bonus, Finish(egg)[2]);
    }

    [Fact]
    public void GUIAnimator_fades_and_moves_end_in_game_time_faded_out_at_the_end_or_in_real_time_when_told()
    {
        Image image = new GameObject("Label", typeof(Image)).GetComponent<Image>();
        Vector3 end = new Vector3(0f, 100f, 0f);
        // At half game speed, the short show-and-fade is still only partly faded after half a real
        // second.
        Time.timeScale = 0.5f;
        image.StartCoroutine(GUIAnimator.ShowAndFade(image, Vector3.zero, 0.1f, 0.1f, 0.1f, false));
        StandIn.RunFor(0.5f);
        Assert.InRange(image.color.a, 0.2f, 0.8f);
        // Every overload, with or without a delay, must end fully faded at the end position within
        // one real second.
        foreach (IEnumerator animation in new[] { GUIAnimator.ShowAndFade(image, end, 0.2f, false), GUIAnimator.ShowAndFade(image, end, 0.1f, 0.2f, false),
            GUIAnimator.MoveAndFade(image, Vector3.zero, end, 0.2f, false), GUIAnimator.MoveAndFade(image, Vector3.zero, end, 0.1f, 0.2f, false), GUIAnimator.MoveAndFade(image, Vector3.zero, end, 0.2f) })
        {
            image.color = Color.white;
            image.StartCoroutine(animation);
            StandIn.RunFor(1f);
            Assert.Equal((0f, end), (image.color.a, image.rectTransform.localPosition));
        }
        // With game time stopped, only the real-time flag lets the fade finish, and it is done
        // within 0.3 real seconds.
        Time.timeScale = 0f;
        image.color = Color.white;
        image.StartCoroutine(GUIAnimator.ShowAndFade(image, end, 0.2f, true));
        StandIn.RunFor(0.3f);
        Assert.Equal(0f, image.color.a);
    }

    [Fact]
    public void MathBang_computes_like_Mathf_with_the_sign_of_zero_positive()
    {
        // Zero counts as positive for both the int and the float Sign.
        Assert.Equal(1, MathBang.Sign(0));
        Assert.Equal(-1, MathBang.Sign(-3));
        Assert.Equal(1f, MathBang.Sign(0f));
        Assert.Equal(-1f, MathBang.Sign(-0.5f));
        Assert.Equal(2.5f, MathBang.Abs(-2.5f));
        Assert.Equal(3, MathBang.Clamp(7, 0, 3));
        Assert.Equal(-1f, MathBang.Clamp(-4f, -1f, 1f));
        Assert.Equal(0f, MathBang.Clamp01(-0.2f));
        Assert.Equal(7.5f, MathBang.Lerp(5f, 10f, 0.5f));
        // Lerp clamps its factor, so a factor of 2 gives the end value 10.
        Assert.Equal(10f, MathBang.Lerp(5f, 10f, 2f));
        // LerpAlpha changes only the alpha, here moving it from 0 halfway toward 1.
        Assert.Equal(0.5f, MathBang.LerpAlpha(new Color(1f, 0f, 0f, 0f), 1f, 0.5f).a);
        // RelativeClamp maps a value from one range onto another and clamps it. 0.5 is three
        // quarters of the way through [-1, 1], giving 0.75 in [0, 1], and 3 clamps to 1.
        Assert.Equal(0.75f, MathBang.RelativeClamp(0.5f, -1f, 1f, 0f, 1f));
        Assert.Equal(1f, MathBang.RelativeClamp(3f, -1f, 1f, 0f, 1f));
    }
}
