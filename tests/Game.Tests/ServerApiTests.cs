/*
 * The rules the online jobs rest on, through ServerAPI as a component, against the server stand-in.
 */
using UnityEngine;
using Xunit;

public class ServerApiTests : OnlineTest
{
    static ServerAPI Api()
    {
        var api = new GameObject("ServerAPI").AddComponent<ServerAPI>();
        // One engine step after AddComponent lets the new component run its first frame before any
        // request is made.
        StandIn.Step();
        return api;
    }

    [Fact]
    public void Post_with_token_sends_nothing_without_a_stored_token()
    {
        ServerAPI api = Api();
        bool answered = false;
        // The true argument asks for the stored token; no SignIn came first, so the callback must
        // stay silent through a full second of running.
        api.Post("money/5", null, true, www => answered = true);
        StandIn.RunFor(1f);
        Assert.False(answered);
    }

    [Fact]
    public void Get_and_Post_reach_the_server_with_the_stored_token()
    {
        ServerAPI api = Api();
        SignIn("token-marco");
        string leaderboard = null, money = null;
        api.Get("leaderboard", true, www => leaderboard = www.downloadHandler.text);
        api.Post("money/42", null, true, www => money = www.downloadHandler.text);
        Assert.True(StandIn.RunUntil(() => leaderboard != null && money != null, 5f));
        Assert.Equal("Marco", JsonUtility.FromJson<LeaderboardStruct>(leaderboard).user.nickname);
        Assert.Equal(42, JsonUtility.FromJson<User>(money).money);
    }

    [Fact]
    public void Challenge_without_a_token_opens_the_login_panel()
    {
        ServerAPI api = Api();
        var login = new GameObject("Login");
        login.SetActive(false);
        // The panel starts inactive, so activeSelf turning true shows that Challenge opened it
        // instead of sending the request.
        api.SetLoginPanel(login);
        bool answered = false;
        api.Challenge("closed", www => answered = true);
        StandIn.RunFor(1f);
        Assert.True(login.activeSelf);
        Assert.False(answered);
    }
}
