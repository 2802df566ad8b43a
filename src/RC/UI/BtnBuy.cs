/*
 * A purchase button that shows its price with the coin suffix and raises its click event only when
 * a press is released close to where it started.
 */
using UnityEngine;
using System;

namespace RC.UI
{
	//Кнопка  покупки.
	public class BtnBuy : BaseButton
	{
		[SerializeField] private ShadowTextMesh costTextMesh;
        
		private int costCache = 0;
		//Стоимость покупаемого товара.
		public int cost
		{
			get
			{
				return costCache;
			}
			set
			{
				costCache = value;
				// The label is rewritten on every assignment, even when the price is unchanged.
				costTextMesh.setText (TextFormatter.FormatNumber(costCache) + TextPresets.COINS);
			}
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
		}

		protected override void Awake ()
		{
			base.Awake ();
		}

		protected override void Start ()
		{
			base.Start ();
		}

		protected override void Update ()
		{
			base.Update ();
		}

		private const float mouseMoveOffset = 10f;
		private bool isClicked = false;
		private Vector3 startClickPosition;

		protected override void onBtnDown (tk2dUIItem item)
		{
			base.onBtnDown (item);
			// Pointer position in screen pixels at press time, compared with the position on
			// release.
			startClickPosition = Input.mousePosition;
			isClicked = true;
		}

		protected override void onBtnUp (tk2dUIItem item)
		{
			base.onBtnUp (item);
			if (isClicked) 
			{
				Vector3 currentMousePosition = Input.mousePosition;
				// Each axis must move less than 10 pixels; a press dragged 10 or more pixels in
				// either direction sends no click.
				if (Math.Abs(currentMousePosition.x - startClickPosition.x) < mouseMoveOffset) 
				{
					if (Math.Abs(Input.mousePosition.y - startClickPosition.y) < mouseMoveOffset) 
					{
						//Событие.
						sendOnButtonClickEvent(this);
					}
				}
			}
			// Reset on every release, so a release without a matching press here sends nothing.
			isClicked = false;
		}
	}
}
