/*
 * A gyro part that spins the whole rover. Forward adds positive torque and back adds negative
 * torque to CarBlackBox.roverRigidbody2D, each only while the rover's angular velocity is within
 * ±Properties.Max. Neither acts in the pilotDown state or when the rover body or properties are
 * missing.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace RC.CarElement
{
    public class PartSPhGyro : PartSpecialPhysics
    {
        [SerializeField]
        private PartSPrGyro partSPrGyro;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void SpecialForwardAction()
        {
            if ((CoreData.gameState != CoreData.GameState.pilotDown) && ((CarBlackBox.roverRigidbody2D != null) && (this.partSPrGyro != null)))
            {
                if (CarBlackBox.roverRigidbody2D.angularVelocity < this.partSPrGyro.Properties.Max)
                {
                    CarBlackBox.roverRigidbody2D.AddTorque((float) this.partSPrGyro.Properties.Power);
                }
            }
        }

        protected override void SpecialBackAction()
        {
            if ((CoreData.gameState != CoreData.GameState.pilotDown) && ((CarBlackBox.roverRigidbody2D != null) && (this.partSPrGyro != null)))
            {
                if (CarBlackBox.roverRigidbody2D.angularVelocity > -this.partSPrGyro.Properties.Max)
                {
                    CarBlackBox.roverRigidbody2D.AddTorque((float) -this.partSPrGyro.Properties.Power);
                }
                else if (RC.UI.SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("PartSPhGyro.SpecialBackAction : " + CarBlackBox.roverRigidbody2D.angularVelocity);
                }
            }
        }
    }
}
