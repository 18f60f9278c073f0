/*
 * The start: registers the scene layouts, loads scene 0 and runs the player loop, doing the
 * engine's part. With no argument it plays a run from the home to the game over; with Ball, Dance,
 * Balance or Egg it opens that challenge through the Loading scene and plays it to its finish
 * screen. It prints what the screens show.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            StandIn.Echo = Environment.GetEnvironmentVariable("ECHO") != null;
            Scenes.Register();
            SceneManager.LoadScene(0);
            if (!StandIn.RunUntil(() => SceneManager.GetActiveScene().name == "infiniteRunnerDalletia", 10f))
                return Show.Fail("the home did not open");
            return args.Length > 0 ? ChallengeRun.Play(args[0]) : RunnerRun.Play();
        }
    }
}
