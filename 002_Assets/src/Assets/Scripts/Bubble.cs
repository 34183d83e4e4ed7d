/*
 * Stores bubble timing fields and an explode texture; its Start method does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class Bubble : MonoBehaviour
{
	public float bubble_time;

	public Texture2D explode_tex;

	public float bubble_left_time;

	public Bubble()
	{
		bubble_time = 8f;
	}

	public virtual void Start()
	{
	}
}
