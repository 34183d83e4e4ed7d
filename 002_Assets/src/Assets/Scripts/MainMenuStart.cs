/*
 * On click, publishes a start game action through LocalInfo and runs the main menu's startThisGame
 * coroutine on this component; both references are looked up in Start.
 */
using System;
using UnityEngine;

[Serializable]
public class MainMenuStart : ButtonCallback
{
    private MainMenu mainMenu;
    private LocalInfo info;

    public override void reproducirSonido()
    {
        this.info.ReproducirSonido(11);
    }
    public override void click() 
    {
        this.info.publishAction("start", "game");
        this.StartCoroutine(this.mainMenu.startThisGame());
    }
    public override void Start()
    {
        this.mainMenu = GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu;
        this.info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
    }

}
