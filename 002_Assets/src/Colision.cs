/*
 * Serializable collision description: a tipo string, check flag, position, size, radius, height
 * and an integer direje.
 */
using System;
using UnityEngine;

[Serializable]
public class Colision
{
	public String tipo;
	public Boolean chkcol;
	public Vector3 pos;
	public Vector3 size;
	public Single radius;
	public Single height;
	public Int32 direje;

	public Colision() { }
}
