using UnityEngine;
using System;

[Serializable]
public class MenuMultiModeTournament : MonoBehaviour{

	public virtual void OnEnable(){
		
		GameObject bt_acept_multiplayer = transform.FindChild("bt_acept_multiplayer").gameObject;
		LocalInfo.MutantSetActiveRecursively(bt_acept_multiplayer, false);
		
		
		//posiblemente haya todas las peticiones de este menu
		//asi que por si acaso lo desactivamos aqui
		//porq de todas formas la unica que debe asctivar el
		//boton aceptar es la peticion del server.
		if(GameObject.Find("multiplayerConnection")) (GameObject.Find("multiplayerConnection").GetComponent(typeof(Conexion)) as Conexion).enviar("/PARTIDA");
	}
}
