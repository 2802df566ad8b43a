using System;
using RC;
using RC.SDK;
using RC.SDK.AdNetwork;
using RC.UI;
using Stubs.Servers;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Scene 0 (MainLoader): the loader whose scripts boot the game. GameLoaderController turns on
    /// the services (GameSystemInitializer) and then the plug-ins (ExtentionsInitializer), both
    /// inactive until then; GameLoader loads the data and the config; Loader starts the first scene
    /// and grows its bar. The service and SDK prefabs are assets that their Init methods clone.
    /// </summary>
    public static class MainLoaderScene
    {
        /// <summary>
        /// Order matters: the camera comes first because the switcher stores its transform, and the
        /// services come before the plug-ins because Sdks reuses the MobInAppService the services
        /// already hold.
        /// </summary>
        public static void Create()
        {
            Camera camera = Build.Add<Camera>("Main Camera");
            // Unity's Camera.main looks the camera up by this tag.
            camera.gameObject.tag = "MainCamera";
            camera.gameObject.AddComponent<tk2dCamera>();

            GameObject root = Build.Object("GameLoader");
            GameLoaderController controller = root.AddComponent<GameLoaderController>();
            root.AddComponent<GameLoader>();

            // Created inactive so its scripts do not run until GameLoaderController switches it
            // on.
            GameSystemInitializer services = Inactive<GameSystemInitializer>("GameSystemInitializer", root.transform);
            NTP ntp = Build.Prefab<NTP>("NTP");
            // The NTP prefab is aimed at the local host and NTP port from LocalServers.
            Build.Set(ntp, "ntpServer", LocalServers.Host, "ntpPort", LocalServers.NtpPort);
            Build.Set(services,
                "NTPpref", ntp.gameObject,
                "animationPresets", Build.Prefab<AnimationPresets>("AnimationPresets"),
                "globalTimeCounter", Build.Prefab<GlobalTimeCounter>("GlobalTimeCounter"),
                "audioManager", Audio(),
                "mobInAppService", Build.Prefab<MobInAppService>("MobInAppService"),
                "syncManager", Build.Prefab<SyncManager>("SyncManager"),
                "couponsManager", Build.Prefab<CouponsManager>("CouponsManager"),
                "trophyActivityManager", Build.Prefab<TrophyActivityManager>("TrophyActivityManager"),
                "analyticsManager", Build.Prefab<Analytics>("Analytics"),
                "halloweenActivityManager", Build.Prefab<HalloweenActivityManager>("HalloweenActivityManager"),
                "splashManager", Build.Prefab<SplashManager>("SplashManager"));

            ExtentionsInitializer extentions = Inactive<ExtentionsInitializer>("ExtentionsInitializer", root.transform);
            // Read back from the services rather than cloning another prefab, so the service and
            // MobInAppSDK hold the same MobInAppService asset.
            Build.Set(extentions, "ExtentionsSDK", Sdks(extentions.transform, (MobInAppService)Build.Get(services, "mobInAppService")));

            Build.Set(controller,
                "HockeyAppSDK", Build.Add<HockeySDK>("HockeyAppSDK", root.transform),
                "gameSystemInitializer", services,
                "extentionsInitializer", extentions,
                "privacySplash", PrivacySplash(root.transform));

            // The loader's three sprites are children of its own object.
            Loader loader = Build.Add<Loader>("Loader");
            Build.Set(loader,
                "gameLoaderController", controller,
                "fadeSlicedSprite", Build.Add<tk2dSlicedSprite>("Fade", loader.transform),
                "crossFadeSlicedSprite", Build.Add<tk2dSlicedSprite>("CrossFade", loader.transform),
                "progressBar", Build.Add<tk2dSlicedSprite>("ProgressBar", loader.transform));

            // The BoxCollider sits on the switcher's own object, not on a child.
            SceneSwitcher switcher = Build.Add<SceneSwitcher>("SceneSwitcher");
            Build.Set(switcher,
                "fadeSceneSlicedSprite", Build.Add<tk2dSlicedSprite>("FadeScene", switcher.transform),
                "fadeVinetteSceneSlicedSprite", Build.Add<tk2dSlicedSprite>("FadeVinette", switcher.transform),
                "spaceship", Build.Add<tk2dSprite>("Spaceship", switcher.transform),
                "progressBar", Build.Add<tk2dSlicedSprite>("SwitchProgressBar", switcher.transform),
                "fadeBoxCollider", switcher.gameObject.AddComponent<BoxCollider>(),
                "mainCameraPosition", camera.transform);
        }

        /// <summary>
        /// Adds T on a new child of parent and deactivates that object before returning it; the
        /// caller still fills its fields while it is inactive.
        /// </summary>
        private static T Inactive<T>(string name, Transform parent) where T : Component
        {
            T component = Build.Add<T>(name, parent);
            component.gameObject.SetActive(false);
            return component;
        }

        /// <summary>The audio prefab: its two sources, one blank clip for each music category and one for each effect id.</summary>
        private static AudioManager Audio()
        {
            AudioManager audio = Build.Prefab<AudioManager>("AudioManager");
            AudioSource ost = Build.Add<AudioSource>("Ost", audio.transform);
            AudioSource fx = Build.Add<AudioSource>("Fx", audio.transform);
            Build.Set(audio, "ostAudioSource", ost, "fxAudioSourcePref", fx);
            // Each music list gets one silent mono clip of 60 s: 44100 * 60 = 2,646,000 samples at
            // 44100 Hz.
            foreach (string list in new[] { "MenuOSTClips", "ConstructorOSTClips", "GameOSTClips", "TournamentOSTClips" })
            {
                AudioClipExt clip = new AudioClipExt { Clip = AudioClip.Create(list, 44100 * 60, 1, 44100, false) };
                ((System.Collections.Generic.List<AudioClipExt>)Build.Get(audio, list)).Add(clip);
            }
            foreach (AudioManager.ClipNameID id in Enum.GetValues(typeof(AudioManager.ClipNameID)))
            {
                // Compares underlying enum values, so only ids numbered at or after Click_base get
                // an effect clip; reordering the enum changes which ones qualify.
                if (id >= AudioManager.ClipNameID.Click_base)
                {
                    // A one-second clip, 44100 samples at 44100 Hz, named after the id and tagged
                    // with it.
                    AudioClipExt clip = new AudioClipExt { Clip = AudioClip.Create(id.ToString(), 44100, 1, 44100, false), ClipName = id };
                    ((System.Collections.Generic.List<AudioClipExt>)Build.Get(audio, "FXClips")).Add(clip);
                }
            }
            return audio;
        }

        /// <summary>
        /// The plug-in facades of the Android build, each on its own object under the initializer,
        /// holding the manager prefab its Init creates.
        /// </summary>
        private static BaseSDK[] Sdks(Transform parent, MobInAppService mobInApp)
        {
            // The mediation prefab holds the three network manager prefabs before its facade is
            // built.
            MobMediationManager mediation = Build.Prefab<MobMediationManager>("MobMediationManager");
            Build.Set(mediation,
                "applovinManager", Build.Prefab<AppLovinManager>("AppLovinManager"),
                "unityADSManager", Build.Prefab<UnityADSManager>("UnityADSManager"),
                "supersonicManager", Build.Prefab<SupersonicManager>("SupersonicManager"));
            // Each entry is a facade object named after its type; the pairs after parent are field
            // name and value.
            return new BaseSDK[]
            {
                Sdk<NativeSDK>(parent, "nativeStore", Build.Prefab<NativeStore>("NativeStore"),
                    "nativeStoreAndroidGPlay", Build.Prefab<NativeStoreAndroidGPlay>("NativeStoreAndroidGPlay")),
                Sdk<MobInAppSDK>(parent, "mobInAppService", mobInApp),
                Sdk<MobMediationSDK>(parent, "mobMediationManager", mediation),
                Sdk<GameCenterSDK>(parent, "gameCenterManager", Build.Prefab<GameCenterManager>("GameCenterManager")),
                Sdk<GPGameServSDK>(parent, "gpGameServManager", Build.Prefab<GPGameServManager>("GPGameServManager")),
                Sdk<AppsFlyerSDK>(parent, "appsFlyerManager", Build.Prefab<AppsFlyerManager>("AppsFlyerManager")),
                Sdk<FacebookSDK>(parent, "facebookSDKManager", Build.Prefab<FacebookSDKManager>("FacebookSDKManager")),
                Sdk<KTPlaySDK>(parent, "ktPlayManager", Build.Prefab<KTPlayManager>("KTPlayManager")),
                Sdk<EveryplaySDK>(parent, "everyplayManager", Build.Prefab<EveryplayManager>("EveryplayManager")),
                Sdk<HelpshiftSDK>(parent, "helpshiftManager", Build.Prefab<HelpshiftManager>("HelpshiftManager")),
                Sdk<MRGSSDK>(parent, "manager", Build.Prefab<MRGSManager>("MRGSManager")),
            };
        }

        /// <summary>
        /// fields alternate name and value, as Build.Set takes them; the object is named after T,
        /// e.g. "NativeSDK".
        /// </summary>
        private static BaseSDK Sdk<T>(Transform parent, params object[] fields) where T : BaseSDK
        {
            return Build.Set(Build.Add<T>(typeof(T).Name, parent), fields);
        }

        /// <summary>
        /// The consent splash. It stays hidden: GameLoaderController stores the consent as given,
        /// so nothing opens it.
        /// </summary>
        private static GameObject PrivacySplash(Transform parent)
        {
            // Deactivated at once, so it does not show while the loader runs.
            SplashPrivacy splash = Build.Add<SplashPrivacy>("SplashPrivacy", parent);
            splash.gameObject.SetActive(false);
            ShadowTextMesh title = Build.Add<ShadowTextMesh>("Title", splash.transform);
            Build.Set(title, "mainMesh", Build.Text("TitleText", title.transform), "shadowMesh", Build.Text("TitleShadow", title.transform));
            Build.Set(splash,
                "titleText", title,
                "infoText1", Build.Text("InfoText1", splash.transform),
                "infoText2", Build.Text("InfoText2", splash.transform),
                "okBtn", Button<SimpleBtn>("OkBtn", splash.transform),
                "policyBtn", Button<SimpleBtn>("PolicyBtn", splash.transform),
                "acceptButton", Button<BtnOnOff>("AcceptBtn", splash.transform));
            return splash.gameObject;
        }

        /// <summary>
        /// Builds a button with its text and sprite as children named after it, e.g. "OkBtnText"
        /// and "OkBtnSprite".
        /// </summary>
        private static T Button<T>(string name, Transform parent) where T : SimpleBtn
        {
            T button = Build.Button<T>(name, parent);
            // uiItem is taken from the button's own object, so it holds whatever tk2dUIItem
            // Build.Button put there.
            Build.Set(button, "uiItem", button.GetComponent<tk2dUIItem>());
            button.btnTextMesh = Build.Text(name + "Text", button.transform);
            button.firstSprite = Build.Add<tk2dSprite>(name + "Sprite", button.transform);
            return button;
        }
    }
}
