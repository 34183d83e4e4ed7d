/*
 * Serializable cup entry with an id, local flag, name and points; id starts at -1 until it is
 * assigned.
 */
using System;

[Serializable]
public class BeeCupInfo
{
	public Int32 id;
	public Boolean bIsLocal;
	public String name;
	public Int32 points;
	
	public BeeCupInfo() 
	{
		id = -1;
	}
}
