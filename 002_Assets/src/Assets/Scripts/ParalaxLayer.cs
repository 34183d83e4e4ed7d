/*
 * Serializable settings for one scrolling texture layer. The texture scale defaults to (1, 1)
 * rather than the zero vector.
 */
using System;
using UnityEngine;

[Serializable]
public class ParalaxLayer
{
	public Texture tex;

	public float speed;

	public bool bCameraLinked;

	public bool bIsHorizontal;

	public Vector2 tex_scale;

	public float tex_offset;

	public ParalaxLayer()
	{
		tex_scale = new Vector2(1f, 1f);
	}
}
