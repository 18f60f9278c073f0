/*
 * The multiplayer jobs (J17 to J22) in the infiniteRunnerDalletia layout against the server
 * stand-in, then the branches they rest on. The other players' moves go straight to the server.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MultiplayerTests : OnlineTest
{
    /// <summary>
    /// Player ids as the server numbers them. Tests pass them as rival_id and compare them with the
    /// ids the server returns; for example, a challenge made with token-giulia against Giorgio
    /// comes back as (1, 3).
    /// </summary>
    const int Giulia = 1, Marco = 2, Giorgio = 3, Sara = 4, Paolo = 5;
    /// <summary>
    /// One client is shared by every direct server call. Call uses its blocking Send, so each
    /// request has finished before the test goes on.
    /// </summary>
    static readonly HttpClient Http = new HttpClient();

    // Test-only: a player's call to the server stand-in, by the name in its seed token.
    string Call(string player, string path, string form = null)
    {
        // Passing a form makes the request a POST; without one it is a GET. The path goes after a
        // slash on Server.Url, so callers pass it with no leading slash.
        var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, Server.Url + "/" + path);
        if (form != null) request.Content = new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded");
        // The token is "token-" plus the lower-case name given, the same form the tests pass to
        // SignIn, so the server treats the call as coming from that player.
        request.Headers.Add("Api-Token", "token-" + player);
        // Blocks until the body arrives and returns it as raw text whatever the status. Callers
        // either parse it as JSON or compare it as it is, as J21 does with "[]".
        return Http.Send(request).Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// Posts a new challenge and returns the id from the server's JSON answer. The seed defaults to
    /// 1; only J21 passes its own (4242) so it can check that the accepted run uses it.
    /// </summary>
    int NewChallenge(string challenger, int rival, int seed = 1)
    {
        return JsonUtility.FromJson<Challenge>(Call(challenger, "challenges", "seed=" + seed + "&rival_id=" + rival)).id;
    }

    /// <summary>
    /// The money is always 3, which is why J22 expects the other column's coin figure to read "3".
    /// </summary>
    void Score(string player, int id, int score) { Call(player, "challenges/" + id, "score=" + score + "&money=3"); }

    /// <summary>
    /// Looks up a challenge as one player sees it, searching the waitingOrPlayable list and then
    /// the closed list. The server answers with a bare array, so it is wrapped in an Items object
    /// for JsonHelper. First throws when neither list holds the id, so a missing challenge fails
    /// the test.
    /// </summary>
    Challenge Seen(string player, int id)
    {
        return new[] { "waitingOrPlayable", "closed" }.SelectMany(l => JsonHelper.FromJson<Challenge>("{\"Items\":" + Call(player, "challenges/" + l) + "}")).First(c => c.id == id);
    }

    /// <summary>
    /// Transform.Find also reaches inactive children, so tests can assert on hidden panels. A wrong
    /// path makes Find return null, and reading .gameObject then throws.
    /// </summary>
    static GameObject Ui(string path) { return GameObject.Find("Canvas").transform.Find(path).gameObject; }
    static string Txt(string path) { return Ui(path).GetComponent<Text>().text; }
    /// <summary>
    /// Calls the Button's click handler directly with no pointer event.
    /// </summary>
    static void Click(string path) { Ui(path).GetComponent<Button>().OnPointerClick(null); }
    /// <summary>
    /// The tests call this after actions that wait on the server, before they check the outcome.
    /// </summary>
    static void Settle() { StandIn.RunFor(0.2f); }
    /// <summary>
    /// Gives the message only while the alert panel is shown, and null otherwise. This lets tests
    /// assert that no alert appeared.
    /// </summary>
    static string Alert() { return AlertManager.instance.alert_Pnl.activeSelf ? AlertManager.instance.message_Txt.text : null; }

    static string Closed()
    {
        // The message is read before ClickClose hides the panel; in the other order it would come
        // back null. The next step then starts with no alert open.
        string message = Alert();
        AlertManager.instance.ClickClose();
        return message;
    }

    /// <summary>A screen opened by its button: the menu's, or the friend search of the challenge lists.</summary>
    static void Open(string screen)
    {
        // The friend search is reached from the challenge lists, so those are opened first.
        if (screen == "FindUser") Open("Multiplayer");
        // Any name other than Leaderboard or FindUser, such as "Multiplayer", goes through the
        // menu's multiplayer button.
        Click(screen == "Leaderboard" ? "Menu/OpenLeaderboard" : screen == "FindUser" ? "Multiplayer/FindFriend" : "Menu/MultiplayerButton");
        Settle();
    }

    static void Reopen(string screen)
    {
        // Leaving through Back and opening again makes the screen load its data afresh. Tests rely
        // on this after switching the signed-in player or dismissing a tutorial.
        Click(screen + "/Back");
        Settle();
        Open(screen);
    }

    static void Reloaded()
    {
        GameObject old = GameObject.Find("Canvas");
        // A reload is detected by the Canvas being replaced with a new, non-null one, within 5
        // seconds. One more Step then gives the new scene a frame before assertions run.
        Assert.True(StandIn.RunUntil(() => GameObject.Find("Canvas") != old && GameObject.Find("Canvas") != null, 5f));
        StandIn.Step();
    }

    // The run ends at this distance with these coins: the player dies and the game over opens.
    static MultiplayerGameOver GameOver(int distance, int coins)
    {
        // The z position is what the game over posts as the score: 321 here comes back as
        // challenger_score or rival_score 321.
        CoinManager.instance.player.transform.position = new Vector3(0f, 0f, distance);
        CoinManager.instance.coinCollected = coins;
        CoinManager.instance.player.Dead();
        // 1.3 s covers the one-second wait before the game over opens (see J7 in RunnerTests) plus
        // time for its upload.
        StandIn.RunFor(1.3f);
        return Object.FindObjectOfType<MultiplayerGameOver>();
    }

    void PlayMatch(MatchType type, int id)
    {
        // Goes straight into a match of this type with seed 7 for this challenge id, skipping the
        // menu.
        SceneController.instance.ReloadScene(type, 7, id);
        Reloaded();
    }

    [Fact]
    public void J17_leaderboard_alerts_offline_asks_login_then_shows_own_row_and_top_ten()
    {
        StartGame();
        // With no network the button must only raise the no-connection alert and leave the board
        // closed.
        StandIn.InternetReachable = false;
        Click("Menu/OpenLeaderboard");
        Assert.Equal("Connessione Assente", Alert());
        Assert.False(Ui("Leaderboard").activeSelf);

        StandIn.InternetReachable = true;
        // Online but not signed in, the same button opens the login screen instead of the board.
        Click("Menu/OpenLeaderboard");
        Assert.True(Ui("Login").activeSelf);
        Assert.False(Ui("Leaderboard").activeSelf);

        SignIn("token-sara");
        Click("Menu/OpenLeaderboard");
        Settle();
        // The header holds the signed-in player's own nickname, likes, rank and avatar sprite as
        // the server stores them.
        Assert.Equal("Sara", Txt("Leaderboard/Nickname"));
        Assert.Equal("60", Txt("Leaderboard/Like"));
        Assert.Equal("#4", Txt("Leaderboard/Position"));
        Assert.Equal("stagista", Ui("Leaderboard/Avatar").GetComponent<Image>().sprite.name);
        // Rows fill in rank order. The server has only five players, so rows 5 to 9 stay hidden.
        Assert.Equal(new[] { "Giulia", "Marco", "Giorgio", "Sara", "Paolo" }, Enumerable.Range(0, 5).Select(i => Txt("Leaderboard/Row" + i + "/Nickname")));
        Assert.Equal("120", Txt("Leaderboard/Row0/Score"));
        Assert.True(Ui("Leaderboard/Row4").activeSelf);
        Assert.All(Enumerable.Range(5, 5), i => Assert.False(Ui("Leaderboard/Row" + i).activeSelf));
        Assert.False(AlertManager.instance.loading_Pnl.activeSelf);
    }

    [Fact]
    public void J18_challenge_lists_upload_stored_scores_and_show_pending_and_closed_rows()
    {
        // Setup for the signed-in player: one challenge received and unplayed, one sent and
        // already scored, one closed that she won 30 to 10, one received and played only offline,
        // and one sent and unplayed.
        int fromMarco = NewChallenge("marco", Giulia);
        int toSara = NewChallenge("giulia", Sara);
        Score("giulia", toSara, 40);
        int won = NewChallenge("paolo", Giulia);
        Score("paolo", won, 10);
        Score("giulia", won, 30);
        int stored = NewChallenge("giorgio", Giulia);
        NewChallenge("giulia", Paolo);
        SignIn("token-giulia");
        // Giorgio is the challenger in this challenge, yet the kept entry carries 77 in
        // challenger_score. The server must record it as rival_score 77, and the local store must
        // be left empty.
        PlayerPrefs.SetString("LocalChallenge", JsonHelper.ToJson(new[] { new Challenge { id = stored, challenger_score = 77 } }));
        StartGame();

        Open("Multiplayer");
        Assert.Equal(77, Seen("giulia", stored).rival_score);
        Assert.Empty(JsonHelper.FromJson<Challenge>(PlayerPrefs.GetString("LocalChallenge")));
        Assert.False(Ui("Multiplayer/NoMatchSent").activeSelf);
        // Pending rows follow descending challenge id: 5, 4, 2, 1. The closed challenge 3 is left
        // out, so row 4 is hidden.
        Assert.Equal(new[] { "Paolo", "Giorgio", "Sara", "Marco" }, Enumerable.Range(0, 4).Select(i => Txt("Multiplayer/Pending" + i + "/Rival")));
        Assert.False(Ui("Multiplayer/Pending4").activeSelf);
        // A challenge she sent and has not played offers Play but no Decline.
        Assert.True(Ui("Multiplayer/Pending0/Play").activeSelf);
        Assert.False(Ui("Multiplayer/Pending0/Decline").activeSelf);
        // Once she has scored, the row waits on the rival, with the waiting text and no buttons.
        Assert.Equal("In attesa dell'avversario", Txt("Multiplayer/Pending2/Time"));
        Assert.False(Ui("Multiplayer/Pending2/Play").activeSelf);
        Assert.False(Ui("Multiplayer/Pending2/Decline").activeSelf);
        // A challenge she received shows its date and offers both Play and Decline.
        Assert.Equal(Seen("giulia", fromMarco).date, Txt("Multiplayer/Pending3/Time"));
        Assert.True(Ui("Multiplayer/Pending3/Play").activeSelf);
        Assert.True(Ui("Multiplayer/Pending3/Decline").activeSelf);

        Click("Multiplayer/Completed");
        Settle();
        // Switching tabs turns the selected tab's label white and the other one gray.
        Assert.Equal(Color.white, Ui("Multiplayer/Completed/CompletedLabel").GetComponent<Text>().color);
        Assert.Equal(Color.gray, Ui("Multiplayer/Pending/PendingLabel").GetComponent<Text>().color);
        Assert.False(Ui("Multiplayer/NoMatchClosed").activeSelf);
        Assert.Equal("Paolo", Txt("Multiplayer/Closed0/User2"));
        Assert.False(Ui("Multiplayer/Closed1").activeSelf);

        // The search tutorial shows until TutorialOk is clicked and stays hidden after the screen
        // reopens.
        Assert.True(Ui("Multiplayer/TutorialRicerca").activeSelf);
        Click("Multiplayer/TutorialRicerca/TutorialOk");
        Reopen("Multiplayer");
        Assert.False(Ui("Multiplayer/TutorialRicerca").activeSelf);
        // After reopening, the completed tab is still selected: Closed0 is filled and Pending0 is
        // hidden.
        Assert.Equal("Paolo", Txt("Multiplayer/Closed0/User2"));
        Assert.False(Ui("Multiplayer/Pending0").activeSelf);
    }

    [Fact]
    public void J19_random_rival_shows_the_match_and_a_new_match_starts_the_first_player_run()
    {
        SignIn("token-giulia");
        StartGame();
        Open("Multiplayer");
        // On an empty server the random rival creates challenge 1. Seen reads it back to learn
        // which rival was picked.
        Click("Multiplayer/RandomRival");
        Settle();
        Challenge found = Seen("giulia", 1);
        Assert.True(Ui("SearchRival/Match").activeSelf);
        Assert.False(Ui("SearchRival/Searching").activeSelf);
        Assert.Equal("Giulia", Txt("SearchRival/Match/Nickname1"));
        Assert.Equal(found.rival.nickname, Txt("SearchRival/Match/Nickname2"));
        // Back closes the search, and the new challenge heads the pending list.
        Click("SearchRival/Match/Back");
        Settle();
        Assert.False(Ui("SearchRival").activeSelf);
        Assert.Equal(found.rival.nickname, Txt("Multiplayer/Pending0/Rival"));

        // NewMatch creates challenge 2 and reloads into a first-player run with its seed. No rival
        // score exists yet, so the rival avatar stays hidden.
        Click("Multiplayer/NewMatch");
        Reloaded();
        Challenge created = Seen("giulia", 2);
        Assert.Equal(MatchType.Multiplayer_first, SceneController.instance.matchType);
        Assert.Equal(created.seed, SceneController.instance.seed);
        Assert.Equal(2, SceneController.instance.id_match);
        Assert.False(Ui("Home").activeSelf);
        Assert.False(Ui("InGame/AvatarRival").activeSelf);
    }

    [Fact]
    public void J20_find_user_wants_3_to_15_letters_and_challenges_the_row_found()
    {
        SignIn("token-giulia");
        StartGame();
        Open("FindUser");
        InputField field = Ui("FindUser/Nickname").GetComponent<InputField>();
        // Two letters are refused with an alert.
        field.text = "Gi";
        Click("FindUser/Find");
        Assert.Equal("INSERISCI ALMENO 3 LETTERE", Alert());
        // Sixteen letters are refused as well, so accepted nicknames run from 3 to 15 letters.
        field.text = "Giorgiogiorgiogi";
        Click("FindUser/Find");
        Assert.Equal("NICKNAME TROPPO LUNGO", Alert());

        // The lower-case query still finds "Giorgio", and it is the only row.
        field.text = "gio";
        Click("FindUser/Find");
        Settle();
        Assert.False(Ui("FindUser/NoUserFound").activeSelf);
        Assert.Equal("Giorgio", Txt("FindUser/User0/Nickname"));
        Assert.False(Ui("FindUser/User1").activeSelf);

        Click("FindUser/User0/Play");
        Settle();
        // Read from Giorgio's side to show the challenge reached him, with her as challenger and
        // him as rival.
        Challenge made = Seen("giorgio", 1);
        Assert.Equal((Giulia, Giorgio), (made.challenger_id, made.rival_id));
        Assert.False(Ui("FindUser").activeSelf);
        Assert.True(Ui("SearchRival/Match").activeSelf);
        Assert.Equal("Giorgio", Txt("SearchRival/Match/Nickname2"));
        Assert.Equal("veterano", Ui("SearchRival/Match/Avatar2").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void J21_decline_asks_posts_and_refreshes_accept_plays_second_with_seed_and_rival_avatar()
    {
        // Seed 4242 lets the accepted run be checked against this challenge's seed.
        int fromMarco = NewChallenge("marco", Giulia, 4242);
        int fromSara = NewChallenge("sara", Giulia);
        SignIn("token-giulia");
        StartGame();
        Open("Multiplayer");
        Assert.Equal("Sara", Txt("Multiplayer/Pending0/Rival"));
        // Decline first asks for confirmation; the decline is posted only after ClickConfirm.
        Click("Multiplayer/Pending0/Decline");
        Assert.Equal("Sei sicuro di voler eliminare la partita", Alert());
        AlertManager.instance.ClickConfirm();
        Settle();
        // The declined challenge is gone for the challenger too.
        Assert.Equal("[]", Call("sara", "challenges/waitingOrPlayable"));
        Assert.Equal("Marco", Txt("Multiplayer/Pending0/Rival"));
        Assert.False(Ui("Multiplayer/Pending1").activeSelf);

        Click("Multiplayer/Pending0/Play");
        // The loading panel covers the scene reload and is hidden once the run starts.
        Assert.True(AlertManager.instance.loading_Pnl.activeSelf);
        Reloaded();
        Assert.False(AlertManager.instance.loading_Pnl.activeSelf);
        // Accepting plays as second with the challenge's seed and id, and shows the challenger's
        // avatar.
        Assert.Equal(MatchType.Multiplayer_second, SceneController.instance.matchType);
        Assert.Equal(4242, SceneController.instance.seed);
        Assert.Equal(fromMarco, SceneController.instance.id_match);
        Assert.True(Ui("InGame/AvatarRival").activeSelf);
        Assert.Equal("caponetto", Ui("InGame/AvatarRival").GetComponent<Image>().sprite.name);
    }

    /// <summary>
    /// She always runs 321: against 100 she wins, against 400 she loses, against 321 it is a draw.
    /// The crown sits on column 1 or 2 by who won, 0 means none, and likes are 10, 0 or 5.
    /// </summary>
    [Theory]
    [InlineData(false, 100, "HAI VINTO!", 1, 10)]
    [InlineData(false, 400, "HAI PERSO!", 2, 0)]
    [InlineData(false, 321, "HAI PAREGGIATO!", 0, 5)]
    [InlineData(true, 100, "HAI VINTO!", 2, 10)]
    [InlineData(true, 400, "HAI PERSO!", 1, 0)]
    public void J22_multiplayer_game_over_posts_score_and_coins_and_shows_the_result(bool asRival, int marcoScore, string result, int crown, int points)
    {
        // Marco scores first in every case, so her run decides the result.
        int id = asRival ? NewChallenge("marco", Giulia) : NewChallenge("giulia", Marco);
        Score("marco", id, marcoScore);
        SignIn("token-giulia");
        StartGame();
        PlayMatch(asRival ? MatchType.Multiplayer_second : MatchType.Multiplayer_first, id);

        MultiplayerGameOver over = GameOver(321, 6);
        Challenge c = Seen("giulia", id);
        // Her distance and coins must land on the side she plays.
        Assert.Equal((321, 6), asRival ? (c.rival_score, c.rival_money) : (c.challenger_score, c.challenger_money));
        Assert.False(Ui("GameOver/Normal").activeSelf);
        Assert.Equal(result, over.esito.text);
        string[] giulia = { "Giulia", "321", "6" }, marco = { "Marco", marcoScore.ToString(), "3" };
        // Columns follow the challenge, challenger first. For example, asRival with 400 puts
        // Marco's "400" in pts1 and the crown on column 1.
        string[] first = asRival ? marco : giulia, second = asRival ? giulia : marco;
        Assert.Equal(new[] { first[0], second[0], first[1], second[1], first[2] }, new[] { over.nickname1, over.nickname2, over.pts1, over.pts2, over.coin1 }.Select(t => t.text));
        Assert.Equal(points.ToString(), over.myLike.text);
        Assert.Equal(crown == 1, over.corona1.activeSelf);
        Assert.Equal(crown == 2, over.corona2.activeSelf);
        // The bar colour is chosen from the likes: 5 means draw, 10 means win, and anything else
        // means lose.
        Assert.Equal(points == 5 ? over.draw : points == 10 ? over.win : over.lose, over.risultato.color);
        Assert.False(AlertManager.instance.loading_Pnl.activeSelf);
    }

    [Fact]
    public void J22_a_failed_upload_offers_retry_then_keeps_the_score_and_sends_it_once_later()
    {
        int id = NewChallenge("giulia", Marco);
        SignIn("token-giulia");
        StartGame();
        PlayMatch(MatchType.Multiplayer_first, id);
        // The server goes down before the game over, so the score post fails.
        Server.Stop();
        GameOver(250, 4);
        Assert.Equal("Errore connessione", Alert());
        Assert.Equal("Riprova", AlertManager.instance.confirm_Txt.text);
        // Retrying while the server is still down brings the same alert back.
        AlertManager.instance.ClickConfirm();
        Settle();
        Assert.Equal("Errore connessione", Alert());
        ServerBack();
        Assert.Equal(id, NewChallenge("giulia", Marco));
        // Closing the alert reloads into the multiplayer home.
        AlertManager.instance.ClickClose();
        Reloaded();
        Assert.Equal(MatchType.MultiplayerHome, SceneController.instance.matchType);

        Settle();
        Assert.True(Ui("Multiplayer").activeSelf);
        // The kept score is posted once the lists open, and the local store is emptied.
        Assert.Equal(250, Seen("giulia", id).challenger_score);
        Assert.Empty(JsonHelper.FromJson<Challenge>(PlayerPrefs.GetString("LocalChallenge")));
    }

    [Fact]
    public void Creating_a_match_with_20_open_challenges_answers_406_and_each_start_alerts()
    {
        // Twenty open challenges reach the limit, so the server refuses a twenty-first.
        for (int i = 0; i < 20; i++) NewChallenge("giulia", Marco);
        SignIn("token-giulia");
        StartGame();
        Open("Multiplayer");
        Assert.True(Ui("Multiplayer/Pending19").activeSelf);
        const string full = "Completa prima le partite in attesa per creare altre";
        Click("Multiplayer/NewMatch");
        Settle();
        // No run starts after the refusal; the match type stays Normal.
        Assert.Equal(full, Closed());
        Assert.Equal(MatchType.Normal, SceneController.instance.matchType);
        Click("Multiplayer/RandomRival");
        Settle();
        Assert.Equal(full, Closed());
        Assert.False(Ui("SearchRival").activeSelf);
        Open("FindUser");
        Ui("FindUser/Nickname").GetComponent<InputField>().text = "Marco";
        Click("FindUser/Find");
        Settle();
        Click("FindUser/User0/Play");
        Settle();
        Assert.Equal(full, Closed());
        // The friend search stays open after the refusal, unlike a failed search in the next test.
        Assert.True(Ui("FindUser").activeSelf);
    }

    [Theory]
    [InlineData(false, "è stato effettuato il login da un altro dispositivo! \b rieffettua il login e riprova")]
    [InlineData(true, "Errore di connessione")]
    public void A_stale_token_or_an_unreachable_server_alerts_on_each_multiplayer_screen(bool unreachable, string createAlert)
    {
        // A stale token against a running server, or a valid token against a stopped one.
        SignIn(unreachable ? "token-giulia" : "token-old");
        StartGame();
        if (unreachable) Server.Stop();
        Open("Leaderboard");
        // The two screens spell the error with different capitals, and each is asserted as shown.
        Assert.Equal("Errore connessione", Closed());
        Assert.False(Ui("Leaderboard").activeSelf);
        Open("Multiplayer");
        Assert.Equal("Errore Connessione", Closed());
        Click("Multiplayer/NewMatch");
        Settle();
        // With the server down NewMatch shows no alert, while a stale token gets the re-login
        // message.
        Assert.Equal(unreachable ? null : createAlert, Closed());
        Click("Multiplayer/RandomRival");
        Settle();
        Assert.Equal(createAlert, Closed());
        Assert.False(Ui("SearchRival").activeSelf);
        Open("FindUser");
        Ui("FindUser/Nickname").GetComponent<InputField>().text = "Marco";
        Click("FindUser/Find");
        Settle();
        Assert.Equal(createAlert, Closed());
        Assert.False(Ui("FindUser").activeSelf);
    }

    [Fact]
    public void A_closed_challenge_is_seen_from_each_side_and_a_draw_colours_both_bars()
    {
        // One challenge won 30 to 10 and one drawn 20 to 20.
        int won = NewChallenge("paolo", Giulia);
        Score("paolo", won, 10);
        Score("giulia", won, 30);
        int draw = NewChallenge("giulia", Paolo);
        Score("giulia", draw, 20);
        Score("paolo", draw, 20);
        SignIn("token-giulia");
        StartGame();
        // Setting closedPanelActive before opening makes the lists open on the completed tab.
        Ui("Multiplayer").GetComponent<MultiplayerMenu>().closedPanelActive = true;
        Open("Multiplayer");
        Match_Completed drawn = Ui("Multiplayer/Closed0").GetComponent<Match_Completed>();
        // A draw paints both bars yellow, fills the first to 0.49 and shows no crown.
        Assert.Equal(new[] { Color.yellow, Color.yellow }, new[] { drawn.barUser1.color, drawn.barUser2.color });
        Assert.Equal(0.49f, drawn.barUser1.rectTransform.anchorMax.x);
        Assert.False(drawn.win1.activeSelf);
        foreach (string side in new[] { "giulia", "paolo" })
        {
            SignIn("token-" + side);
            Reopen("Multiplayer");
            bool winner = side == "giulia";
            Match_Completed row = Ui("Multiplayer/Closed1").GetComponent<Match_Completed>();
            // Row scores are likes, not distances: the winner's view shows 10 and 0, and the
            // loser's view shows 0 and 10.
            Assert.Equal(new[] { "TU", winner ? "Paolo" : "Giulia", winner ? "10" : "0", winner ? "0" : "10" }, new[] { row.User1, row.User2, row.Score1, row.Score2 }.Select(t => t.text));
            // profile_image1 holds the viewer's own avatar.
            Assert.Equal(winner ? "dipendente" : "capoufficio", row.profile_image1.sprite.name);
            Assert.Equal(winner ? Color.green : Color.red, row.barUser1.color);
            Assert.Equal(winner ? Color.red : Color.green, row.barUser2.color);
            // The first bar fills to 0.9 for the winner and 0.1 for the loser.
            Assert.Equal(winner ? 0.9f : 0.1f, row.barUser1.rectTransform.anchorMax.x, 3);
            Assert.Equal(winner, row.win1.activeSelf);
        }
    }
}
