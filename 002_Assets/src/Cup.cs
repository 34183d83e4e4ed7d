/*
 * Serializable cup record holding its races, best results, friend bests, level_block codes, a
 * coin_block value and three reward mueble ids. Cups with coin_block above zero are the ones
 * Usuario.IsallMapClassicUnlocked checks.
 */
using System;

[Serializable]
public class Cup
{
	public String cup_name;
	
	public Int32 best_pos;
	public Int32 best_score;
	
	public String best_friend_id;
	public Single best_friend_score;
	
	public Int32 fb_pos;
	
	public Race[] races;
	public Int32[] level_block; //0=ninguno,1=Iron,2=Bronze,3=Silver,4=Gold
	
	public Int32 coin_block;
	
	public Int32 cup_mueble_gold;
	public Int32 cup_mueble_silver;
	public Int32 cup_mueble_bronze;
	
	public String cup_content_dl;

	public Cup() { }
}
