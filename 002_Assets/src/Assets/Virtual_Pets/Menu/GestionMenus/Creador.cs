/*
 * Stores a name: AsignarNombre sets it, ObtenerNombre returns it, and it is null before any set.
 */
using UnityEngine;
using System;

[Serializable]
public class Creador : MonoBehaviour {
	
	private string creador;
	
	public void AsignarNombre(string nombre){
		creador=nombre;
	}
	public string ObtenerNombre(){
		return creador;
	}
}
