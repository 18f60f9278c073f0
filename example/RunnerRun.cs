/*
 * The default run: the home with its privacy panel, the play button, a first run with its
 * tutorial and scripted swipes while RunnerPhysics does the engine's part, death and the game
 * over. It prints what the screens show along the way.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class RunnerRun
    {
        static readonly Vector2 Middle = new Vector2(540f, 900f);
        static readonly Vector2[] Swipes = { Vector2.left, Vector2.right, Vector2.right, Vector2.up, Vector2.left, Vector2.down };

        public static int Play()
        {
            StandIn.Step();
            Show.Screen("Home");
            Console.WriteLine("  privacy panel shown: " + Find("Canvas/Privacy").activeSelf);
            Click("Canvas/Privacy/Accept");
            Click("Canvas/Home/Play");

            Player player = UnityEngine.Object.FindObjectOfType<Player>();
            int swipe = 0;
            float nextSwipe = 0f;
            while (!(player.isDead && player.gameOverUI.activeSelf))
            {
                if (Time.time > 300f) return Show.Fail("the run did not end");
                RunnerPhysics.Step();
                GameObject istruzioni = Find("Canvas/Istruzioni");
                if (istruzioni != null && istruzioni.activeSelf) Click("Canvas/Istruzioni/Gioca");
                OstacoliTutorial zone = Array.Find(UnityEngine.Object.FindObjectsOfType<OstacoliTutorial>(), z => z.tutorial_UI[z.index_tutorial_UI].activeSelf);
                if (zone != null && player.speed == 0f && Time.time >= nextSwipe)
                {
                    Swipe(new[] { Vector2.left, Vector2.right, Vector2.up, Vector2.down }[(int)zone.swipeType]);
                    nextSwipe = Time.time + 0.5f;
                }
                else if (player.canControl && Time.time >= nextSwipe)
                {
                    Swipe(Swipes[swipe++ % Swipes.Length]);
                    nextSwipe = Time.time + 1.5f;
                }
            }
            StandIn.RunFor(4f);
            Show.Screen("Game over");
            Show.Prefs("HighScore", "CollectedCoin", "CoinCache", "OpenApp", "Privacy", "Tutorial", "CharacterSelected");
            return 0;
        }

        static void Swipe(Vector2 direction) { StandIn.Swipe(Middle, Middle + direction * 300f); }

        static GameObject Find(string path) { return GameObject.Find(path); }

        static void Click(string path) { Find(path).GetComponent<Button>().OnPointerClick(null); }
    }
}
