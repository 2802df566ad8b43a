using UnityEngine;

namespace RC.CarElement
{
    /// <summary>
    /// Base of the per-kind part behaviour (PartSPh*). PartPhysics forwards the control buttons
    /// here; while a drive flag is set, the matching special action runs every physics step.
    /// </summary>
    public abstract class PartSpecialPhysics : MonoBehaviour
    {
        private bool partIsEnable;
        private bool activeForward;
        private bool activeBack;
        private bool activeTurbo;
        private bool activeJet;
        private float spendFuelTimer;

        /// <summary>
        /// True while the part is built into the rover and connected to the cabin. Only a change
        /// calls MakePartEnable or MakePartDisable.
        /// </summary>
        public bool PartIsEnable
        {
            get { return partIsEnable; }
            set
            {
                if (partIsEnable == value)
                    return;
                partIsEnable = value;
                if (partIsEnable)
                    MakePartEnable();
                else
                    MakePartDisable();
            }
        }

        protected bool ActiveForward { get { return activeForward; } }
        protected bool ActiveBack { get { return activeBack; } }
        protected bool ActiveTurbo { get { return activeTurbo; } }
        protected bool ActiveJet { get { return activeJet; } }

        /// <summary>
        /// Seconds between two fuel charges of SpendFuel.
        /// </summary>
        protected float SpendFuelTime { get { return 0.1f; } }

        #region Unity

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }

        protected virtual void LateUpdate()
        {
        }

        /// <summary>
        /// A detached part does nothing. Driving needs energy; the turbo checks energy itself.
        /// </summary>
        protected virtual void FixedUpdate()
        {
            if (!partIsEnable)
                return;

            bool hasEnergy = CoreData.CurrentLevel != null && CoreData.CurrentLevel.energy > 0f;
            if (activeForward && hasEnergy)
                SpecialForwardAction();
            if (activeBack && hasEnergy)
                SpecialBackAction();
            if (activeTurbo)
                SpecialTurboAction();
            if ((activeForward || activeBack) && hasEnergy || activeTurbo)
                SpecialBuffAction();
        }

        /// <summary>
        /// Destruction goes through PartPhysics, so nothing is undone here.
        /// </summary>
        protected virtual void OnDestroy()
        {
        }

        #endregion

        #region Controls

        public void ForwardMotionSpecialAction(bool isActive)
        {
            activeForward = isActive;
        }

        public void BackMotionSpecialAction(bool isActive)
        {
            activeBack = isActive;
        }

        public void TurboMotionSpecialAction(bool isActive)
        {
            activeTurbo = isActive;
        }

        /// <summary>
        /// The jet acts on the button change itself: Normal fires it, the release sends Drop.
        /// </summary>
        public void JetMotionSpecialAction(bool isActive, RC.UI.CarController.BtnJetState state)
        {
            activeJet = isActive;
            SpecialJetAction(state);
        }

        #endregion

        #region Hooks

        protected virtual void MakePartEnable()
        {
        }

        protected virtual void MakePartDisable()
        {
        }

        protected virtual void SpecialForwardAction()
        {
        }

        protected virtual void SpecialBackAction()
        {
        }

        protected virtual void SpecialTurboAction()
        {
        }

        protected virtual void SpecialJetAction(RC.UI.CarController.BtnJetState state)
        {
        }

        /// <summary>
        /// Runs each step while the rover is driven (exhaust puffs and the like).
        /// </summary>
        protected virtual void SpecialBuffAction()
        {
        }

        public virtual void BeforePartDestruction(Part.DestroyReason destroyReason)
        {
        }

        public virtual void AfterPartDestruction(Part.DestroyReason destroyReason)
        {
        }

        #endregion

        /// <summary>
        /// Takes consumption from the level energy once per SpendFuelTime of running play. An
        /// empty tank ends the run as fuelEmpty.
        /// </summary>
        protected void SpendFuel(float consumption)
        {
            var level = CoreData.CurrentLevel;
            if (!partIsEnable || level == null || CoreData.gameState != CoreData.GameState.gameRuning)
                return;

            spendFuelTimer += Time.deltaTime;
            if (spendFuelTimer >= SpendFuelTime)
            {
                spendFuelTimer = 0f;
                if (level.energy > 0f)
                    level.energy -= consumption;
            }

            if (level.energy <= 0f)
                CoreData.gameState = CoreData.GameState.fuelEmpty;
        }
    }
}
