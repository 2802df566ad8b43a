using UnityEngine;

/// <summary>
/// Screen anchors for objects sized to the camera (ObjectToFullScreen).
/// </summary>
public static class RCCameraAnchor
{
	/// <summary>
	/// Middle keeps whatever anchor the object already has.
	/// </summary>
	public enum Anchor
	{
		Middle,
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public static tk2dBaseSprite.Anchor ToTk2dAnnchor(Anchor anchor)
	{
		switch (anchor)
		{
			case Anchor.UpperLeft: return tk2dBaseSprite.Anchor.UpperLeft;
			case Anchor.UpperCenter: return tk2dBaseSprite.Anchor.UpperCenter;
			case Anchor.UpperRight: return tk2dBaseSprite.Anchor.UpperRight;
			case Anchor.MiddleLeft: return tk2dBaseSprite.Anchor.MiddleLeft;
			case Anchor.MiddleRight: return tk2dBaseSprite.Anchor.MiddleRight;
			case Anchor.LowerLeft: return tk2dBaseSprite.Anchor.LowerLeft;
			case Anchor.LowerCenter: return tk2dBaseSprite.Anchor.LowerCenter;
			case Anchor.LowerRight: return tk2dBaseSprite.Anchor.LowerRight;
			default: return tk2dBaseSprite.Anchor.MiddleCenter;
		}
	}

	/// <summary>
	/// Moves v to the anchor's edges of a width x height screen centred on the origin; the axes the
	/// anchor centres on are left as they are.
	/// </summary>
	public static void SetVector(ref Vector3 v, Anchor anchor, float width, float height)
	{
		switch (anchor)
		{
			case Anchor.UpperLeft:
			case Anchor.MiddleLeft:
			case Anchor.LowerLeft:
				v.x = -width / 2f;
				break;
			case Anchor.UpperRight:
			case Anchor.MiddleRight:
			case Anchor.LowerRight:
				v.x = width / 2f;
				break;
		}
		switch (anchor)
		{
			case Anchor.UpperLeft:
			case Anchor.UpperCenter:
			case Anchor.UpperRight:
				v.y = height / 2f;
				break;
			case Anchor.LowerLeft:
			case Anchor.LowerCenter:
			case Anchor.LowerRight:
				v.y = -height / 2f;
				break;
		}
	}
}
