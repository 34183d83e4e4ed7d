/*
 * Serializable pair of integer zone counts, medium and hard, used by InfiniteRace.
 */
using System;

[Serializable]
public class nZonesMediumHard
{
	public Int32 medium;
	public Int32 hard;
	
	public nZonesMediumHard() { }
}
