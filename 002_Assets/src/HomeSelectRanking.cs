/*
 * Ranking tab button: stores its ranking index in MenuPrincipalHome and starts that menu's
 * EntrarEnRanking.
 */
using System;
using UnityEngine;

[Serializable]
public class HomeSelectRanking : ButtonCallback
{
	private LocalInfo info;

	public int ranking;

	public override void Awake()
	{
		info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent("LocalInfo");
	}

	public override void reproducirSonido()
	{
		info.ReproducirSonido(1);
	}

	public override void click()
	{
		var menuPrincipalHome = (MenuPrincipalHome)GameObject.Find("MenuPrincipalHome").GetComponent(typeof(MenuPrincipalHome));
		menuPrincipalHome.UltimoRanking(ranking);
		// The coroutine runs on this button's component, so it stops if this object is disabled or
		// destroyed.
		StartCoroutine_Auto(menuPrincipalHome.EntrarEnRanking());
	}
}
