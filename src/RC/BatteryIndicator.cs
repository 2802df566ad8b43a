/*
 * Moves an on-screen marker up and down to follow the tracked battery loot, and shows the
 * battery's horizontal distance from the car cabin as a number followed by M. Static BaseLoot
 * events decide which battery is tracked and whether the marker is hidden. CarBlackBox mileage
 * changes drive the position and text refresh. The hidden state lives in isHidden and changes only
 * through fadeIndicator and unfadeIndicator, which pair it with fade.DOERestart and
 * fade.DOERewind. Handlers are added in Start and removed in OnDestroy under the same level and
 * game mode check.
 */
using System;
using UnityEngine;

using DG.Tweening;

namespace RC
{
	internal class BatteryIndicator: MonoBehaviour
	{
		/// <summary>
		/// Serves as the marker's move duration and as the fade duration that OnEnable restores
		/// after its instant fade.
		/// </summary>
		private const           float               ANIMATION_DURATION     = 0.5f;
		private const BaseLoot.LootType indicationLootType = BaseLoot.LootType.Battary;
		[SerializeField] private ShadowTextMesh textMesh;
		[SerializeField]
		private Transform     planetCamera;
		[SerializeField]
		protected tk2dSprite  indicator;
		[SerializeField]
		private DOEFade       fade;
		private BaseLoot        currentBattery;
		private Tween           animationTweenCache;

		[SerializeField]
		private float         topOffset       = 2.65f;

		[SerializeField]
		private float         bottomOffset    = 6.6f;
		/// <summary>
		/// Starts true, so the first unfadeIndicator call takes effect and the first OnEnable
		/// replays the hiding restart with zero duration.
		/// </summary>
		private bool isHidden = true;

		private Tween animationTween
		{
			set
			{
				// The property is write-only: each new tween is handed to DOEAnimation.SetTween
				// together with the cache field, and this is the only place the cache is used.
				DOEAnimation.SetTween(ref animationTweenCache, value);
			}
		}

		#region Engine

		void Awake()
		{
			// Placed in Awake, so the device offset is subtracted once per instance and not again
			// on later enables.
			transform.localPosition -= CameraConfig.GetDeviceOffset;
		}

		void OnEnable()
		{
			if(isHidden)
			{
				// With zero duration, the same restart that fadeIndicator uses applies without
				// animation; the normal duration is then put back for later fades.
				fade.Duration = 0f;
				fade.DOERestart();
				fade.Duration = ANIMATION_DURATION;
			}
		}
        
		void Start()
		{
			// Battery tracking is skipped when no level is loaded and in the Tournament,
			// DailyChallenges and Moon modes; OnDestroy repeats the same check so removal mirrors
			// subscription.
			if (CoreData.CurrentLevel != null && CoreData.gameMode != CoreData.GameModes.Tournament && CoreData.gameMode != CoreData.GameModes.DailyChallenges && CoreData.gameMode != CoreData.GameModes.Moon) {
				CarBlackBox.MileageChangeAction += updateIndicator;
				BaseLoot.LootVisibilityChanged += changeIndicatorStateFromLoot;
				BaseLoot.VisibleRegionAction += changeIndicatorStateFromRegion;
			}
		}

		void OnDisable()
		{
			if(!isHidden)
			{
				// Calls the same rewind that unfadeIndicator uses, but leaves isHidden unchanged.
				fade.DOERewind();
			}
		}

		void OnDestroy()
		{
			if (CoreData.CurrentLevel != null && CoreData.gameMode != CoreData.GameModes.Tournament && CoreData.gameMode != CoreData.GameModes.DailyChallenges && CoreData.gameMode != CoreData.GameModes.Moon) {
				CarBlackBox.MileageChangeAction -= updateIndicator;
				BaseLoot.LootVisibilityChanged -= changeIndicatorStateFromLoot;
				BaseLoot.VisibleRegionAction -= changeIndicatorStateFromRegion;
			}
		}

		// Draw indication boundaries
		void OnDrawGizmos()
		{
			float planetXPos = 0f;
			float indXPos = transform.position.x;
			float indZPos = transform.position.z;

			if(transform.parent != null)
			{
				planetXPos = transform.parent.transform.position.y;
			}

			// Uses the same offsets as the clamp in updateIndicator, but in world space around the
			// parent's y position, so the two gizmo lines mark the highest and lowest marker
			// positions.
			float topBound = planetXPos + CameraConfig.ScreenHeightPerUnits / 2f - topOffset;
			float bottomBound = planetXPos - CameraConfig.ScreenHeightPerUnits / 2f + bottomOffset;

            
			Vector3 topSide = new Vector3(indXPos, topBound, indZPos);
			Vector3 bottomSide = new Vector3(indXPos, bottomBound, indZPos);

			Gizmos.DrawLine(topSide, topSide + Vector3.left);
			Gizmos.DrawLine (bottomSide, bottomSide + Vector3.left);
		}

		#endregion

		#region Methods

		private void updateIndicator(float realMileage)
		{
			if(currentBattery != null)
			{
                // The values are scaled by METRIC_COEFF; x is positive when the battery lies to
                // the right of the cabin.
                Vector2 batteryPosition = new Vector2(currentBattery.lootTransform.position.x / CarBlackBox.METRIC_COEFF - CarBlackBox.cabinTransformPosition.x / CarBlackBox.METRIC_COEFF,
					CarBlackBox.cabinTransformPosition.y / CarBlackBox.METRIC_COEFF - currentBattery.lootTransform.position.y / CarBlackBox.METRIC_COEFF);
				// Rounding to one decimal and then casting to int truncates: x 12.76 rounds to
				// 12.8 and shows as 12, while -3.96 rounds to -4.0 and shows as -4.
				textMesh.setText(TextFormatter.FormatNumber((int)Math.Round(batteryPosition.x, 1)) + "M");
				float targetYPos = currentBattery.lootTransform.position.y - planetCamera.position.y;
				// The target is the battery's height relative to the planet camera, clamped
				// between bottomOffset above the lower edge and topOffset below the upper edge;
				// with ScreenHeightPerUnits 20 the range is -3.4 to 7.35, so a battery 10 units
				// above the camera gives 7.35.
				targetYPos = Mathf.Clamp(targetYPos, -CameraConfig.ScreenHeightPerUnits/2f + bottomOffset, CameraConfig.ScreenHeightPerUnits/2f - topOffset);
				animationTween = transform.DOLocalMoveY(targetYPos, ANIMATION_DURATION);
			}
		}

		private void changeIndicatorStateFromRegion(bool regionIsActive, bool lootOnFocus, BaseLoot baseLootInstance)
		{
			if(baseLootInstance.lootType != indicationLootType)
			{
				return;
			}

			// Any battery whose region turns inactive clears the tracked battery, even if a
			// different battery was being tracked; an active region replaces it.
			currentBattery = regionIsActive ? baseLootInstance : null;
            
			if(currentBattery == null || lootOnFocus)
			{   
				fadeIndicator();
			}
			else
			{
				unfadeIndicator();
			}  
  
			
		}

		// Change indicator state from loot component
		private void changeIndicatorStateFromLoot(bool lootOnFocus, bool regionIsActive, BaseLoot baseLootInstance)
		{
			if(baseLootInstance.lootType != indicationLootType)
			{
				return;
			}

			// Focus changes of batteries other than the tracked one are ignored; the arguments
			// here come focus first, the reverse order of the region handler.
			if(currentBattery != baseLootInstance)
			{
				return;
			}

			if(lootOnFocus || !regionIsActive)
			{   
				fadeIndicator();
			}
			else
			{
				unfadeIndicator();
			}
		}

		private void fadeIndicator()
		{
			// The isHidden guard stops repeated calls from restarting the fade each time.
			if (!isHidden)
			{
				fade.DOERestart();
				isHidden = true;
			}
		}

		private void unfadeIndicator()
		{
			if (isHidden)
			{
				fade.DOERewind();
				isHidden = false;
			}
		}

        

		#endregion
	}
}
