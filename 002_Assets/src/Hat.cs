/*
 * A hat entry: an id that GlobalInfo.GetHatInfo matches, plus its garment.
 */
using System;

[Serializable]
public class Hat
{
	public int id;
	public GarmentInfo garmentInfo;
}
