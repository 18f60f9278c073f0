/*
 * A challenge played from the home as its player would: it opens through SceneController.Loading, so
 * the Loading scene runs first, goes through the tutorial panels and plays to the finish screen. It
 * touches the screen where the pump or the egg on the spoon shows, and does the engine's part for
 * the egg's collisions.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    public static class ChallengeRun
    {
        static readonly Vector2 Centre = new Vector2(540f, 960f);

        public static int Play(string scene)
        {
            SceneController.instance.Loading(scene);
            if (!StandIn.RunUntil(() => SceneManager.GetActiveScene().name == scene, 10f)) return Show.Fail(scene + " did not open");
            var challenge = Object.FindObjectOfType<TimedChallenge>();
            var tutorial = Object.FindObjectOfType<TutorialManager>();
            Action play = challenge is BallChallenge ball ? Inflating(ball) : challenge is DanceChallenge ? Dancing : challenge is BalanceChallenge balance ? Balancing(balance) : Throwing((EggChallenge)challenge);
            if (!StandIn.RunUntil(() => { Tutorial(tutorial); play(); return challenge.finishScreen.activeSelf; }, 240f)) return Show.Fail("no finish screen");
            StandIn.RunFor(8f);
            Show.Screen(scene + " finish");
            Show.Prefs(scene + "Level", scene + "Experience", scene + "Record", scene + "ExpCache");
            return 0;
        }

        /// <summary>Closes the tutorial panels as the player does: the ok buttons, a tap when the pressure
        /// handle is centred, the swipe the dance panel shows.</summary>
        static void Tutorial(TutorialManager tutorial)
        {
            foreach (GameObject panel in tutorial.tutorialPanels.Where(p => p.activeInHierarchy))
            {
                Button ok = panel.GetComponentInChildren<Button>();
                if (tutorial.pressureHandle != null && tutorial.pressureHandle.transform.IsChildOf(panel.transform))
                {
                    if (Centred(tutorial.pressureHandle, tutorial.pressureBar)) ok.onClick.Invoke();
                }
                else if (ok != null) ok.onClick.Invoke();
                else for (int d = 0; d < tutorial.directions.Length; d++)
                    if (tutorial.directions[d].activeSelf) TutorialSwipe(tutorial, (DanceMove)d);
            }
        }

        static bool Tutoring() { return Object.FindObjectOfType<TutorialManager>().IsTutorialPlaying(); }

        /// <summary>The handle in the middle of its bar, where a tap wins the pressure game.</summary>
        public static bool Centred(Image handle, Image bar)
        {
            return handle.gameObject.activeSelf && Mathf.Abs(handle.rectTransform.localPosition.y) < 0.15f * (bar.rectTransform.sizeDelta.x - handle.rectTransform.sizeDelta.x) / 2f;
        }

        /// <summary>Pumps every fifth frame once the balloon is in play; taps when the pressure handle is centred.</summary>
        static Action Inflating(BallChallenge ball)
        {
            int calm = 0;
            return () =>
            {
                if (ball.pressureGame.panel.gameObject.activeSelf) calm = 0;
                if (Centred(ball.pressureGame.handle, ball.pressureGame.pressureBar)) StandIn.Tap(Centre);
                else if (++calm > 40 && calm % 5 == 0 && ball.timeLeft > 0 && !Tutoring()) Pump();
            };
        }

        /// <summary>A tap on the pump where the screen shows it; the challenge's ray finds it on the next frame.</summary>
        public static void Pump()
        {
            StandIn.Tap(Camera.main.WorldToScreenPoint(GameObject.FindGameObjectWithTag("Pump").transform.position));
        }

        static Vector2 Direction(DanceMove move) { return new[] { Vector2.up, Vector2.down, Vector2.right, Vector2.left }[(int)move]; }

        public static void Swipe(DanceMove move) { StandIn.Swipe(Centre, Centre + Direction(move) * 300f); }

        /// <summary>The tutorial's swipe, which its panel's pointer events hand to the tutorial.</summary>
        public static void TutorialSwipe(TutorialManager tutorial, DanceMove move)
        {
            StandIn.Touch(Centre, TouchPhase.Began);
            StandIn.Step();
            tutorial.RecordDownInput();
            StandIn.Touch(Centre + Direction(move) * 300f, TouchPhase.Ended);
            StandIn.Step();
            tutorial.RecordUpInput();
        }

        static ScrollingImage swiped;

        /// <summary>Swipes each move once, when it reaches the perfect band.</summary>
        static void Dancing()
        {
            ScrollingImage move = Object.FindObjectsOfType<ScrollingImage>().FirstOrDefault(i => i.transform.localPosition.y < -535f && i.transform.localPosition.y > -585f);
            if (move != null && move != swiped) Swipe(move.move);
            swiped = move;
        }

        /// <summary>Taps the side that brings the bucket back to the middle.</summary>
        static Action Balancing(BalanceChallenge balance)
        {
            return () =>
            {
                if (Mathf.Abs(balance.balance) > 0.1f) StandIn.Touch(new Vector2(balance.balance > 0f ? 800f : 200f, 960f), TouchPhase.Began);
            };
        }

        /// <summary>Throws an egg every second and a half once the game runs, hitting the principal with every other one.</summary>
        static Action Throwing(EggChallenge challenge)
        {
            int throws = 0;
            GameObject wall = new GameObject("Muro");
            return () =>
            {
                if (challenge.timeLeft < 2 || challenge.timeLeft == challenge.totalTime || Tutoring() || challenge.pauseMenu.activeSelf) return;
                Splat(Throw(challenge), throws++ % 2 == 0 ? challenge.principal.gameObject : wall);
                StandIn.RunFor(1.5f);
            };
        }

        /// <summary>A drag back from the spoon and its release: the challenge's ray finds the egg under the finger.</summary>
        public static Egg Throw(EggChallenge challenge)
        {
            Vector2 spoon = challenge.cam.WorldToScreenPoint(challenge.origin.position);
            StandIn.Touch(spoon, TouchPhase.Began);
            StandIn.Step();
            StandIn.Touch(spoon + Vector2.down * 200f, TouchPhase.Moved);
            StandIn.Touch(spoon + Vector2.down * 200f, TouchPhase.Ended);
            StandIn.Step(2);
            return Object.FindObjectsOfType<Egg>().First(e => e.time >= 0f && e.gameObject.activeSelf);
        }

        /// <summary>The egg's collision, as the engine reports it.</summary>
        public static void Splat(Egg egg, GameObject target)
        {
            egg.SendMessage("OnCollisionEnter", new Collision(target) { contacts = new[] { new ContactPoint { point = egg.transform.position, normal = Vector3.back } } });
        }
    }
}
