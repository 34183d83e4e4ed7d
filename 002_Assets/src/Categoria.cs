/*
 * Serializable pair of a nombre string and an integer grupo, with no behaviour.
 */
using System;

[Serializable]
public class Categoria
{
	public String nombre;
	public Int32 grupo;
	
	public Categoria() { }
}
