/*
 * Serializable pair of a name string and an integer nivel, with no behaviour.
 */
using System;

[Serializable]
public class Bloqueo
{
	public String name;
	public Int32 nivel;
	
	public Bloqueo() { }
}
