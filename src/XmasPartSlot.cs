/*
 * Displays one collection slot, comparing the required count with countOfUserParts to pick either
 * the normal look or the collected look. Example: count 3 with 1 owned shows the number 2.
 */
using System;
using RC;
using UnityEngine;
using Object = UnityEngine.Object;

public class XmasPartSlot : MonoBehaviour
{
	[SerializeField]
	public GameObject backgroundNormal;
	[SerializeField]
	public GameObject backgroundCollected;
	[SerializeField]
	public GameObject iconCollected;
	[SerializeField]
	public tk2dTextMesh numberOfPart;

	[SerializeField]
	public SlotType type;
	[SerializeField]
	public int id;
	/// <summary>
	/// count defaults to 1, so an unset slot needs one part.
	/// </summary>
	[SerializeField]
	public int count = 1;
	[SerializeField]
	public bool isRare;
	[SerializeField]
	public bool isUseful;
	[HideInInspector]
	public int countOfUserParts;

	public void UpdateView()
	{
		// Everything is hidden first, so only the branch below decides what shows.
		this.backgroundCollected.SetActive(false);
		this.iconCollected.SetActive(false);
		this.backgroundNormal.SetActive(false);
		this.numberOfPart.gameObject.SetActive(false);

		// Remaining count; 0 or less shows the collected look, 1 shows the plain background without a
		// number, more than 1 shows the number.
		int number = this.count - this.countOfUserParts;

		if(number <= 0)
		{
			this.backgroundCollected.SetActive(true);
			this.iconCollected.SetActive(true);
		}
		else
		{
			this.backgroundNormal.SetActive(true);
			if(number > 1)
			{
				this.numberOfPart.gameObject.SetActive(true);
				this.numberOfPart.text = number.ToString();
			}
			else
			{
				this.numberOfPart.gameObject.SetActive(false);
			}
		}
	}

	public enum SlotType
	{
		Part = 1,
		/// <summary>
		/// Equipments takes the value 2, following Part = 1.
		/// </summary>
		Equipments
	}
}
