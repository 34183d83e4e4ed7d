/*
 * Serializable sprite-sheet records: SheetImage gives one frame's names, sheet index, rectangle,
 * source size and rotation flag, and SheetAnim holds frames in an untyped array.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class SheetImage
{
	public string anim_name;

	public string img_name;

	public int img_sheet;

	public int h;

	public int w;

	public int x;

	public int y;

	public int sprite_x;

	public int sprite_y;

	public int source_w;

	public int source_h;

	public bool rotated;
}

[Serializable]
public class SheetAnim
{
	public UnityScript.Lang.Array anim_frames;
}
