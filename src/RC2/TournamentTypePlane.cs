/*
 * Shows the tournament countdown on a clickable plane, and a click opens the tournaments launcher
 * page. OnEnable refreshes the timer at once and subscribes to the click and to the game-center
 * connect event. OnDisable removes both subscriptions. Update refreshes the timer about once a
 * second. When no time is left, the plane follows the launcher menu's status instead of counting
 * down.
 */
using UnityEngine;

using RC;
using RC.UI;
using SDK = RC.SDK;

namespace RC2
{
	public class TournamentTypePlane : RC2StandartPlane 
	{
		[SerializeField]
		private tk2dBaseSprite icon;
		[SerializeField]
		private ShadowTextMesh timer;
		
		/// <summary>
		/// Seconds counted since the last refresh. The local variable of the same name in
		/// getRealTimeLeft is a different value.
		/// </summary>
		private float realTime;
		protected override void OnEnable()
		{
			base.OnEnable();
			getRealTimeLeft();
			item.OnClick += onClick;
			SDK.GameCenterSDK.ConnectWasSuccess += getRealTimeLeft;
		}

		protected override void Update() 
		{
			// Subtracting one keeps the remainder, so 1.03 becomes 0.03 and refreshes stay about
			// one second apart.
			if (realTime >= 1)
			{
				getRealTimeLeft();
				realTime--;
			}
			else
			{
				realTime += Time.deltaTime;
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			item.OnClick -= onClick;
			SDK.GameCenterSDK.ConnectWasSuccess -= getRealTimeLeft;
		}
		
		private void getRealTimeLeft()
		{
			// If the game center is not initialized, the time is set to -1, so the status branch
			// below runs.
			float realTime = !SDK.GameCenterManager.WasInit ? -1 : GlobalTimeCounter.GetLeftTime(CoreDataSocial.Tournament.LeftTime);
			if (realTime <= 0)
			{
				TournamentsLauncherMenu.TournamentsStatus stat = TournamentsLauncherMenu.Instance.Status;
				icon.gameObject.SetActive(false);
				
				// Unavailable hides the timer. Start hides only the icon. Any other status asks
				// the menu to reload and shows the please-wait text at the plane's centre.
				if (stat == TournamentsLauncherMenu.TournamentsStatus.Unavailable)
				{
					timer.gameObject.SetActive(false);
				}
				else if (stat != TournamentsLauncherMenu.TournamentsStatus.Start)
				{
					TournamentsLauncherMenu.Instance.UpdateContent();
					timer.setText(TextPresets.Get(TextPresets.PLEASE_WAIT));
					timer.transform.localPosition = Vector3.zero;
				}
				return;
			}
			
			timer.gameObject.SetActive(true);
			icon.gameObject.SetActive(true);
			timer.setText(TextFormatter.FormatTimeHhmmss(realTime));
			RC2Utill.PositionIconAndText(icon, timer.MainMesh, RC2Utill.Anchor.Middle, 0.1f);
		}
		
		private void onClick()
		{
			PageController.MoveToPageFunc(Pages.Instance.TournamentsLauncher);
		}
	}
}
