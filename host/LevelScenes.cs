using System;
using RC;
using RC.Level;
using RC.Trigger;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The additive level scenes the game modes load: "Lvl_" + a planet's level id, the challenge
    /// scenes "Day_1".."Day_160" (16 challenge tiers of ChallengeData.LEVELS_IN_TIER levels; the
    /// challenge modes count them by probing the names) and "Tourney_1". Each is the same plain
    /// track: flat static ground whose top is just under the build grid's lowest row (the rover is
    /// built where its grid cells are), a checkpoint, a battery with its indication region and the
    /// finish flag; the level's LevelInitial and LevelConfig (altitude limits) on the root. The
    /// tournament's track has no flag: its result is the distance driven.
    /// </summary>
    public static class LevelScenes
    {
        public const int DayLevels = 16 * 10;
        public const float GroundTop = -2.2f;
        public const float StartEdge = -40f;
        public const float CheckPointX = 40f;
        public const float BatteryX = 70f;
        /// <summary>The flag's x: the level is half as many metres long (FinishFlag.Start).</summary>
        public const float FinishX = 100f;

        /// <summary>The resolver registered with SceneManager: the builder of a level scene, or null.</summary>
        public static Action Resolve(string name)
        {
            int cut = name.IndexOf('_'), n;
            if (cut < 0 || !int.TryParse(name.Substring(cut + 1), out n) || n <= 0)
            {
                return null;
            }
            bool known = name.StartsWith("Lvl_", StringComparison.Ordinal) && Enum.IsDefined(typeof(Level.LevelName), n) && n != (int)Level.LevelName.Tournament
                || name.StartsWith("Day_", StringComparison.Ordinal) && n <= DayLevels
                || name == "Tourney_1";
            return known ? () => Track(name != "Tourney_1") : (Action)null;
        }

        private static void Track(bool finishFlag)
        {
            GameObject root = Build.Object("Level");
            LevelConfig config = root.AddComponent<LevelConfig>();
            Build.Set(root.AddComponent<LevelInitial>(), "config", config);

            BoxCollider2D ground = Build.Add<BoxCollider2D>("Ground", root.transform);
            float length = FinishX + 60f - StartEdge;
            ground.size = new Vector2(length, 10f);
            ground.transform.position = new Vector3(StartEdge + length / 2f, GroundTop - 5f, 0f);

            // A rover restarted here is rebuilt at its build height, CheckPointX further on.
            CheckPoint checkPoint = Trigger<CheckPoint>("CheckPoint", root.transform, CheckPointX);
            Build.Set(checkPoint, "roverOffset", new Vector3(0f, -checkPoint.transform.position.y, 0f));

            BaseLoot battery = Trigger<BaseLoot>("Battery", root.transform, BatteryX);
            battery.lootType = BaseLoot.LootType.Battary;
            battery.GetComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
            battery.transform.position = new Vector3(BatteryX, GroundTop + 0.8f, 0f);
            Build.Set(battery, "glow", Build.Add<tk2dSprite>("Glow", battery.transform));
            BatteryIndicationRegion region = Trigger<BatteryIndicationRegion>("IndicationRegion", battery.transform, BatteryX);
            region.gameObject.layer = 12;
            region.GetComponent<BoxCollider2D>().size = new Vector2(60f, 40f);
            region.transform.position = new Vector3(BatteryX - 30f, GroundTop, 0f);

            if (!finishFlag)
            {
                return;
            }
            FinishFlag flag = Trigger<FinishFlag>("FinishFlag", root.transform, FinishX);
            PointerFinishAnimationController pointer = Build.Add<PointerFinishAnimationController>("FinishPointer", flag.transform);
            Build.Set(pointer, "screenAppSpriteAnimator", Build.Add<tk2dSpriteAnimator>("Screen", pointer.transform),
                "lightLampSpriteAnimator", Build.Add<tk2dSpriteAnimator>("Lamp", pointer.transform));
            Build.Set(flag, "pointerFinishAnimationController", pointer);
        }

        /// <summary>A script on a tall trigger standing on the ground at x.</summary>
        private static T Trigger<T>(string name, Transform parent, float x) where T : Component
        {
            T script = Build.Add<T>(name, parent);
            BoxCollider2D box = script.gameObject.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(1f, 30f);
            script.transform.position = new Vector3(x, GroundTop + 15f, 0f);
            return script;
        }
    }
}
