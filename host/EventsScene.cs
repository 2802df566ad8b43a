using RC;
using RC.UI;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// What the trophy, timer and game-event scripts need in the scenes: the alarm relay
    /// (AlarmListner) in each scene, so an alarm that goes off while the scene runs reaches its
    /// listeners; on the Game scene the level-up splash's open/close tween (its close click reads
    /// it) and the game-event info popup that the countdown button opens; the Xmas event's offers
    /// (its start, in both scenes; in the menu its end, the tokens offer and the gift splash); in the
    /// menu the daily schedule grid on the daily challenge offer, which fills it.
    /// </summary>
    public static class EventsScene
    {
        public const int ScheduleRows = 3;
        public const int ScheduleColumns = 10;

        public static void Alarms()
        {
            Build.Add<AlarmListner>("AlarmListner");
        }

        public static void Game(SplashController splashes)
        {
            if (splashes.splashLevelUp.GetComponent<DOEOpeningClosing>() == null)
            {
                splashes.splashLevelUp.gameObject.AddComponent<DOEOpeningClosing>();
            }
            splashes.splashGameEventInfo = MenuNewScene.Splash<SplashSpecialEventInfo>(splashes);
            splashes.xmasEventOffer = MenuNewScene.Splash<XmasEventOffer>(splashes);
        }

        /// <summary>
        /// The grid: a cell prefab (sliced frame, marker sprite, day label "Index", tap item), the
        /// cells' holder, the label root with its batcher, and the material holder it hides.
        /// </summary>
        public static void Menu(SplashController splashes)
        {
            splashes.xmasEventOffer = MenuNewScene.Splash<XmasEventOffer>(splashes);
            splashes.xmasIsOverOffer = MenuNewScene.Splash<XmasIsOverOffer>(splashes);
            splashes.getTokensOffer = MenuNewScene.Splash<GetTokensOffer>(splashes);
            splashes.splashGift = MenuNewScene.Splash<SplashGift>(splashes);
            ScheduleViewController schedule = Build.Add<ScheduleViewController>("Schedule", splashes.dailyChallengeOffer.transform);
            Transform labels = Build.Object("ScheduleLabels", schedule.transform).transform;
            labels.gameObject.AddComponent<tk2dStaticSpriteBatcher>();

            ScheduleCell cell = Engine.NewPrefab("ScheduleCell").AddComponent<ScheduleCell>();
            cell.gameObject.AddComponent<tk2dUIItem>();
            cell.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.54f, 0.54f, 0.1f);
            Build.Set(cell, "currentCellSprite", Build.Add<tk2dSlicedSprite>("Frame", cell.transform),
                "imageSprite", Build.Add<tk2dSprite>("Mark", cell.transform), "indexMesh", Build.Text("Index", cell.transform));

            Build.Set(schedule, "rowCount", ScheduleRows, "columnCount", ScheduleColumns, "scheduleCellPref", cell,
                "contentObj", Build.Object("ScheduleCells", schedule.transform).transform,
                "materialContentObj", Build.Object("ScheduleMaterial", schedule.transform).transform, "textMeshRoot", labels);
            Build.Set(splashes.dailyChallengeOffer, "schedule", schedule);
        }
    }
}
