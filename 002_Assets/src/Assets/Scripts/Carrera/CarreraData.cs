/*
 * Serializable record of one bee's name, owner object, points and race result; a new one starts
 * with index and user id -1 and position 99.
 */
using System;
using UnityEngine;

[Serializable]
public class BeeInfo
{
	public string bee_name;

	public int bee_index;

	public int user_id;

	public int race_points;

	public int cup_points;

	public int item_points;

	public int race_position;

	public float race_time;

	public GameObject owner;

	public BeeInfo()
	{
		bee_index = -1;
		user_id = -1;
		race_position = 99;
	}
}
