/*
 * Sets a snow particle emitter's rate from the rover's speed and keeps the emitter positioned
 * above the camera. OnEnable subscribes to the camera-move and speed-change events and sets the
 * base rate to minEmissionRate. OnDisable removes both subscriptions.
 */
using RC2;
using System;
using UnityEngine;

namespace RC.ActionObjects
{
    public class Snowfall : MonoBehaviour
    {
        [SerializeField] private ParticleSystem snowfallSystem;

        [Header("Snowfall settings")]
        [Tooltip("Min emission rate.")]
        [Range(10f, 100f)]
        [SerializeField] private float minEmissionRate;

        [Tooltip("Min emission rate.")]
        [Range(10f, 100f)]
        [SerializeField] private float maxEmissionRate;

        private const float maxSpeed = 120f;

        #region Cache Fields

        private Transform snowfallTrCache;
        #endregion

        #region Proxy Properties

        private Transform snowfallTr
        {
            get
            {
                if (this.snowfallTrCache == null)
                    snowfallTrCache = this.gameObject.transform;

                return snowfallTrCache;
            }
            set
            {
                snowfallTrCache = value;
            }
        }
        #endregion

        private void OnEnable()
        {
            GlobalCam.ChangeCameraPostion += cameraPositionWasChanged;
            CarBlackBox.speedWasChanged += roverSpeedWasChanged;

            configurateParticleSystem();
        }

        private void OnDisable()
        {
            GlobalCam.ChangeCameraPostion -= cameraPositionWasChanged;
            CarBlackBox.speedWasChanged -= roverSpeedWasChanged;
        }
        /// <summary>
        /// The rate curve is a struct copy, so the edited curve must be assigned back to the
        /// emission module before the change reaches the particle system.
        /// </summary>
        private void configurateParticleSystem()
        {
            var particleSystemEmissionModule = snowfallSystem.emission;
            var particleSystemEmissionRate = particleSystemEmissionModule.rate;

            particleSystemEmissionRate.constantMax = minEmissionRate;

            particleSystemEmissionModule.rate = particleSystemEmissionRate;
        }

        private void roverSpeedWasChanged()
        {
            // The rate grows linearly from minEmissionRate at speed 0 to maxEmissionRate at speed
            // 120, using the absolute speed rounded to two decimals. Example: min 10, max 100 and
            // speed 60 give 90/120*60+10 = 55. Speeds above 120 give rates above the maximum.
            float calculatedSpeed = Math.Abs(CarBlackBox.exactSpeed);
            float calculatedEmissionRate = Math.Abs(maxEmissionRate - minEmissionRate) / Snowfall.maxSpeed * (float)Math.Round(calculatedSpeed, 2) + minEmissionRate;

            var particleSystemEmissionModule = snowfallSystem.emission;
            var particleSystemEmissionRate = particleSystemEmissionModule.rate;

            particleSystemEmissionRate.constantMax = calculatedEmissionRate;

            particleSystemEmissionModule.rate = particleSystemEmissionRate;
        }

        private void cameraPositionWasChanged(Vector2 position)
        {
            // Half the view height in world units, e.g. zoom 1, height 1080 and 100 pixels per
            // meter give 1*1080/100/2 = 5.4. The emitter is placed that far above the camera
            // position, at z -10.
            var panelHeight = CameraConfig.CameraZoomFactor * CameraConfig.ScreenHeight / CameraConfig.PixelsPerMeter / 2;
            this.snowfallTr.position = new Vector3(position.x, (position.y + panelHeight), -10);
        }
    }
}
