/*
 * What every test shares: the engine stand-in is one process-wide state, so tests run one at a
 * time, each from a fresh StandIn.Reset(); Online starts a server stand-in on a free port and
 * points the game's ServerURL at it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        StandIn.Reset();
        StandIn.Echo = false;
    }

    public virtual void Dispose() { }

    /// <summary>The game's start: scene 0, then the home once SceneLoader's wait is over.</summary>
    protected static void StartGame()
    {
        Example.Scenes.Register();
        SceneManager.LoadScene(0);
        Assert.True(StandIn.RunUntil(() => SceneManager.GetActiveScene().name == "infiniteRunnerDalletia", 10f));
        StandIn.Step();
    }

    /// <summary>From the home, a scene opened through the Loading scene, as the game opens the challenges.</summary>
    protected static void OpenScene(string scene)
    {
        StartGame();
        SceneController.instance.Loading(scene);
        Assert.True(StandIn.RunUntil(() => SceneManager.GetActiveScene().name == scene, 10f));
        StandIn.Step();
    }
}

/// <summary>A test that talks to the game's server stand-in, with a stored token of one of its users.</summary>
public abstract class OnlineTest : GameTest
{
    protected readonly GameServer.Server Server = new GameServer.Server();

    protected OnlineTest()
    {
        Server.Start();
        StandIn.RemoteSettings["ServerURL"] = Server.Url;
    }

    protected static void SignIn(string token) { PlayerPrefs.SetString("Token", token); }

    GameServer.Server again;

    /// <summary>The server comes back on the same port, its state fresh from users.json.</summary>
    protected void ServerBack()
    {
        again = new GameServer.Server(Server.Port);
        again.Start();
    }

    static readonly HttpClient Http = new HttpClient();

    /// <summary>A user on the server, as another player's search finds them.</summary>
    protected User Found(string nickname)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, Server.Url + "/profile/search") { Content = new FormUrlEncodedContent(new[] { KeyValuePair.Create("nickname", nickname) }) };
        request.Headers.Add("Api-Token", nickname == "Giulia" ? "token-marco" : "token-giulia");
        return JsonHelper.FromJson<User>("{\"Items\":" + Http.Send(request).Content.ReadAsStringAsync().Result + "}")[0];
    }

    public override void Dispose()
    {
        Server.Stop();
        again?.Stop();
    }
}
