/*
 * Builds the main menu's row of tiles from infoOfButtos, a list kept sorted by Position so that an
 * entry's list index is also the index of its plane. Before generation the list gains the
 * tournament tile when the player's level unlocks it and the special event tile while that event
 * is active; after generation all planes start hidden. Tiles added later while the menu is active
 * are queued on stackToOpen and slid in one at a time by openAllNewPlanes. While the event tile is
 * shown and its countdown runs, Update refreshes its info text about once per second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RC;
using RC.Level;
using RC.UI;
using UnityEngine;

namespace RC2
{
    public partial class MainMenuPlaneGenerator : PlaneGenerator<MainMenuPlane>
    {
        [Header("MainMenuPlaneGenerator")]
        [SerializeField]
        private Page page;

        [Header("Configure of animations")]
        [SerializeField]
        private float startPauseTime;
        [SerializeField]
        private float intervalTime;

        [SerializeField]
        private GameObject xmasLogo;

        /// <summary>
        /// Assigned in preGenerationInitialize; Instance resolves it through RC2Utill.GetInstance.
        /// </summary>
        private static MainMenuPlaneGenerator _instance;

        /// <summary>
        /// Plane currently showing the special event entry; cleared on each re-sort and set again
        /// in setContentOfPlane.
        /// </summary>
        private MainMenuPlane specialEventPlane;

        /// <summary>
        /// Seconds accumulated since the last countdown refresh.
        /// </summary>
        private float realTime;
        private bool updateTimer;

        /// <summary>
        /// Static, so the scroll position survives when this generator is recreated.
        /// </summary>
        private static float oldScollPosition = 0;

        private bool isOpening;
        private bool isClosing;

        /// <summary>
        /// Static instances: the membership tests and the comparison in setContentOfPlane rely on
        /// reference identity, since InfoOfPlane does not override Equals. Position 3 places this
        /// tile between Challenges and Trophies.
        /// </summary>
        private static InfoOfPlane tournamentPlane = new InfoOfPlane()
        {
            NameOfGame = "Tournaments",
            SpriteName = "background_tournaments",
            TextСontourColor = 0x002B8C,
            TextGradientColor = 0xC4E6FA,
            OnClick = () => PageController.MoveToPageFunc(Pages.Instance.TournamentsType),
            Position = 3,
        };

        /// <summary>
        /// Position -1 sorts this tile before every other entry; its click does nothing unless the
        /// event is still active at click time.
        /// </summary>
        private static InfoOfPlane specialEventInfoOfButton = new InfoOfPlane()
        {
            NameOfGame = "Christmas\nevent",
            SpriteName = "background_xmas",
            TextСontourColor = 0x002B8C,
            TextGradientColor = 0xC4E6FA,
            OnClick = () =>
            {
                if (CoreData.EventActive("Xmas2016"))
                {
                    PageController.MoveToPageFunc(Pages.Instance.XmasEvent);
                }
            },
            Position = -1
        };

        /// <summary>
        /// Per-instance base list, sorted later by updateInfoOfButtos. With both extra tiles the
        /// order becomes event, Planets, Challenges, Tournaments, Trophies, Minigames, giving six
        /// planes.
        /// </summary>
        private List<InfoOfPlane> infoOfButtos = new List<InfoOfPlane>()
        {
            new InfoOfPlane()
            {
                NameOfGame = "Planets",
                SpriteName = "background_expeditions",
                TextСontourColor = 0xA60600,
                TextGradientColor = 0xFFDCD4,
                OnClick = ()=> PageController.MoveToPageFunc(Pages.Instance.PlayMenu),
                Position = 0,
            },
            new InfoOfPlane()
            {
                NameOfGame = "Challenges",
                SpriteName = "background_challenges",
                TextСontourColor = 0x991111,
                TextGradientColor = 0xFFF9EC,
                OnClick =
                    () => PageController.MoveToPageFunc(Pages.Instance.TiersOfChallengesMenu),
                Position = 1,
            },
            new InfoOfPlane()
            {
                NameOfGame = "Trophies",
                SpriteName = "background_trophy",
                TextСontourColor = 0x002557,
                TextGradientColor = 0xDFFFFF,
                OnClick = () => PageController.MoveToPageFunc(Pages.Instance.TrophyMenu),
                Position = 4,
            },
            new InfoOfPlane()
            {
                NameOfGame = "Minigames",
                SpriteName = "background_minigames",
                TextСontourColor = 0x2B0358,
                TextGradientColor = 0xEDD6FF,
                OnClick = () => PageController.MoveToPageFunc(Pages.Instance.MiniGamesRoulette),
                Position = 5,
            }
        };

        /// <summary>
        /// Tiles waiting to slide in; being a stack, several queued at once open in reverse order
        /// of arrival.
        /// </summary>
        private Stack<InfoOfPlane> stackToOpen;
        private bool isNewPlaneOpening;

        public MainMenuPlaneGenerator()
        {
            // Created in the constructor so addInfoOfPlane can push before any Unity callback has
            // run.
            stackToOpen = new Stack<InfoOfPlane>();
        }

        public static MainMenuPlaneGenerator Instance
        {
            get
            {
                return RC2Utill.GetInstance(ref _instance);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (MainMenuController.Instance != null) {
                MainMenuController.Instance.ShowOffers();
            }

            onEnableSpecialEvent();

            xmasLogo.SetActive(CoreDataShop.Xmas2016EventItem.IsActive);
        }

        private void Update()
        {
            if (!updateTimer)
                return;

            // Keeps the fractional remainder: 0.98 plus a 0.05 frame gives 1.03, the next frame
            // refreshes and leaves 0.03, so refreshes stay about a second apart; the refresh frame
            // adds no deltaTime.
            if (realTime >= 1)
            {
                updateRealTimeLeft();
                realTime--;
            }
            else
                realTime += Time.deltaTime;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        protected override void preGenerationInitialize()
        {
            if (GameModeTournament.IsEnable && CoreDataShop.AllLevelsInfo.ContainsKey(Level.LevelName.Tournament))
            {
                int level = ExperienceManager.Level;
                int tournamentLevelUnlock = CoreDataShop.AllLevelsInfo[Level.LevelName.Tournament].UserLevelUnlocked;

                // Runs before generation (no planes yet), so the tile joins the list directly,
                // without the slide animation.
                if (level >= tournamentLevelUnlock)
                    infoOfButtos.Add(tournamentPlane);
            }

            updateSpecialEvent();
            updateInfoOfButtos();

            // By this point the list is complete and sorted, so numberOfPlanes read below is
            // final.
            _instance = this;
            page.OnComeInStart = comeInThisPageStart;
            page.OnComeInEnd = comeInThisPageEnd;
            page.OnGoOutStart = Close;

            // Three or fewer tiles show no page dots; otherwise one dot per tile, e.g. six tiles
            // give six.
            numberOfDotPage = numberOfPlanes <= 3 ? 0 : numberOfPlanes;

            // Screen width minus the content offset on both sides, e.g. 10 units with an offset of
            // 1 leaves 8.
            visibleAreaLength = CameraConfig.ScreenWidthPerUnits - 2 * contentOffset.transform.localPosition.x;

            var old = oldScollPosition;

            // Hands in the saved position and a setter that writes later positions back to the
            // static field.
            saveScrollPosition(old, x => oldScollPosition = x);

            updateInfoOfButtos();
        }

        protected override void postGenerationInitialize()
        {
            for (int i = 0; i < planes.Count; i++)
            {
                // Every tile starts hidden; showing them is left to Open.
                planes[i].gameObject.SetActive(false);
            }
        }

        protected override void setContentOfPlane(MainMenuPlane plane, int index)
        {
            // Valid only while the list is sorted, since index is the plane's slot in the row.
            var info = infoOfButtos[index];

            plane.SetContent(info.NameOfGame,
                info.SpriteName,
                ColorPresets.HexColor(info.TextСontourColor),
                ColorPresets.HexColor(info.TextGradientColor),
                info.OnClick
            );

            plane.SetInfoText(info.Info);

            // Reference comparison picks out the event tile; its countdown is shown at once when
            // the timer runs, else the info line is cleared.
            if (info == specialEventInfoOfButton)
            {
                specialEventPlane = plane;

                if (updateTimer)
                    updateRealTimeLeft();
                else
                    specialEventPlane.SetInfoText(string.Empty);
            }
        }

        private void addInfoOfPlane(InfoOfPlane info)
        {
            // Duplicates are ignored.
            if (infoOfButtos.Contains(info))
                return;

            // While the menu is inactive the entry is simply inserted and sorted, with no
            // animation.
            if (!gameObject.activeInHierarchy)
            {
                infoOfButtos.Add(info);
                updateInfoOfButtos();
                return;
            }

            stackToOpen.Push(info);

            // Only one openAllNewPlanes coroutine runs at a time; a running one also drains
            // entries pushed while it waits.
            if (isOpening || isNewPlaneOpening)
                return;

            StartCoroutine(openAllNewPlanes());
        }

        private void removInfoOfPlane(InfoOfPlane info)
        {
            // Removal is immediate, with no animation.
            if (infoOfButtos.Contains(info))
                infoOfButtos.Remove(info);

            updateInfoOfButtos();
        }

        private void updateInfoOfButtos()
        {
            // A re-sort can move the event entry to another index, so its plane reference is
            // dropped until setContentOfPlane sets it again.
            specialEventPlane = null;
            infoOfButtos.Sort((x, y) => x.Position.CompareTo(y.Position));
            numberOfPlanes = infoOfButtos.Count;
        }

        private void openNewPlane(InfoOfPlane info, float duration = 0.3f)
        {
            if (!infoOfButtos.Contains(info))
            {
                infoOfButtos.Add(info);
            }
            updateInfoOfButtos();

            // Requires planes to hold an element at this index.
            int index = infoOfButtos.IndexOf(info);

            // The tile at the new index is hidden and handed to OnEnter.
            MainMenuPlane plane = planes[index];
            plane.gameObject.SetActive(false);
            plane.OnEnter();

            for (int i = index + 1; i < planes.Count; i++)
            {
                plane = planes[i];
                // Each later tile is placed one slot to the left and tweened to its own slot, so
                // the row slides right to make room; inserting at index 0 moves plane 2 from x = w
                // to x = 2w over the duration.
                plane.transform.localPosition = new Vector3(plane.TotalWidth * (i - 1), 0, 0);
                plane.transform.DOLocalMoveX(plane.TotalWidth * i, duration);
            }
        }

        private IEnumerator openAllNewPlanes(float duration = 0.3f)
        {
            isNewPlaneOpening = true;

            while (stackToOpen.Count != 0)
            {
                openNewPlane(stackToOpen.Pop(), duration);

                // Waiting the tween duration keeps each insertion from starting before the
                // previous slide ends.
                yield return new WaitForSeconds(duration);
            }

            isNewPlaneOpening = false;
        }

        private void onEnableSpecialEvent()
        {
            CoreData.FindSpecialEvent();

            // True once the event is among the completed ones; then there is no tile and no
            // countdown, and the countdown also needs NTP.IsOk.
            var inEvent = CoreData.CompletedSpecialEvents.Contains("Xmas2016");
            var isOnButtons = infoOfButtos.Contains(specialEventInfoOfButton);

            updateTimer = !inEvent && NTP.IsOk;

            // Acts only when the tile's presence disagrees with the event being uncompleted: a
            // completed event removes it, an uncompleted one adds it.
            if (!inEvent != isOnButtons)
                if (isOnButtons)
                    removInfoOfPlane(specialEventInfoOfButton);
                else
                    addInfoOfPlane(specialEventInfoOfButton);

            if (specialEventPlane != null)
            {
                if (updateTimer)
                    updateRealTimeLeft();
                else
                    specialEventPlane.SetInfoText(string.Empty);
            }
        }

        private void updateSpecialEvent()
        {
            if (CoreData.EventActive("Xmas2016"))
            {
                if (!infoOfButtos.Contains(specialEventInfoOfButton))
                    infoOfButtos.Add(specialEventInfoOfButton);
            }
            else
            {
                if (infoOfButtos.Contains(specialEventInfoOfButton))
                    infoOfButtos.Remove(specialEventInfoOfButton);
            }
        }

        private void updateRealTimeLeft()
        {
            if (specialEventPlane == null)
                return;

            if (CoreDataShop.Xmas2016EventItem.IsActive)
            {
                float left;
                // Difference between the event end and NTP's current time, e.g. one hour left
                // gives 3600 seconds.
                var time = CoreDataShop.Xmas2016EventItem.EndTime - NTP.Instance.DateNow;
                left = (float)time.TotalSeconds;

                // Once the end passes, the text is cleared, the event lookup is rerun and the
                // timer stops, so Update no longer calls here.
                if (left <= 0)
                {
                    specialEventPlane.SetInfoText(string.Empty);

                    CoreData.FindSpecialEvent();

                    updateTimer = false;

                    return;
                }

                specialEventPlane.SetInfoText(TextPresets.Get(TextPresets.EndIn) + TextFormatter.FormatTimeHhmmss(left));
            }
            else
            {
                // Before the event starts, counts down to its start instead; reaching it also
                // shows the event offer.
                float left = (float)(CoreDataShop.Xmas2016EventItem.StartTime - NTP.Instance.DateNow).TotalSeconds;

                if (left <= 0)
                {
                    specialEventPlane.SetInfoText(string.Empty);

                    CoreData.FindSpecialEvent();

                    RC.UI.XmasEventOffer.ShowXmasEventOffer();

                    updateTimer = false;

                    return;
                }

                // The start prefix gets an explicit colon; the end prefix in the other branch does
                // not.
                specialEventPlane.SetInfoText(TextPresets.Get(TextPresets.StartIn) + ":" + TextFormatter.FormatTimeHhmmss(left));
            }
        }

        public void Open()
        {
            StartCoroutine(open());
        }

        public void Close()
        {
            isClosing = true;

            // The loop also tests isClosing, so an OnExit that clears it stops the remaining
            // exits.
            for (int i = 0; i < planes.Count && isClosing; i++)
            {
                planes[i].OnExit();
            }

            isClosing = false;
        }

        private void comeInThisPageStart()
        {
            // Shows both controllers for this page, then opens the tiles.
            BarController.Show(this);
            KTplayButtonController.Show(this);
            Open();
        }

        private void comeInThisPageEnd()
        {
        }
    }

    /// <summary>
    /// Data for one tile. Colors are integers converted by ColorPresets.HexColor, Position is the
    /// sort key, and a null Info shows as empty text.
    /// </summary>
    class InfoOfPlane
    {
        public string NameOfGame;
        public string Info;
        public string SpriteName;
        public int TextСontourColor;
        public int TextGradientColor;
        public Action OnClick;
        public int Position;
    }
}
