/*
 * Holds scene references for the mission view and switches which group of mission objects is
 * visible. Awake collects eight object groups into a table indexed by the OBJECT_FOR constants,
 * and SwitchObjectsTo hides all groups before showing one. The enable, update and disable
 * callbacks forward to whatever game mode CoreData currently holds.
 */
using UnityEngine;

namespace RC
{
    public class GameModeManager : MonoBehaviour
    {
        public GameObject RoverDataModel;

        public GameObject BuildAreaUIView;

        public UIProgressBar RoverMassIndicator;

        public ChallengeMissionStruct ChallengeMission;

        public MessageBooble NewRecordMessageBooble;

        public MessageBooble ContructorMessageBooble;

        /// <summary>
        /// Serializable so the object arrays and text meshes can be assigned in the inspector; the
        /// eight arrays are the groups that SwitchObjectsTo toggles.
        /// </summary>
        [System.Serializable]
        public struct ChallengeMissionStruct
        {
            public GameObject[] ObjectForTurnOff;
            public GameObject[] ObjectForSpecialEvent;
            public GameObject[] ObjectForTournament;
            public GameObject[] ObjectForDaily;
            public GameObject[] ObjectForComets;
            public GameObject[] ObjectForAsteroids;
            public GameObject[] ObjectForGTournamentRover;
            public GameObject[] ObjectForGTournamentParts;

            public ShadowTextMesh RewardMesh;
            public tk2dBaseSprite RewardIcon;
            public ShadowTextMesh TaskMesh;
            public ShadowTextMesh DayMesh;
            public BoxCollider LockConstructZoneCollider;
            public LivesBar LivesBarOfUICarControls;
            public LivesBar LivesBarOfUIElement;
        }

        /// <summary>
        /// These are indices into objectsToHide, and each one must match the slot that Awake
        /// assigns its group to.
        /// </summary>
        public const int OBJECT_FOR_TURN_OFF = 0;

        public const int OBJECT_FOR_SPECIAL_EVENT = 1;

        public const int OBJECT_FOR_TOURNAMENT = 2;

        public const int OBJECT_FOR_DAILY = 3;

        public const int OBJECT_FOR_COMETS = 4;

        public const int OBJECT_FOR_ASTEROIDS = 5;

        public const int OBJECT_FOR_GTOURNAMENT_ROVER = 6;

        public const int OBJECT_FOR_GTOURNAMENT_PARTS = 7;

        private GameObject[][] objectsToHide;

        void Awake()
        {
            // Array references are copied at Awake, so a group array replaced in ChallengeMission
            // later is not seen; SwitchObjectsTo depends on this table already existing.
            objectsToHide = new GameObject[8][];
            objectsToHide[0] = ChallengeMission.ObjectForTurnOff;
            objectsToHide[1] = ChallengeMission.ObjectForSpecialEvent;
            objectsToHide[2] = ChallengeMission.ObjectForTournament;
            objectsToHide[3] = ChallengeMission.ObjectForDaily;
            objectsToHide[4] = ChallengeMission.ObjectForComets;
            objectsToHide[5] = ChallengeMission.ObjectForAsteroids;
            objectsToHide[6] = ChallengeMission.ObjectForGTournamentRover;
            objectsToHide[7] = ChallengeMission.ObjectForGTournamentParts;
        }

        // The mode's mission view follows this scene object: shown on enable, updated each
        // frame, restored on disable (see GameMode.ChallengeMissionOnEnable and its siblings).
        void OnEnable()
        {
            // CoreData.gameMode must be set before this object enables, or this call dereferences
            // null.
            CoreData.gameMode.ChallengeMissionOnEnable();
        }

        void Update()
        {
            CoreData.gameMode.ChallengeMissionUpdate();
        }

        void OnDisable()
        {
            CoreData.gameMode.ChallengeMissionOnDisable();
        }

        public void SwitchObjectsTo(int objectForSomething)
        {
            // Because everything is hidden first, an object listed in several groups ends up shown
            // whenever the chosen group contains it; a null group array would throw here.
            foreach (var items in objectsToHide)
            {
                foreach (var item in items)
                {
                    item.SetActive(false);
                }
            }

            // The index must be one of the constants 0 to 7; any other value throws after all
            // groups have already been hidden.
            foreach (var item in objectsToHide[objectForSomething])
            {
                item.SetActive(true);
            }
        }
    }
}
