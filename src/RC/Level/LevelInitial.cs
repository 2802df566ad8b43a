/*
 * Sets up a level scene when its object wakes. It registers itself as the static instance and
 * builds the shop's level configuration from itself. It copies the config's top and bottom
 * positions into the car's critical altitudes, picks and applies 2D gravity, and announces that
 * setup is done. Finally it starts the scene fade. Other code reaches the live instance through
 * Instance, and through WasInit learns whether Awake has finished. Both are cleared when the
 * object is disabled or destroyed.
 */
using System;
using DG.Tweening;
using RC.UI;
using UnityEngine;
using static RC.Level.Level;

namespace RC.Level
{
    public class LevelInitial : MonoBehaviour
    {
        private static readonly float DEFAULT_GRAVITATION = 9.8f;

        [SerializeField]
        private LevelConfig config;

        /// <summary>
        /// Becomes true only at the end of Awake, after LevelMapWasInit has fired.
        /// </summary>
        private bool wasInit;

        public LevelConfig Config
        {
            get { return config; }
        }

        public static LevelInitial Instance
        {
            get { return levelInitial; }
        }

        /// <summary>
        /// Returns false when no instance is registered, so callers can poll it before the scene
        /// loads or after it unloads.
        /// </summary>
        public static bool WasInit
        {
            get
            {
                if(levelInitial == null)
                {
                    return false;
                }
                return levelInitial.wasInit;
            }
        }

        /// <summary>
        /// Starts as an empty lambda, so Awake can invoke it even when nothing has subscribed.
        /// </summary>
        public static Action<LevelInitial> LevelMapWasInit = (x) => { };

        private static LevelInitial levelInitial = null;

        private void Awake()
        {
            levelInitial = this;


            if(SplashDevMenu.isLogDebugInfo) Debug.Log("LevelInitial.Awake : id " + CoreData.CurrentLevel.levelID);
            CoreDataShop.LevelConfig = new RC.DataItem.LevelConfigurations(this);
            if(SplashDevMenu.isLogDebugInfo) Debug.Log("LevelInitial.Awake : IdMd1SlicedSprite: id " + CoreDataShop.LevelConfig.IdMd1SlicedSprite);
            if(SplashDevMenu.isLogDebugInfo) Debug.Log("LevelInitial.Awake : IdMd1Sprite: id " + CoreDataShop.LevelConfig.IdMd1Sprite);
            if(SplashDevMenu.isLogDebugInfo) Debug.Log("LevelInitial.Awake : IdMd2SlicedSprite: id " + CoreDataShop.LevelConfig.IdMd2SlicedSprite);
            if(SplashDevMenu.isLogDebugInfo) Debug.Log("LevelInitial.Awake : IdMd2Sprite: id " + CoreDataShop.LevelConfig.IdMd2Sprite);
            if(SplashDevMenu.isLogDebugInfo) Debug.Log("LevelInitial.Awake : IdMd3SlicedSprite: id " + CoreDataShop.LevelConfig.IdMd3SlicedSprite);
            if(SplashDevMenu.isLogDebugInfo) Debug.Log("LevelInitial.Awake : IdMd3Sprite: id " + CoreDataShop.LevelConfig.IdMd3Sprite);
            if(SplashDevMenu.isLogDebugInfo) Debug.Log("LevelInitial.Awake : IdSkyObjectSprite: id " + CoreDataShop.LevelConfig.IdSkyObjectSprite);
            if(SplashDevMenu.isLogDebugInfo) Debug.Log("LevelInitial.Awake : IdSkySlicedSprite: id " + CoreDataShop.LevelConfig.IdSkySlicedSprite);

            LevelName currentLevel = (LevelName)CoreData.CurrentLevel.levelID;

            if(SplashDevMenu.isLogDebugInfo) Debug.Log("LevelInitial.Awake : name " + currentLevel);

            if(SplashDevMenu.isLogDebugInfo) Debug.Log("LevelInitial.Awake : LevelTopPosition " + Config.LevelTopPosition);
            if(SplashDevMenu.isLogDebugInfo) Debug.Log("LevelInitial.Awake : LevelBottomPosition " + Config.LevelBottomPosition);

            // The level config's top and bottom positions become the altitude limits used by
            // CarBlackBox.
            CarBlackBox.TopCriticalAltitude = Config.LevelTopPosition;
            CarBlackBox.BottomCriticalAltitude = Config.LevelBottomPosition;

            // Gravity is picked in priority order. The default 9.8 is overridden by the level's
            // entry in AllLevelsInfo if one exists, and a Tournament level then overrides both
            // with the tournament data's value.
            float gravity = DEFAULT_GRAVITATION;

            if(CoreDataShop.AllLevelsInfo.ContainsKey(currentLevel))
            {
                gravity = CoreDataShop.AllLevelsInfo[currentLevel].GravityForce;
            }
            if(currentLevel == LevelName.Tournament)
            {
                gravity = CoreDataSocial.Tournament.tournamentData.Gravity;
            }
            if(SplashDevMenu.isLogDebugInfo) Debug.Log("LevelInitial.Awake : gravity " + gravity);

            // Unity's 2D gravity points down the y axis, so a strength of 9.8 becomes the vector
            // (0, -9.8).
            Physics2D.gravity = new Vector2(0, -1 * gravity);

            if(SplashDevMenu.isLogDebugInfo) Debug.Log("LevelInitial.Awake : send event LevelMapWasInit(this);");
            // Fires before wasInit is set, so a subscriber that checks WasInit during this call
            // still sees false.
            LevelMapWasInit(this);

            wasInit = true;

            // On the first race (TotalRaceCount equal to 1) the cross-fade element is switched off
            // instead of playing the fade-in.
            if(CoreData.MainData.TotalRaceCount == 1)
            {
                SceneSwitcher.TurnOffCrossFadeElement();
            }
            else
            {
                SceneSwitcher.StartFadeInAnimation();
            }
        }

        private void OnDestroy()
        {
            levelInitial = null;
        }

        /// <summary>
        /// Disabling also clears the static instance, so Instance and WasInit report nothing while
        /// the object is inactive.
        /// </summary>
        private void OnDisable()
        {
            levelInitial = null;
        }
    }
}
