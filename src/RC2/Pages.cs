/*
 * A registry that maps each Id value, and its enum name, to a Page set in the inspector. OnEnable
 * registers every page field under its id and also under id.ToString(). It writes the id back into
 * the page, so each page knows its own id. The static Get overloads look pages up through the
 * lazily found instance and return null for anything unregistered, including None.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RC2
{
    [AddComponentMenu("RC2/Pages")]
    public class Pages : MonoBehaviour
    {
        public enum Id
        {
            None,
            MainMenu,
            /// <summary>
            /// Values are fixed by order, and the name lookup uses these enum names.
            /// </summary>
            PlayMenu,
            TiersOfChallengesMenu,
            TournamentsType,
            TournamentsLauncher,
            TrophyMenu,
            Settings,
            MiniGamesRoulette,
            XmasEvent,
            XmasCollection,
            MiniGamesLottery,
            MiniGamesLotteryCollection,
            PlanetLeaderboard,
        }

        private static Pages _instance;

        [SerializeField] public Page MainMenu;
        [SerializeField] public Page PlayMenu;
        [SerializeField] public Page TiersOfChallengesMenu;
        [SerializeField] public Page TournamentsType;
        [SerializeField] public Page TournamentsLauncher;
        [SerializeField] public Page TrophyMenu;
        [SerializeField] public Page Settings;
        [SerializeField] public Page MiniGamesRoulette;
        [SerializeField] public Page XmasEvent;
        [SerializeField] public Page XmasCollection;
        [SerializeField] public Page Lottery;
        [SerializeField] public Page LotteryCollection;
        [SerializeField] public Page PlanetLeaderboard;

        Dictionary<Id, Page> idToPage = new Dictionary<Id, Page>();
        Dictionary<string, Page> nameToPage = new Dictionary<string, Page>();

        /// <summary>
        /// Found in the scene on first use; if no Pages component exists, Get throws on the null
        /// instance.
        /// </summary>
        public static Pages Instance
        {
            get
            {
                if (_instance == null) { _instance = FindObjectOfType<Pages>(); }
                return _instance;
            }
        }

        void OnEnable()
        {
            add(Id.MainMenu, MainMenu);
            add(Id.PlayMenu, PlayMenu);
            add(Id.TiersOfChallengesMenu, TiersOfChallengesMenu);
            add(Id.TournamentsType, TournamentsType);
            add(Id.TournamentsLauncher, TournamentsLauncher);
            add(Id.TrophyMenu, TrophyMenu);
            add(Id.Settings, Settings);
            add(Id.MiniGamesRoulette, MiniGamesRoulette);
            add(Id.XmasEvent, XmasEvent);
            add(Id.XmasCollection, XmasCollection);
            // Field names and enum names differ here: the Lottery field is stored under the name
            // MiniGamesLottery, and LotteryCollection under MiniGamesLotteryCollection.
            add(Id.MiniGamesLottery, Lottery);
            add(Id.MiniGamesLotteryCollection, LotteryCollection);
            add(Id.PlanetLeaderboard, PlanetLeaderboard);

        }

        public static Page Get(Id id)
        {
            Pages pages = Instance;
            if (pages.idToPage.ContainsKey(id))
            {
                return pages.idToPage[id];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The name must match the enum name exactly, as Id.ToString() produces it, for example
        /// "PlanetLeaderboard".
        /// </summary>
        public static Page Get(string name)
        {
            Pages pages = Instance;
            if (pages.nameToPage.ContainsKey(name))
            {
                return pages.nameToPage[name];
            }
            else
            {
                return null;
            }
        }

        private void add(Id id, Page page)
        {
            // Dictionary.Add throws on a key that is already present, so each id may be registered
            // only once. Every page field must be assigned, or setting PageId throws.
            idToPage.Add(id, page);
            nameToPage.Add(id.ToString(), page);
            page.PageId = id;
        }
    }
}
