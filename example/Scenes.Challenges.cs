/*
 * The four challenge scenes. Each holds its challenge with its level manager and finish screen
 * on one object, the HUD, pause menu and tutorial panels on a canvas, the challenge audio, and what
 * its scripts find by name or tag.
 */
using LlockhamIndustries.Decals;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Com.MidaTo.Math;
using static Example.Layout;

namespace Example
{
    public static partial class Scenes
    {
        static void Ball()
        {
            var (ball, canvas, tutorial, camera) = Challenge<BallChallenge, BallLevelManager>(ChallengeType.Ball, 10, 50, "PALLONI GONFIATI", "BONUS");
            Transform prefabs = PrefabHolder();
            ball.deflateRates = new[] { 0.2f, 0.3f, 0.4f };
            ball.inflateRate = 10f;
            ball.minSize = 1f;
            ball.pWeights = new float[3];
            ball.spawnPoint = Go("SpawnPoint", null, new Vector3(0f, 1.5f, 0f)).transform;
            ball.ballPrefabs = Many(3, i => Add<SkinnedMeshRenderer>("Palloncino" + i, prefabs).gameObject);
            camera.transform.position = new Vector3(0f, 1.5f, -5f);
            GameObject pump = Go("Pompa", null, new Vector3(1f, 0.5f, 0f));
            pump.tag = "Pump";
            pump.layer = LayerMask.NameToLayer("Pump");
            pump.AddComponent<BoxCollider>();
            ball.ballMask = LayerMask.GetMask("Pump");
            ball.pumpAnimator = pump.AddComponent<Animator>();
            ball.pipeAnimator = Add<Animator>("Tubo");
            ball.pumpFx = Clip("pompa");
            ball.deflateFx = Clip("sgonfia");
            ball.cam = camera.AddComponent<BallCamera>();

            var pressure = ball.pressureGame = Add<PressureGame>("Pressione", canvas);
            pressure.challenge = ball;
            pressure.panel = Image("Panel", pressure.transform, false);
            pressure.panelColor = new Color(0f, 0f, 0f, 0.6f);
            (pressure.pressureBar, pressure.handle) = PressureBar(pressure.transform);
            pressure.timer = Image("Timer", pressure.panel.transform);
            pressure.timerText = Text("Seconds", pressure.panel.transform);
            pressure.success = Image("Success", pressure.transform, false);
            pressure.fail = Image("Fail", pressure.transform, false);
            pressure.correctFx = Clip("giusto");
            pressure.wrongFx = Clip("sbagliato");

            tutorial.tutorialPanels = new[] { TutorialPanel("Pompa", canvas, tutorial.CloseTutorial), TutorialPanel("Pressione", canvas, tutorial.RecordTapInput), TutorialPanel("Pronto", canvas, tutorial.CloseAfterPressureTutorial) };
            Transform panel = tutorial.tutorialPanels[1].transform;
            (tutorial.pressureBar, tutorial.pressureHandle) = PressureBar(panel);
            tutorial.timer = Image("Timer", panel);
            tutorial.timerText = Text("Seconds", panel);
            (tutorial.retryText, tutorial.successText) = (Add<Text>("Retry", panel, false), Add<Text>("Success", panel, false));
        }

        static void Dance()
        {
            Transform prefabs = PrefabHolder();
            CharacterSelector selector = Selector(ChallengeType.Dance, prefabs);
            var (dance, canvas, tutorial, camera) = Challenge<DanceChallenge, DanceLevelManager>(ChallengeType.Dance, 10, 50, "MOSSE BUONE", "MOSSE PERFETTE", "MOSSE SBAGLIATE", "BONUS");
            Shake(camera);
            dance.selector = selector;
            dance.gameOverDelay = 1f;
            dance.tooSoonText = Image("TooSoon", canvas, false);
            dance.goodText = Image("Good", canvas, false);
            dance.perfectText = Image("Perfect", canvas, false);
            dance.wrongText = Image("Wrong", canvas, false);
            dance.missedText = Image("Missed", canvas, false);
            dance.cursor = Go("Cursore").transform;
            dance.playerPos = Go("PlayerPos", null, new Vector3(-1f, 0f, 0f)).transform;
            dance.friendPos = Go("FriendPos", null, new Vector3(1f, 0f, 0f)).transform;
            selector.danceAnimator = dance.dancerAnimator = new RuntimeAnimatorController { name = "Dancer" };
            dance.sambaOverride = new AnimatorOverrideController { name = "Samba" };
            dance.music = new[] { Clip("ballo"), Clip("samba") };
            dance.correctFx = Clip("giusto");
            dance.wrongFx = Clip("sbagliato");

            var moves = dance.gameObject.AddComponent<MovesManager>();
            moves.challenge = dance;
            moves.origin = canvas;
            moves.dancePanel = Panel("Mosse", canvas, true).transform;
            moves.sprites = Many(4, i => Sprite(((DanceMove)i).ToString()));
            var image = Image("Mossa", prefabs).gameObject.AddComponent<ScrollingImage>();
            image.direction = Image("Direzione", image.transform);
            image.startPos = new Vector3(0f, 400f, 0f);
            image.endPos = new Vector3(0f, -800f, 0f);
            image.startScale = Vector3.one * 0.5f;
            image.maxScale = Vector3.one;
            image.alphaCurve = image.movementCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            moves.imagePrefab = image.gameObject;

            tutorial.tutorialPanels = new[] { TutorialPanel("Swipe", canvas, null), TutorialPanel("Pronto", canvas, tutorial.CloseTutorial) };
            Transform panel = tutorial.tutorialPanels[0].transform;
            tutorial.directions = Many(4, i => Go(((DanceMove)i).ToString(), panel));
            tutorial.swipe = Panel("Mano", panel).GetComponent<RectTransform>();
            tutorial.swipe.gameObject.AddComponent<Animator>();
            (tutorial.retryText, tutorial.successText) = (Add<Text>("Retry", panel, false), Add<Text>("Success", panel, false));
        }

        static void Balance()
        {
            Transform prefabs = PrefabHolder();
            CharacterSelector selector = Selector(ChallengeType.Balance, prefabs);
            var (balance, canvas, tutorial, camera) = Challenge<BalanceChallenge, BalanceLevelManager>(ChallengeType.Balance, 1, 50, "PRECISIONE", "BONUS");
            balance.selector = selector;
            selector.balanceAnimator = new RuntimeAnimatorController { name = "Balance" };
            selector.bucket = Go("Secchio");
            selector.bucket.AddComponent<Animation>();
            balance.bucket = selector.bucket.transform;
            balance.startPos = Go("StartPos").transform;
            balance.hwPos = Go("Corridoio").transform;
            balance.hallways = Many(2, i => Go("Corridoio" + i, prefabs));
            balance.sensitivity = 50f;
            balance.minPushLength = 1f;
            balance.maxPushLength = 2f;
            balance.minPushForce = 4f;
            balance.maxPushForce = 8f;
            balance.fly = Clip("volo");
            balance.slimeFx = Clip("slime");
            balance.tap = Clip("tap");

            var cam = balance.cam = camera.AddComponent<BalanceCamera>();
            cam.challenge = balance;
            cam.startDist = -3f;
            cam.endDist = -2f;
            cam.maxOffset = 1f;
            cam.yOffset = 1.5f;
            cam.dampTime = 0.3f;

            balance.balancePanel = Panel("Equilibrio", canvas, true).GetComponent<RectTransform>();
            balance.balanceSlider = Add<Slider>("Slider", balance.balancePanel);
            balance.balanceSlider.minValue = -1f;
            balance.timers = Many(2, i => Image("Timer" + i, balance.balancePanel));
            balance.pushBGs = Many(2, i => Image("Spinta" + i, balance.balancePanel));
            balance.pushDirs = Many(2, i => Image("Direzione" + i, balance.balancePanel));
            balance.dirSprites = new[] { Sprite("sinistra"), Sprite("destra") };
            balance.slime = Image("Slime", canvas, false);
            balance.scoreLabels = Many(4, i => Image("Precisione" + i, canvas));

            tutorial.tutorialPanels = new[] { TutorialPanel("Tocca", canvas, tutorial.CloseFirstBalanceTutorial), TutorialPanel("Equilibrio", canvas, tutorial.CloseTutorial), TutorialPanel("Spinta", canvas, tutorial.CloseTutorial) };
            tutorial.directions = Many(2, i => Go("Direzione" + i, tutorial.tutorialPanels[2].transform));
        }

        static void Egg()
        {
            var (egg, canvas, tutorial, camera) = Challenge<EggChallenge, EggLevelManager>(ChallengeType.Egg, 10, 50, "UOVA LANCIATE", "TIRI A SEGNO", "BONUS");
            Transform prefabs = PrefabHolder();
            egg.gameObject.tag = "GameController";
            egg.gameObject.AddComponent<LineRenderer>().positionCount = 10;
            camera.transform.position = new Vector3(0f, 1f, -6.8f);
            Shake(camera);
            var eggCamera = camera.AddComponent<EggCamera>();
            eggCamera.maxPosX = eggCamera.maxPosY = 0.5f;
            eggCamera.maxRotX = eggCamera.maxRotY = 5f;

            GameObject principal = Go("Preside", null, true, "Principal");
            egg.principal = principal.AddComponent<Principal>();
            egg.principal.waypoints = Many(3, i => Go("Waypoint" + i, null, new Vector3(i == 2 ? -3f : 3f * i, 0f, 6f)).transform);
            egg.principal.headBone = Go("Testa", principal.transform, new Vector3(0f, 1.7f, 0f)).transform;

            egg.origin = Go("Origin", null, new Vector3(0f, 0.3f, -5.5f)).transform;
            GameObject prefab = Go("Uovo", prefabs);
            prefab.layer = LayerMask.NameToLayer("Egg");
            var shell = prefab.AddComponent<CapsuleCollider>();
            shell.radius = 0.15f;
            shell.height = 0.4f;
            prefab.AddComponent<Rigidbody>();
            egg.eggMask = LayerMask.GetMask("Egg");
            var eggScript = prefab.AddComponent<Egg>();
            eggScript.lifeTime = 3f;
            eggScript.hit = Clip("splat");
            eggScript.fly = Clip("lancio");
            egg.egg = prefab;
            egg.decalPrefab = Add<ProjectionRenderer>("Macchia", prefabs).gameObject;
            egg.decalPrincPrefab = Add<ProjectionRenderer>("MacchiaPreside", prefabs).gameObject;

            var spoon = Go("Cucchiaio", null, egg.origin.position).AddComponent<Spoon>();
            spoon.baseBone = Go("Base", spoon.transform).transform;
            spoon.spintaBone = Go("Spinta", spoon.baseBone).transform;
            spoon.baseEndRot = new Vector3(30f, 0f, 0f);
            spoon.spintaEndRot = new Vector3(40f, 0f, 0f);
            egg.spoon = spoon.transform;

            egg.UIScaler = canvas.gameObject.AddComponent<CanvasScaler>();
            egg.UIScaler.referenceResolution = new Vector2(1080f, 1920f);
            egg.inputArea = Image("InputArea", canvas);
            egg.inputArea.rectTransform.sizeDelta = new Vector2(1080f, 800f);
            egg.aimingArea = Image("AimingArea", canvas);
            egg.aimingArea.rectTransform.sizeDelta = new Vector2(1080f, 1200f);
            egg.hitText = Image("Hit", canvas, false);
            egg.missedText = Image("Missed", canvas, false);
            egg.maxRange = 25f;
            egg.minFlyTime = 0.5f;
            egg.maxFlyTime = 1.5f;

            tutorial.tutorialPanels = new[] { TutorialPanel("Lancia", canvas, tutorial.CloseTutorial) };
        }

        /// <summary>What every challenge scene holds: camera, event system, canvas with the HUD, finish screen,
        /// pause menu and tutorial manager, the challenge audio, and the challenge with its level manager.</summary>
        static (T, Transform, TutorialManager, GameObject) Challenge<T, M>(ChallengeType type, int pointRate, int bonusRate, params string[] labels) where T : TimedChallenge where M : LevelManager
        {
            GameObject camera = Go("Main Camera", null, true, "MainCamera");
            camera.AddComponent<Camera>();
            Add<EventSystem>("EventSystem");
            Transform canvas = Add<Canvas>("Canvas").transform;

            GameObject controller = Go("GameController");
            var manager = controller.AddComponent<M>();
            var challenge = controller.AddComponent<T>();
            var view = controller.AddComponent<LevelView>();
            view.challengeType = type;
            view.challenge = challenge;
            view.manager = manager;
            view.reportSocial = true;
            challenge.pointRate = pointRate;
            challenge.bonusRate = bonusRate;
            if (type != ChallengeType.Dance) challenge.timeText = Text("Time", canvas);
            challenge.scoreText = Text("Score", canvas);
            challenge.countdown = Add<Animation>("Countdown", canvas, false);
            challenge.escapeText = Add<Text>("Escape", canvas, false);
            challenge.loadingBG = Panel("Loading", canvas);
            challenge.overlay = view.overlay = Panel("Overlay", canvas);

            challenge.finishScreen = view.finishPanel = Panel("Finish", canvas);
            Transform finish = view.finishPanel.transform;
            view.scoreLabels = Many(labels.Length, i => Text("Label" + i, finish));
            view.scores = Many(labels.Length, i => Text("Points" + i, finish));
            view.score = Text("Total", finish);
            view.recordRibbon = Image("Record", finish, false);
            view.levelLabel = Text("Level", finish);
            view.nextLevelStar = Go("Star", finish);
            view.nextLevel = Text("NextLevel", view.nextLevelStar.transform);
            view.experience = Text("Experience", finish);
            view.bgExpBar = Image("ExpBarBackground", finish);
            view.bgExpBar.rectTransform.sizeDelta = new Vector2(600f, 40f);
            view.experienceBar = Image("ExpBar", view.bgExpBar.transform);
            view.newGame = Button("NewGame", finish);
            view.newGameInactive = Button("NewGameInactive", finish);
            view.priceTag = Panel("PriceTag", finish);
            view.price = Text("Price", view.priceTag.transform);
            view.home = Button("Home", finish);
            view.povertyAlert = Panel("PovertyAlert", finish);
            view.alertPrice = Text("Price", view.povertyAlert.transform);
            view.coinSound = Clip("monete");

            var tutorial = Add<TutorialManager>("Tutorial", canvas);
            tutorial.challenge = challenge;
            Button("Pause", canvas, challenge.PauseGame);
            challenge.pauseMenu = Panel("PauseMenu", canvas);
            Transform pause = challenge.pauseMenu.transform;
            tutorial.resumeButton = Button("Resume", pause, challenge.ResumeGame).gameObject;
            tutorial.restartButton = Button("Restart", pause, challenge.RestartGame).gameObject;
            tutorial.restartButton.SetActive(false);
            Button("Tutorial", pause, tutorial.ForceTutorial);
            challenge.homeButton = Button("Home", pause);
            var antialiasing = Button("Antialiasing", pause).gameObject.AddComponent<AntialiasingButton>();
            antialiasing.button = antialiasing.GetComponent<Button>();
            antialiasing.value = Text("Value", antialiasing.transform);
            antialiasing.visible = true;

            var audio = Add<ChallengeAudio>("Audio");
            audio.coin = Add<AudioSource>("Coin", audio.transform);
            audio.player = Add<AudioSource>("Player", audio.transform);
            audio.environment = Add<AudioSource>("Environment", audio.transform);
            audio.background = Add<AudioSource>("Background", audio.transform);
            audio.tap = Clip("tap");
            audio.uiParent = canvas;
            Add<ChallengeSound>("Ambiente").clip = Clip("ambiente");
            return (challenge, canvas, tutorial, camera);
        }

        static GameObject TutorialPanel(string name, Transform canvas, UnityAction ok)
        {
            GameObject panel = Panel("Tutorial" + name, canvas);
            if (ok != null) Button("Ok", panel.transform, ok);
            return panel;
        }

        /// <summary>A pressure bar and its handle, hidden until they slide in.</summary>
        static (Image, Image) PressureBar(Transform parent)
        {
            Image bar = Image("Bar", parent, false);
            bar.rectTransform.sizeDelta = new Vector2(800f, 80f);
            Image handle = Image("Handle", parent, false);
            handle.rectTransform.sizeDelta = new Vector2(80f, 80f);
            return (bar, handle);
        }

        static void Shake(GameObject camera)
        {
            var shake = camera.AddComponent<CameraShake>();
            shake.maxPitch = shake.maxYaw = shake.maxRoll = 2f;
        }

        /// <summary>The characters the runner offers, with the head bone the bucket sits on.</summary>
        static CharacterSelector Selector(ChallengeType type, Transform prefabs)
        {
            var selector = Add<CharacterSelector>("CharacterSelector");
            selector.challenge = type;
            selector.models = Many(3, i =>
            {
                GameObject model = Go(new[] { "Dipendente", "Stagista", "Veterano" }[i], prefabs);
                model.AddComponent<Animator>();
                Transform bone = model.transform;
                foreach (string name in "root/root.x/spine_01.x/spine_02.x/neck.x/head.x".Split('/')) bone = Go(name, bone).transform;
                return model;
            });
            return selector;
        }
    }
}
