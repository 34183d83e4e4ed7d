/*
 * Serializable inventory entry pairing a mueble id with a count of unidades.
 */
using System;

[Serializable]
public class MuebleInv
{
	public Int32 mueble;
	public Int32 unidades;

	public MuebleInv() { }
}
