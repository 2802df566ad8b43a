using System;
using System.Collections.Generic;
using RC.CarElement;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// Telemetry of the driven rover: speed, altitude, distance, time in the air and which parts
    /// touch something. RoverImpact feeds it the cabin once a frame; the distance figures and the
    /// air time are written to the current level while the run is on.
    /// </summary>
    public static class CarBlackBox
    {
        /// <summary>
        /// World units per metre (a level is half as many metres long as its finish flag's x).
        /// </summary>
        public const float METRIC_COEFF = 2f;

        /// <summary>
        /// World units per second; exactSpeed carries the sign of the horizontal motion.
        /// </summary>
        public static float speed;
        public static float exactSpeed;
        public static Vector3 speedVector;
        public static Action speedWasChanged = () => { };

        /// <summary>
        /// Cabin height in world units, checked against the level's limits.
        /// </summary>
        public static float altitude;
        public static Action altitudeWasChanged = () => { };
        public static float TopCriticalAltitude = float.MaxValue;
        public static float BottomCriticalAltitude = float.MinValue;

        /// <summary>
        /// Raised once a frame of the run with the furthest distance reached, in metres.
        /// </summary>
        public static Action<float> MileageChangeAction = mileage => { };

        public static Vector3 cabinTransformPosition;
        public static Rigidbody2D roverRigidbody2D;

        /// <summary>
        /// Rover parts touching something other than the rover, by part id.
        /// </summary>
        private static readonly HashSet<int> touchingParts = new HashSet<int>();
        private static bool hasPrevCabinPosition;
        private static Vector3 prevCabinPosition;
        private static float airTime;

        public static void UpdateCollision(Collision2D collision, int partId)
        {
            // Contacts between the rover's own parts say nothing about the ground.
            if (collision.gameObject != null && collision.gameObject.GetComponentInParent<Part>() != null)
                return;
            touchingParts.Add(partId);
        }

        public static void DeleteCollision(int partId)
        {
            touchingParts.Remove(partId);
        }

        public static void ClearAllStats()
        {
            speed = 0f;
            exactSpeed = 0f;
            speedVector = Vector3.zero;
            altitude = 0f;
            airTime = 0f;
            touchingParts.Clear();
            hasPrevCabinPosition = false;
        }

        /// <summary>
        /// The next frame starts measuring from where the cabin is then, so a jump to a
        /// checkpoint is not counted as distance driven.
        /// </summary>
        public static void ResetPrevCabinPosition()
        {
            hasPrevCabinPosition = false;
        }

        internal static void Track(Vector3 cabinPosition, Rigidbody2D body)
        {
            roverRigidbody2D = body;
            cabinTransformPosition = cabinPosition;

            Vector3 velocity = body != null ? (Vector3)body.velocity : Vector3.zero;
            float newSpeed = velocity.magnitude;
            speedVector = velocity;
            exactSpeed = velocity.x < 0f ? -newSpeed : newSpeed;
            if (newSpeed != speed)
            {
                speed = newSpeed;
                speedWasChanged();
            }

            var level = CoreData.CurrentLevel;
            if (level == null || CoreData.gameState != CoreData.GameState.gameRuning)
            {
                hasPrevCabinPosition = false;
                return;
            }

            altitude = cabinPosition.y;
            altitudeWasChanged();

            if (hasPrevCabinPosition)
                level.totalDistanceTravelled += Mathf.Abs(cabinPosition.x - prevCabinPosition.x) / METRIC_COEFF;
            prevCabinPosition = cabinPosition;
            hasPrevCabinPosition = true;

            level.mileageVector = cabinPosition.x / METRIC_COEFF;
            if (level.mileageVector > level.mileage)
            {
                level.mileage = level.mileageVector;
                if (level.maxLevelLenght > 0f)
                    level.progress = level.mileage / level.maxLevelLenght * 100f;
            }
            MileageChangeAction(level.mileage);

            if (touchingParts.Count == 0)
            {
                airTime += Time.deltaTime;
                level.totalFlyTime += Time.deltaTime;
                if (airTime > level.flightTime)
                    level.flightTime = airTime;
            }
            else
            {
                airTime = 0f;
            }
        }
    }
}
