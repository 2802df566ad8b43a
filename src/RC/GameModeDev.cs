/*
 * Provides a developer game mode that borrows the Moon mode's challenge data, offers every shop
 * part at a count of 100 and loads the numbered day scene additively. Saving, start, finish and
 * all the mission-view hooks have empty bodies, and a click on the level-end screen sets the
 * restart state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static RC.CoreData;
using RC.DataItem;
using RC.RoverPart;
using RC.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RC
{
    public class GameModeDev : GameModeChallenges
    {
        /// <summary>
        /// Assigned lazily on first read rather than in init, and Data routes through this getter,
        /// so any access through Data also sets data.
        /// </summary>
        public override ChallengeData ChallengeData
        {
            get
            {
                if(challengeData == null)
                {
                    challengeData = GameModes.Moon.ChallengeData;
                    data = challengeData;
                }
                return challengeData;
            }
        }

        public override GameMode.IDataOfGameMode Data
        {
            get { return ChallengeData; }
        }

        protected override void init()
        {
            id = GameModeId.Dev;
            savable = false;
        }

        public override Dictionary<CoreDataShop.PartType, int> InitPartBtn()
        {
            // The mass indicator is hidden, then every part of every group is added with a count
            // of 100; Add throws if one part appears in two groups.
            GameMode.Instance.RoverMassIndicator.gameObject.SetActive(false);

            Dictionary<CoreDataShop.PartType, int> all = new Dictionary<CoreDataShop.PartType, int>();

            foreach (var item in GamePartData.AllParts)
            {
                foreach (var p in item.Value)
                {
                    all.Add(p, 100);
                }
            }
            return all;
        }

        public override void SaveConstructionZone(RC.DataItem.PartSlot[,] constructionZoneGM, RC.DataItem.PartSlot a = null)
        {
        }

        private Coroutine coroutineForSaveConstructionZone;

        private IEnumerator saveConstructionZone(RC.DataItem.PartSlot[,] constructionZoneGM)
        {
            yield return new WaitForSeconds(1);
        }

        /// <summary>
        /// The follow-up save call reaches the empty override, so the zone is set up but not
        /// stored.
        /// </summary>
        public override void InitConstructionZone(RC.DataItem.PartSlot[,] constructionZoneGM, System.Action<RC.DataItem.PartSlot> slotWasUpdated)
        {
            base.InitConstructionZone(constructionZoneGM, slotWasUpdated);
            SaveConstructionZone(constructionZoneGM, null);
        }


        public override void StartGame() { }
        public override void Finish() { }

        public override AsyncOperation LoadLevel()
        {
            // The scene name is built from ChallengeId, so ChallengeId 5 loads Day_5, added on top
            // of the scenes already open.
            return SceneManager.LoadSceneAsync("Day_"+ChallengeId, LoadSceneMode.Additive);
        }

        public override void ChallengeMissionOnDisable() { }
        public override void ChallengeMissionOnEnable() { }
        public override void ChallengeMissionUpdate() { }

        public override void SplashLevelEnded_Click()
        {
            CoreData.gameState = GameState.restart;
        }
    }
}
