/*
 * Turns the on-screen drive buttons into static events that gameplay code subscribes to: forward,
 * back, turbo and jet each raise true on press and false on release. Start wires the button
 * callbacks and the game-state listener, and OnDestroy removes them. Each frame, Update shows the
 * turbo and jet buttons only while the rover has active parts of those types and requests motor
 * sounds for held buttons. On a state change it releases every event for end states, may fire one
 * random button event when the pilot goes down, and re-sends held buttons once play is running.
 */
using System;
using UnityEngine;

namespace RC.UI
{
    public class CarController : MonoBehaviour
    {
        /// <summary>
        /// Static and preset to empty delegates, so they can be raised with no subscribers.
        /// </summary>
        public static Action<bool> ClickBtnForwardEvent = delegate(bool isActive) { };
        public static Action<bool> ClickBtnBackEvent = delegate(bool isActive) { };
        public static Action<bool> ClickBtnTurboEvent = delegate(bool isActive) { };
        public static Action<bool, BtnJetState> ClickBtnJetEvent = delegate(bool isActive, BtnJetState state) { };

        [SerializeField]
        private tk2dUIItem BtnForward;
        [SerializeField]
        private tk2dUIItem BtnBack;
        [SerializeField]
        private tk2dUIItem BtnTurbo;
        [SerializeField]
        private tk2dUIItem BtnJet;
        [SerializeField]
        private tk2dSprite BtnJetSprite;
        [SerializeField]
        private BoxCollider btnForwardCollider;
        [SerializeField]
        private RoverImpact roverImpact;

        /// <summary>
        /// Chosen once per component, the first time the pilot goes down; later state changes then
        /// release what it pressed.
        /// </summary>
        private DieEffect randomDieEffect;
        /// <summary>
        /// Set for end states in gameStateChanged; while set, every press and release handler
        /// except the jet release returns early.
        /// </summary>
        private bool lockControls = false;
        /// <summary>
        /// Static, so it outlives this component; Start resets it to Normal for each new
        /// controller.
        /// </summary>
        public static BtnJetState btnJetState = BtnJetState.Normal;

        /// <summary>
        /// Each value is passed as the sprite id to BtnJetSprite.SetSprite, so it must match the
        /// sprite collection.
        /// </summary>
        public enum BtnJetState
        {
            Normal = 2,
            Used = 3,
            Drop = 13
        }

        /// <summary>
        /// The numeric order matters: values 1 to 4 are drawn with Random.Range, whose integer
        /// upper bound is exclusive.
        /// </summary>
        private enum DieEffect
        {
            None,
            ClickBtnForwardEvent,
            ClickBtnBackEvent,
            ClickBtnTurboEvent,
            ClickBtnJetEvent
        }

        void OnDestroy()
        {
            BtnForward.OnDown -= btnForwardDown;
            BtnForward.OnUp -= btnForwardUp;
            BtnBack.OnDown -= btnBackDown;
            BtnBack.OnUp -= btnBackUp;
            BtnTurbo.OnDown -= btnTurboDown;
            BtnTurbo.OnUp -= btnTurboUp;
            BtnJet.OnDown -= btnJetDown;
            BtnJet.OnUp -= btnJetUp;
            CoreData.GameStateChanged -= gameStateChanged;
        }

        void Start()
        {
            // Both stay hidden until Update sees an active turbine or jet part.
            BtnTurbo.gameObject.SetActive(false);
            BtnJet.gameObject.SetActive(false);
            randomDieEffect = DieEffect.None;
            btnJetState = BtnJetState.Normal;

            // The forward hit box is sized from the screen height: for ScreenHeight 800 the center
            // y is 800 / 200 + 1 = 5 and the height 800 * 2 / 100 = 16.
            btnForwardCollider.center = new Vector3(btnForwardCollider.center.x, (CameraConfig.ScreenHeight/200f)+1f, btnForwardCollider.center.z);
            btnForwardCollider.size = new Vector3(btnForwardCollider.size.x , (CameraConfig.ScreenHeight*2f)/100f, btnForwardCollider.size.z);
            BtnForward.OnDown += btnForwardDown;
            BtnForward.OnUp += btnForwardUp;
            BtnBack.OnDown += btnBackDown;
            BtnBack.OnUp += btnBackUp;
            BtnTurbo.OnDown += btnTurboDown;
            BtnTurbo.OnUp += btnTurboUp;
            BtnJet.OnDown += btnJetDown;
            BtnJet.OnUp += btnJetUp;
            CoreData.GameStateChanged += gameStateChanged;
        }

        void Update()
        {
            // Hiding the turbo button also raises a release, so a turbo held when the last turbine
            // goes away does not stay on.
            if (RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.turbine) > 0)
            {
                if (!BtnTurbo.gameObject.activeSelf)
                {
                    BtnTurbo.gameObject.SetActive(true);
                }
            }
            else if (RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.turbine) == 0)
            {
                if (BtnTurbo.gameObject.activeSelf)
                {
                    BtnTurbo.gameObject.SetActive(false);
                    ClickBtnTurboEvent(false);
                }
            }

            // Unlike turbo, the jet sprite and active flag are set every frame while a jet part is
            // active, so the sprite always follows btnJetState.
            if (RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.jet) > 0)
            {
                BtnJetSprite.SetSprite((int)btnJetState);
                BtnJet.gameObject.SetActive(true);
            }
            else if (RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.jet) == 0)
            {
                if (BtnJet.gameObject.activeSelf)
                {
                    BtnJet.gameObject.SetActive(false);
                    ClickBtnJetEvent(false, btnJetState);
                }
            }

            // Sounds for held buttons are requested every frame while running with positive
            // energy; the events are not re-raised here.
            if (CoreData.gameState == CoreData.GameState.gameRuning)
            {
                if (BtnForward.IsPressed)
                {
                    if (CoreData.CurrentLevel.energy > 0)
                    AudioManager.PlaySpecialFx(AudioManager.SpecialAudioEffect.MotorFx);
                }

                if (BtnBack.IsPressed)
                {
                    if (CoreData.CurrentLevel.energy > 0)
                    AudioManager.PlaySpecialFx(AudioManager.SpecialAudioEffect.MotorFx);
                }

                if (BtnTurbo.IsPressed)
                {
                    if (CoreData.CurrentLevel.energy > 0)
                    AudioManager.PlaySpecialFx(AudioManager.SpecialAudioEffect.BoostFx);
                }
            }
        }

        /// <summary>
        /// The lock is cleared first and set again only for end states, so any other state change
        /// unlocks the controls.
        /// </summary>
        private void gameStateChanged(object sender, EventArgs e)
        {
            lockControls = false;
            if(CoreData.gameState == CoreData.GameState.finish ||
               CoreData.gameState == CoreData.GameState.fuelEmpty ||
               CoreData.gameState == CoreData.GameState.pilotDown ||
               CoreData.gameState == CoreData.GameState.timeIsOwer)
            {
                ClickBtnBackEvent(false);
                ClickBtnForwardEvent(false);
                ClickBtnTurboEvent(false);
                ClickBtnJetEvent(false, btnJetState);
                lockControls = true;
            }

            // Integer Random.Range excludes the upper bound: (1, 5) picks forward, back, turbo or
            // jet, (1, 4) leaves out jet, and (1, 3) picks forward or back. With only the jet
            // button visible, the last branch is taken.
            if (CoreData.gameState == CoreData.GameState.pilotDown && randomDieEffect == DieEffect.None)
            {
                if (BtnTurbo.gameObject.activeSelf && BtnJet.gameObject.activeSelf)
                {
                    randomDieEffect = (DieEffect)UnityEngine.Random.Range(1, 5);
                }
                else if (BtnTurbo.gameObject.activeSelf)
                {
                    randomDieEffect = (DieEffect)UnityEngine.Random.Range(1, 4);
                }
                else
                {
                    randomDieEffect = (DieEffect)UnityEngine.Random.Range(1, 3);
                }
                switch (randomDieEffect)
                {
                    case DieEffect.ClickBtnBackEvent:
                        ClickBtnBackEvent(true);
                        break;
                    case DieEffect.ClickBtnForwardEvent:
                        ClickBtnForwardEvent(true);
                        break;
                    case DieEffect.ClickBtnTurboEvent:
                        ClickBtnTurboEvent(true);
                        break;
                    case DieEffect.ClickBtnJetEvent:
                        ClickBtnJetEvent(true, btnJetState);
                        break;
                }
            }
            else if (randomDieEffect != DieEffect.None)
            {
                ClickBtnBackEvent(false);
                ClickBtnForwardEvent(false);
                ClickBtnTurboEvent(false);
                ClickBtnJetEvent(false, btnJetState);
            }
            // Runs after the releases above, so buttons still held when play resumes raise true
            // again.
            clickButtonsIfRefuel();
        }

        /// <summary>
        /// Only acts in gameRuning; the jet is re-sent without a sound.
        /// </summary>
        private void clickButtonsIfRefuel()
        {
            if (CoreData.gameState == CoreData.GameState.gameRuning)
            {
                if (BtnForward.IsPressed)
                {
                    ClickBtnForwardEvent(true);
                    if(CoreData.CurrentLevel.energy > 0)
                    AudioManager.PlaySpecialFx(AudioManager.SpecialAudioEffect.MotorFx);
                }
                if (BtnBack.IsPressed)
                {
                    ClickBtnBackEvent(true);
                    if(CoreData.CurrentLevel.energy > 0)
                    AudioManager.PlaySpecialFx(AudioManager.SpecialAudioEffect.MotorFx);
                }
                if (BtnTurbo.IsPressed)
                {
                    ClickBtnTurboEvent(true);
                    if(CoreData.CurrentLevel.energy > 0)
                    AudioManager.PlaySpecialFx(AudioManager.SpecialAudioEffect.BoostFx);
                }
                if (BtnJet.IsPressed)
                {
                    ClickBtnJetEvent(true, btnJetState);
                }
            }
        }

        private void btnForwardDown()
        {
            // Ignored while fuel is empty or controls are locked; gameStateChanged has already
            // raised the releases in those states.
            if (CoreData.gameState == CoreData.GameState.fuelEmpty || lockControls)
            {
                return;
            }
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("CarController.btnForwardDown multi: " + Input.multiTouchEnabled);
            ClickBtnForwardEvent(true);
            // The sound starts only with energy above 0, but the event is raised either way.
            if (CoreData.CurrentLevel.energy > 0)
            AudioManager.PlaySpecialFx(AudioManager.SpecialAudioEffect.MotorFx);
        }

        private void btnForwardUp()
        {
            if (CoreData.gameState == CoreData.GameState.fuelEmpty || lockControls)
            {
                return;
            }
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("CarController.btnForwardUp multi: " + Input.multiTouchEnabled);
            ClickBtnForwardEvent(false);
            // The sound is stopped even if low energy kept it from starting.
            AudioManager.StopSpecialFx(AudioManager.SpecialAudioEffect.MotorFx);
        }

        private void btnBackDown()
        {
            if (CoreData.gameState == CoreData.GameState.fuelEmpty || lockControls)
            {
                return;
            }
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("CarController.btnBackDown multi: " + Input.multiTouchEnabled);
            ClickBtnBackEvent(true);
            if (CoreData.CurrentLevel.energy > 0)
            AudioManager.PlaySpecialFx(AudioManager.SpecialAudioEffect.MotorFx);
        }

        private void btnBackUp()
        {
            if (CoreData.gameState == CoreData.GameState.fuelEmpty || lockControls)
            {
                return;
            }
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("CarController.btnBackUp multi: " + Input.multiTouchEnabled);
            ClickBtnBackEvent(false);
            AudioManager.StopSpecialFx(AudioManager.SpecialAudioEffect.MotorFx);
        }

        private void btnTurboDown()
        {
            if (CoreData.gameState == CoreData.GameState.fuelEmpty || lockControls)
            {
                return;
            }
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("CarController.btnTurboDown multi: " + Input.multiTouchEnabled);
            ClickBtnTurboEvent(true);
            if (CoreData.CurrentLevel.energy > 0)
            AudioManager.PlaySpecialFx(AudioManager.SpecialAudioEffect.BoostFx);
        }

        private void btnTurboUp()
        {
            if (CoreData.gameState == CoreData.GameState.fuelEmpty || lockControls)
            {
                return;
            }
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("CarController.btnTurboUp multi: " + Input.multiTouchEnabled);
            AudioManager.StopSpecialFx(AudioManager.SpecialAudioEffect.BoostFx);
            ClickBtnTurboEvent(false);
        }

        private void btnJetDown()
        {
            // Only the Used state blocks a press; Normal and Drop both pass.
            if (btnJetState == BtnJetState.Used)
            {
                return;
            }
            if (CoreData.gameState == CoreData.GameState.fuelEmpty || lockControls)
            {
                return;
            }
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("CarController.btnJetDown multi: " + Input.multiTouchEnabled);
            ClickBtnJetEvent(true, btnJetState);
            // Only a press in Normal sets turboIsActivated; after a release the state is Drop, so
            // later presses raise the event without setting it.
            if (btnJetState == BtnJetState.Normal)
            {
                CoreData.CurrentLevel.turboIsActivated = true;
            }
        }

        /// <summary>
        /// Has no fuel or lock check: every release moves the jet to Drop, updates the sprite and
        /// raises false with Drop.
        /// </summary>
        private void btnJetUp()
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("CarController.btnJetUp multi: " + Input.multiTouchEnabled);
            btnJetState = BtnJetState.Drop;
            BtnJetSprite.SetSprite((int)btnJetState);
            ClickBtnJetEvent(false, btnJetState);
        }
    }
}
