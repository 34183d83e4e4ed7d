/*
 * Serializable group pairing an array of screen types with an array of phrases.
 */
using UnityEngine;

[System.Serializable]
public class GrupoPantalla {

	public TiposPantallas[] gruposPantalla;
	public string[] frasesGrupo;

}
