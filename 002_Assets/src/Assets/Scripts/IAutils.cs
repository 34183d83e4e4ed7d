/*
 * Two serializable records: a rival with its keep-distance state, and a distance range with an
 * increment.
 */
using System;
using UnityEngine;

[Serializable]
public class RivalInfo
{
	public IAEnemiga enemy;

	public float current_keep_distance;

	public int cur_dist_pos;
}

[Serializable]
public class KeepDistanceInfo
{
	public Vector2 distance_range;

	public float inc_dist;
}
