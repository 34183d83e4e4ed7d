/*
 * Button callback that, on click, has the main menu run its GoToMenu coroutine toward the local
 * server list; Start finds the menu by scene name.
 */
using UnityEngine;
using System;

[Serializable]
public class MenuJoinMultiLocal : ButtonCallback{

	private MainMenu mainMenu;
	private LocalInfo info;


	public override void click(){
		mainMenu.StartCoroutine(mainMenu.GoToMenu("MultiplayerLocalServerList"));
	}
	public override void Start(){

		info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		
		
		mainMenu = GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu;

	}
	public override void Update () {


	}
	
}
