/*
 * A bee entry: an id that GlobalInfo.GetBeeInfo matches, plus its garment.
 */
using System;

[Serializable]
public class Bee
{
	public int id;
	public GarmentInfo garmentInfo;
}
