/*
 * The scenes of the build, in build order, as the engine would load them from the scene files:
 * each is laid out in code with the objects, components and values its scripts read. Scene 0
 * holds the managers that live across scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using static Example.Layout;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// SplashScreen gives the SceneController one sprite per name, by index, so avatar i is the
        /// sprite of the i-th name here.
        /// </summary>
        public static readonly string[] Avatars = { "dipendente", "caponetto", "veterano", "stagista", "capoufficio" };

        /// <summary>
        /// Names layers 8 to 11 before adding the scenes, one builder per scene name, in the order
        /// listed.
        /// </summary>
        public static void Register()
        {
            // The project's layers, as its settings name them.
            StandIn.Layers[8] = "Ground";
            StandIn.Layers[9] = "Sgabelli";
            StandIn.Layers[10] = "Pump";
            StandIn.Layers[11] = "Egg";
            StandIn.AddScene("SplashScreen", SplashScreen);
            StandIn.AddScene("Loading", Loading);
            StandIn.AddScene("infiniteRunnerDalletia", InfiniteRunner);
            StandIn.AddScene("Ball", Ball);
            StandIn.AddScene("Dance", Dance);
            StandIn.AddScene("Balance", Balance);
            StandIn.AddScene("Egg", Egg);
        }

        static void SplashScreen()
        {
            var controller = Add<SceneController>("SceneController");
            controller.avatar = Many(Avatars.Length, i => Sprite(Avatars[i]));

            Add<ServerAPI>("ServerAPI");

            var audio = Add<AudioManager>("AudioManager");
            // The four sources are children of the AudioManager, so they stay with it when its
            // Awake keeps it across scenes.
            audio.background_AudioSource = Add<AudioSource>("BackgroundSource", audio.transform);
            audio.player_AudioSource = Add<AudioSource>("PlayerSource", audio.transform);
            audio.coin_AudioSource = Add<AudioSource>("CoinSource", audio.transform);
            audio.environment_AudioSource = Add<AudioSource>("EnvironmentSource", audio.transform);

            var alert = Add<AlertManager>("AlertManager");
            // The canvas sits on the AlertManager itself, so the alert and loading panels under it
            // draw as UI.
            alert.gameObject.AddComponent<Canvas>();
            alert.alert_Pnl = Panel("Alert", alert.transform);
            alert.message_Txt = Text("Message", alert.alert_Pnl.transform);
            // Only the confirm button is kept, as confirm_Btn, because
            // ShowAlertWithEventOnCloseBtn shows it only for two-button alerts; the close button
            // always shows.
            Button confirm = Button("Confirm", alert.alert_Pnl.transform, alert.ClickConfirm);
            alert.confirm_Btn = confirm.gameObject;
            alert.confirm_Txt = Text("Label", confirm.transform);
            Button("Close", alert.alert_Pnl.transform, alert.ClickClose);
            // The loading panel is a sibling of the alert, so closing an alert leaves it as it
            // was.
            alert.loading_Pnl = Panel("Loading", alert.transform);

            Add<NotificationManager>("NotificationManager");
            Add<AppManager>("AppManager");
            Add<NetworkManager>("NetworkManager");

            GameObject loader = Go("Loader");
            loader.AddComponent<LoadingManager>();
            // Here the SceneLoader starts disabled; the Loading scene adds its own SceneLoader.
            loader.AddComponent<SceneLoader>().enabled = false;
        }

        static void Loading()
        {
            Add<SceneLoader>("Loader");
        }
    }
}
