/*
 * Plain serializable data holder: an integer codigo plus four string fields, with no behaviour.
 */
using System;

[Serializable]
public class Amigo
{
	public Int32 codigo;
	public String nombre;
	public String facebook;
	public String gamecenter;
	public String deseo_regalo;
	
	public Amigo() { }
}
