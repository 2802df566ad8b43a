/*
 * Builds the scrollable menu of level planets from the shop's level data and animates them in when
 * the page opens. preGenerationInitialize keeps only Simple levels, adds or removes the event
 * level depending on whether its event is active, and sorts by menu position; the resulting list
 * drives the plane count and each plane's content. When the page comes in, bars are shown and the
 * open coroutine fades planes in one after another; when it goes out, only the visible planes play
 * their exit.
 */
using RC;
using RC.Level;
using RC.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RC2 {
    public class PlanetsPlaneGenerator : PlaneGenerator<PlanetsPlane> {
        [Header("PlayPlaneGenerator")]
        [SerializeField]
        private Page page;
        [SerializeField]
        private float startPauseTime;
        [SerializeField]
        private float intervalTime;
        [SerializeField]
        private float fastIntervalTime;
        [SerializeField]
        private LevelInfo specialEventLevelInfo;

        private static PlanetsPlaneGenerator _instance;


        /// <summary>
        /// Static, so the saved scroll offset outlives this instance and is restored when the menu
        /// is built again.
        /// </summary>
        private static float oldScollPosition;

        private List<LevelInfo> levelsInfo;

        public static PlanetsPlaneGenerator Instance {
            get { return RC2Utill.GetInstance(ref _instance); }
        }

        protected override void OnEnable() {
            base.OnEnable();
            // On the first enable the list does not exist yet, so the event check only runs on
            // later enables.
            if(preGenerationComplate)
                onEnableSpecialEvent();
        }

        protected override void preGenerationInitialize() {
            _instance = this;
            // A copy of the dictionary's values, so removing or sorting here leaves the shop data
            // unchanged.
            levelsInfo = new List<LevelInfo>(CoreDataShop.AllLevelsInfo.Values);
            // Only Simple levels appear as planets; the event level is added on its own before the
            // sort.
            levelsInfo.RemoveAll(notSimpleLevel);            
            updateSpecialEvent();
            levelsInfo.Sort((LevelInfo firstPair, LevelInfo nextPair) => {
                return firstPair.LevelPositionInMenu.CompareTo(nextPair.LevelPositionInMenu);
            });
            // Copies position and unlock state from the shop entry with the same name onto each
            // listed level.
            updateUserLevelUnlocked();
            numberOfPlanes = levelsInfo.Count;
            numberOfDotPage = levelsInfo.Count;
            // Usable width between the two side offsets, e.g. a 10-unit-wide screen with an offset
            // x of 1 gives 8.
            visibleAreaLength = CameraConfig.ScreenWidthPerUnits - (2 * contentOffset.transform.localPosition.x);
            // Passes in the last stored position along with a setter, so later scrolls write back
            // into the static field.
            saveScrollPosition(oldScollPosition, x => { oldScollPosition = x; });
        }

        protected override void postGenerationInitialize() {
            page.OnComeInStart = comeInThisPage;
            page.OnGoOutStart = Close;
            for(int i = 0; i < planes.Count; i++)
                planes[i].gameObject.SetActive(false);
            // Both bounds are inclusive; planes outside the visible range stay hidden.
            for(int visiblePlanes = scrollManager.LeftVisiblePlane; visiblePlanes <= scrollManager.RightVisiblePlane; visiblePlanes++)
                planes[visiblePlanes].gameObject.SetActive(true);

        }

        protected override void setContentOfPlane(PlanetsPlane plane, int index) {
            LevelInfo levelInfo = levelsInfo[index];
            // Names the GameObject after its level, which makes each plane identifiable in the
            // scene hierarchy.
            plane.name = levelInfo.LevelName.ToString();
            plane.SetContent(levelInfo);
        }

        private void updateUserLevelUnlocked() {
            foreach(LevelInfo levelInfo in levelsInfo) {
                if(CoreDataShop.AllLevelsInfo.ContainsKey(levelInfo.LevelName)) {
                    levelInfo.LevelPositionInMenu = CoreDataShop.AllLevelsInfo[levelInfo.LevelName].LevelPositionInMenu;
                    levelInfo.UserLevelUnlocked = CoreDataShop.AllLevelsInfo[levelInfo.LevelName].UserLevelUnlocked;
                }
            }
        }

        /// <summary>
        /// Changes the list and plane count only when the event's active state and the level's
        /// presence disagree.
        /// </summary>
        private void onEnableSpecialEvent() {
            bool specialEvenActive = CoreData.EventActive("Halloween2016");
            if(specialEventLevelInfo == null)
                return;

            bool contains = levelsInfo.Contains(specialEventLevelInfo);
            if(specialEvenActive != contains) {
                if(contains) {
                    levelsInfo.Remove(specialEventLevelInfo);
                } else {
                    levelsInfo.Add(specialEventLevelInfo);
                    levelsInfo.Sort((LevelInfo firstPair, LevelInfo nextPair) => {
                        return firstPair.LevelPositionInMenu.CompareTo(nextPair.LevelPositionInMenu);
                    });
                }
                numberOfPlanes = levelsInfo.Count;
            }
        }

        private void updateSpecialEvent() {
            if(specialEventLevelInfo == null)
                return;
            if(CoreData.EventActive("Halloween2016")) {
                if(!levelsInfo.Contains(specialEventLevelInfo))
                    levelsInfo.Add(specialEventLevelInfo);
            } else if(levelsInfo.Contains(specialEventLevelInfo))
                levelsInfo.Remove(specialEventLevelInfo);
        }

        public void Open() {
            StartCoroutine(open());
        }
        public void Close() {
            for(int visiblePlanes = scrollManager.LeftVisiblePlane; visiblePlanes <= scrollManager.RightVisiblePlane; visiblePlanes++)
                planes[visiblePlanes].OnExit();
        }

        /// <summary>
        /// Returns a new array, so callers cannot change this list's order or membership, though
        /// the LevelInfo objects themselves are shared.
        /// </summary>
        public LevelInfo[] GetLevelInfo() {
            LevelInfo[] levelsInfo = new LevelInfo[this.levelsInfo.Count];
            for(int i = 0; i < levelsInfo.Length; i++)
                levelsInfo[i] = this.levelsInfo[i];
            return levelsInfo;
        }

        private void comeInThisPage() {
            BarController.Show(this);
            KTplayButtonController.Show(this);
            Open();
        }

        private bool notSimpleLevel(LevelInfo levelInfo) {
            return levelInfo.LevelType != Level.LevelType.Simple;
        }

        /// <summary>
        /// Hides every plane, waits, then shows them in order. Planes before one left of the
        /// leftmost visible one appear at once via Reset; the next three animate in at
        /// intervalTime, and the rest follow at fastIntervalTime. For example, if LeftVisiblePlane
        /// is 4, planes 0 to 2 reset, planes 3 to 5 enter slowly, and 6 onward enter fast; if it is
        /// 0, Max clamps the start to 0.
        /// </summary>
        protected IEnumerator open() {
            foreach(BasePlane plane in planes)
                plane.gameObject.SetActive(false);         
            yield return new WaitForSeconds(startPauseTime);
            int leftVisiblePlanes = Mathf.Max(scrollManager.LeftVisiblePlane - 1, 0);
            int i = 0;
            for(; i < leftVisiblePlanes; i++) {
                PlanetsPlane plane = planes[i];
                plane.gameObject.SetActive(true);
                plane.Reset();
            }
            for(; i < planes.Count && (i - leftVisiblePlanes < 3); i++) {
                planes[i].gameObject.SetActive(true);
                planes[i].OnEnter();
                yield return new WaitForSeconds(intervalTime);
            }
            for(; i < planes.Count; i++) {
                planes[i].gameObject.SetActive(true);
                planes[i].OnEnter();
                yield return new WaitForSeconds(fastIntervalTime);
            }
        }

    }
}
