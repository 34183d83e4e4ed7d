/*
 * Serializable pair of a point count and a multiplier defaulting to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class FloorBonus
{
	public float mult;

	public int points;

	public FloorBonus()
	{
		mult = 1f;
	}
}
