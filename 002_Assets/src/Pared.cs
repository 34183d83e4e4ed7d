/*
 * Serializable pair of Unity colours, named up and down.
 */
using System;
using UnityEngine;

[Serializable]
public class Pared
{
	public Color up;
	public Color down;

	public Pared() { }
}
