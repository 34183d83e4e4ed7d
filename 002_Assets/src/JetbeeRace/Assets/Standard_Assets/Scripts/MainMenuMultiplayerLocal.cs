/*
 * Button that switches the main menu to the MultiplayerLocal screen; Start caches the menu that
 * click relies on.
 */
using System;

using UnityEngine;

[Serializable]
public class MainMenuMultiplayerLocal : ButtonCallback
{
	private MainMenu mainMenu;
	
	private LocalInfo info;

	public override void  click(){
		mainMenu.StartCoroutine(mainMenu.GoToMenu("MultiplayerLocal"));
	}
	
	public override void Start(){
		info = (GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo);
		mainMenu = (GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu);
	}

	public virtual void Update(){
	}
}
