/*
 * Picture of a garment, used by the Bee, Hat and Zap entries.
 */
using System;

[Serializable]
public class GarmentInfo
{
	public string picture;
}
