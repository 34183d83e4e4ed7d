using System.Collections.Generic;
using UnityEngine;

// Achievements and leaderboards of the game (Game Center / Google Play Games). The platform sign-in service is not
// available here: the player is never signed in, so nothing is reported to it or shown by it; the achievements that
// the game creates are kept and counted here.
public class GameCenterSingleton
{
	private static GameCenterSingleton instance;

	public static GameCenterSingleton Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameCenterSingleton();
				instance.Initialize();
			}
			return instance;
		}
	}

	private const int num_achievements = 52;

	private Dictionary<string, bool> achievements;

	public void Initialize()
	{
		if (achievements == null)
		{
			achievements = new Dictionary<string, bool>();
			for (int i = 1; i <= num_achievements; i++) achievements["com.melvifen.jetbee.achievement." + i.ToString("000")] = false;
		}
		if (!IsUserAuthenticated()) Debug.Log("GameCenter: sign-in service not available");
	}

	public bool IsUserAuthenticated()
	{
		return false;
	}

	public void CreateAchievement(string achievementID)
	{
		achievements[achievementID] = true;
		if (!IsUserAuthenticated()) Debug.Log("GameCenter: achievement " + achievementID + " completed, not reported (not signed in)");
	}

	public bool IsAchievementCompleted(string achievementID)
	{
		bool completed;
		return achievements.TryGetValue(achievementID, out completed) && completed;
	}

	public int GetAchievementsCompletedLength()
	{
		int count = 0;
		foreach (bool completed in achievements.Values) if (completed) count++;
		return count;
	}

	public int GetAllAchivementsLength()
	{
		return achievements.Count;
	}

	public void ReportScore(long score, string leaderboardID)
	{
		Debug.Log("GameCenter: score " + score + " for " + leaderboardID + " not reported (not signed in)");
	}

	public void ResetAchievements()
	{
		foreach (string id in new List<string>(achievements.Keys)) achievements[id] = false;
	}

	public void UnlockAllAchievements()
	{
		foreach (string id in new List<string>(achievements.Keys)) CreateAchievement(id);
	}

	public void ShowAchievementUI()
	{
		if (!IsUserAuthenticated()) Debug.Log("GameCenter: achievements not shown (not signed in)");
	}

	public void ShowLeaderboardUI()
	{
		if (!IsUserAuthenticated()) Debug.Log("GameCenter: leaderboards not shown (not signed in)");
	}
}
