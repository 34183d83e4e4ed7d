using System;
using UnityEngine;

/// <summary>
/// Menu create multi local.
/// </summary>
[Serializable]
public class MenuCreateMultiLocal : ButtonCallback
{
    MainMenu mainMenu;
    LocalInfo info;
    
    /// <summary>
    /// Click this instance.
    /// </summary>
    public override void click()
    {
        // The coroutine runs on mainMenu, so its lifetime follows MainMenu rather than this
        // button.
        mainMenu.StartCoroutine(mainMenu.GoToMenu("MultiplayerLocalClientList"));
    }

    /// <summary>
    /// Start this instance.
    /// </summary>	
    public override void Start()
    {
        // Depends on scene objects named "LocalInfo" and "Menu Principal".
        info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
        mainMenu = GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>	
    public override void Update()
    {
    }
}
