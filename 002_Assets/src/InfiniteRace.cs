/*
 * Serializable endless-mode cup: coin cost, content, music and background names, per-zone
 * difficulty counts and best scores. Usuario.getClassicEndlessRecord reads its best_score.
 */
using System;

[Serializable]
public class InfiniteRace
{
	public String cup_name;
	public Int32 coin_block;
	public String cup_content_dl;
	public String musicLevelName;
	public String BackgroundName;
	public nZonesMediumHard[] nZonesDifficulty;
	public Int32 best_score;
	public String best_friend_id;
	public Single best_friend_score;
	public Int32 fb_pos;
	
	public InfiniteRace() { }
}
