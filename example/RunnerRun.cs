/*
 * The default run: the home with its privacy panel, the play button, a first run with its
 * tutorial, then swipes that read the lanes ahead as a player does for half a minute, and none
 * after, until the runner meets something, while RunnerPhysics does the engine's part; death and
 * the game over. It prints what the screens show along the way.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class RunnerRun
    {
        static readonly Vector2 Middle = new Vector2(540f, 900f);

        public static int Play()
        {
            StandIn.Step();
            Show.Screen("Home");
            Console.WriteLine("  privacy panel shown: " + Find("Canvas/Privacy").activeSelf);
            Click("Canvas/Privacy/Accept");
            Click("Canvas/Home/Play");

            Player player = UnityEngine.Object.FindObjectOfType<Player>();
            float nextSwipe = 0f, steerUntil = 0f;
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
                else if (player.canControl && steerUntil == 0f) steerUntil = Time.time + 30f;
                else if (Time.time < steerUntil && Time.time >= nextSwipe && Steer(player)) nextSwipe = Time.time + 0.3f;
            }
            StandIn.RunFor(4f);
            Show.Screen("Game over");
            Show.Prefs("HighScore", "CollectedCoin", "CoinCache", "OpenApp", "Privacy", "Tutorial", "CharacterSelected");
            return 0;
        }

        /// <summary>Leaves a lane with something in the way for a lane clear for longer, else jumps it or,
        /// under the teacher's desk, slides when it is close. Answers whether it swiped.</summary>
        static bool Steer(Player player)
        {
            if (player.leaping || !player.grounded) return false;
            int lane = (int)player.pathIndex;
            RaycastHit ahead = Hazard(player, lane);
            if (ahead.distance > 8f) return false;
            foreach (int other in new[] { lane - 1, lane + 1 })
                if (other >= 0 && other <= 2 && Hazard(player, other).distance > ahead.distance + 4f)
                {
                    Swipe((other > lane) != player.invertedControl ? Vector2.right : Vector2.left);
                    return true;
                }
            if (ahead.distance > 2.5f) return false;
            ObstacleController obstacle = ahead.collider.GetComponent<ObstacleController>();
            Swipe(obstacle != null && obstacle.type == ObstacleType.DeadCheckSwipe ? Vector2.down : Vector2.up);
            return true;
        }

        /// <summary>The nearest thing in the lane that a player must not run into, 20 units away when there is none.</summary>
        static RaycastHit Hazard(Player player, int lane)
        {
            Ray ray = new Ray(new Vector3((lane - 1) * player.widthLane, 0.5f, player.transform.position.z - 0.5f), Vector3.forward);
            foreach (RaycastHit hit in Physics.RaycastAll(ray, 20f))
            {
                ObstacleController obstacle = hit.collider.GetComponent<ObstacleController>();
                if (hit.collider.GetComponent<HitScript>() || hit.collider.GetComponent<DeadScript>() || (obstacle != null && obstacle.type != ObstacleType.ApriPorta && obstacle.type != ObstacleType.ApriArmadietto && obstacle.type != ObstacleType.Ground))
                    return hit;
            }
            return new RaycastHit { distance = 20f };
        }

        static void Swipe(Vector2 direction) { StandIn.Swipe(Middle, Middle + direction * 300f); }

        static GameObject Find(string path) { return GameObject.Find(path); }

        static void Click(string path) { Find(path).GetComponent<Button>().OnPointerClick(null); }
    }
}
