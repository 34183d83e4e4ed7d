/*
 * Serializable race record with best results, friend bests, three victory mueble ids and its
 * missions. GetCurrentMission picks which of those missions is active.
 */
using System;

[Serializable]
public class Race
{
	public String race_name;
	public String level_name;
	
	public Int32 best_score;
	public Single best_time;
	public Int32 best_pos;
	public Single max_time; //max time in seconds
	
	public String best_friend_id;
	public Single best_friend_time;
	
	public Int32 fb_pos;
	
	public MissionClass[] missions;
	public Int32 victory_mueble_easy;
	public Int32 victory_mueble_medium;
	public Int32 victory_mueble_hard;
	
	public Race() { }
	
	public virtual MissionClass GetCurrentMission()
	{
		// Missions open only once the race has a best time above zero. The first uncompleted
		// mission in array order is returned, so [done, open, open] gives index 1. The result is
		// null when every mission is done or the race has never been finished.
		if(best_time > 0)
		{
			for (Int32 mission_count = 0; mission_count < missions.Length; mission_count++)
			{
				if(missions[mission_count].completed == false)
				{
					return missions[mission_count];
				}
			}
		}
		return null;
	}
}
