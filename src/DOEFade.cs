using DG.Tweening;
using UnityEngine;

/// <summary>
/// Fades the sprites and text meshes under the target (by default to transparent): a restart
/// plays the fade, a rewind brings them back to the start alpha.
/// </summary>
public class DOEFade : DOEAnimation
{
	[SerializeField]
	private float endAlpha = 0f;

	private float startAlpha = 1f;
	private bool startAlphaKnown;

	/// <summary>
	/// Jumps to this alpha and fades from it from now on.
	/// </summary>
	public void DOESet(float alpha)
	{
		DOKill(false);
		startAlpha = alpha;
		startAlphaKnown = true;
		setAlpha(alpha);
	}

	protected override Tween createTween()
	{
		if (!startAlphaKnown)
		{
			startAlpha = currentAlpha();
			startAlphaKnown = true;
		}
		return DOTween.To(setAlpha, startAlpha, endAlpha, duration);
	}

	public override void CopyFields(DOEAnimation other)
	{
		base.CopyFields(other);
		DOEFade fade = other as DOEFade;
		if (fade != null)
		{
			fade.endAlpha = endAlpha;
		}
	}

	private float currentAlpha()
	{
		tk2dBaseSprite[] sprites = Target.GetComponentsInChildren<tk2dBaseSprite>(true);
		if (sprites.Length > 0)
		{
			return sprites[0].color.a;
		}
		tk2dTextMesh[] texts = Target.GetComponentsInChildren<tk2dTextMesh>(true);
		return texts.Length > 0 ? texts[0].color.a : 1f;
	}

	private void setAlpha(float alpha)
	{
		if (this == null)
		{
			return;
		}
		foreach (tk2dBaseSprite sprite in Target.GetComponentsInChildren<tk2dBaseSprite>(true))
		{
			Color c = sprite.color;
			c.a = alpha;
			sprite.color = c;
		}
		foreach (tk2dTextMesh text in Target.GetComponentsInChildren<tk2dTextMesh>(true))
		{
			Color c = text.color;
			c.a = alpha;
			text.color = c;
		}
	}
}
