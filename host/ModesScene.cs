using System.Collections.Generic;
using System.Linq;
using RC;
using RC.UI;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// What the game modes read in the Game scene: the mission panel of the challenge, Xmas and
    /// tournament modes (task, reward and day texts, the lives bars, the collider that locks the
    /// build grid) in the groups GameModeManager switches, the rover mass bar the challenge modes
    /// hide, the "no lives" message and the scene switcher that takes a finished mode back to the menu.
    /// </summary>
    public static class ModesScene
    {
        public static void Game(GameModeManager modes, Transform ui, Transform controls, SplashController splashes)
        {
            modes.RoverMassIndicator = Build.Fill(Build.Add<UIProgressBar>("RoverMassIndicator", ui));

            // One mission panel serves the challenge (group 3) and Xmas (group 1) modes; the
            // tournament (group 2) shows its own lives bar.
            GameObject mission = Build.Object("Mission", ui);
            GameObject tournament = Build.Object("TournamentMission", ui);
            GameModeManager.ChallengeMissionStruct m = modes.ChallengeMission;
            m.ObjectForSpecialEvent = new[] { mission };
            m.ObjectForDaily = new[] { mission };
            m.ObjectForTournament = new[] { tournament };
            m.TaskMesh = Shadow("TaskMesh", mission.transform);
            m.RewardMesh = Shadow("RewardMesh", mission.transform);
            m.DayMesh = Shadow("DayMesh", mission.transform);
            m.RewardIcon = Build.Add<tk2dSprite>("RewardIcon", mission.transform);
            m.LockConstructZoneCollider = Build.Add<BoxCollider>("LockConstructZone", mission.transform);
            m.LivesBarOfUIElement = Build.Fill(Build.Add<LivesBar>("Lives", mission.transform));
            m.LivesBarOfUICarControls = Build.Fill(Build.Add<LivesBar>("RaceLives", controls));
            modes.ChallengeMission = m;
            mission.SetActive(false);
            tournament.SetActive(false);

            MenuNewScene.Splash<NoDailyLivesMessage>(splashes);
            // The fade that every mode's end (back to the menu) goes through.
            Build.Fill(Build.Add<SceneSwitcher>("SceneSwitcher"), "mainCameraPosition");
        }

        /// <summary>
        /// The Xmas event page (its script is on the page, awake early, and hides it): six level
        /// buttons: the first in the scene, the others its copies (the pool), named Level1..Level6 by the script;
        /// and the gift box, which leads to the collection page.
        /// </summary>
        public static RC2.Page Xmas(RC2.Page page)
        {
            XmasLevel level = Build.Add<XmasLevel>("XmasLevel", page.transform);
            level.gameObject.AddComponent<tk2dUIItem>();
            level.gameObject.AddComponent<BoxCollider>();
            Build.Fill(level);
            Build.Fill(Build.Set(page.gameObject.AddComponent<XmasEvenetMenu>(), "page", page, "prefab", level));
            Box(page, RC2.Pages.Id.XmasCollection);
            return page;
        }

        /// <summary>
        /// The gift collection page (its script is on the page, awake at load so the boxes find
        /// it, and hides it): a slot for each of the event's parts (as many as can be owned) and
        /// cockpits, marked useful and rare as the collection's own lists say, five to a row; and
        /// the gift box, which opens the gift splash here.
        /// </summary>
        public static RC2.Page XmasCollection(RC2.Page page)
        {
            Transform container = Build.Object("container", page.transform).transform;
            global::XmasCollection collection = page.gameObject.AddComponent<global::XmasCollection>();
            int[] useful = (int[])Build.Get(collection, "usefulPartsWithRare");
            int[] common = (int[])Build.Get(collection, "usefulPartsWithoutRare");
            List<int> ids = CoreDataShop.Xmas2016Parts.Select(type => (int)type).Concat(CoreDataShop.Xmas2016Equipments).ToList();
            Transform row = null;
            for (int i = 0; i < ids.Count; i++)
            {
                row = i % 5 == 0 ? Build.Object("row", container).transform : row;
                XmasPartSlot slot = Build.Fill(Build.Add<XmasPartSlot>("Slot_" + ids[i], row));
                slot.id = ids[i];
                slot.type = i < CoreDataShop.Xmas2016Parts.Length ? XmasPartSlot.SlotType.Part : XmasPartSlot.SlotType.Equipments;
                slot.count = i < CoreDataShop.Xmas2016Parts.Length ? CoreDataShop.AllParts[(CoreDataShop.PartType)ids[i]].CountOfParts : 1;
                slot.isUseful = useful.Contains(ids[i]);
                slot.isRare = slot.isUseful && !common.Contains(ids[i]);
            }
            Build.Fill(Build.Set(collection, "page", page, "container", container));
            Box(page, RC2.Pages.Id.None);
            return page;
        }

        /// <summary>
        /// A gift box: its buy button, whose get and cost labels switch, the progress and info texts.
        /// </summary>
        private static XmasBox Box(RC2.Page page, RC2.Pages.Id target)
        {
            XmasBox box = Build.Add<XmasBox>("XmasBox", page.transform);
            GameObject container = Build.Object("buyBtnContainer", box.transform);
            tk2dUIItem button = Build.Item("buyBtn", container.transform);
            Transform switcher = Build.Object("switcher", button.transform).transform;
            Build.Set((RC2.ObjectSwitcher)Build.Get(box, "switcher"), "container", switcher);
            Build.Set(box, "buyBtnContainer", container, "buyBtn", button, "buyBtnGet", Shadow("buyBtnGet", switcher),
                "buyBtnConst", Build.Text("buyBtnConst", switcher, CoreDataShop.XMAS2016_TOKENS_BOX_PRICE.ToString()).transform, "targetPageId", target, "page", page);
            return Build.Fill(box);
        }

        private static ShadowTextMesh Shadow(string name, Transform parent)
        {
            return (ShadowTextMesh)Build.Part(typeof(ShadowTextMesh), name, parent);
        }
    }
}
