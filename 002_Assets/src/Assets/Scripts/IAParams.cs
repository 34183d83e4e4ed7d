/*
 * Serializable bundle of speed, acceleration, lateral randomness, avoidance, pushing and
 * speed-boost tuning values, with defaults set in the constructor. These include a starting speed
 * of 10 with variation 1, a speed cap of 15, acceleration up to 12, and push strength 50. The two
 * boost fields each hold a pair of numbers, (1, 3) and (0.3, 1).
 */
using System;
using UnityEngine;

[Serializable]
public class IAParams
{
	public float init_speed;

	public float init_speed_variation;

	public float max_speed;

	public float speed_inc;

	public float max_accel;

	public float accel_variation;

	public float lateral_random_time;

	public float lateral_random_strenght;

	public float avoidance_factor;

	public float push_agressivity;

	public float push_strength;

	public float push_annoy;

	public Vector2 speed_boost_inc;

	public Vector2 speed_boost_dec;

	public float speed_boost_prob;

	public float speed_boost_duration;

	public IAParams()
	{
		init_speed = 10f;
		init_speed_variation = 1f;
		max_speed = 15f;
		speed_inc = 0.05f;
		max_accel = 12f;
		accel_variation = 2f;
		lateral_random_time = 2.5f;
		lateral_random_strenght = 1f;
		avoidance_factor = 1f;
		push_agressivity = 1f;
		push_strength = 50f;
		push_annoy = 15f;
		speed_boost_prob = 1f;
		speed_boost_duration = 6.66f;
		speed_boost_inc = new Vector2(1f, 3f);
		speed_boost_dec = new Vector2(0.3f, 1f);
	}
}
