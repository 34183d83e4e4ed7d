/*
 * Tells whether a field name is among five fixed names; the match is exact and case-sensitive, and
 * null gives false.
 */
using System;

public static class CustomBeePropBlacklist
{
	private static readonly string[] fields = { "esRival", "bIsFlying", "race_time", "tilt_value", "reproducirSonidos" };

	public static bool Contains(string field_name)
	{
		return Array.IndexOf(fields, field_name) >= 0;
	}
}
