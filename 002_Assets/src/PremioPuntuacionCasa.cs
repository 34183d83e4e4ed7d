/*
 * Serializable score threshold paired with a prize code and a conseguido flag.
 */
using System;

[Serializable]
public class PremioPuntuacionCasa
{
	public Int32 puntuacion;
	public String codigo_premio;
	public Boolean conseguido;
	
	public PremioPuntuacionCasa() { }
}
