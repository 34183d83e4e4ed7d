using System;

[Serializable]
public class Regalo
{
	/// <summary>
	/// Serializable record of codigo, usuario and tipo, with no logic.
	/// </summary>
	public Int32 codigo;
	public Int32 usuario;
	public String tipo;
	
	public Regalo() { }
}
