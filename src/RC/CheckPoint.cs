using UnityEngine;
using RC.CarElement;

namespace RC
{
    /// <summary>
    /// A trigger on the track. The first working rover part to pass it during the run takes it:
    /// the run state and the rover's working parts are kept, so a failed run can restart here.
    /// </summary>
    public class CheckPoint : MonoBehaviour
    {
        public delegate void CheckPointAction(CheckPoint cp);

        /// <summary>
        /// The checkpoint taken last in the loaded level; null until one is taken.
        /// </summary>
        public static CheckPoint LastTakenCheckpoint;

        public CheckpointSettings checkpointSettings = new CheckpointSettings();

        /// <summary>
        /// Restarts from this checkpoint so far.
        /// </summary>
        public int countOfTry;

        [SerializeField] private int priceInCrystals = 5;
        [SerializeField] private int freeTries = 1;
        [SerializeField] private Vector3 roverOffset = Vector3.zero;

        private bool wasTaken;

        /// <summary>
        /// Added to the build-grid positions when the rover is rebuilt here.
        /// </summary>
        public Vector3 RoverStartPosition()
        {
            return new Vector3(transform.position.x, transform.position.y, 0f) + roverOffset;
        }

        /// <summary>
        /// The first restarts are free, later ones cost crystals.
        /// </summary>
        public int PriceInCrystalsOfCheckpoint()
        {
            return countOfTry < freeTries ? 0 : priceInCrystals;
        }

        private void OnDestroy()
        {
            if (LastTakenCheckpoint == this)
                LastTakenCheckpoint = null;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (wasTaken || CoreData.gameState != CoreData.GameState.gameRuning || CoreData.CurrentLevel == null)
                return;
            Part part = other.GetComponentInParent<Part>();
            if (part == null || !part.Properties.SpecialPhysics.PartIsEnable)
                return;

            wasTaken = true;
            saveRunState();
            RoverImpact.SaveCheckPointState();
            LastTakenCheckpoint = this;
            AudioManager.PlayFx(AudioManager.ClipNameID.Loot_checkpoint);
            CoreData.gameMode.OnGetCheckPoint();
        }

        private void saveRunState()
        {
            var level = CoreData.CurrentLevel;

            // The split time of this checkpoint; the list is set again to raise its change event.
            var timePoints = level.RealTimePoint;
            timePoints.Add(GlobalTimeCounter.GetTimeOfStopwatch("LevelStopwatch"));
            level.RealTimePoint = timePoints;

            var s = checkpointSettings;
            s.lastTimePointIndex = timePoints.Count;
            s.energy = level.energy;
            s.energyLimit = level.energyLimit;
            s.energyRealLimit = level.energyRealLimit;
            s.mileage = level.mileage;
            s.totalDistanceTravelled = level.totalDistanceTravelled;
            s.progress = level.progress;
            s.recordMileage = level.recordMileage;
            if (GameController.Instance != null)
                s.oldRecordMileage = GameController.Instance.oldRecordMileage;
            s.turboIsActivated = level.turboIsActivated;
            s.anyPartWasBroken = level.anyPartWasBroken;
            s.alreadyActiveVideo = level.alreadyActiveVideo;
            s.cabinRoofIsAlive = RoofJoint.EnableRoofJoint;
        }
    }
}
