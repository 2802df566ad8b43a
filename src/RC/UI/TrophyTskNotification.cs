using RC.DataItem;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Popup for a completed trophy task: the trophy's name and how many of its tasks are done.
	/// The owner's OnClose runs when it is closed.
	/// </summary>
	public class TrophyTskNotification : SplashBase
	{
		[SerializeField]
		private tk2dTextMesh titleText;
		[SerializeField]
		private tk2dTextMesh trophyNameText;
		[SerializeField]
		private tk2dTextMesh progressText;
		[SerializeField]
		private SimpleBtn okBtn;

		protected override void Awake()
		{
			base.Awake();
			gameObject.SetActive(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (okBtn != null) okBtn.OnButtonClick += okBtnClick;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (okBtn != null) okBtn.OnButtonClick -= okBtnClick;
		}

		public void ShowNotificationBox(TrophyData trophy, BaseTrophyTask task)
		{
			if (titleText != null)
			{
				titleText.text = TextPresets.Get(TextPresets.TASK_COMPLETED);
			}
			if (trophyNameText != null)
			{
				trophyNameText.text = TextPresets.Get(trophy.LocalizationCodeName);
			}
			if (progressText != null)
			{
				progressText.text = trophy.GetCountCompletedTask() + "/" + trophy.TaskList.Count;
			}
			if (okBtn != null)
			{
				okBtn.SetText(TextPresets.Get(TextPresets.OK), 0.65f);
			}
			OpenSplash();
		}

		private void okBtnClick(object sender)
		{
			CloseSplash();
		}
	}
}
