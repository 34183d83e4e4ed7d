/*
 * Serializable placement of a mueble: its id, position, piso and spawned GameObject.
 */
using System;
using UnityEngine;

[Serializable]
public class MueblePos
{
	public Int32 mueble;
	public Vector3 pos;
	public Int32 piso;
	public GameObject obj_mueble;
	
	public MueblePos() { }
}
