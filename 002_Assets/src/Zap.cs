/*
 * A zap entry: an id that GlobalInfo.GetZapInfo matches, plus its picture.
 */
using System;

[Serializable]
public class Zap
{
	public int id;
	public GarmentInfo zapInfo;
}
