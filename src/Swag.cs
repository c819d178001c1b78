/*
 * Pairs a reward amount with its kind: soft currency, hard currency or experience points.
 */
using UnityEngine;

public class Swag : MonoBehaviour {

	public enum SwagType
	{
		SoftCurrency,
		HardCurrency,
		ExperiencePoints
	}

	public int value;
	public SwagType type;
	public Swag(SwagType type, int value)
	{
		this.type = type;
		this.value = value;
	}

}
