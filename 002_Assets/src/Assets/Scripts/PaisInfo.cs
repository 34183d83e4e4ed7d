/*
 * Serializable country entry: numeric id, image file, three-character name, full name and
 * continent number.
 */
using System;

[Serializable]
public class PaisInfo
{
	public int id;

	public string imgFile;

	public string nom3char;

	public string nomPais;

	public int continente;
}
