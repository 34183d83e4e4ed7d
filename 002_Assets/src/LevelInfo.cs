/*
 * Rewards for one level, found by GlobalInfo.GetLevelInfo through its level number.
 */
using System;

[Serializable]
public class LevelInfo
{
	public int level;
	public int reward_flea_market_id;
	public int reward_powerUps;
}
