using System;
using UnityEngine;

public class CollisionAlerter : MonoBehaviour
{
	public delegate void CollisionAction(Collision collisionInfo);

	public event CollisionAction OnObjectCollisionEnter;

	public event CollisionAction OnObjectCollisionExit;

	public event CollisionAction OnObjectCollisionStay;

	private void Start()
	{
		// Unity's bool conversion also treats a destroyed collider as missing; the component keeps
		// running after the error.
		if (!(bool)GetComponent<Collider>())
		{
			Debug.LogError("CollisionAlerter.Start : Object " + base.gameObject.name + " dosn't contain any collider fot CollisionAlerter!");
		}
	}

	private void OnCollisionEnter(Collision collisionInfo)
	{
		// An event with no subscribers is null, so invoking it unchecked would throw.
		if (this.OnObjectCollisionEnter != null)
		{
			this.OnObjectCollisionEnter(collisionInfo);
		}
	}

	private void OnCollisionExit(Collision collisionInfo)
	{
		if (this.OnObjectCollisionExit != null)
		{
			this.OnObjectCollisionExit(collisionInfo);
		}
	}

	private void OnCollisionStay(Collision collisionInfo)
	{
		if (this.OnObjectCollisionStay != null)
		{
			this.OnObjectCollisionStay(collisionInfo);
		}
	}
}
