/*
 * Runs the main menu button that starts a cup race. A click either asks, through a notification
 * popup, whether to resume a pending race, or runs Cortinilla directly. Cortinilla reads the
 * chosen cup and difficulty from two scroll strips and stores them in separate user fields for
 * normal and infinite mode. It then opens the race menu, the tutorial or the infinite-mode level.
 * In infinite mode with no heart left, it opens the market's purchase flow instead. Start fills in
 * the mainMenu and info references that every other path reads.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MainMenuGoStartRace : ButtonCallback
{
    /// <summary>
    /// Both references are looked up in Start, from the objects named "Menu Principal" and
    /// "LocalInfo", and stay null until then.
    /// </summary>
    MainMenu mainMenu = null;
    LocalInfo info = null;

    public override void reproducirSonido() { info.ReproducirSonido((int)TiposSonidos.FX_CLICK); }

    public override void click()
    {
        // A pending race exists only outside infinite mode and when last_race_selected is above
        // zero. Nothing loads until the player presses ContinueLastGame or StartNewGame.
        if(!info.infinite_mode && info.usuario.last_race_selected > 0)
        {
            NotificationPopup temp =
                ((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup"))).
                    GetComponent("NotificationPopup") as NotificationPopup;

            temp.ChangeHeader("n_header_attention", (int)PopupButonLocation.CENTER);
            temp.ChangeImage		("n_illust_race");
            temp.AddButton			("m_btext_continue",ContinueLastGame);
            temp.AddButton			("m_btext_startnew",StartNewGame);
            temp.AddTextLine("You have a pending race.");
            temp.AddTextLine("Do you want to continue or");
            temp.AddTextLine("start a new game?");
            temp.RepositionNotification(false);
        }
        else
            StartCoroutine(Cortinilla());
    }

    public override void Start()
    {
        mainMenu = GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu;
        info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
    }

    public virtual IEnumerator Cortinilla()
    {
        // Each infinite-mode run costs one heart. With no heart left, and no popup named
        // "MarketNotificationPopup" already open, the player is sent to buy hearts instead of
        // starting.
        if (info.infinite_mode && !info.usuario.HasEnoughHearts(1) && !GameObject.Find("MarketNotificationPopup"))
        {
            // An existing market in the scene is reused. Otherwise FleaMarketExpress is loaded,
            // moved to z 1000 and parented to this button.
            MenuFleaMarket	flea_market	= (MenuFleaMarket) FindObjectOfType(typeof(MenuFleaMarket));

            if (!flea_market)
            {
                GameObject		new_tmp_market	= (GameObject) Instantiate(Resources.Load("FleaMarketExpress"));
                Vector3			position		= new_tmp_market.transform.position;

                position.z							= 1000;
                new_tmp_market.transform.position	= position;
                new_tmp_market.transform.parent		= transform;
                flea_market		= (MenuFleaMarket) new_tmp_market.GetComponent(typeof(MenuFleaMarket));
            }

            if (flea_market)
            {
                // Waits one frame at a time until the shop list holds at least one item, so
                // ConfirmPurchase(0) is only called on a filled list.
                while(flea_market.current_shop_list == null || flea_market.current_shop_list.Count <= 0)
                    yield return null;

                flea_market.ForceNewNotify();

                StartCoroutine(flea_market.ConfirmPurchase(0));
            }
        }
        else
        {
            MenuScrollStrip	cups_strip	= GameObject.Find("mainmenu_cup_strip").GetComponent("MenuScrollStrip") as MenuScrollStrip;
            MenuScrollStrip	cups_align	= GameObject.Find("mainmenu_difficult_strip").GetComponent("MenuScrollStrip") as MenuScrollStrip;

            if(!info.infinite_mode)
            {
                info.StartNewCup();
                info.usuario.last_cup_selected	= cups_strip.last_selected;
                info.usuario.last_difficult_selected	= cups_align.last_selected;

                // For a cup index above 0, the race selection is reset to 0. For cup 0, the
                // tutorial starts at once if the first race's best_time is zero or less; otherwise
                // the player is asked before replaying it.
                if(info.usuario.last_cup_selected > 0)
                    info.usuario.last_race_selected		= 0;
                else
                    if(info.jetbee_cups[0].races[0].best_time <=0)
                        StartTutorial();
                    else
                    {
                        NotificationPopup temp =
                            ((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup"))).
                                GetComponent(typeof(NotificationPopup)) as NotificationPopup;

                        temp.name = "TutorialSureNotificationPopup";

                        temp.ChangeHeader("n_header_attention", (int)PopupButonLocation.CENTER);
                        temp.ChangeImage		("n_illust_happy");
                        temp.AddButton			("m_btext_accept", AceptarTutorial);
                        temp.AddButton			("home_ranking_but_cancel",CancelarTutorial);
                        temp.AddTextLine("You have already played the tutorial");
                        temp.AddTextLine("Do you want to play it again?");
                        temp.RepositionNotification(false);
                    }
            }
            else
            {
                info.usuario.last_cup_selected_infinite_mode = cups_strip.last_selected;
                info.usuario.last_difficult_selected_infinite_mode = cups_align.last_selected;
            }

            // This second pass over the mode picks the destination. For cup 0 in normal mode
            // nothing is loaded here, since the tutorial branch above has already handled it.
            if(!info.infinite_mode)
            {
                if (info.usuario.last_cup_selected > 0)
                {
                    info.setDestiniLoad(TiposPantallas.MenuSingleplayerStartRace);

                    // When race data for the cup is missing locally, each step is awaited in turn:
                    // a loading screen with both flags false, moving this object under the main
                    // camera, deactivating menu content and freeing unused assets.
                    // CheckRacesDownload starts only after all of these.
                    if(!info.HasAllRacesInLocal(info.usuario.last_cup_selected))
                    {
                        yield return StartCoroutine(info.loadingScreen("Blanco","",false,false));

                        transform.parent = Camera.main.transform;

                        yield return StartCoroutine(mainMenu.unActiveAllContent());
                        yield return Resources.UnloadUnusedAssets();
                        yield return StartCoroutine(info.CheckRacesDownload(info.usuario.last_cup_selected));
                    }
                    else
                        yield return StartCoroutine(info.loadingScreen("Blanco",""));

                    // Started on mainMenu, so this coroutine belongs to that component rather than
                    // to this button.
                    mainMenu.StartCoroutine(mainMenu.GoToMenu("StartRace"));
                }
            }
            else
            {
                // The infinite-mode level download is started but not awaited. One heart is
                // deducted, and the fixed level "Nivel-Infinito" is queued for gameplay.
                if(!info.HasAllRaceInfModInLocal(info.usuario.last_cup_selected_infinite_mode))
                    StartCoroutine(info.CheckCupLevelsInfModDownload(info.usuario.last_cup_selected_infinite_mode));

                info.usuario.AddHearts(-1);
                info.setDestiniLoad(TiposPantallas.GamePlay);
                info.level_should_load = "Nivel-Infinito";
                yield return StartCoroutine(info.loadingScreen("Blanco","",false,false));
            }

            // Looks up cup_name in jetbee_cups using the cup index stored for the active mode,
            // then logs it as an analytics event.
            if(info.infinite_mode)
                FlurryUnityPlugin.LogEventWithParams("Infinite Cup Selected", info.jetbee_cups[info.usuario.last_cup_selected_infinite_mode].cup_name, "Cup");
            else
                FlurryUnityPlugin.LogEventWithParams("Cup Selected", info.jetbee_cups[info.usuario.last_cup_selected].cup_name, "Cup");
        }
    }

    /// <summary>
    /// Closes the replay prompt. Replaying costs one heart; without one, the heart offer opens
    /// instead.
    /// </summary>
    public virtual void AceptarTutorial()
    {
        Destroy(GameObject.Find("TutorialSureNotificationPopup"));

        if(info.usuario.HasEnoughHearts(1))
        {
            info.usuario.AddHearts(-1);
            StartTutorial();
        }
        else
            StartCoroutine(LaunchHeartOffer());
    }

    /// <summary>
    /// Uses the same market lookup and list wait as Cortinilla's no-heart branch, here for
    /// replaying the tutorial without a heart.
    /// </summary>
    public virtual IEnumerator LaunchHeartOffer()
    {
        MenuFleaMarket	flea_market	= (MenuFleaMarket) FindObjectOfType(typeof(MenuFleaMarket));

        if (!flea_market)
        {
            GameObject		new_tmp_market	= (GameObject) Instantiate(Resources.Load("FleaMarketExpress"));
            Vector3			position		= new_tmp_market.transform.position;

            position.z							= 1000;
            new_tmp_market.transform.position	= position;
            new_tmp_market.transform.parent		= transform;
            flea_market		= (MenuFleaMarket) new_tmp_market.GetComponent(typeof(MenuFleaMarket));
        }

        if (flea_market)
        {
            while(flea_market.current_shop_list == null || flea_market.current_shop_list.Count <= 0)
                yield return null;

            flea_market.ForceNewNotify();

            StartCoroutine(flea_market.ConfirmPurchase(0));
        }
    }

    public virtual void CancelarTutorial() { Destroy(GameObject.Find("TutorialSureNotificationPopup")); }

    /// <summary>
    /// Resets the race and cup selection to 0, then loads the first race of cup 0 straight into
    /// gameplay.
    /// </summary>
    public virtual void StartTutorial()
    {
        info.usuario.last_race_selected	= 0;
        info.usuario.last_cup_selected	= 0;

        info.publishAction("start", "game");

        info.setDestiniLoad(TiposPantallas.GamePlay);
        StartCoroutine(mainMenu.StartGame(info.jetbee_cups[0].races[0].level_name));
    }

    public virtual void ContinueLastGame() { StartCoroutine(Continue()); }

    /// <summary>
    /// The loading screen is awaited before the pending-race popup is destroyed and RestoreOldCup
    /// runs. Only then does the race menu open.
    /// </summary>
    public virtual IEnumerator Continue()
    {
        info.setDestiniLoad(TiposPantallas.MenuSingleplayerStartRace);

        yield return StartCoroutine(info.loadingScreen("Blanco",""));

        Destroy(GameObject.Find("NotificationPopup(Clone)"));
        info.RestoreOldCup();
        mainMenu.StartCoroutine(mainMenu.GoToMenu("StartRace"));
    }

    /// <summary>
    /// Clears mostrarNotifyCarreraEmpezada and reruns the normal start flow. That flow rereads the
    /// strips and, for a cup above 0, sets last_race_selected to 0.
    /// </summary>
    public virtual void StartNewGame()
    {
        Destroy(GameObject.Find("NotificationPopup(Clone)"));
        info.mostrarNotifyCarreraEmpezada = false;
        StartCoroutine(Cortinilla());
    }
}
