using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Button with two face sprites (first/second look) and an optional tooltip shown while it is
	/// held.
	/// </summary>
	public class TooltipBtn : SimpleBtn
	{
		[SerializeField]
		protected tk2dBaseSprite btnFirstSprite;
		[SerializeField]
		protected tk2dBaseSprite btnSecondSprite;
		[SerializeField]
		protected BaseTooltip tooltip;

		protected override void onBtnDown(tk2dUIItem item)
		{
			base.onBtnDown(item);
			if (tooltip != null)
			{
				tooltip.ShowTooltip(transform);
			}
		}

		protected override void onBtnUp(tk2dUIItem item)
		{
			base.onBtnUp(item);
			if (tooltip != null)
			{
				tooltip.HideTooltip(transform);
			}
		}
	}
}
