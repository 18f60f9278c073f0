/*
 * The infiniteRunnerDalletia scene: the home menu and its panels, the runner (player, preside,
 * follow camera, tiles and their pools) and the in-game, pause and game-over screens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.UI;
using static Example.Layout;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Length of every pooled tile along z. TilePrefab places each tile's MainJoint at this z
        /// and gives its floor this length, so a floor spans local z 0 to 30 and ends at the joint.
        /// The first tile does not use it: it gets a 100-long floor with its joint at z 100.
        /// </summary>
        public const float TileLength = 30f;

        /// <summary>
        /// Builds the whole runner scene in one pass and wires the components to each other.
        /// Objects are created before anything that takes a reference to them: the player exists
        /// before the intro, coins and game manager get it, and the menu, settings and level
        /// managers exist before the profile, multiplayer and game-over screens use them. Reorder
        /// these blocks only if every reference still points at an object that already exists.
        /// </summary>
        static void InfiniteRunner()
        {
            // Template objects (characters, pickups, obstacles, obstacle groups and tiles) are
            // parented under this holder by the helpers below. The live scene objects are created
            // at the root or under the canvas.
            Transform prefabs = PrefabHolder();
            GameObject camera = Go("Main Camera", null, new Vector3(2f, 1f, -52.4f));
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            var follow = camera.AddComponent<FollowCamera>();
            // The follow camera starts disabled and is handed to the player as followCamera, so it
            // stays at its start position until enabled. With onlyZfollow set, it keeps the given
            // offset behind and above the target.
            follow.enabled = false;
            follow.onlyZfollow = true;
            follow.distance = new Vector3(0f, 3f, -4f);
            follow.followSmoothX = 5f;
            Add<EventSystem>("EventSystem");
            Transform canvas = Add<Canvas>("Canvas").transform;

            // The runner's coins and pickups; it wakes before the player, which hands it the backpack.
            var coins = Add<CoinManager>("CoinManager");
            coins.coinAudio = Clip("coin");
            coins.powerUpPrefabs = new[] { Pickup("Zaino", PowerUp.Zaino, prefabs), Pickup("x2", PowerUp.x2, prefabs), Pickup("Muffin", PowerUp.Muffin, prefabs), Pickup("Sandwitch", PowerUp.Sandwitch, prefabs) };
            coins.debuffPrefabs = new[] { Pickup("Nota", PowerUp.Nota, prefabs) };
            // Pickup never sets isDebuff, so the only debuff pickup (Nota, at index 0) is flagged
            // here after creation.
            coins.debuffPrefabs[0].GetComponent<PowerUpController>().isDebuff = true;

            var gm = Add<GameManager>("GameManager");
            // The menu manager shares the GameManager's object, and the game manager keeps a
            // reference to it.
            var menu = gm.gameObject.AddComponent<MenuManager>();
            gm.menuManager = menu;
            gm.home_Audio = Clip("home");
            gm.infiniterunner_Audio = Clip("infiniterunner");
            gm.click_Audio = Clip("click");
            gm.countdown = Add<Animation>("Countdown321", canvas);

            // The player, its preside and the high-poly model the home shows.
            var select = Add<SelectCharacter>("SelectCharacter", canvas, false);
            // One array feeds both the displayed names and the template names. Each Many call
            // below uses index i to pick names[i], so its count of 3 must match the array length.
            // For example, i = 1 gives the templates "Stagista_Low" and "Stagista_High".
            string[] names = { "Dipendente", "Stagista", "Veterano" };
            select.nomi = names;
            // Only the low-poly templates get the inactive "zaino" child (lowPoly is true here),
            // and only they go on the runner. The high-poly set is for the home display.
            select.characters_Low = Many(3, i => Character(names[i] + "_Low", prefabs, true));
            select.characters_High = Many(3, i => Character(names[i] + "_High", prefabs, false));
            // The home's high-poly model, the character row root and the player all start at z
            // -50, so the home shows the model where the run begins.
            GameObject high = Go("HighPoly_Player", null, new Vector3(0f, 0f, -50f));
            Go("Model", high.transform).AddComponent<Animator>();
            select.player_HighPoly = high.transform;
            select.rootCharacters = Go("Characters", null, new Vector3(0f, 0f, -50f)).transform;
            select.distCharacters = new Vector3(3f, 0f, 0f);
            select.durationAnimation = 0.3f;
            select.nome_Txt = Text("Nome", select.transform);
            Button("Left", select.transform, select.LeftButton);
            Button("Right", select.transform, select.RightButton);
            // The home button only hides the selection panel; it does not change any other screen.
            select.home_Btn = Button("Home", select.transform, () => select.gameObject.SetActive(false));

            GameObject preside = Go("Preside", null, new Vector3(0f, 0f, -56f));
            var presideController = preside.AddComponent<PresideController>();
            // The preside controller starts disabled, like the player's control and the camera
            // follow.
            presideController.enabled = false;
            presideController.jumpSpeed = 120f;
            // The ground mask is taken from the "Ground" layer, which is the same layer Floor
            // assigns to every floor and that MasterMind is moved onto. Renaming that layer in one
            // place breaks the ground rays. The player reuses this mask below.
            presideController.layerGround = LayerMask.GetMask("Ground");
            // The preside and the player both get a 10-mass Rigidbody, so their physics settings
            // match.
            preside.AddComponent<Rigidbody>().mass = 10f;
            Go("Model", preside.transform).AddComponent<Animator>();

            GameObject playerObject = Go("Player", null, new Vector3(0f, 0f, -50f));
            playerObject.tag = "Player";
            playerObject.AddComponent<Rigidbody>().mass = 10f;
            var capsule = playerObject.AddComponent<CapsuleCollider>();
            // The center y of 0.635 is half the height of 1.27, so the capsule's bottom sits at
            // the player's origin. With floors topped at y 0, the player stands on the floor at y
            // 0.
            capsule.center = new Vector3(0f, 0.635f, 0f);
            capsule.radius = 0.4f;
            capsule.height = 1.27f;
            var player = playerObject.AddComponent<Player>();
            player.canControl = false;
            player.initialSpeed = 500f;
            player.jumpSpeed = 180f;
            player.layerGround = presideController.layerGround;
            player.pathIndex = 1f;
            player.minSwipeLength = 0.5f;
            // The player gets the disabled follow camera and the selector, so the player has the
            // references it needs to reach them.
            player.followCamera = follow;
            player.selectCharacter = select;
            player.shadowProjector = Go("Shadow", playerObject.transform);
            // Two inactive exclamation children, named "Esclamazione0" and "Esclamazione1".
            player.esclamazioni = Many(2, i => Go("Esclamazione" + i, playerObject.transform, false));
            player.cadutaAudio = Clip("caduta");
            player.hitAudio = Clip("hit");
            player.leapAudio = new[] { Clip("leap1"), Clip("leap2") };
            // A chained assignment: the coin manager and the game manager hold the same Player
            // instance.
            coins.player = gm.player = player;
            follow.target = playerObject.transform;

            // Home: intro, menu, privacy, parental gate, dock and badge.
            var intro = Add<Intro>("Intro");
            intro.playerScript = player;
            intro.timelinePlayable = intro.gameObject.AddComponent<PlayableDirector>();
            // The director's duration is set to 3 seconds.
            intro.timelinePlayable.duration = 3.0;
            intro.introUI = Add<Animator>("IntroUI", canvas);
            intro.introPanel = Panel("Home", canvas, true);
            intro.highScoreTxt = Text("HighScore", intro.introPanel.transform);
            intro.coinCollectedTxt = Text("Coins", intro.introPanel.transform);
            // The Play button is given two handlers: the intro's StartGame and the game manager's
            // switch to the runner music.
            Button("Play", intro.introPanel.transform, intro.StartGame, gm.StartAudioInfiniteRunner);
            intro.campanellaAudio = Clip("campanella");
            intro.countdown = Panel("Countdown", canvas);
            // The only object listed for destruction is "HomeSet".
            intro.gOtoDestroy = new[] { Go("HomeSet") };

            GameObject inGame = Panel("InGame", canvas);
            // The in-game panel is a single object shared by the intro and the player. The pause
            // screen also gets it as inGame_Pnl, so all three show and hide the same panel.
            intro.inGame_Panel = player.inGame_Panel = inGame;
            intro.avatarRival = Image("AvatarRival", inGame.transform, false);
            // The coin counter's label starts at "0".
            coins.coin_Txt = Text("Coins", inGame.transform, "0");
            Button("Pause", inGame.transform, gm.Pausa);

            Transform menuPanel = Go("Menu", canvas).transform;
            menu.menuAnimator = menuPanel.gameObject.AddComponent<Animator>();
            menu.login_Pnl = Panel("Login", canvas);
            // The LoadSceneManager is added to the login panel itself, and its Exit is the only
            // handler of the "Accedi" button.
            Button("Accedi", menu.login_Pnl.transform, menu.login_Pnl.AddComponent<LoadSceneManager>().Exit);
            menu.privacy_pnl = Panel("Privacy", canvas, true);
            // Accepting notifies the game manager, then hides the privacy panel.
            Button("Accept", menu.privacy_pnl.transform, gm.ClickAcceptPrivacy, () => menu.privacy_pnl.SetActive(false));
            Button("PrivacyLink", menu.privacy_pnl.transform, gm.ClickPrivacy);
            // Opening the profile plays the click, switches the menu, and refreshes the score and
            // coin texts placed on the profile panel below.
            Button("Profilo", menuPanel, gm.ClickAudio, menu.ClickProfilo, gm.UpdateUIPtsAndCoin);
            Button("HomeButton", menuPanel, gm.ClickAudio, menu.ClickHome);
            // The button is kept so the notification badge can be parented under it.
            Button multiplayerButton = Button("MultiplayerButton", menuPanel, gm.ClickAudio, menu.ClickMultiplayer);
            Button("Quit", menuPanel, gm.ClickAudio, gm.QuitApp);
            var clips = menuPanel.gameObject.AddComponent<MenuClips>();
            // The clip helper drives the same Animator the menu manager holds.
            clips.menuAnimator = menu.menuAnimator;

            var badge = Add<BadgeNotificationController>("Badge", multiplayerButton.transform);
            badge.badge = Panel("Count", badge.transform);
            // The count label sits inside the count panel, so hiding the panel also hides the
            // number.
            badge.count_Txt = Text("Text", badge.badge.transform);

            var dock = Add<DockIconAnimation>("Dock", canvas);
            dock.height = 20f;
            dock.time = 1f;
            dock._delay = 0.2f;
            // Three icon panels, each passed on as its RectTransform.
            dock.icon = Many(3, i => Panel("Icon" + i, dock.transform, true).GetComponent<RectTransform>());
            dock.tutorial1 = Panel("TutorialMenu", dock.transform);
            // "Ok" ends the menu tutorial, starts the dock animation and hides the tutorial panel.
            Button("Ok", dock.tutorial1.transform, dock.EndTutorialMenu, dock.StartAnimation, () => dock.tutorial1.SetActive(false));

            var gate = Add<ParentalGate>("ParentalGate", canvas);
            gate.gate_Pnl = Panel("Gate", gate.transform);
            gate.question_Txt = Text("Question", gate.gate_Pnl.transform);
            gate.answer_Field = Add<InputField>("Answer", gate.gate_Pnl.transform);
            Button("Confirm", gate.gate_Pnl.transform, gate.ClickConfirm);
            Button("Close", gate.gate_Pnl.transform, gate.ClickClose);

            var flash = Add<Flash>("Flash", canvas);
            // The flash image is created inactive.
            flash.flash_Img = Image("White", flash.transform, false);
            flash.flashAudio = Clip("flash");

            // Profile: scores, settings, character selection and pose photo.
            menu.profilo = Panel("Profilo", canvas);
            Transform profile = menu.profilo.transform;
            // The game manager's score and coin texts live on the profile panel. The Profilo
            // button's UpdateUIPtsAndCoin fills them.
            gm.score = Text("HighScore", profile);
            gm.coin = Text("Coins", profile);
            // The selector was created under the canvas because the player needed it early. It is
            // moved under the profile here with worldPositionStays false, so it keeps its local
            // position, rotation and scale.
            select.transform.SetParent(profile, false);
            // This is the home version (inPlay false), so it also gets the user panel, the login
            // link and the logout button that the pause version lacks.
            SettingsMenu settings = Settings("Settings", profile, false, menu.login_Pnl);
            Button("OpenSettings", profile, () => settings.gameObject.SetActive(true));
            Button("OpenSelect", profile, () => select.gameObject.SetActive(true));

            var posa = Add<PosaController>("Posa", profile, false);
            posa.UI_Canvas = canvas.GetComponent<Canvas>();
            posa.flashScript = flash;
            posa.flashAudio = Clip("flash");
            posa.loading_Pnl = Panel("Loading", posa.transform);
            posa.playerHigh = high.transform;
            // One entry per character, in the same order as the three names.
            posa.nAnimCharacter = new[] { 4, 4, 4 };
            Button("PoseLeft", posa.transform, posa.PoseLeft);
            Button("PoseRight", posa.transform, posa.RightLeft);
            Button("Photo", posa.transform, posa.SaveScreenShot);
            Button("OpenPosa", profile, () => posa.gameObject.SetActive(true));

            // The challenges tabs: their level managers stay awake for the game-over alert.
            GameObject levels = Go("LevelManagers");
            // The four level managers share one object. Index i here is also cast to ChallengeType
            // for the tab at index i, so this order must match the enum values 0 to 3. The same
            // array goes to the game-over ScoreManager, so tabs and game over use the same
            // instances.
            LevelManager[] managers = { levels.AddComponent<BallLevelManager>(), levels.AddComponent<DanceLevelManager>(), levels.AddComponent<BalanceLevelManager>(), levels.AddComponent<EggLevelManager>() };
            menu.challenge_Pnl = Panel("Sfide", canvas);
            var sfide = menu.challenge_Pnl.AddComponent<SfideMenu>();
            sfide.challenge_icon = Go("ChallengeIcon", menuPanel);
            // The back icon starts hidden next to the challenge icon on the menu bar.
            sfide.back_icon = Go("BackIcon", menuPanel, false);
            sfide.content = Panel("Content", sfide.transform, true).GetComponent<RectTransform>();
            sfide.content.sizeDelta = new Vector2(3240f, 1920f);
            // nSchede, the count of views and the number of managers are all 4 and must change
            // together.
            sfide.nSchede = 4;
            sfide.views = Many(4, i => MenuTab((ChallengeType)i, managers[i], sfide.content));
            Button("OpenSfide", menuPanel, gm.ClickAudio, () => menu.challenge_Pnl.SetActive(true));

            // Multiplayer: leaderboard, challenge lists, random rival and friend search.
            var leaderboard = Add<LeaderboardManager>("Leaderboard", canvas, false);
            leaderboard.login_Pnl = menu.login_Pnl;
            leaderboard.avatar = Image("Avatar", leaderboard.transform);
            leaderboard.nickname = Text("Nickname", leaderboard.transform);
            leaderboard.like = Text("Like", leaderboard.transform);
            leaderboard.position = Text("Position", leaderboard.transform);
            // Ten leaderboard rows are created inactive, each with its own nickname and score
            // texts.
            leaderboard.userLeaderboard_UI = Many(10, i =>
            {
                var row = Add<UserLeaderboard_UI>("Row" + i, leaderboard.transform, false);
                row.nickname = Text("Nickname", row.transform);
                row.score = Text("Score", row.transform);
                return row;
            });
            Button("OpenLeaderboard", menuPanel, gm.ClickAudio, () => leaderboard.gameObject.SetActive(true));
            // Back reuses the menu's ClickHome, the same handler as the home button.
            Button("Back", leaderboard.transform, gm.ClickAudio, menu.ClickHome);

            var multiplayer = Add<MultiplayerMenu>("Multiplayer", canvas, false);
            multiplayer.login_Pnl = menu.login_Pnl;
            multiplayer.gray = Color.gray;
            multiplayer.noMatchSent = Panel("NoMatchSent", multiplayer.transform);
            multiplayer.noMatchClosed = Panel("NoMatchClosed", multiplayer.transform);
            multiplayer.tutorialRicerca = Panel("TutorialRicerca", multiplayer.transform);
            Button("Back", multiplayer.transform, gm.ClickAudio, menu.ClickHome);
            Button("TutorialOk", multiplayer.tutorialRicerca.transform, multiplayer.StopTutorialSfidaAmico, () => multiplayer.tutorialRicerca.SetActive(false));
            // Each tab button first sets which list is shown (false for pending, true for closed),
            // then fetches that list. Its label is created as a child of the button, with the
            // given starting text.
            multiplayer.pendingButtonTxt = Text("PendingLabel", Button("Pending", multiplayer.transform, () => multiplayer.SetClosedPanel(false), multiplayer.GetChallenge).transform, "IN CORSO");
            multiplayer.completedButtonTxt = Text("CompletedLabel", Button("Completed", multiplayer.transform, () => multiplayer.SetClosedPanel(true), multiplayer.GetChallengeClosed).transform, "CONCLUSE");
            // The fixed row capacity is 20 pending matches and 10 closed matches.
            multiplayer.matchPending = Many(20, i => PendingRow(i, multiplayer.transform));
            multiplayer.matchClosed = Many(10, i => ClosedRow(i, multiplayer.transform));

            var search = Add<SearchRival>("SearchRival", canvas, false);
            search.multiplayerMenu = multiplayer;
            search.loading = Panel("Searching", search.transform);
            search.matchUI = Panel("Match", search.transform);
            search.avatar1 = Image("Avatar1", search.matchUI.transform);
            search.avatar2 = Image("Avatar2", search.matchUI.transform);
            search.nickname1 = Text("Nickname1", search.matchUI.transform);
            search.nickname2 = Text("Nickname2", search.matchUI.transform);
            Button("Back", search.matchUI.transform, search.ReturnMultiplayerMenu);
            // Only this button's reference is stored on the multiplayer menu, as newMatch_Btn.
            multiplayer.newMatch_Btn = Button("NewMatch", multiplayer.transform, multiplayer.CreateMatchMultiplayer);
            Button("RandomRival", multiplayer.transform, () => search.gameObject.SetActive(true));

            var find = Add<FindUserScript>("FindUser", canvas, false);
            find.nicknameToFind = Add<InputField>("Nickname", find.transform);
            find.noUserFoundPnl = Panel("NoUserFound", find.transform);
            Button("Find", find.transform, find.FindUser);
            find.userList = Many(5, i =>
            {
                var row = Add<User_UI>("User" + i, find.transform, false);
                row.nickname = Text("Nickname", row.transform);
                row.avatar = Image("Avatar", row.transform);
                // Each user row gets the random-rival search and the find panel's object, so its
                // Play button has both screens at hand.
                row.playBtn = Button("Play", row.transform);
                row.searchRival = search;
                row.searchPanel = find.gameObject;
                return row;
            });
            Button("FindFriend", multiplayer.transform, () => find.gameObject.SetActive(true));
            Button("Back", find.transform, () => find.gameObject.SetActive(false));
            (clips.profile, clips.multiplayer) = (menu.profilo, multiplayer.gameObject);
            clips.screens = new[] { menu.profilo, multiplayer.gameObject, leaderboard.gameObject, search.gameObject, find.gameObject };

            // The track: the first tile with the tutorial, the tiles and their pools.
            GameObject first = Go("TileIniziale", null, new Vector3(0f, 0f, -60f));
            var firstTile = first.AddComponent<TileScriptIniziale>();
            firstTile.mainJoint = Go("MainJoint", first.transform, new Vector3(0f, 0f, 100f)).transform;
            Floor(first.transform, 100f);
            firstTile.monete = Go("Monete", first.transform, false);
            // Five coins at y 0.5 in the middle lane, at local z 65, 70, 75, 80 and 85.
            for (int i = 0; i < 5; i++) Coin(firstTile.monete.transform, new Vector3(0f, 0.5f, 65f + 5f * i));
            firstTile.tutorial = Go("Tutorial", first.transform, false);
            // All five hint panels are given to every zone, and each zone is told its own index
            // into them.
            GameObject[] hints = Many(5, i => Panel("TutorialHint" + i, canvas));
            GameObject istruzioni = Panel("Istruzioni", canvas);
            Button("Gioca", istruzioni.transform, gm.FineTutorial, () => istruzioni.SetActive(false));
            var hand = Add<Animator>("SwipeHand", canvas, false);
            OstacoliTutorial.Swipe[] swipes = { OstacoliTutorial.Swipe.Left, OstacoliTutorial.Swipe.Right, OstacoliTutorial.Swipe.Up, OstacoliTutorial.Swipe.Down };
            for (int i = 0; i < swipes.Length; i++)
            {
                var zone = Add<OstacoliTutorial>("Zone" + swipes[i], firstTile.tutorial.transform);
                // The zones sit 7 apart at local z 65, 72, 79 and 86, one per swipe in Left,
                // Right, Up, Down order.
                zone.transform.localPosition = new Vector3(0f, 0f, 65f + 7f * i);
                // Each zone is a 9 by 3 by 2 trigger. Box centers it at y 1.5, so it covers the
                // full 9-wide floor from y 0 to 3.
                Box(zone.gameObject, new Vector3(9f, 3f, 2f), true);
                zone.tutorial_UI = hints;
                zone.istruzioni = istruzioni;
                zone.animator = hand;
                zone.index_tutorial_UI = i;
                zone.swipeType = swipes[i];
            }

            var tiles = Add<TileManager>("TileManager");
            tiles.lastTile = firstTile;
            // The list holds TileScriptDalletia, so TileScriptIniziale must derive from it. The
            // first tile starts both as the last tile and as the only active one.
            tiles.activeTile = new List<TileScriptDalletia> { firstTile };
            // The coin template is a single coin under the prefab holder at its origin.
            tiles.coinPrefabs = Coin(prefabs, Vector3.zero);
            tiles.obstaclePrefabs = Obstacles(prefabs);
            tiles.obstacleVar = ObstacleGroups(prefabs);
            // RoomPieces addresses tiles by position (0 Bagno, 1 CommonArea, 2 Caffetteria), so
            // this order must be kept. The ints are indexes into obstacleVar: 0 OstacoliA, 1
            // OstacoliB, 2 OstacoliC, 3 OstacoliBagno. So Bagno only ever gets the bathroom group,
            // and CorridoioVar2 can get A, B or C.
            tiles.TilePrefab = new[]
            {
                TilePrefab("Bagno", Tile.Bagno, prefabs, 3), TilePrefab("CommonArea", Tile.CommonArea, prefabs, 0, 1), TilePrefab("Caffetteria", Tile.Caffetteria, prefabs, 1, 2),
                TilePrefab("CorridoioVar2", Tile.CorridoioVar2, prefabs, 0, 1, 2), TilePrefab("CorridoioVar3", Tile.CorridoioVar3, prefabs, 0, 1, 2),
                TilePrefab("CorridoioVar4", Tile.CorridoioVar4, prefabs, 0, 2), TilePrefab("CorridoioVar5", Tile.CorridoioVar5, prefabs, 1, 2),
            };
            RoomPieces(tiles.TilePrefab);

            // Pause, with the settings it offers in play.
            var pausa = Add<PausaManager>("Pausa", canvas, false);
            // The game manager's pause_Btn and the pause manager's pause_Pnl are both the pause
            // object itself.
            gm.pause_Btn = pausa.gameObject;
            pausa.player = player;
            pausa.pause_Pnl = pausa.gameObject;
            pausa.inGame_Pnl = inGame;
            pausa.box = Go("Box", pausa.transform, false);
            pausa.buttons = Go("Buttons", pausa.transform, false);
            // The countdown children are named "Countdown1" to "Countdown3" (i + 1) and start
            // hidden.
            pausa.countdown = Many(3, i => Go("Countdown" + (i + 1), pausa.transform, false));
            Button("Riprendi", pausa.buttons.transform, pausa.Riprendi);
            // Leaving resets the time scale before calling Riavvia(1), the same argument the
            // game-over Home button uses.
            Button("Esci", pausa.buttons.transform, gm.ResetTimeScale, () => gm.Riavvia(1));
            // The in-play settings are built with inPlay true, so they stop before the login, user
            // panel and logout.
            SettingsMenu inPlay = Settings("SettingsInPlay", pausa.buttons.transform, true, menu.login_Pnl);
            Button("OpenSettings", pausa.buttons.transform, () => inPlay.gameObject.SetActive(true));

            // Game over: single player, rewards, and the multiplayer result.
            var score = Add<ScoreManager>("GameOver", canvas, false);
            // The player holds the game-over screen object.
            player.gameOverUI = score.gameObject;
            score.levelManager = managers;
            score.bgAudio = Clip("gameover");
            score.nononoAudio = Clip("nonono");
            score.x2CoinAudio = Clip("x2coin");
            score.loading_Pnl = Panel("Loading", score.transform);
            score.gameOverNormal = Panel("Normal", score.transform);
            score.score_Txt = Text("Score", score.gameOverNormal.transform);
            score.coin_Txt = Text("Coins", score.gameOverNormal.transform);
            score.record = Panel("Record", score.gameOverNormal.transform);
            score.x2_Icon = Panel("x2", score.gameOverNormal.transform);
            // The x2 icon gets an Animation component.
            score.x2_Icon.AddComponent<Animation>();
            // Replay passes 0 and Home passes 1 to Riavvia.
            Button("Rigioca", score.gameOverNormal.transform, () => gm.Riavvia(0));
            Button("Home", score.gameOverNormal.transform, () => gm.Riavvia(1));
            score.panelRewards = Panel("Rewards", score.transform);
            Button("Video", score.panelRewards.transform, score.PlayVideo);
            score.gameOverMultiplayer = MultiplayerResult(score.transform, gm);
        }

        static GameObject Character(string name, Transform prefabs, bool lowPoly)
        {
            GameObject go = Go(name, prefabs);
            go.AddComponent<Animator>();
            // Each template has an Animator on its root and a SkinnedMeshRenderer on its "Body"
            // child.
            Go("Body", go.transform).AddComponent<SkinnedMeshRenderer>();
            if (lowPoly) Go("zaino", go.transform, false);
            return go;
        }

        static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
        {
            // Box gives a collider of the given size whose center is raised by half its height, so
            // the box rests on the object's origin. For example, size y 3 gives center y 1.5 and
            // covers y 0 to 3. This places every helper-built collider on the floor at y 0.
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.center = new Vector3(0f, size.y / 2f, 0f);
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>A tile's floor, its top at y 0, on the layer the ground rays of the player and the preside look for.</summary>
        static void Floor(Transform tile, float length)
        {
            // The floor's center is at z length/2 and it is length deep, so it spans local z 0 to
            // length. For a 30-long tile that is center z 15, covering 0 to 30.
            GameObject floor = Go("Pavimento", tile, new Vector3(0f, -0.5f, length / 2f));
            floor.layer = LayerMask.NameToLayer("Ground");
            floor.AddComponent<BoxCollider>().size = new Vector3(9f, 1f, length);
        }

        static GameObject Coin(Transform parent, Vector3 localPosition)
        {
            GameObject coin = Go("Moneta", parent, localPosition);
            // Coins are tagged "Coin" and carry a trigger sphere.
            coin.tag = "Coin";
            coin.AddComponent<SphereCollider>().isTrigger = true;
            return coin;
        }

        static GameObject Pickup(string name, PowerUp type, Transform prefabs)
        {
            GameObject go = Go(name, prefabs);
            var pickup = go.AddComponent<PowerUpController>();
            pickup.type = type;
            // The pickup sound is the clip with the pickup's own name. Debuff flags are set by the
            // callers.
            pickup.sound = Clip(name);
            go.AddComponent<SphereCollider>().isTrigger = true;
            return go;
        }

        static ObstacleController Obstacle(string name, Transform parent, ObstacleType type, Vector3 size, bool trigger)
        {
            GameObject go = Go(name, parent, true, "Ostacolo");
            Box(go, size, trigger);
            // DeadCheckSwipe and DeadTrigger obstacles also get a solid child box 0.2 high with
            // the same footprint, even when the main box is a trigger. For example, "sedie
            // impilate" (1.2 by 2 by 1) gets a 1.2 by 0.2 by 1 child.
            if (type == ObstacleType.DeadCheckSwipe || type == ObstacleType.DeadTrigger) Box(Go("Ground", go.transform), new Vector3(size.x, 0.2f, size.z), false);
            // Only the locker and door obstacle types get an Animation component.
            if (type == ObstacleType.ApriArmadietto || type == ObstacleType.ApriPorta) go.AddComponent<Animation>();
            var obstacle = go.AddComponent<ObstacleController>();
            obstacle.type = type;
            return obstacle;
        }

        /// <summary>The pooled obstacles, in the order ObjectController numbers them.</summary>
        static GameObject[] Obstacles(Transform prefabs)
        {
            ObstacleController cart = Obstacle("carrello pulizie", prefabs, ObstacleType.Carrello, new Vector3(1.5f, 1.5f, 2f), false);
            // The cart's moving part is a child, and the CarrelloMove script sits there, not on
            // the obstacle's root.
            Go("Carrello", cart.transform).AddComponent<CarrelloMove>();
            ObstacleController doors = Obstacle("OstacoloPorteBagno", prefabs, ObstacleType.ApriPorta, new Vector3(9f, 3f, 1f), true);
            doors.sound = Clip("porta");
            var door = doors.gameObject.AddComponent<DoorObstacle>();
            door.wall1 = Go("Wall1", doors.transform, new Vector3(-3f, 0f, 0f));
            door.wall2 = Go("Wall2", doors.transform, new Vector3(3f, 0f, 0f));
            // Besides the full-width trigger, the doors get a narrower 3-wide trigger child,
            // "DoorCollider".
            Box(Go("DoorCollider", doors.transform, true, "Ostacolo"), new Vector3(3f, 3f, 1f), true);
            GameObject masterMind = Obstacle("MasterMind", prefabs, ObstacleType.Ground, new Vector3(2.5f, 1f, 6f), false).gameObject;
            // MasterMind is moved onto the Ground layer, so the player's and the preside's ground
            // masks hit it as well as the floors.
            masterMind.layer = LayerMask.NameToLayer("Ground");
            // The Selfie debuff is a PowerUpController, not an obstacle. It is flagged as a debuff
            // and still listed last among the obstacles.
            GameObject selfie = Pickup("Seflie_Debuff", PowerUp.Selfie, prefabs);
            selfie.GetComponent<PowerUpController>().isDebuff = true;
            return new[]
            {
                Obstacle("banco", prefabs, ObstacleType.DeadCollider, new Vector3(1.5f, 1f, 1f), false).gameObject,
                Obstacle("cattedra", prefabs, ObstacleType.DeadCheckSwipe, new Vector3(2.5f, 2.5f, 1f), true).gameObject,
                Obstacle("Sedia", prefabs, ObstacleType.Hit, new Vector3(1.2f, 1f, 0.8f), true).gameObject,
                Obstacle("sedie impilate", prefabs, ObstacleType.DeadTrigger, new Vector3(1.2f, 2f, 1f), true).gameObject,
                cart.gameObject,
                Obstacle("ArmadiettoApertoSinistra_Prefab", prefabs, ObstacleType.ApriArmadietto, new Vector3(1f, 2f, 1f), true).gameObject,
                Obstacle("ArmadiettoApertoDestra_Prefab", prefabs, ObstacleType.ApriArmadietto, new Vector3(1f, 2f, 1f), true).gameObject,
                masterMind,
                doors.gameObject,
                selfie,
            };
        }

        /// <summary>The groups placed on a tile: markers named as the instances ObjectController knows.</summary>
        static GameObject[] ObstacleGroups(Transform prefabs)
        {
            // Every marker name is an obstacle name with "(Clone)" appended. Renaming an obstacle
            // above breaks its match here.
            string[][] markers =
            {
                new[] { "banco(Clone)", "Sedia(Clone)", "puntoMG_Prefab(Clone)", "cattedra(Clone)", "Seflie_Debuff(Clone)" },
                new[] { "carrello pulizie(Clone)", "ArmadiettoApertoSinistra_Prefab(Clone)", "puntoMG_Prefab(Clone)", "sedie impilate(Clone)", "MasterMind(Clone)" },
                new[] { "ArmadiettoApertoDestra_Prefab(Clone)", "puntoMG_Prefab(Clone)", "banco(Clone)", "Sedia(Clone)", "puntoMG_Prefab(Clone)" },
                new[] { "puntoMG_Prefab(Clone)", "OstacoloPorteBagno(Clone)", "puntoMG_Prefab(Clone)", "Sedia(Clone)" },
            };
            // The group names are taken by the same index g as the marker rows, so both arrays
            // must keep four entries in matching order.
            string[] names = { "OstacoliA", "OstacoliB", "OstacoliC", "OstacoliBagno" };
            return Many(markers.Length, g =>
            {
                GameObject group = Go(names[g], prefabs);
                var controller = group.AddComponent<ObjectController>();
                for (int i = 0; i < markers[g].Length; i++)
                {
                    // Lockers go to x 4 ("Destra") or -4. Other markers cycle by position with 3 *
                    // (i % 3 - 1): i = 0, 1, 2, 3, 4 gives -3, 0, 3, -3, 0.
                    float lane = markers[g][i].StartsWith("Armadietto") ? (markers[g][i].Contains("Destra") ? 4f : -4f) : 3f * (i % 3 - 1);
                    // Doors are forced to x 0. "puntoMG" markers sit at y 0.5. Markers are placed
                    // 5 apart from z 6, so the fifth one (i = 4) is at z 26, inside a 30-long
                    // tile. For example, OstacoliA places banco at (-3, 0, 6) and the Selfie at
                    // (0, 0, 26).
                    controller.childs.Add(Go(markers[g][i], group.transform, new Vector3(markers[g][i].StartsWith("OstacoloPorte") ? 0f : lane, markers[g][i].StartsWith("puntoMG") ? 0.5f : 0f, 6f + 5f * i)));
                }
                // Each group has one power-up spot, at z 4, before its first marker.
                controller.powerUpPosition.Add(Go("PowerUp", group.transform, new Vector3(0f, 0.5f, 4f)).transform);
                return group;
            });
        }

        static GameObject TilePrefab(string name, Tile kind, Transform prefabs, params int[] groups)
        {
            GameObject go = Go(name, prefabs);
            var tile = go.AddComponent<TileScriptDalletia>();
            tile.nome = kind;
            tile.mainJoint = Go("MainJoint", go.transform, new Vector3(0f, 0f, TileLength)).transform;
            // The group indexes are stored as passed (params), with no range check against the
            // four groups.
            tile.indiceOstacoli = groups;
            // Each tile root gets the same 9 by 3 by 2 trigger as the tutorial zones, spanning the
            // floor width at the tile's start.
            Box(go, new Vector3(9f, 3f, 2f), true);
            Floor(go.transform, TileLength);
            return go;
        }

        /// <summary>What the rooms hold of their own: a pillar that hits, the bar's counter and stools,
        /// its coffee machine and the trolley that runs you over, the muffin coin line, the
        /// obstacle cleaner that keeps the bathroom's back room clear. Each leaves a lane free.</summary>
        static void RoomPieces(GameObject[] tiles)
        {
            // On Bagno, the 12-deep trigger centered at z 24 spans z 18 to 30, the end of the
            // tile.
            Box(Go("Disabler", tiles[0].transform, new Vector3(0f, 0f, 24f)), new Vector3(9f, 3f, 12f), true).gameObject.AddComponent<DisablerObstacle>();
            // CommonArea's pillar sits in the right lane (x 3) at z 13.
            Box(Go("Colonna", tiles[1].transform, new Vector3(3f, 0f, 13f)), new Vector3(1f, 3f, 1f), true).gameObject.AddComponent<HitScript>();
            GameObject line = Go("MonetaMuffin", tiles[1].transform);
            line.AddComponent<LineCoinMuffin>();
            // The muffin coins are raised to y 3 in the middle lane, at z 5, 9, 13, 17 and 21.
            for (int i = 0; i < 5; i++) Coin(line.transform, new Vector3(0f, 3f, 5f + 4f * i));
            // The counter, 6 deep at z 12, fills the right lane from z 9 to 15.
            Obstacle("bancone", tiles[2].transform, ObstacleType.DeadCollider, new Vector3(1.5f, 1.2f, 6f), false).transform.localPosition = new Vector3(3f, 0f, 12f);
            for (int i = 0; i < 2; i++)
            {
                ObstacleController stool = Obstacle("sgabello", tiles[2].transform, ObstacleType.Sgabello, new Vector3(0.6f, 0.8f, 0.6f), false);
                // The two stools continue the right lane at z 17.5 and 19, each on the "Sgabelli"
                // layer with its own Rigidbody.
                stool.transform.localPosition = new Vector3(3f, 0f, 17.5f + 1.5f * i);
                stool.gameObject.layer = LayerMask.NameToLayer("Sgabelli");
                stool.gameObject.AddComponent<Rigidbody>();
            }
            Go("Macchinetta", tiles[2].transform).AddComponent<PlaySound>().sound = Clip("caffe");
            // The bar trolley takes the left lane (x -3) at z 25 with a solid box, leaving the
            // middle lane of the bar free.
            GameObject trolley = Go("CarrelloBar", tiles[2].transform, new Vector3(-3f, 0f, 25f));
            Box(trolley, new Vector3(1f, 1.2f, 1.5f), false);
            trolley.AddComponent<Animation>();
            trolley.AddComponent<DeadScript>();
        }

        static LevelView MenuTab(ChallengeType type, LevelManager manager, Transform content)
        {
            // Each tab is named after its challenge type and parented under the scrolling content.
            var view = Add<LevelView>(type.ToString(), content);
            view.challengeType = type;
            view.manager = manager;
            view.isMenuTab = true;
            view.levelLabel = Text("Level", view.transform);
            view.playerLvl = Text("PlayerLevel", view.transform);
            view.experience = Text("Experience", view.transform);
            view.bgExpBar = Image("ExpBarBackground", view.transform);
            // The experience bar is created as a child of its 600 by 40 background.
            view.bgExpBar.rectTransform.sizeDelta = new Vector2(600f, 40f);
            view.experienceBar = Image("ExpBar", view.bgExpBar.transform);
            view.newGame = Button("NewGame", view.transform);
            view.newGameInactive = Button("NewGameInactive", view.transform);
            view.priceTag = Panel("PriceTag", view.transform);
            view.price = Text("Price", view.priceTag.transform);
            view.povertyAlert = Panel("PovertyAlert", view.transform);
            view.alertPrice = Text("Price", view.povertyAlert.transform);
            return view;
        }

        static SettingsMenu Settings(string name, Transform parent, bool inPlay, GameObject login)
        {
            var settings = Add<SettingsMenu>(name, parent, false);
            settings.isPauseMenu = inPlay;
            settings.audioMixer = new AudioMixer { name = "Mixer" };
            settings.buttonBG = Button("Musica", settings.transform, settings.ClickBgVolume).gameObject.AddComponent<Image>();
            settings.buttonFx = Button("Effetti", settings.transform, settings.ClickFxVolume).gameObject.AddComponent<Image>();
            settings.bgTxt = Text("Label", settings.buttonBG.transform);
            settings.fxTxt = Text("Label", settings.buttonFx.transform);
            settings.BgOn = Sprite("bg_on");
            settings.BgOff = Sprite("bg_off");
            settings.FxOn = Sprite("fx_on");
            settings.FxOff = Sprite("fx_off");
            settings.NotificationToggle = Add<Toggle>("Notifiche", settings.transform);
            settings.NotificationToggle.onValueChanged.AddListener(settings.ActiveNotification);
            // The reset-tutorial handler depends on the version: the in-play alert for the pause
            // settings, the home alert otherwise.
            Button("ResetTutorial", settings.transform, inPlay ? settings.ActiveAlertTutorialInPlay : settings.ActiveAlertTutorial);
            // The pause version stops here, so its login_Pnl, user panel and logout stay unset.
            if (inPlay) return settings;
            settings.login_Pnl = login;
            settings.user_Pnl = Panel("User", settings.transform);
            settings.nickname = Text("Nickname", settings.user_Pnl.transform);
            settings.profile_image = Image("Avatar", settings.user_Pnl.transform);
            Button("Logout", settings.user_Pnl.transform, settings.Logout);
            return settings;
        }

        static Match_Pending PendingRow(int i, Transform parent)
        {
            var row = Add<Match_Pending>("Pending" + i, parent, false);
            // Each pending row has a rival name, time, avatar, and play and decline buttons. The
            // row count is set by the caller.
            row.rival = Text("Rival", row.transform);
            row.time = Text("Time", row.transform);
            row.profile_image = Image("Avatar", row.transform);
            row.play_Btn = Button("Play", row.transform);
            row.decline_Btn = Button("Decline", row.transform);
            return row;
        }

        static Match_Completed ClosedRow(int i, Transform parent)
        {
            var row = Add<Match_Completed>("Closed" + i, parent, false);
            Transform t = row.transform;
            row.User1 = Text("User1", t);
            row.User2 = Text("User2", t);
            row.Score1 = Text("Score1", t);
            row.Score2 = Text("Score2", t);
            row.profile_image1 = Image("Avatar1", t);
            row.profile_image2 = Image("Avatar2", t);
            row.barUser1 = Image("Bar1", t);
            row.barUser2 = Image("Bar2", t);
            row.win1 = Go("Win1", t, false);
            row.win2 = Go("Win2", t, false);
            // Each closed-match row gets green for a win, red for a loss and yellow for a draw.
            // The multiplayer result uses the same colors.
            row.ColorWin = Color.green;
            row.ColorLose = Color.red;
            row.ColorDraw = Color.yellow;
            return row;
        }

        static MultiplayerGameOver MultiplayerResult(Transform parent, GameManager gm)
        {
            var result = Add<MultiplayerGameOver>("Multiplayer", parent, false);
            Transform t = result.transform;
            result.avatar1 = Image("Avatar1", t);
            result.avatar2 = Image("Avatar2", t);
            result.nickname1 = Text("Nickname1", t);
            result.nickname2 = Text("Nickname2", t);
            result.pts1 = Text("Pts1", t);
            result.pts2 = Text("Pts2", t);
            result.coin1 = Text("Coin1", t);
            result.coin2 = Text("Coin2", t);
            result.like1 = Text("Like1", t);
            result.like2 = Text("Like2", t);
            result.background1 = Image("Background1", t, false);
            result.background2 = Image("Background2", t, false);
            result.esito = Text("Esito", t);
            result.corona1 = Go("Corona1", t, false);
            result.corona2 = Go("Corona2", t, false);
            result.risultato = Image("Risultato", t, false);
            // The player's own like count sits in a panel that starts hidden.
            result.myLike = Text("MyLike", Go("MyLikePanel", t, false).transform);
            result.win = Color.green;
            result.lose = Color.red;
            result.draw = Color.yellow;
            // The result screen's Home passes 4 to Riavvia, unlike the 0 and 1 used by the
            // single-player screens.
            Button("Home", t, () => gm.Riavvia(4));
            return result;
        }
    }
}
