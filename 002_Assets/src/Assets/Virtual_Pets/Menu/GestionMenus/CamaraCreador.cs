using UnityEngine;
using System;

[Serializable]
public class CamaraCreador : MonoBehaviour {
	
	private string creador;
	
	public void Creador(string nombre){
		creador=nombre;
	}
	public string ObtenerNombre(){
		return creador;
	}
}
