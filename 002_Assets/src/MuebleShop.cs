/*
 * Serializable wrapper that holds a single mueble id.
 */
using System;

[Serializable]
public class MuebleShop
{
	public Int32 mueble;
	
	public MuebleShop() { }
}
