/*
 * Handles three main menu buttons in one script and tells them apart by game object name:
 * bt_singleplayer, bt_infinitemode and bt_accept_beeselection. A click either shows a popup
 * offering to continue a pending race or goes straight to StartNewGame. StartNewGame's coroutine
 * saves any bee selection, shows the loading screen and then asks the main menu to open the next
 * screen for that button. OnEnable marks the infinite mode button with a new-content alert until
 * that mode has been visited.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class MainMenuSinglePlayer : ButtonCallback
{
    private MainMenu mainMenu;
    private LocalInfo info;
    private bool fade;

    public override void OnEnable() {
        if((this.gameObject.name == "bt_infinitemode") && info.EsAccesible("infinite mode", false) && info.usuario.HasAlreadyVisited(FirstVisit.InfiniteMode) == 0 && !this.transform.FindChild("NewAlert(Clone)")){
            GameObject alert = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("NewAlert")) as GameObject;
            alert.transform.parent = this.gameObject.transform;
            alert.transform.localPosition = new Vector3(0.4f, 0.5f, -1);
        }
    }
    public override void reproducirSonido()
    {
        // Infinite mode plays sound 1 when accessible and sound 4 when not; any other button name
        // plays nothing.
        if (this.gameObject.name == "bt_singleplayer" || this.gameObject.name == "bt_accept_beeselection") this.info.ReproducirSonido(1); 
        else if (this.gameObject.name == "bt_infinitemode") if (info.EsAccesible("infinite mode", false)) info.ReproducirSonido(1); else info.ReproducirSonido(4);
    }
    public override void click() {
        if (this.gameObject.name == "bt_singleplayer")
        {			
            // The popup appears only if a race is still selected and the notice is enabled;
            // otherwise the notice is switched back on for next time and a new game starts.
            if(info.usuario.last_race_selected > 0 && info.mostrarNotifyCarreraEmpezada){
                NotificationPopup popup = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
                popup.ChangeHeader("n_header_attention", 1);
                popup.ChangeImage("n_illust_race");
                // Both callbacks destroy the popup: Continue does so after the loading screen,
                // start does so before it.
                popup.AddButton("m_btext_continue", ContinueLastGame, 0, false);
                popup.AddButton("m_btext_startnew", StartNewGame, 0, false);		
                popup.AddTextLine("You have a pending race.");
                popup.AddTextLine("Do you want to continue or");
                popup.AddTextLine("start a new game?");
                popup.RepositionNotification(false);
            }
            else{
                info.mostrarNotifyCarreraEmpezada = true;
                StartNewGame();
            }
        }
        else if (this.gameObject.name == "bt_infinitemode")
        {			
            // Returns without changing anything when infinite mode is not accessible; the alert is
            // removed once the player goes in.
            if(!info.EsAccesible("infinite mode", true)) return;
            if(this.transform.FindChild("NewAlert(Clone)")) UnityEngine.Object.Destroy(this.transform.FindChild("NewAlert(Clone)").gameObject);
            StartNewGame();
        }else if (this.gameObject.name == "bt_accept_beeselection")
            StartNewGame();
    }
    public virtual void ContinueLastGame(){
        StartCoroutine(Continue());
    }
    public virtual IEnumerator Continue() {			
        info.setDestiniLoad(TiposPantallas.MenuSingleplayerStartRace);		
        yield return StartCoroutine(info.loadingScreen("Blanco", string.Empty));						
        UnityEngine.Object.Destroy(GameObject.Find("NotificationPopup(Clone)"));				
        info.RestoreOldCup();
        this.mainMenu.StartCoroutine(this.mainMenu.GoToMenu("StartRace"));		
    }	
    public virtual void StartNewGame(){		
        // Setting the selected race to 0 drops any pending race, so the popup check in click no
        // longer fires.
        info.usuario.last_race_selected = 0;
        StartCoroutine(this.start());		
    }	
    private IEnumerator start() {		
        UnityEngine.Object.Destroy(GameObject.Find("NotificationPopup(Clone)"));		
        if(this.gameObject.name == "bt_accept_beeselection"){
            // Stores the bee body and trail picked on the bee selection screen before leaving it.
            MainMenuBeeSelect mm_beeselect = (MainMenuBeeSelect) this.mainMenu.transform.FindChild("mainmenu_beeselect").GetComponent(typeof(MainMenuBeeSelect));
            info.usuario.SetCustomBody(mm_beeselect.current_selected_bee, info);
            info.usuario.SetCustomTrail(mm_beeselect.current_selected_trail, info);
        }
        info.setDestiniLoad(TiposPantallas.MenuSingleplayerStartRace);		
        yield return StartCoroutine(info.loadingScreen("Blanco", string.Empty,false,false));						
        info.setDestiniLoad(TiposPantallas.MenuSingleplayer);
        string buttonName = this.gameObject.name;
        switch (buttonName)
        {
            case "bt_singleplayer":
                info.infinite_mode = false;
                // A best time of 0 or less on the first race of the first cup sends the player to
                // cup selection without bee selection; any positive time goes to bee selection
                // first.
                if (info.jetbee_cups[0].races[0].best_time <= 0) this.mainMenu.StartCoroutine(this.mainMenu.GoToMenu("SingleCupSelect"));
                else this.mainMenu.StartCoroutine(this.mainMenu.GoToMenu("BeeSelection"));
                break;
            case "bt_accept_beeselection":
                // Missing cups are downloaded and race icons reloaded only with internet, a
                // positive best time on the first race and not all cups stored locally.
                if(info.tieneInternet(false) && info.jetbee_cups[0].races[0].best_time > 0 && !info.HasAllCupsInLocal())
                {
                    yield return StartCoroutine(info.CheckCupsDownload());
                    yield return StartCoroutine(this.mainMenu.load_race_icons_tex());					
                }	
                // The route depends on the infinite_mode value set by the button that opened bee
                // selection: bt_singleplayer sets false and bt_infinitemode sets true.
                if(!info.infinite_mode) this.mainMenu.StartCoroutine(this.mainMenu.GoToMenu("SingleCupSelect"));
                else this.mainMenu.StartCoroutine(this.mainMenu.GoToMenu("InfiniteMode"));
                break;
            case "bt_infinitemode":
                info.infinite_mode = true;
                this.mainMenu.StartCoroutine(this.mainMenu.GoToMenu("BeeSelection"));
                break;
        }	
    }    
    public override void Awake()
    {
        this.mainMenu = GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu;
        this.info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
    }
}
