/*
 * Paging button for the ranking list: depending on move, it copies HomeRanking's previous page
 * (-1), the player's page (0) or the next page (1) into paginaActual, clears the list and requests
 * the global or friends ranking, whichever MenuPrincipalHome last selected.
 */
using System;
using UnityEngine;

[Serializable]
public class HomeRankingSelectPage : ButtonCallback
{
	private LocalInfo info;

	private MenuPrincipalHome menuPrincipalHome;

	private HomeRanking homeRanking;

	public int move;

	public override void Awake()
	{
		info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent("LocalInfo");
		homeRanking = (HomeRanking)GameObject.Find("Ranking/Fondo").GetComponent(typeof(HomeRanking));
		menuPrincipalHome = (MenuPrincipalHome)GameObject.Find("MenuPrincipalHome").GetComponent(typeof(MenuPrincipalHome));
	}

	public override void reproducirSonido()
	{
		info.ReproducirSonido(1);
	}

	public override void click()
	{
		if (move == -1)
		{
			homeRanking.paginaActual = homeRanking.paginaAnterior;
		}
		else if (move == 0)
		{
			homeRanking.paginaActual = homeRanking.paginaUsuario;
		}
		else if (move == 1)
		{
			homeRanking.paginaActual = homeRanking.paginaSiguiente;
		}
		// Any other move value leaves paginaActual unchanged but still clears and reloads.
		homeRanking.BorrarRanking();
		if (menuPrincipalHome.ObtenerUltimoRanking() == "global")
		{
			info.getRankingGlobal();
		}
		else
		{
			info.getRankingFriends();
		}
	}
}
