using System;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Base of the project's buttons: listens to the tk2dUIItem on its GameObject and hands its
	/// down/up/click to the virtual handlers; a subclass decides when OnButtonClick is raised.
	/// </summary>
	public class BaseButton : MonoBehaviour
	{
		[SerializeField]
		protected tk2dUIItem uiItem;

		/// <summary>
		/// The button's click; the argument is the sender the subclass passes.
		/// </summary>
		public event Action<object> OnButtonClick;

		/// <summary>
		/// Size in world units: the tap collider, or else the first sprite's bounds.
		/// </summary>
		public float Width
		{
			get { return size.x; }
		}

		public float Height
		{
			get { return size.y; }
		}

		/// <summary>
		/// Overlap with the neighbouring buttons when laid out in a row.
		/// </summary>
		public virtual float Border
		{
			get { return 0f; }
		}

		private Vector2 size
		{
			get
			{
				BoxCollider box = GetComponent<BoxCollider>();
				if (box != null)
				{
					return new Vector2(box.size.x * transform.localScale.x, box.size.y * transform.localScale.y);
				}
				tk2dBaseSprite[] sprites = GetComponentsInChildren<tk2dBaseSprite>(true);
				if (sprites.Length > 0)
				{
					Vector3 s = sprites[0].GetBounds().size;
					return new Vector2(s.x * transform.localScale.x, s.y * transform.localScale.y);
				}
				return Vector2.zero;
			}
		}

		protected virtual void Awake()
		{
			if (uiItem == null)
			{
				uiItem = GetComponent<tk2dUIItem>();
			}
			if (uiItem != null)
			{
				uiItem.OnDownUIItem += onBtnDown;
				uiItem.OnUpUIItem += onBtnUp;
				uiItem.OnClickUIItem += onBtnClick;
			}
		}

		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
		}

		protected virtual void OnDestroy()
		{
			if (uiItem != null)
			{
				uiItem.OnDownUIItem -= onBtnDown;
				uiItem.OnUpUIItem -= onBtnUp;
				uiItem.OnClickUIItem -= onBtnClick;
			}
		}

		protected virtual void onBtnDown(tk2dUIItem item)
		{
		}

		protected virtual void onBtnUp(tk2dUIItem item)
		{
		}

		protected virtual void onBtnClick(tk2dUIItem item)
		{
		}

		protected void sendOnButtonClickEvent(object sender)
		{
			if (OnButtonClick != null)
			{
				OnButtonClick(sender);
			}
		}
	}
}
