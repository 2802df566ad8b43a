using System.Text;
using RC.DataItem;
using UnityEngine;

namespace RC
{
	/// <summary>
	/// Details of a trophy still in progress: its icon and name, the progress and the list of its
	/// tasks with the done ones in green.
	/// </summary>
	public class SplashTrophies : UI.SplashBase
	{
		private const string DONE_COLOR = "^C33FF00FF";
		private const string TODO_COLOR = "^CFFFFFFFF";

		[SerializeField]
		private ShadowTextMesh titleText;
		[SerializeField]
		private tk2dSprite iconSprite;
		[SerializeField]
		private tk2dTextMesh progressText;
		[SerializeField]
		private tk2dTextMesh tasksText;
		[SerializeField]
		private UI.SimpleBtn btnClose;

		protected override void Awake()
		{
			base.Awake();
			gameObject.SetActive(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			btnClose.OnButtonClick += btnCloseClick;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			btnClose.OnButtonClick -= btnCloseClick;
		}

		public void SetContent(int trophyId)
		{
			TrophyData trophy;
			if (!CoreDataShop.AllTrophies.TryGetValue(trophyId, out trophy))
			{
				return;
			}
			trophy.CheckState();
			titleText.setText(TextPresets.Get(trophy.LocalizationCodeName));
			iconSprite.SetSprite(trophy.ID);
			progressText.text = TextPresets.Get(TextPresets.Progress) + ": " + trophy.GetCountCompletedTask() + "/" + trophy.TaskList.Count;

			StringBuilder tasks = new StringBuilder();
			foreach (CoreDataShop.TrophyTask task in trophy.TaskList)
			{
				BaseTrophyTask trophyTask;
				bool done = CoreDataShop.AllTrophyTask.TryGetValue(task, out trophyTask)
					&& trophyTask.State == BaseTrophyTask.TrophyTaskState.COMPLETE;
				// Task texts are localization keys named after the task.
				tasks.Append(done ? DONE_COLOR : TODO_COLOR).Append(TextPresets.Get(task.ToString())).Append('\n');
			}
			tasksText.text = tasks.ToString();
			tasksText.Commit();
		}

		private void btnCloseClick(object sender)
		{
			CloseSplash();
		}
	}
}
