using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Base of the cards (planes) laid out in scroll lists and grids: their size, the visible-area
	/// enter/exit calls and the background sprite.
	/// </summary>
	public abstract class BasePlane : MonoBehaviour
	{
		[SerializeField]
		protected tk2dSprite backgroundSprite;

		/// <summary>
		/// Size in world units; by default the background sprite's.
		/// </summary>
		public virtual float Width
		{
			get { return backgroundSize.x; }
		}

		public virtual float Height
		{
			get { return backgroundSize.y; }
		}

		/// <summary>
		/// Gap kept on each side of the plane.
		/// </summary>
		public virtual float Border
		{
			get { return 0f; }
		}

		/// <summary>
		/// Pitch of the plane in a row: its width plus a border on each side.
		/// </summary>
		public float TotalWidth
		{
			get { return Width + 2f * Border; }
		}

		public float TotalHeight
		{
			get { return Height + 2f * Border; }
		}

		private Vector2 backgroundSize
		{
			get
			{
				if (backgroundSprite == null)
				{
					return Vector2.zero;
				}
				Vector3 size = backgroundSprite.GetBounds().size;
				Vector3 scale = backgroundSprite.transform.localScale;
				return new Vector2(size.x * scale.x, size.y * scale.y);
			}
		}

		/// <summary>
		/// The plane came into the visible area.
		/// </summary>
		public virtual void OnEnter()
		{
		}

		/// <summary>
		/// The plane left the visible area.
		/// </summary>
		public virtual void OnExit()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		protected void SetBackground(int spriteId)
		{
			if (backgroundSprite != null)
			{
				backgroundSprite.SetSprite(spriteId);
			}
		}
	}
}
