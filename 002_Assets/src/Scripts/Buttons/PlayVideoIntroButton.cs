/*
 * Intro button that plays sound 1 and starts MainMenu's PlayIntroVideo with black, using the
 * LocalInfo and Menu Principal objects found in Start.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayVideoIntroButton : ButtonCallback {
	
	private LocalInfo info;
	
	private MainMenu main_menu;

	public override void Start () {
		info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		main_menu = (MainMenu) GameObject.Find("Menu Principal").GetComponent(typeof(MainMenu));
	}

	public override void click () {
		info.ReproducirSonido(1);
		StartCoroutine(main_menu.PlayIntroVideo(Color.black));
	}
}
