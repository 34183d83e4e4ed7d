/*
 * Start button for a multiplayer race. A click sends /PREPARED#START, sets the loading
 * destination, waits for the white loading screen and then moves to the StartRace menu. OnEnable
 * must run before any click, since it looks up the references used here.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class MenuMultiStartGame : ButtonCallback{
	private bool fade;
	private Conexion multiplayer;
	private MainMenu mainMenu;
	private LocalInfo info;
	
	public override void reproducirSonido(){
		info.ReproducirSonido(1);
	}
	
	public override void click(){
		string peticion =  "/PREPARED";
		peticion+="#START";
		multiplayer.enviar(peticion);
		
		StartCoroutine(StartRace());
	}
	public virtual IEnumerator StartRace(){
		info.setDestiniLoad(TiposPantallas.MenuMultiplayerStartRace);
		yield return StartCoroutine( info.loadingScreen("Blanco", string.Empty));
		
		mainMenu.StartCoroutine(mainMenu.GoToMenu("StartRace"));
	}
	public override void Start(){
		

	}

	public override void OnEnable () {
		info = GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo)) as LocalInfo;
		multiplayer = GameObject.Find("multiplayerConnection").GetComponent(typeof(Conexion)) as Conexion;
		mainMenu = GameObject.Find("Menu Principal").GetComponent(typeof(MainMenu)) as MainMenu;
	}
}
