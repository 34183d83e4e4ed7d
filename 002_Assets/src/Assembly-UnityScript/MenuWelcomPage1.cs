/*
 * Menu button that finds the main menu and LocalInfo by object name on Start, plays sound 1 when
 * pressed and, on click, runs the main menu's coroutine to open Welcome_Page_1.
 */
using UnityEngine;
using System;

[Serializable]
public class MenuWelcomPage1 : ButtonCallback
{
    private MainMenu mainMenu;
    private LocalInfo info;
    
    public override void Start()
    {
        mainMenu = (GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu);
        info = (GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo);
    }
    
    public override void reproducirSonido()
    {
        info.ReproducirSonido(1);
    }
    
    public override void click()
    {
        StartCoroutine_Auto(mainMenu.GoToMenu("Welcome_Page_1"));
    }
}
