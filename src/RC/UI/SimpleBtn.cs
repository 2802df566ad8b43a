using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Plain menu button: a face sprite and a label; a tap plays the click sound and raises
	/// OnButtonClick with the button as sender.
	/// </summary>
	public class SimpleBtn : BaseButton
	{
		public tk2dTextMesh btnTextMesh;
		public tk2dBaseSprite firstSprite;

		/// <summary>
		/// Pressed look: the button shrinks to this share of its size while held.
		/// </summary>
		private const float PRESSED_SCALE = 0.95f;
		private Vector3 normalScale;
		private bool pressed;

		/// <summary>
		/// Sprite id of the face sprite (e.g. locked/unlocked looks).
		/// </summary>
		public int btnFirstSpriteID
		{
			get { return firstSprite != null ? firstSprite.spriteId : -1; }
			set
			{
				if (firstSprite != null)
				{
					firstSprite.SetSprite(value);
				}
			}
		}

		public void SetText(string text, float scale)
		{
			if (btnTextMesh == null)
			{
				return;
			}
			btnTextMesh.text = text;
			btnTextMesh.scale = new Vector3(scale, scale, 1f);
		}

		protected override void onBtnDown(tk2dUIItem item)
		{
			if (!pressed)
			{
				pressed = true;
				normalScale = transform.localScale;
				transform.localScale = normalScale * PRESSED_SCALE;
			}
		}

		protected override void onBtnUp(tk2dUIItem item)
		{
			restoreScale();
		}

		protected override void onBtnClick(tk2dUIItem item)
		{
			AudioManager.PlayFx(AudioManager.ClipNameID.Click_base);
			sendOnButtonClickEvent(this);
		}

		protected virtual void OnDisable()
		{
			// A button hidden while held (e.g. its splash closed on down) comes back at full size.
			restoreScale();
		}

		private void restoreScale()
		{
			if (pressed)
			{
				pressed = false;
				transform.localScale = normalScale;
			}
		}
	}
}
