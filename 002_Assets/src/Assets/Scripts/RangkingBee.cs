/*
 * Serializable ranking row for one bee: position, local flag, name, id, time as text, points,
 * appearance, country and coins.
 */
using System;

[Serializable]
public class RangkingBee
{
	public int position;

	public bool bLocal;

	public string name;

	public int id;

	public string time;

	public int race_points;

	public int cup_points;

	public int player_img;

	public string custom_body;

	public int pais;

	public int coins;
}
