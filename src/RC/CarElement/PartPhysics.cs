/*
 * Runs one car part's physical life. It passes the car's forward, back, turbo and jet button
 * states to the part's special physics, records contacts in CarBlackBox while the part is enabled,
 * and raises OnPartDestroy when an impact's speed reaches the part's health. Destruction, by
 * collision or lava, shows the broken objects that Awake hid, disables the part, deactivates its
 * GameObject and removes its joints. Joint caches filled when the rover is built let a later joint
 * break be traced to the neighbouring parts that lost it. Event subscriptions are added in
 * OnEnable and removed in OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using RC.Fx;
using RC.UI;
using UnityEngine;

namespace RC.CarElement
{
    public class PartPhysics : MonoBehaviour
    {
        /// <summary>
        /// Static, so every part shares it: the seconds a lava-destroyed part waits, already cut
        /// loose, before startDestroy runs.
        /// </summary>
        public static float DELAY_BEFORE_DESTRUCTION = 1;

        [SerializeField] private Part part;
        [SerializeField] private Destroible destroible;

        /// <summary>
        /// These flags hold the last state each button sent, so the special action runs only when
        /// that state changes.
        /// </summary>
        private bool forwardMotionisActive = false;
        private bool backMotionisActive = false;
        private bool turboMotionisActive = false;
        private bool jetMotionisActive = false;

        /// <summary>
        /// Set by startDestroy so destruction happens once. After that, collisions stop calling the
        /// shock callback and the damage checks. OnEnable clears it when the object is re-enabled.
        /// </summary>
        private bool partWasDestroyed = false;

        /// <summary>
        /// Index-aligned with part.Connector.PartJoints as of the last rover build: one list holds
        /// each joint's own body, the other the body it connects to.
        /// </summary>
        private List<Rigidbody2D> Rigidbody2DCache = new List<Rigidbody2D>();
        private List<Rigidbody2D> ConnectedbodyCache = new List<Rigidbody2D>();


        /// <summary>
        /// Hides the broken objects at start, so they appear only when startDestroy activates them.
        /// </summary>
        private void Awake()
        {
            disableBrokenObjects();
        }

        private void OnEnable()
        {
            // Moving the effect under the part's parent means deactivating this GameObject on
            // destruction does not deactivate the effect with it.
            if (destroible.BangFxPref != null)
                destroible.BangFxPref.transform.parent = transform.parent;

            CarController.ClickBtnForwardEvent += forwardMotion;
            CarController.ClickBtnBackEvent += backMotion;
            CarController.ClickBtnTurboEvent += turboMotion;
            CarController.ClickBtnJetEvent += jetMotion;
            part.OnPartDestroy += destroyPartWithFx;
            RoverBuilder.OnRoverIsBuilded += SavePartJoints;
            partWasDestroyed = false;
        }

        private void OnDisable()
        {
            CarController.ClickBtnForwardEvent -= forwardMotion;
            CarController.ClickBtnBackEvent -= backMotion;
            CarController.ClickBtnTurboEvent -= turboMotion;
            CarController.ClickBtnJetEvent -= jetMotion;
            part.OnPartDestroy -= destroyPartWithFx;
            RoverBuilder.OnRoverIsBuilded -= SavePartJoints;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (part.Properties.SpecialPhysics.PartIsEnable)
                CarBlackBox.UpdateCollision(collision, part.Id);

            if (partWasDestroyed)
                return;

            // Runs for every impact on an intact part, including those below the sound and break
            // thresholds.
            Destroible.DestroyShockAbsorption(collision.relativeVelocity.magnitude);

            // The sound needs more than two thirds of health, and destruction needs at least all
            // of it. With Health 90, a speed of 70 plays the hit sound, with 700 as its second
            // argument. A speed of 90 or more both plays the sound and destroys the part.
            if (collision.relativeVelocity.magnitude > part.Properties.Health * 2f / 3f)
                AudioManager.PlayHitFx(AudioManager.ClipNameID.Part_otherHitGround, collision.relativeVelocity.magnitude * 10);

            if (collision.relativeVelocity.magnitude >= part.Properties.Health)
                part.OnPartDestroy(Part.DestroyReason.Collision);
        }

        /// <summary>
        /// Updates the black box on every frame of contact. In debug mode it draws each contact
        /// normal, offset by (5,5,5), in green, or in red once the part is disabled.
        /// </summary>
        private void OnCollisionStay2D(Collision2D collision)
        {
            Color color = Color.green;
            if (part.Properties.SpecialPhysics.PartIsEnable)
                CarBlackBox.UpdateCollision(collision, part.Id);
            else
                color = Color.red;
            if (SplashDevMenu.isLogDebugInfo)
            {
                foreach (ContactPoint2D contact in collision.contacts)
                {
                    Debug.DrawRay(contact.point, (Vector3)contact.normal + new Vector3(5, 5, 5), color);
                }
            }
        }

        /// <summary>
        /// The entry is removed by part id alone, whichever collider ended contact.
        /// </summary>
        private void OnCollisionExit2D(Collision2D collision)
        {
            if (part.Properties.SpecialPhysics.PartIsEnable)
                CarBlackBox.DeleteCollision(part.Id);
        }

        /// <summary>
        /// The 3D and 2D joint-break callbacks both start the same coroutine.
        /// </summary>
        private void OnJointBreak(float breakForce)
        {
            StartCoroutine(IEOnJointBreak());
        }

        private void OnJointBreak2D(Joint2D breakedJoint)
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("PartPhysics.OnJointBreak2D : Joint of " + breakedJoint.gameObject.name + " and " +
                          breakedJoint.connectedBody.gameObject.name + "was broken!");
            }

            StartCoroutine(IEOnJointBreak());
        }

        /// <summary>
        /// Waits one frame so that the broken joint has been destroyed and its PartJoints entry
        /// compares equal to null. For each such index, the bodies cached at build time that are
        /// still active and carry a Part are reported through Connector.JointWasBroken, each with a
        /// crash sound. Indexes whose joint was already null at build time have null cache entries,
        /// so they report nothing. The gap effect plays even when nothing matched.
        /// </summary>
        private IEnumerator IEOnJointBreak()
        {
            yield return null;

            for (int i = 0; i < Rigidbody2DCache.Count; i++)
            {
                if (part.Connector.PartJoints[i] == null)
                {
                    if (Rigidbody2DCache[i] != null && Rigidbody2DCache[i].gameObject.activeSelf)
                    {
                        Part anotherPart = Rigidbody2DCache[i].gameObject.GetComponent<Part>();
                        if (anotherPart != null)
                        {
                            Connector.JointWasBroken(anotherPart);
                            AudioManager.PlayHitFx(AudioManager.ClipNameID.Part_crash);
                        }
                    }

                    if (ConnectedbodyCache[i] != null && ConnectedbodyCache[i].gameObject.activeSelf)
                    {
                        Part anotherPart = ConnectedbodyCache[i].gameObject.GetComponent<Part>();
                        if (anotherPart != null)
                        {
                            Connector.JointWasBroken(anotherPart);
                            AudioManager.PlayHitFx(AudioManager.ClipNameID.Part_crash);
                        }
                    }
                }
            }

            destroyFx(FxConfig.EffectType.GapConnection, gameObject.transform.position);
        }

        #region Motion

        private void forwardMotion(bool isActive)
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("PartPhysics.forwardMotion isActive:" + isActive + " this.forwardMotionisActive " +
                          forwardMotionisActive);
            }

            if (forwardMotionisActive != isActive)
            {
                forwardMotionisActive = isActive;
                part.Properties.SpecialPhysics.ForwardMotionSpecialAction(forwardMotionisActive);
            }
        }

        private void backMotion(bool isActive)
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("PartPhysics.backMotion isActive: " + isActive +
                          " this.backMotionisActive " + backMotionisActive);
            }

            if (backMotionisActive != isActive)
            {
                backMotionisActive = isActive;
                part.Properties.SpecialPhysics.BackMotionSpecialAction(backMotionisActive);
            }
        }

        private void turboMotion(bool isActive)
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("PartPhysics.turboMotion isActive:" + isActive + " this.turboMotionisActive " +
                          turboMotionisActive);
            }

            if (turboMotionisActive != isActive)
            {
                turboMotionisActive = isActive;
                part.Properties.SpecialPhysics.TurboMotionSpecialAction(turboMotionisActive);
            }
        }

        /// <summary>
        /// Only isActive is compared, so a new state with an unchanged isActive is not forwarded.
        /// </summary>
        private void jetMotion(bool isActive, CarController.BtnJetState state)
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("PartPhysics.jetMotion isActive:" + isActive + " this.jetMotionisActive " +
                          jetMotionisActive);
            }

            if (jetMotionisActive != isActive)
            {
                jetMotionisActive = isActive;
                part.Properties.SpecialPhysics.JetMotionSpecialAction(jetMotionisActive, state);
            }
        }

        #endregion

        /// <summary>
        /// Null joints are cached as null entries, so the caches keep the same length and indexes
        /// as PartJoints.
        /// </summary>
        private void SavePartJoints()
        {
            // Clearing first makes each rover build replace the caches rather than add to them.
            Rigidbody2DCache.Clear();
            ConnectedbodyCache.Clear();
            foreach (FixedJoint2D joint in part.Connector.PartJoints)
            {
                if (joint != null)
                {
                    Rigidbody2DCache.Add(joint.GetComponent<Rigidbody2D>());
                    ConnectedbodyCache.Add(joint.connectedBody);
                }
                else
                {
                    Rigidbody2DCache.Add(null);
                    ConnectedbodyCache.Add(null);
                }
            }
        }

        #region Destroy Parts

        /// <summary>
        /// The BeforePartDestruction hook and the BrokePart effect run for every reason. Collision
        /// destroys the part at once. Lava cuts its joints now and destroys it after
        /// DELAY_BEFORE_DESTRUCTION. A reason matching neither case gets only the hook and the
        /// effect.
        /// </summary>
        private void destroyPartWithFx(Part.DestroyReason destroyReason)
        {
            part.Properties.SpecialPhysics.BeforePartDestruction(destroyReason);
            destroyFx(FxConfig.EffectType.BrokePart, transform.position);
            switch (destroyReason)
            {
                case Part.DestroyReason.Collision:
                    startDestroy(destroyReason);
                    break;

                case Part.DestroyReason.Lava:
                    part.Connector.DestroyAllJoints();
                    StartCoroutine(startDestroyWithDelay(destroyReason, DELAY_BEFORE_DESTRUCTION));
                    break;
            }
        }

        /// <summary>
        /// Clears the enabled flag and the black box entry only once, even if called repeatedly.
        /// </summary>
        private void makePartDisable()
        {
            if (part.Properties.SpecialPhysics.PartIsEnable)
            {
                part.Properties.SpecialPhysics.PartIsEnable = false;
                CarBlackBox.DeleteCollision(part.Id);
            }
        }

        private void startDestroy(Part.DestroyReason destroyReason)
        {
            if (partWasDestroyed)
                return;
            partWasDestroyed = true;
            // Must be read before makePartDisable clears the flag; otherwise PartWasBroken below
            // would never run.
            bool partWasActive = part.Properties.SpecialPhysics.PartIsEnable;

            // The broken object takes the part's parent, rotation and position, so it appears
            // exactly where the part was.
            if (destroible.BrokenObjectPref != null)
            {
                destroible.BrokenObjectPref.SetActive(true);
                destroible.BrokenObjectPref.transform.parent = transform.parent;
                destroible.BrokenObjectPref.transform.rotation = transform.rotation;
                destroible.BrokenObjectPref.transform.position =
                    new Vector3(transform.position.x, transform.position.y, transform.position.z);
            }

            instanseOtherBrokenObjects();

            // A cabin counts only when it has a broken object, and that object must have a child
            // named "torso" with a Rigidbody2D.
            if (part.Info.IsCabin && destroible.BrokenObjectPref != null)
            {
                CoreData.gameState = CoreData.GameState.pilotDown;
                Transform pilot = destroible.BrokenObjectPref.transform.Find("torso");
                // Impulse = (torso up + random upward 1 to 5 + half the car speed) × 10. For
                // example, up (0,1), random 3 and speed (4,0) give (2,4) × 10 = (20,40).
                pilot.GetComponent<Rigidbody2D>()
                    .AddForce(
                        ((pilot.transform.up +
                          new Vector3(0, UnityEngine.Random.Range(1f, 5f), 0) +
                          CarBlackBox.speedVector / 2
                          ) * 10), ForceMode2D.Impulse);
            }

            makePartDisable();
            // Deactivating runs OnDisable, which unsubscribes this part's events, and stops this
            // component's coroutines. The rest of this method still runs.
            gameObject.SetActive(false);

            part.Connector.DestroyAllJoints();

            if (partWasActive)
                Connector.PartWasBroken(part);

            part.Properties.SpecialPhysics.AfterPartDestruction(destroyReason);
        }

        /// <summary>
        /// Activates and places the existing objects listed in the inspector; nothing is
        /// instantiated.
        /// </summary>
        private void instanseOtherBrokenObjects()
        {
            foreach (GameObject brokenObject in destroible.BrokenObjectsPref)
            {
                brokenObject.SetActive(true);
                brokenObject.transform.parent = transform.parent;
                brokenObject.transform.rotation = transform.rotation;
                brokenObject.transform.position =
                    new Vector3(transform.position.x, transform.position.y, transform.position.z);
            }
        }

        /// <summary>
        /// Does nothing when no bang effect is assigned.
        /// </summary>
        private void destroyFx(FxConfig.EffectType effectType, Vector3 position)
        {
            if (destroible.BangFxPref != null)
            {
                destroible.BangFxPref.Show(effectType, position);
            }
        }

        private void disableBrokenObjects()
        {
            if (destroible.BrokenObjectPref != null)
                destroible.BrokenObjectPref.SetActive(false);
            foreach (GameObject brokenObject in destroible.BrokenObjectsPref)
            {
                brokenObject.SetActive(false);
            }
        }

        /// <summary>
        /// If a collision destroyed the part during the wait, nothing more happens. Otherwise the
        /// BrokePart effect plays a second time and startDestroy runs.
        /// </summary>
        private IEnumerator startDestroyWithDelay(Part.DestroyReason destroyReason, float delay)
        {
            yield return new WaitForSeconds(delay);

            if (!partWasDestroyed)
            {
                destroyFx(FxConfig.EffectType.BrokePart, transform.position);
                startDestroy(destroyReason);
            }
        }

        #endregion
    }
}
