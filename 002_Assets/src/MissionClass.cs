/*
 * Serializable mission: an objective kind, two integer targets, a Premio gift, and a completed
 * flag read by Race.GetCurrentMission.
 */
using System;

[Serializable]
public class MissionClass
{
	public MissionObjectivesEnum mission_objective;
	public Int32 objetive1;
	public Int32 objetive2;
	public Premio gift;
	public Boolean completed;
	
	public MissionClass() { }
}
