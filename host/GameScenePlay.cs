using System;
using System.Collections.Generic;
using RC;
using RC.CarElement;
using RC.DataItem;
using RC.UI;
using UnityEngine;
using PT = RC.CoreDataShop.PartType;
using Info = RC.DataItem.PartPropertyInfo.PartPropertyInfoType;

namespace Host
{
    /// <summary>
    /// The play side of the Game scene: what each part prefab drives with (its special physics and
    /// properties, the wheel's tyre on a wheel joint, the cabin's rudder joint and debris), and the
    /// race objects (camera follow, the level photo's CameraShot, gauges, minimap, level-end
    /// splashes). Stats come from the part's shop data (PartData properties): a level-L part has
    /// StartValue + (L - 1) * UpgradeValue, as the shop shows it. Values the data does not hold
    /// (wheel and cabin consumption, the dynamo's tank) are fixed here.
    /// </summary>
    public static partial class GameScene
    {
        /// <summary>
        /// Half of a one-unit cell, so the tyre is one cell across.
        /// </summary>
        private const float TyreRadius = 0.5f;
        /// <summary>
        /// Wheel and cabin consumption are fixed and have no upgrade step.
        /// </summary>
        private const float WheelConsumption = 0.2f;
        private const float CabinConsumption = 0.1f;

        /// <summary>Base value and per-level step of a shop stat (base + level * step is the level's value).</summary>
        private static (float value, float step) Stat(PT type, Info info, float fallback)
        {
            PartData data;
            if (CoreDataShop.AllParts != null && CoreDataShop.AllParts.TryGetValue(type, out data))
            {
                foreach (PartPropertyInfo p in data.AllPartsPropertiesInfo)
                {
                    if (p.PartType == info)
                    {
                        // Shifting the base back one step makes level 1 equal StartValue.
                        // StartValue 30 with UpgradeValue 5 gives (25, 5), so level 1 is 30 and
                        // level 3 is 40. The first property of that kind wins.
                        return (p.StartValue - p.UpgradeValue, p.UpgradeValue);
                    }
                }
            }
            // With no shop data, no such part or no such property, the fallback comes back with
            // step 0, so upgrades change nothing.
            return (fallback, 0f);
        }

        private static CoreDataShop.PartCategory Category(PT type)
        {
            PartData data;
            // Without data a part counts as Box, so PlaySide sends it to the box branch.
            return CoreDataShop.AllParts != null && CoreDataShop.AllParts.TryGetValue(type, out data) ? data.Category : CoreDataShop.PartCategory.Box;
        }

        /// <summary>Adds the kind's special physics and properties to a part prefab.</summary>
        private static void PlaySide(GameObject go, PT type, bool wheel, out PartSpecialPhysics physics, out PartSpecialProperties special)
        {
            // Both stats are read for every kind, with fallbacks 20 and 1; only some branches use
            // them.
            var power = Stat(type, Info.Power, 20f);
            var consumption = Stat(type, Info.Consumption, 1f);
            // This is checked before the wheel branch because the dynamo's name also starts with
            // "wheel_".
            if (type == PT.wheel_carbon_generator)
            {
                Transform tyre = Tyre(go, out WheelJoint2D spring, out Transform bg);
                PartSPrGenerator dynamo = go.AddComponent<PartSPrGenerator>();
                // Power 30 gives a dynamo value of 3 (power / 10) and a step of power.step / 10.
                // The 20 is fixed and has a step of 0.
                Host.Build.Set(dynamo, "wheelTransform", tyre, "bgTransform", bg, "suspensionProperties", new PartSPrGenerator.WheelSuspensionProperties(),
                    "properties", new PartSPrGenerator.DynamoSpecialProperties(power.value / 10f, 20), "upgradeCoeff", new PartSPrGenerator.DynamoSpecialProperties(power.step / 10f, 0));
                // Four charge-level objects go under the part, ChargeLevel0 to ChargeLevel3.
                Transform[] levels = new Transform[4];
                for (int i = 0; i < levels.Length; i++)
                {
                    levels[i] = Host.Build.Object("ChargeLevel" + i, go.transform).transform;
                }
                physics = Host.Build.Set(go.AddComponent<PartSPhGenerator>(), "partSProperties", dynamo, "dynamoBgTransform", bg, "dynamoTransform", tyre,
                    "dynamoSpring", spring, "levelsOfRechargeTransform", levels);
                special = dynamo;
            }
            else if (wheel)
            {
                Transform tyre = Tyre(go, out WheelJoint2D spring, out Transform bg);
                // With the fallback power of 20, a wheel gets MaxRPM 1200, acceleration 1 and
                // torque 1000. Consumption stays 0.2 at every level.
                PartSPrWheel properties = go.AddComponent<PartSPrWheel>();
                // MaxRPM in degrees a second, acceleration (x1000 per second), torque, consumption a tenth of a second.
                Host.Build.Set(properties, "wheelTransform", tyre, "bgTransform", bg, "suspensionProperties", new PartSPrWheel.WheelSuspensionProperties(),
                    "properties", new PartSPrWheel.WheelSpecialProperties(power.value * 60f, power.value / 20f, WheelConsumption, power.value * 50f),
                    "upgradeCoeff", new PartSPrWheel.WheelSpecialProperties(power.step * 60f, power.step / 20f, 0f, power.step * 50f));
                // Bigfoot front and back wheels get their own physics; every other wheel gets
                // PartSPhWheel.
                physics = type == PT.wheel_bigfoot_front || type == PT.wheel_bigfoot_back
                    ? go.AddComponent<PartSPhBigfootWheel>() : (PartSpecialPhysics)go.AddComponent<PartSPhWheel>();
                Host.Build.Set(physics, "partSPrWheel", properties, "wheelTransform", tyre, "wheelBgTransform", bg, "wheelSpring", spring);
                special = properties;
            }
            else if (type == PT.cabin)
            {
                // The box is present because PartPrefab adds one to every non-wheel before
                // PlaySide. The cabin's box is 2.2 a side.
                go.GetComponent<BoxCollider2D>().size = new Vector2(2.2f, 2.2f);
                HingeJoint2D rudder = Host.Build.Object("Rudder", go.transform).AddComponent<HingeJoint2D>();
                // The roof (off unless a perk or a checkpoint's saved state turns it on) and its debris.
                RoofJoint roof = Host.Build.Add<RoofJoint>("Roof", go.transform);
                // The roof's debris starts hidden, and the roof object itself is hidden too.
                roof.brokenObjects = Host.Build.Object("RoofBroken", go.transform);
                roof.brokenObjects.SetActive(false);
                roof.gameObject.SetActive(false);
                // The cabin's consumption and its gyro values (180 and 600) are fixed, with no
                // upgrade step.
                special = Host.Build.Set(go.AddComponent<PartSPrCabin>(), "rudderHingtJoint", rudder, "_roofJoint", roof,
                    "properties", new PartSPrCabin.CabinSpecialProperties(CabinConsumption), "gyroProperties", new PartSPrGyro.GyroSpecialProperties(180, 600));
                physics = Host.Build.Set(go.AddComponent<PartSPhCabin>(), "partSPrCabin", special);
            }
            else if (type == PT.turbine || type == PT.jet)
            {
                // Turbine and jet share PartSPrTurbo and its stats; only the physics component
                // differs.
                PartSPrTurbo turbo = Host.Build.Set(go.AddComponent<PartSPrTurbo>(), "fireParticle", Host.Build.Add<ParticleSystem>("Fire", go.transform),
                    "properties", new PartSPrTurbo.TurboSpecialProperties(power.value, consumption.value),
                    "upgradeCoeff", new PartSPrTurbo.TurboSpecialProperties(power.step, consumption.step));
                physics = Host.Build.Set(type == PT.jet ? go.AddComponent<PartSPhJet>() : (PartSpecialPhysics)go.AddComponent<PartSPhTurbo>(), "partSPrTurbo", turbo);
                special = turbo;
            }
            else if (type == PT.gyroscope)
            {
                // Torque is Power x 20, up to 180 degrees a second.
                special = Host.Build.Set(go.AddComponent<PartSPrGyro>(), "properties", new PartSPrGyro.GyroSpecialProperties(180, (int)(power.value * 20f)),
                    "upgradeCoeff", new PartSPrGyro.GyroSpecialProperties(0, (int)(power.step * 20f)));
                physics = Host.Build.Set(go.AddComponent<PartSPhGyro>(), "partSPrGyro", special);
            }
            else if (type == PT.spoiler_carbon)
            {
                special = Host.Build.Set(go.AddComponent<PartSPrSpoiler>(), "properties", new PartSPrSpoiler.SpoilerSpecialProperties(power.value),
                    "upgradeCoeff", new PartSPrSpoiler.SpoilerSpecialProperties(power.step));
                physics = Host.Build.Set(go.AddComponent<PartSPhSpoiler>(), "properties", special);
            }
            else if (Category(type) == CoreDataShop.PartCategory.Energy)
            {
                // Any Energy part that is not the dynamo becomes a tank, with a capacity fallback
                // of 100.
                var capacity = Stat(type, Info.Capacity, 100f);
                // The int casts truncate, so a capacity of 99.9 is stored as 99, and so is a
                // fractional step.
                special = Host.Build.Set(go.AddComponent<PartSPrTank>(), "properties", new PartSPrTank.TankSpecialProperties((int)capacity.value),
                    "upgradeCoeff", new PartSPrTank.TankSpecialProperties((int)capacity.step));
                physics = Host.Build.Set(go.AddComponent<PartSPhTank>(), "partSPrTank", special);
            }
            else if (Category(type) == CoreDataShop.PartCategory.Buff)
            {
                // An exhaust raises the wheels' stats by its Power percent.
                special = Host.Build.Set(go.AddComponent<PartSPrBuff>(), "gasParticle", Host.Build.Add<ParticleSystem>("Gas", go.transform),
                    "roller", Host.Build.Object("Roller", go.transform).transform,
                    "properties", new PartSPrBuff.BuffSpecialProperties(new List<CoreDataShop.PartCategory> { CoreDataShop.PartCategory.Wheel }, power.value),
                    "upgradeCoeff", new PartSPrBuff.BuffSpecialProperties(null, power.step));
                physics = Host.Build.Set(go.AddComponent<PartSPhBuff>(), "partSPrBuff", special);
            }
            else
            {
                // Everything else becomes a plain box, including parts with no shop data.
                special = go.AddComponent<PartSPrBox>();
                physics = Host.Build.Set(go.AddComponent<PartSPhBox>(), "partSPrBox", special);
            }
        }

        /// <summary>A tyre body on a wheel joint at the cell's centre (its collider rolls on the ground).</summary>
        private static Transform Tyre(GameObject go, out WheelJoint2D spring, out Transform bg)
        {
            bg = Host.Build.Object("WheelBg", go.transform).transform;
            GameObject tyre = Host.Build.Object("Wheel", go.transform);
            // The tyre body always weighs 1, whatever the part's shop mass.
            tyre.AddComponent<Rigidbody2D>().mass = 1f;
            tyre.AddComponent<CircleCollider2D>().radius = TyreRadius;
            tyre.AddComponent<TyreContacts>();
            // The joint sits on the part's own object, with the tyre's body as its connected body.
            spring = go.AddComponent<WheelJoint2D>();
            spring.connectedBody = tyre.GetComponent<Rigidbody2D>();
            return tyre.transform;
        }

        /// <summary>
        /// Hands the tyre's contacts on to its wheel part, as one prefab would, so the part's
        /// PartPhysics (and the black box) sees the wheel on the ground.
        /// </summary>
        public class TyreContacts : MonoBehaviour
        {
            /// <summary>
            /// Each contact goes to the parent part, so the tyre must stay a direct child of the
            /// part. DontRequireReceiver keeps this silent when the part has no such handler.
            /// </summary>
            private void OnCollisionEnter2D(Collision2D collision) => transform.parent.gameObject.SendMessage("OnCollisionEnter2D", collision, SendMessageOptions.DontRequireReceiver);

            private void OnCollisionStay2D(Collision2D collision) => transform.parent.gameObject.SendMessage("OnCollisionStay2D", collision, SendMessageOptions.DontRequireReceiver);

            private void OnCollisionExit2D(Collision2D collision) => transform.parent.gameObject.SendMessage("OnCollisionExit2D", collision, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Health and its step from the part's Durability; the debris shown when the part breaks
        /// (the cabin's carries the pilot's torso, which the break throws).
        /// </summary>
        private static void PlayStats(Part part, PartProperties properties, object destroible, PT type)
        {
            // Durability falls back to 100 with a step of 0.
            var durability = Stat(type, Info.Durability, 100f);
            Host.Build.Set(properties, "health", durability.value, "healthUpgradeStep", durability.step);
            GameObject debris = Host.Build.Object("Broken", part.transform);
            // The BrokenObject tag marks this child as debris.
            debris.tag = TagPresets.BrokenObject;
            debris.AddComponent<Rigidbody2D>();
            debris.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
            if (type == PT.cabin)
            {
                // The cabin's debris carries a separate torso body.
                Host.Build.Object("torso", debris.transform).AddComponent<Rigidbody2D>();
            }
            // This child becomes Destroible's single debris; its brokenObjectsPref array stays
            // empty, as PartPrefab set it.
            Host.Build.Set(destroible, "brokenObjectPref", debris);
        }
    
        /// <summary>
        /// The race objects: the camera follows the cabin; the level photo and the minimap are shot
        /// by CameraShot; the voltmeter, battery indicator and minimap sit with the car controls;
        /// the level-end and level-up splashes join the splash stack.
        /// </summary>
        private static void PlayObjects(Camera camera, Transform controls, SplashController splashes)
        {
            camera.gameObject.AddComponent<GlobalCam>();
            Host.Build.Add<CameraShot>("CameraShot");

            Voltmeter voltmeter = Host.Build.Add<Voltmeter>("Voltmeter", controls);
            Host.Build.Set(voltmeter, "needleTransform", Host.Build.Object("Needle", voltmeter.transform).transform,
                "needleShadowTransform", Host.Build.Object("NeedleShadow", voltmeter.transform).transform);

            GameObject indicatorObject = Host.Build.Object("BatteryIndicator", controls);
            // BatteryIndicator is internal to the scripts: added by its type, as a scene file names it.
            Component indicator = (Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes)
                .MakeGenericMethod(typeof(GlobalCam).Assembly.GetType("RC.BatteryIndicator")).Invoke(indicatorObject, null);
            Host.Build.Set(indicator, "textMesh", Shadow("BatteryDistance", indicatorObject.transform), "planetCamera", camera.transform,
                "indicator", Host.Build.Add<tk2dSprite>("BatteryIcon", indicatorObject.transform), "fade", indicatorObject.AddComponent<DOEFade>());

            Minimap minimap = Host.Build.Add<Minimap>("Minimap", controls);
            Camera minimapCamera = Host.Build.Add<Camera>("MinimapCamera", minimap.transform);
            // The minimap camera starts inactive.
            minimapCamera.gameObject.SetActive(false);
            Host.Build.Set(minimap, "unityCameraMinimap", minimapCamera, "container", Host.Build.Object("MinimapContainer", minimap.transform).transform,
                "roverIcon", Host.Build.Add<tk2dSprite>("MinimapRover", minimap.transform), "checkPointIcon", Host.Build.Add<tk2dSprite>("MinimapCheckPoint", minimap.transform),
                "finishIcon", Host.Build.Add<tk2dSprite>("MinimapFinish", minimap.transform));

            // These splashes join the same stack root as the others, after the ones made in
            // Splashes.
            splashes.splashLevelEnded = LevelEnded(splashes.transform);
            SplashLevelUp levelUp = Host.Build.Add<SplashLevelUp>("SplashLevelUp", splashes.transform);
            Host.Build.Set(levelUp, "levelText", Shadow("NewLevel", levelUp.transform), "infoText", Shadow("LevelUpInfo", levelUp.transform),
                "unlockedContentText", Shadow("Unlocked", levelUp.transform), "menuUIItem", Host.Build.Item("BtnCloseLevelUp", levelUp.transform));
            splashes.splashLevelUp = levelUp;
            TrophyTskNotification trophy = Host.Build.Add<TrophyTskNotification>("TrophyNotification", splashes.transform);
            Host.Build.Set(trophy, "titleText", Host.Build.Text("TrophyTitle", trophy.transform), "trophyNameText", Host.Build.Text("TrophyName", trophy.transform),
                "progressText", Host.Build.Text("TrophyProgress", trophy.transform), "okBtn", Button("BtnTrophyOk", trophy.transform));
            splashes.trophyTskNotification = trophy;
            splashes.splashPause = Pause(splashes.transform);
        }

        /// <summary>
        /// The pause menu: resume, restart, main menu, the two cross-promo banners, and the three
        /// objects its OnEnable finds by path and hides.
        /// </summary>
        private static SplashPause Pause(Transform parent)
        {
            // SplashPause's OnEnable finds three objects by path, so their names and nesting must
            // stay as built here: Background60/Background30, Content/Anchor (MiddleCenter) and
            // Content/Anchor (UpperCenter).
            SplashPause pause = Host.Build.Add<SplashPause>("Splash_Pause", parent);
            Transform t = pause.transform, content = Host.Build.Object("Content", t).transform;
            Host.Build.Object("Background30", Host.Build.Object("Background60", t).transform);
            Host.Build.Object("Anchor (MiddleCenter)", content);
            Host.Build.Object("Anchor (UpperCenter)", content);
            tk2dUIItem bottom = Host.Build.Item("BtnBottomBanner", t);
            return Host.Build.Set(pause, "btnResume", Button("BtnResume", t, 0f, 2f), "btnRestart", Button("BtnRestart", t),
                "btnMainMenu", Button("BtnPauseMainMenu", t, 0f, -2f), "topBanner", Host.Build.Item("BtnTopBanner", t), "bottomBanner", bottom,
                "bottomBannerSprite", Host.Build.Add<tk2dSprite>("BottomBanner", bottom.transform), "headLabelTextMesh", Shadow("PauseHeader", t));
        }

        /// <summary>The level-end splash: header, hint, reward, distance or time, ad offer, checkpoint countdown.</summary>
        private static SplashLevelEnded LevelEnded(Transform parent)
        {
            SplashLevelEnded splash = Host.Build.Add<SplashLevelEnded>("SplashLevelEnded", parent);
            Transform t = splash.transform;
            Transform reward = Host.Build.Object("Reward", t).transform, distance = Host.Build.Object("Distance", t).transform;
            Transform time = Host.Build.Object("Time", t).transform, ad = Host.Build.Object("AdOffer", t).transform;
            Transform share = Host.Build.Object("ShareVideo", t).transform;
            SimpleBtn adButton = Button("BtnWatchVideo", ad);
            Host.Build.Set(splash, "menuUIItem", Host.Build.Item("BtnCloseLevelEnd", t), "fadeSlicedSprite", Host.Build.Add<tk2dSlicedSprite>("Fade", t),
                "lowerCenterAnchor", Host.Build.Object("LowerCenter", t).transform, "middleLeftAnchorOffset", Host.Build.Object("MiddleLeft", t).transform,
                "middleRightAnchorOffset", Host.Build.Object("MiddleRight", t).transform, "upperCenterAnchor", Host.Build.Object("UpperCenter", t).transform,
                "headerSprite", Host.Build.Add<tk2dSprite>("Header", t), "hintText", Host.Build.Text("Hint", t),
                "rewardCointainer", reward, "rewardText", Shadow("RewardText", reward),
                "distanceContaner", distance, "distanceText", Shadow("DistanceText", distance), "bestDistanceIcon", Host.Build.Add<tk2dSprite>("BestDistance", distance),
                "timeContaner", time, "timeText", Shadow("TimeText", time), "deltaTimeText", Shadow("DeltaTime", time), "newRecordIcon", Host.Build.Add<tk2dSprite>("NewRecord", time),
                "adButtonContainer", ad, "adText", Shadow("AdText", ad), "adButton", adButton, "adButtonText", Shadow("AdButtonText", adButton.transform),
                "adButtonTextIcon", Host.Build.Add<tk2dSprite>("AdIcon", adButton.transform),
                "shareVideoContainer", share, "shareVideoButton", Host.Build.Item("BtnShareVideo", share), "shareVideoBackground", Host.Build.Add<tk2dSlicedSprite>("ShareBackground", share),
                "watchLevelReplaysButton", Button("BtnWatchLevelReplays", t), "checkpointLevelEnd", CheckpointCountdown(t));
            return splash;
        }

        /// <summary>
        /// The checkpoint part of the level-end splash: a video button with shadowed text and icon,
        /// a circle bar with its countdown text, a skip item and a crystals button.
        /// </summary>
        private static CheckpointLevelEnd CheckpointCountdown(Transform parent)
        {
            CheckpointLevelEnd countdown = Host.Build.Add<CheckpointLevelEnd>("CheckpointCountdown", parent);
            Transform t = countdown.transform;
            SimpleBtn adButton = Button("BtnCheckpointVideo", t);
            Host.Build.Set(countdown, "adButton", adButton, "adButtonText", Shadow("CheckpointAdText", adButton.transform),
                "adButtonTextIcon", Host.Build.Add<tk2dSprite>("CheckpointAdIcon", adButton.transform), "circleBar", Host.Build.Add<CircleBar>("Countdown", t),
                "counterText", Shadow("CountdownText", t), "item", Host.Build.Item("BtnSkipCheckpoint", t), "crystalsButton", Button("BtnCheckpointCrystals", t));
            return countdown;
        }
    }
}
