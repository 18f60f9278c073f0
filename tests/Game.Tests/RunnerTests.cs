/*
 * The runner jobs (J3 to J11) in the infiniteRunnerDalletia layout, with the example's
 * RunnerPhysics doing the engine's part (moving the player, reporting triggers, collisions and
 * the jump and slide states), then the rules they rest on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Example;
using Object = UnityEngine.Object;

public class RunnerTests : OnlineTest
{
    /// <summary>
    /// Every swipe starts here and drags 300 px in the given direction.
    /// </summary>
    static readonly Vector2 Middle = new Vector2(540f, 900f);
    Player player;
    PresideController preside;

    static GameObject Ui(string path) { return GameObject.Find("Canvas").transform.Find(path).gameObject; }
    static void Click(string path) { Ui(path).GetComponent<Button>().OnPointerClick(null); }
    static string Txt(string path) { return Ui(path).GetComponent<Text>().text; }
    /// <summary>
    /// Clip names in the order the source played them.
    /// </summary>
    static string[] Sounds(AudioSource source) { return source.played.Select(c => c.name).ToArray(); }
    static string Alert() { return AlertManager.instance.alert_Pnl.activeSelf ? AlertManager.instance.message_Txt.text : null; }

    /// <summary>Frames with the engine's physics for these (unscaled) seconds, or until the condition holds.</summary>
    static bool Run(float seconds, Func<bool> until = null)
    {
        // The deadline ends 0.1 ms short so that frames landing just under the span do not add one
        // more frame.
        float end = Time.realtimeSinceStartup + seconds - 1e-4f;
        // The condition is checked before each frame. With a condition the result is true as soon
        // as it holds and false at the deadline; without one the loop runs to the deadline and
        // returns true.
        while (until == null || !until())
        {
            if (Time.realtimeSinceStartup >= end) return until == null;
            RunnerPhysics.Step();
        }
        return true;
    }

    /// <summary>The home's play button, then the run until control is handed over past z 0.</summary>
    void Play(bool tutorialDone = true)
    {
        // Tutorial 1 skips the tutorial zones; J10 passes false to play them.
        if (tutorialDone) PlayerPrefs.SetInt("Tutorial", 1);
        StartGame();
        player = Object.FindObjectOfType<Player>();
        preside = Object.FindObjectOfType<PresideController>();
        Click("Home/Play");
        // Up to 10 s for the intro to carry the player past z 0, then one more step so the
        // hand-over code runs.
        Assert.True(Run(10f, () => player.transform.position.z > 0f));
        RunnerPhysics.Step();
    }

    static void Swipe(Vector2 direction)
    {
        StandIn.Swipe(Middle, Middle + direction * 300f);
        Run(0.1f);
    }

    /// <summary>Something the pools serve, put in the player's lane this far ahead.</summary>
    GameObject Ahead(GameObject go, float distance)
    {
        go.SetActive(true);
        Vector3 at = player.transform.position;
        // Pickups float at y 0.5 and everything else stands on y 0, always in the player's own
        // lane.
        go.transform.position = new Vector3(at.x, go.GetComponent<PowerUpController>() ? 0.5f : 0f, at.z + distance);
        return go;
    }

    /// <summary>Tiles added and removed until one of this kind is on the track.</summary>
    static TileScriptDalletia OnTrack(Tile kind)
    {
        // Each pass adds one tile and removes one, so the number on the track stays the same.
        while (!TileManager.instance.activeTile.Exists(t => t.nome == kind))
        {
            TileManager.instance.AddTile();
            TileManager.instance.RemoveTile();
        }
        return TileManager.instance.activeTile.Find(t => t.nome == kind);
    }

    /// <summary>A pickup of this type as ObjectController asks CoinManager for one; the others go back to their pool.</summary>
    static GameObject Serve(PowerUp type)
    {
        // The Nota comes from the debuff pool; every other type comes from the power-up pool.
        bool debuff = type == PowerUp.Nota;
        while (true)
        {
            GameObject go = debuff ? CoinManager.instance.GetDebuff() : CoinManager.instance.GetPowerUp(false);
            if (go.GetComponent<PowerUpController>().type == type) return go;
            // Activating and then deactivating an unwanted one hands it back to its pool before
            // the next draw.
            go.SetActive(true);
            go.SetActive(false);
        }
    }

    [Fact]
    public void J3_play_runs_the_intro_then_hands_over_control_past_z_0()
    {
        PlayerPrefs.SetInt("HighScore", 120);
        PlayerPrefs.SetInt("CollectedCoin", 30);
        PlayerPrefs.SetInt("CoinCache", 5);
        PlayerPrefs.SetInt("Tutorial", 1);
        StartGame();
        // The coin figure is CollectedCoin plus CoinCache: 30 + 5 = 35.
        Assert.Equal(("120", "35"), (Txt("Home/HighScore"), Txt("Home/Coins")));
        player = Object.FindObjectOfType<Player>();
        FollowCamera follow = Camera.main.GetComponent<FollowCamera>();
        Assert.Equal("home", AudioManager.instance.background_AudioSource.clip.name);
        Click("Home/Play");
        Assert.Equal("infiniterunner", AudioManager.instance.background_AudioSource.clip.name);
        // The intro runs at 470, below the 500 reached later.
        Assert.Equal(470f, player.speed);
        Assert.True(Object.FindObjectOfType<PresideController>().enabled);
        Assert.Equal(new[] { "campanella" }, Sounds(AudioManager.instance.coin_AudioSource));
        Assert.True(Ui("IntroUI").GetComponent<Animator>().GetBool("start"));
        Assert.False(Ui("InGame/AvatarRival").activeSelf);

        // The follow camera is off through the first 1.3 s and on by 2.1 s.
        Run(1.3f);
        Assert.False(follow.enabled);
        Run(0.8f);
        Assert.True(follow.enabled);
        Assert.True(Ui("Countdown").activeSelf);
        Run(1f);
        Assert.False(Ui("Home").activeSelf);
        Run(1.6f);
        // By 4.9 s the speed is 500, but control waits until z 0.
        Assert.Equal(500f, player.speed);
        Assert.False(player.canControl);
        Assert.NotNull(GameObject.Find("HomeSet"));

        Assert.True(Run(3f, () => player.transform.position.z > 0f));
        RunnerPhysics.Step();
        Assert.True(player.canControl);
        Assert.True(Ui("InGame").activeSelf);
        // After hand-over the intro's set pieces are gone and the camera follows on every axis.
        Assert.False(follow.onlyZfollow);
        Assert.Null(GameObject.Find("HomeSet"));
        Assert.Null(GameObject.Find("Intro"));
        Assert.Null(GameObject.Find("HighPoly_Player"));
    }

    [Fact]
    public void J4_swipes_jump_slide_and_change_lanes_with_the_preside_following()
    {
        Play();
        // Left from the middle lane 1 goes to lane 0 at x -3.
        Swipe(Vector2.left);
        Assert.True(player.grounded && player.animator.GetBool("switch"));
        Run(1f);
        Assert.Equal(0f, player.pathIndex);
        Assert.Equal(-3f, player.transform.position.x, 3);
        // The preside runs 0.25 to the player's left: -3.25 here and 2.75 at x 3 below.
        Assert.Equal(-3.25f, preside.transform.position.x, 3);
        Assert.StartsWith("leap", Sounds(AudioManager.instance.player_AudioSource).Single());

        // A desk 2.5 ahead must be jumped.
        Ahead(TileManager.instance.obstaclePool[0].GetNext(), 2.5f);
        StandIn.Swipe(Middle, Middle + Vector2.up * 300f);
        Assert.True(Run(0.1f, () => player.animator.state == "Jump"));
        Assert.Equal(18f, player._rigidbody.velocity.y, 3);
        Animator presideAnimator = preside.transform.GetChild(0).GetComponent<Animator>();
        Assert.False(presideAnimator.GetBool("jump"));
        float highest = 0f;
        // The lambda only records the peak; highest never goes below 0, so the check never ends
        // the run early and all 0.35 s are played.
        Run(0.35f, () => (highest = Mathf.Max(highest, player.transform.position.y)) < 0f);
        Assert.True(presideAnimator.GetBool("jump"));
        Assert.True(highest > 1f);
        // Landing back on y 0 alive shows the jump cleared the desk.
        Assert.True(Run(1f, () => player.grounded && player.transform.position.y == 0f));
        Assert.False(player.isDead);

        Swipe(Vector2.down);
        Assert.Equal("Slide", player.animator.state);
        // Sliding shrinks the capsule to 0.47; after 0.8 s it is back to 1.27.
        Assert.Equal(0.47f, player._capsuleCollider.height, 3);
        Run(0.8f);
        Assert.Equal(("Run", 1.27f), (player.animator.state, player._capsuleCollider.height));

        Swipe(Vector2.right);
        // Two right swipes from lane 0 reach lane 2 at x 3.
        Swipe(Vector2.right);
        Run(1f);
        Assert.Equal(2f, player.pathIndex);
        Assert.Equal(3f, player.transform.position.x, 3);
        Assert.Equal(2.75f, preside.transform.position.x, 3);
        Assert.False(player.isDead);
    }

    [Fact]
    public void J5_tiles_chain_on_their_trigger_carry_pooled_obstacles_and_go_behind()
    {
        Play();
        TileManager tiles = TileManager.instance;
        TileScriptDalletia first = tiles.activeTile[0], second = tiles.activeTile[1];
        // The second tile sits at z 40, with its obstacle group at the same place.
        Assert.Equal(new Vector3(0f, 0f, 40f), second.transform.position);
        Assert.Equal(second.transform.position, second.ostacoli.transform.position);
        Assert.True(second.ostacoli.activeSelf);
        var placed = Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToList();
        foreach (GameObject marker in second.ostacoli.GetComponent<ObjectController>().childs)
        {
            // Coin markers, whose names start with puntoMG, serve Moneta(Clone); the selfie debuff
            // is not checked.
            string served = marker.name.StartsWith("puntoMG") ? "Moneta(Clone)" : marker.name;
            if (served != "Seflie_Debuff(Clone)") Assert.Contains(placed, t => t.name == served && t.position == marker.transform.position);
        }

        // Reaching z 40 triggers the third tile at z 70.
        player.transform.position = new Vector3(0f, 0f, 40f);
        RunnerPhysics.Step();
        Assert.Equal(3, tiles.activeTile.Count);
        Assert.Equal(new Vector3(0f, 0f, 70f), tiles.activeTile[2].transform.position);
        Assert.True(tiles.activeTile[2].ostacoli.activeSelf);

        player.transform.position = new Vector3(0f, 0f, 49f);
        StandIn.Step();
        // The first tile is still there at z 49 and gone by z 51; the extra Step gives the removal
        // a frame.
        Assert.Same(first, tiles.activeTile[0]);
        player.transform.position = new Vector3(0f, 0f, 51f);
        StandIn.Step(2);
        Assert.Same(second, tiles.activeTile[0]);
        // The start tile is gone from the scene, not just moved.
        Assert.Null(GameObject.Find("TileIniziale"));
    }

    [Fact]
    public void J5_an_obstacle_served_into_the_bathroom_back_room_is_hidden_by_its_disabler()
    {
        Play();
        TileScriptDalletia bagno = OnTrack(Tile.Bagno);
        // Starting 8 before the bathroom lets its obstacles be served.
        player.transform.position = bagno.transform.position - new Vector3(0f, 0f, 8f);
        StandIn.Step(5);
        Bounds back = bagno.transform.Find("Disabler").GetComponent<Collider>().bounds;
        // Exactly one obstacle overlaps the back room's Disabler bounds.
        GameObject chair = Object.FindObjectsOfType<ObstacleController>().Single(o => back.Intersects(o.GetComponent<Collider>().bounds)).gameObject;
        GameObject doors = Object.FindObjectsOfType<DoorObstacle>().Single(d => d.transform.position.z > bagno.transform.position.z).gameObject;
        Assert.Equal("Sedia(Clone)", chair.name);
        // One physics step hides that chair but leaves the doors beyond it.
        RunnerPhysics.Step();
        Assert.False(chair.activeSelf);
        Assert.True(doors.activeSelf);
        // A DisablerObstacle on any collider hides an obstacle that collides with it.
        var wall = new GameObject("Wall", typeof(BoxCollider), typeof(DisablerObstacle));
        GameObject banco = TileManager.instance.obstaclePool[0].GetNext();
        banco.SetActive(true);
        wall.SendMessage("OnCollisionEnter", new Collision(banco));
        Assert.False(banco.activeSelf);
    }

    [Fact]
    public void The_bathroom_doors_open_and_lower_the_camera_as_the_player_runs_through()
    {
        Play();
        GameObject doors = Ahead(TileManager.instance.obstaclePool[8].GetNext(), 3f);
        Animation animation = doors.GetComponent<Animation>();
        FollowCamera follow = Camera.main.GetComponent<FollowCamera>();
        // Doors start closed and open as the player nears, with the door sound.
        Assert.Equal("portachiusa", animation.played.Last());
        Assert.True(Run(1f, () => animation.played.Last() == "ApriPorta"));
        Assert.Equal("porta", Sounds(AudioManager.instance.environment_AudioSource).Last());
        Run(1f);
        // The camera lowers to 2.1 while passing and returns to 3.
        Assert.Equal(2.1f, follow.distance.y, 3);
        Run(0.75f);
        Assert.Equal(3f, follow.distance.y, 3);
        // 110 behind the player, the doors go inactive.
        player.transform.position += new Vector3(0f, 0f, 110f);
        StandIn.Step();
        Assert.False(doors.activeSelf);
    }

    [Fact]
    public void J6_coins_count_and_pickups_apply_their_effect_spin_and_despawn_behind()
    {
        Play();
        CoinManager coins = CoinManager.instance;
        // The first coins reach 5 within 3 s, with one coin sound each.
        Assert.True(Run(3f, () => coins.coinCollected == 5));
        Assert.Equal("5", Txt("InGame/Coins"));
        Assert.Equal(5, Sounds(AudioManager.instance.coin_AudioSource).Count(n => n == "coin"));

        // The backpack counts as active as soon as it is placed, spins, and on pickup turns into
        // usingPowerUp 1.
        GameObject zaino = Ahead(Serve(PowerUp.Zaino), 2f);
        Assert.Equal(1, coins.activePowerUp);
        Quaternion turned = zaino.transform.rotation;
        Run(0.3f);
        Assert.NotEqual(turned, zaino.transform.rotation);
        Assert.False(zaino.activeSelf);
        Assert.Equal((0, 1), (coins.activePowerUp, coins.usingPowerUp));
        Assert.True(coins.zaino.activeSelf);
        GameObject side = Ahead(TileManager.instance.coinPool.GetNext(), 4f);
        // A coin 3 to the side is still collected without a lane change: 5 becomes 6.
        side.transform.position += new Vector3(3f, 0f, 0f);
        Assert.True(Run(0.5f, () => !side.activeSelf));
        Assert.Equal(6, coins.coinCollected);
        // Each power-up in this test ends within 10 s.
        StandIn.RunFor(10f);
        Assert.False(coins.zaino.activeSelf);
        Assert.Equal(0, coins.usingPowerUp);

        Ahead(Serve(PowerUp.Muffin), 2f);
        Assert.True(coins.muffinIsActiveOrEnable);
        Run(0.3f);
        Assert.True(player.flying);
        // The muffin lifts the player to y 3 and ignores jumps.
        Assert.Equal(3f, player.transform.position.y, 3);
        Swipe(Vector2.up);
        Assert.NotEqual("Jump", player.animator.state);
        TileScriptDalletia room = OnTrack(Tile.CommonArea);
        StandIn.Step();
        LineCoinMuffin line = room.GetComponentInChildren<LineCoinMuffin>();
        int collected = coins.coinCollected;
        // The common area's muffin line waits at flying height; five of its coins must be
        // collected.
        player.transform.position = new Vector3(0f, 3f, line.transform.position.z + 3f);
        Assert.True(Run(2f, () => coins.coinCollected == collected + 5));
        StandIn.RunFor(10f);
        Assert.False(player.flying || coins.muffinIsActiveOrEnable || line.gameObject.activeSelf);

        Ahead(Serve(PowerUp.Nota), 2f);
        Run(0.3f);
        Assert.Equal(0, coins.activeDebuff);
        // The note inverts controls: left moves from lane 1 to lane 2.
        Swipe(Vector2.left);
        Assert.Equal(2f, player.pathIndex);
        StandIn.RunFor(10f);
        Assert.False(player.invertedControl);

        player.speed = 700f;
        // The sandwich resets speed from 700 to 500.
        Ahead(Serve(PowerUp.Sandwitch), 2f);
        Run(0.3f);
        Assert.Equal(500f, player.speed);

        Image flash = Object.FindObjectOfType<Flash>().flash_Img;
        // Pool 9 serves the selfie: it flashes and plays its sound, but not the player's flash
        // sound.
        Ahead(TileManager.instance.obstaclePool[9].GetNext(), 2f);
        Run(0.3f);
        Assert.True(flash.gameObject.activeSelf);
        Assert.Contains("Seflie_Debuff", Sounds(AudioManager.instance.environment_AudioSource));
        Assert.DoesNotContain("flash", Sounds(AudioManager.instance.player_AudioSource));

        // A pickup 6 behind returns to its pool and is no longer counted as active.
        GameObject left = Ahead(Serve(PowerUp.x2), -6f);
        StandIn.Step(2);
        Assert.False(left.activeSelf);
        Assert.Equal(0, coins.activePowerUp);
        Assert.False(player.isDead);
    }

    [Fact]
    public void J7_running_into_an_obstacle_kills_the_player_and_the_game_over_opens_after_1_s()
    {
        Play();
        // The desk stands 3 ahead in the player's lane.
        GameObject banco = Ahead(TileManager.instance.obstaclePool[0].GetNext(), 3f);
        Assert.True(Run(1f, () => player.isDead));
        // A frontal hit gives nDead 0; pushing past an edge lane gives 1.
        Assert.Equal(0, player.animator.GetInteger("nDead"));
        Assert.True(player.animator.GetBool("dead"));
        Assert.Equal((0f, Vector3.zero), (player.speed, player._rigidbody.velocity));
        Assert.True(banco.GetComponent<Collider>().isTrigger);
        Assert.False(Ui("InGame").activeSelf || player.shadowProjector.activeSelf);
        Assert.Single(player.esclamazioni, e => e.activeSelf);
        Assert.Equal("caduta", Sounds(AudioManager.instance.player_AudioSource).Last());
        Assert.Null(AudioManager.instance.background_AudioSource.clip);
        Assert.True(LeanTween.isTweening(Camera.main.gameObject));
        Animator presideAnimator = preside.transform.GetChild(0).GetComponent<Animator>();
        // The preside halts 2.3 behind. The game over opens between 0.9 s and 1.05 s.
        Run(0.9f);
        Assert.True(presideAnimator.GetBool("dead"));
        Assert.Equal(2.3f, player.transform.position.z - preside.transform.position.z, 3);
        Assert.False(Ui("GameOver").activeSelf);
        Run(0.15f);
        Assert.True(Ui("GameOver").activeSelf);
    }

    [Fact]
    public void J8_game_over_shows_score_and_coins_uploads_them_alerts_once_and_the_video_doubles_them()
    {
        SignIn("token-marco");
        PlayerPrefs.SetInt("HighScore", 100);
        PlayerPrefs.SetInt("CollectedCoin", 90);
        Play();
        // 321.7 is kept as 321, which beats the stored 100.
        player.transform.position = new Vector3(0f, 0f, 321.7f);
        CoinManager.instance.coinCollected = 12;
        player.Dead();
        StandIn.RunFor(1.05f);
        Assert.True(Ui("GameOver/Normal").activeSelf);
        Assert.False(Ui("GameOver/Multiplayer").activeSelf);
        Assert.True(Ui("GameOver/Normal/Record").activeSelf);
        Assert.Equal(321, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        // 90 + 12 = 102 is posted, and the cache is emptied.
        Assert.True(StandIn.RunUntil(() => PlayerPrefs.GetInt("CollectedCoin") == 102, 2f));
        Assert.Equal((0, 102), (PlayerPrefs.GetInt("CoinCache"), Found("Marco").money));
        Assert.True(StandIn.RunUntil(() => Alert() != null, 2f));
        Assert.False(Ui("GameOver/Rewards").activeSelf);
        // The challenges alert shows and AlertSfide is set, so it shows only once.
        Assert.Equal("Nuove sfide disponibili!", Alert());
        Assert.Equal(1, PlayerPrefs.GetInt("AlertSfide"));
        Assert.Equal("nonono", Sounds(AudioManager.instance.player_AudioSource).Last());
        StandIn.RunFor(0.12f);
        Assert.True(Ui("GameOver/Rewards").activeSelf);
        StandIn.RunFor(1f);
        Assert.Equal(("321", "12"), (Txt("GameOver/Normal/Score"), Txt("GameOver/Normal/Coins")));

        // The video adds the 12 again: 102 + 12 = 114 on the server.
        Click("GameOver/Rewards/Video");
        Assert.False(Ui("GameOver/Rewards").activeSelf);
        Assert.True(StandIn.RunUntil(() => PlayerPrefs.GetInt("CollectedCoin") == 114, 2f));
        Assert.Equal(114, Found("Marco").money);
        StandIn.RunFor(1.5f);
        Assert.True(Ui("GameOver/Normal/x2").activeSelf);
        Assert.Equal("x2coin", Sounds(AudioManager.instance.player_AudioSource).Last());
        StandIn.RunFor(2.1f);
        // After the count-up the coin figure reads 24.
        Assert.Equal("24", Txt("GameOver/Normal/Coins"));

        GameObject canvas = GameObject.Find("Canvas");
        // Replay reloads as No_intro, skipping the home, at the intro speed of 470.
        Click("GameOver/Normal/Rigioca");
        Assert.True(StandIn.RunUntil(() => GameObject.Find("Canvas") != canvas && GameObject.Find("Canvas") != null, 5f));
        StandIn.Step();
        Assert.Equal(MatchType.No_intro, SceneController.instance.matchType);
        Assert.False(Ui("Home").activeSelf);
        Assert.Equal(470f, Object.FindObjectOfType<Player>().speed);
    }

    [Fact]
    public void J9_pause_stops_time_and_resume_counts_down_3_2_1()
    {
        Play();
        Click("InGame/Pause");
        Assert.True(Ui("Pausa").activeSelf);
        Assert.False(Ui("InGame").activeSelf || player.canControl);
        // Pause sets the time scale to 0, so frames leave z unchanged.
        Assert.Equal(0f, Time.timeScale);
        float z = player.transform.position.z;
        Run(1f);
        Assert.Equal(z, player.transform.position.z);

        // Each countdown digit lasts about 1 s; control returns after about 3.1 s.
        Click("Pausa/Buttons/Riprendi");
        Assert.True(Ui("Pausa/Countdown3").activeSelf);
        Run(1.03f);
        Assert.Equal((false, true), (Ui("Pausa/Countdown3").activeSelf, Ui("Pausa/Countdown2").activeSelf));
        Run(1f);
        Assert.True(Ui("Pausa/Countdown1").activeSelf);
        Assert.True(Ui("Pausa").activeSelf);
        Run(1.05f);
        Assert.False(Ui("Pausa").activeSelf);
        Assert.True(Ui("InGame").activeSelf && player.canControl);
        Assert.Equal(1f, Time.timeScale);

        // Losing app focus opens the pause as well.
        StandIn.ApplicationPause(true);
        Assert.True(Ui("Pausa").activeSelf);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void J10_first_run_stops_at_each_tutorial_zone_until_its_swipe_then_Gioca_gives_control()
    {
        Play(tutorialDone: false);
        Assert.False(player.canControl);
        // The start tile's coins are hidden during the tutorial.
        Assert.False(GameObject.Find("TileIniziale").transform.Find("Monete").gameObject.activeSelf);
        GameObject hand = Ui("SwipeHand");
        StandIn.FrameTime = 0.01f;
        // At each zone the player stops and hint zone plus the hand show; the opposite swipe is
        // ignored, and the right one restarts at 500.
        foreach (Vector2 swipe in new[] { Vector2.left, Vector2.right, Vector2.up, Vector2.down })
        {
            Assert.True(Run(3f, () => player.speed == 0f));
            int zone = Array.IndexOf(new[] { Vector2.left, Vector2.right, Vector2.up, Vector2.down }, swipe);
            Assert.True(Ui("TutorialHint" + zone).activeSelf && hand.activeSelf);
            Swipe(-swipe);
            Assert.Equal(0f, player.speed);
            Swipe(swipe);
            Assert.Equal(500f, player.speed);
            Assert.False(Ui("TutorialHint" + zone).activeSelf || hand.activeSelf);
        }
        // Left and then right leave the player in lane 1.
        Assert.Equal(1f, player.pathIndex);
        Assert.True(Run(2f, () => Ui("Istruzioni").activeSelf));
        Run(0.8f);
        Assert.Equal(0f, player.speed);

        Click("Istruzioni/Gioca");
        Assert.Equal("countdown321", Ui("Countdown321").GetComponent<Animation>().played.Last());
        // Control returns between 3.9 s and 4.1 s after Gioca.
        Run(3.9f);
        Assert.False(player.canControl);
        Run(0.2f);
        Assert.True(player.canControl);
        Assert.Equal(500f, player.speed);
    }

    [Fact]
    public void J11_coins_wait_in_CoinCache_while_the_server_is_away_and_move_to_CollectedCoin_when_it_answers()
    {
        SignIn("token-marco");
        PlayerPrefs.SetInt("CollectedCoin", 250);
        Play();
        // With the server down, 30 coins wait in CoinCache and CollectedCoin stays 250.
        Server.Stop();
        CoinManager.instance.coinCollected = 30;
        player.Dead();
        StandIn.RunFor(3f);
        Assert.Equal((250, 30), (PlayerPrefs.GetInt("CollectedCoin"), PlayerPrefs.GetInt("CoinCache")));

        ServerBack();
        GameObject canvas = GameObject.Find("Canvas");
        Click("GameOver/Normal/Home");
        Assert.True(StandIn.RunUntil(() => GameObject.Find("Canvas") != canvas && GameObject.Find("Canvas") != null, 5f));
        StandIn.Step();
        Click("Menu/Profilo");
        // The profile shows 250 + 30 = 280.
        Assert.Equal("280", Txt("Profilo/Coins"));
        Click("Menu/OpenSfide");
        StandIn.RunFor(1.5f);
        Click("Sfide/Content/Ball/NewGame");
        Assert.True(StandIn.RunUntil(() => PlayerPrefs.GetInt("CoinCache") == 0, 5f));
        // The cache is sent and both stores end at 180, which is 100 below the 280 shown.
        Assert.Equal((180, 180), (PlayerPrefs.GetInt("CollectedCoin"), Found("Marco").money));
    }

    [Theory]
    [InlineData(-1f, false)]
    [InlineData(1f, true)]
    public void Pushing_past_an_edge_lane_is_a_hit_fatal_only_while_the_preside_is_near(float side, bool near)
    {
        Play();
        if (!near) StandIn.RunFor(4f);
        Assert.Equal(near, preside.nearPlayer);
        Swipe(Vector2.right * side);
        StandIn.RunFor(1f);
        Swipe(Vector2.right * side);
        StandIn.RunFor(1f);
        // The second swipe pushes past the edge lane but does not leave it: the lane is 1 + side.
        Assert.Equal(1f + side, player.pathIndex);
        Assert.Equal(3f * side, player.transform.position.x, 3);
        // Near means death with nDead 1 and the fall sound; far means only the hit sound.
        Assert.Equal(near, player.isDead);
        Assert.Equal(near ? 1 : 0, player.animator.GetInteger("nDead"));
        Assert.Equal(near, Sounds(AudioManager.instance.player_AudioSource).Contains("caduta"));
        Assert.Equal(!near, Sounds(AudioManager.instance.player_AudioSource).Contains("hit"));
        // After the hit the preside is near again.
        Assert.True(preside.nearPlayer);
    }

    [Fact]
    public void Speed_rises_by_10_every_10_seconds_of_control_and_stops_at_960()
    {
        Play();
        // The first rise comes at 10 s of control: 500 to 510.
        StandIn.RunFor(9.9f);
        Assert.Equal(500f, player.speed);
        StandIn.RunFor(0.2f);
        Assert.Equal(510f, player.speed);
        // 950 + 10 = 960 is the cap.
        player.speed = 950f;
        StandIn.RunFor(10f);
        Assert.Equal(960f, player.speed);
        StandIn.RunFor(10f);
        Assert.Equal(960f, player.speed);
    }

    [Fact]
    public void A_coin_counts_two_while_x2_lasts_then_one()
    {
        Play();
        CoinManager coins = CoinManager.instance;
        // The first coin counts 2.
        Ahead(Serve(PowerUp.x2), 0.5f);
        Assert.True(Run(1f, () => coins.coinCollected > 0));
        Assert.Equal((2, 1), (coins.coinCollected, coins.usingPowerUp));
        StandIn.RunFor(10f);
        Assert.Equal(0, coins.usingPowerUp);
        // Once x2 ends, the next coin adds 1: 2 + 1 = 3.
        Ahead(TileManager.instance.coinPool.GetNext(), 1f);
        Run(0.3f);
        Assert.Equal(3, coins.coinCollected);
    }

    [Fact]
    public void Sliding_under_the_desk_survives_it_and_the_trolley_kills_and_is_pushed()
    {
        Play();
        // Pool 1's desk is passed by sliding under it.
        Ahead(TileManager.instance.obstaclePool[1].GetNext(), 3f);
        Swipe(Vector2.down);
        Run(0.4f);
        Assert.False(player.isDead);

        GameObject cart = Ahead(TileManager.instance.obstaclePool[4].GetNext(), 2f);
        Vector3 track = cart.transform.Find("Carrello").localPosition;
        Assert.True(Run(1f, () => player.isDead));
        Run(0.7f);
        // The hit trolley pushes its Carrello 4 forward.
        Assert.Equal(track + new Vector3(0f, 0f, 4f), cart.transform.Find("Carrello").localPosition);
    }

    [Fact]
    public void A_stool_kills_and_knocks_the_stools_beside_it_over()
    {
        Play();
        Swipe(Vector2.right);
        StandIn.RunFor(1f);
        // The café's stools stand in lane 2 at x 3.
        Rigidbody[] stools = OnTrack(Tile.Caffetteria).GetComponentsInChildren<ObstacleController>().Where(o => o.type == ObstacleType.Sgabello).Select(o => o.GetComponent<Rigidbody>()).ToArray();
        player.transform.position = new Vector3(3f, 0f, stools[0].position.z - 2f);
        Assert.True(Run(0.5f, () => player.isDead));
        // Every stool there is knocked moving faster than 1.
        Assert.All(stools, s => Assert.True(s.velocity.magnitude > 1f));
    }

    [Fact]
    public void The_bar_trolley_runs_the_player_over()
    {
        Play();
        Swipe(Vector2.left);
        StandIn.RunFor(1f);
        Transform trolley = OnTrack(Tile.Caffetteria).GetComponentInChildren<DeadScript>().transform;
        player.transform.position = new Vector3(-3f, 0f, trolley.position.z - 2f);
        Assert.True(Run(0.5f, () => player.isDead));
        // The bar trolley kills with the Drive animation.
        Assert.Equal((int)DeadType.Drive, player.animator.GetInteger("nDead"));
        Assert.True(trolley.GetComponent<Collider>().isTrigger && trolley.GetComponent<Animation>().isPlaying);
    }

    [Fact]
    public void The_high_score_is_kept_unless_beaten_and_the_challenges_alert_shows_once()
    {
        // A distance of 120 under 500 keeps the stored record.
        PlayerPrefs.SetInt("HighScore", 500);
        PlayerPrefs.SetInt("CollectedCoin", 300);
        Play();
        PlayerPrefs.SetInt("AlertSfide", 1);
        player.transform.position = new Vector3(0f, 0f, 120f);
        player.Dead();
        StandIn.RunFor(3f);
        Assert.Equal(500, PlayerPrefs.GetInt("HighScore"));
        Assert.False(Ui("GameOver/Normal/Record").activeSelf);
        Assert.Equal("120", Txt("GameOver/Normal/Score"));
        // AlertSfide is already 1, so no alert.
        Assert.Null(Alert());
    }

    [Fact]
    public void A_money_post_refused_for_a_stale_token_keeps_the_coins_in_CoinCache()
    {
        SignIn("token-stale");
        PlayerPrefs.SetInt("CollectedCoin", 40);
        PlayerPrefs.SetInt("CoinCache", 3);
        Play();
        CoinManager.instance.coinCollected = 7;
        player.Dead();
        StandIn.RunFor(3f);
        Assert.True(Ui("GameOver").activeSelf);
        // The refused post adds the run's 7 to the 3 cached: 10, leaving CollectedCoin at 40.
        Assert.Equal((40, 10), (PlayerPrefs.GetInt("CollectedCoin"), PlayerPrefs.GetInt("CoinCache")));
    }
}
