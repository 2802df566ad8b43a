/*
 * Groups serializable values for a box gizmo (height, width, center and color) with level, energy,
 * mileage, progress and status flags, so they can be saved and edited as one object.
 */
using System;
using RC.Level;
using UnityEngine;

[Serializable]
public class CheckpointSettings
{
	public float gizmoHeight;

	public float gizmoWidth;

	public Transform gizmoCenter;

	/// <summary>
	/// default(Color) has every component zero, so the gizmo stays transparent black until a color
	/// is set.
	/// </summary>
	public Color gizmoColor = default(Color);

	public LevelParam levelParam = new LevelParam();

	public int lastTimePointIndex;

	public float energy;

	public float energyLimit;

	public float energyRealLimit;

	public float mileage;

	public float totalDistanceTravelled;

	public float recordMileage;

	public float oldRecordMileage;

	public float progress;

	public bool turboIsActivated;

	public bool anyPartWasBroken;

	public bool alreadyActiveVideo;

	public bool cabinRoofIsAlive;
}
