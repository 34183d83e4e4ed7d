/*
 * Serializable pair of a float value and a float timestamp.
 */
using System;

[Serializable]
public class OldInfoRecord
{
	public float val;

	public float timestamp;
}
