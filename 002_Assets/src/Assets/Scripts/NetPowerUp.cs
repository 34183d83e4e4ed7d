/*
 * Serializable pair of a power-up type name and an active flag.
 */
using System;

[Serializable]
public class NetPowerUp
{
	public string tipo;

	public bool activo;
}
