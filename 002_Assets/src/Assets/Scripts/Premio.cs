/*
 * Holds two reward slots, each pairing an entry of premio with the same index in cantidad.
 */
using System;

[Serializable]
public class Premio
{
	public PremiosLevelUp[] premio;

	public int[] cantidad;

	public Premio()
	{
		premio = new PremiosLevelUp[2];
		cantidad = new int[2];
	}
}
