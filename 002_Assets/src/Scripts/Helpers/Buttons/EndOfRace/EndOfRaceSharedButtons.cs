/*
 * Handles the button that leaves the end-of-race screen. In infinite mode it saves the user and
 * then acts by the button object's name: it either restarts the level by spending a heart, or
 * returns to the main menu. Otherwise it either goes to the global ranking or, for a local
 * ranking, awards the furniture prize for a new race victory, adds it to the inventory and shows a
 * popup before advancing the end-race screen. Scene references are found by Start, which
 * reproducirSonido and click call first when their fields are still unset. In multiplayer the cup
 * and race come from the connection object, and the camera's maxTime is extended by amounts the
 * connection defines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EndOfRaceToRanking : ButtonCallback
{
    /// <summary>
    /// Set by Start from the scene object named EndOfRace; click treats it being unset as the sign
    /// that Start has not run yet.
    /// </summary>
    private GameObject endOfRace;
    /// <summary>
    /// When true, click skips the prize logic and goes straight to the global ranking.
    /// </summary>
    public bool rankingGlobal;
    /// <summary>
    /// Assigned only in click when a multiplayer connection exists; ContinueToNext and
    /// ContinueToGlobal extend the camera timer only when it is set.
    /// </summary>
    private Conexion multi_conexion;
    private BackgroundFinal bckFinal;
    private LocalInfo info;

    public override void reproducirSonido()
    {
        // The sound can be requested before Start has run, so the lookups are done on demand here.
        if (!(bool)info)
            Start();
        this.info.ReproducirSonido(1);
    }


    public override void click()
    {
        if (!(bool)endOfRace)
            Start();
        if (info.infinite_mode)
            StartCoroutine(FinCarrera());
        else {

            // Indices of the cup and race just played, used to find the prize: they come from the
            // multiplayer connection when one exists, else from the user's last selection.
            int multi_cup_selected = 0;
            int multi_race_selected = 0;
            //if it is a multiplayer session
            if (GameObject.Find("multiplayerConnection")) {
                multi_conexion = (Conexion)GameObject.Find("multiplayerConnection").GetComponent(typeof(Conexion));
                multi_cup_selected = multi_conexion.multi_cup_selected;
                multi_race_selected = multi_conexion.multi_race_selected;
            } else {
                multi_cup_selected = info.usuario.last_cup_selected;
                multi_race_selected = info.usuario.last_race_selected;
            }
            if (!rankingGlobal) {
                info.publishAction("earn", "bunch_of_coins");
                // The victory flag is cleared at once, so the same win cannot grant the prize a
                // second time.
                if (info.usuario.newRaceVictory) {
                    info.usuario.newRaceVictory = false;
                    ShopItemInfo item_picked = new ShopItemInfo();
                    Mueble mueble_won = null;
                    // Difficulty 0, 1 and 2 pick the easy, medium or hard prize of that race; any
                    // other value leaves mueble_won null, and the flow goes straight to
                    // ContinueToNext.
                    if (this.info.usuario.last_difficult_selected == 0)
                        mueble_won = info.mueblesDB[info.jetbee_cups[multi_cup_selected].races[multi_race_selected].victory_mueble_easy] as Mueble;
                    else if (this.info.usuario.last_difficult_selected == 1)
                        mueble_won = info.mueblesDB[info.jetbee_cups[multi_cup_selected].races[multi_race_selected].victory_mueble_medium] as Mueble;
                    else if (this.info.usuario.last_difficult_selected == 2)
                        mueble_won = info.mueblesDB[info.jetbee_cups[multi_cup_selected].races[multi_race_selected].victory_mueble_hard] as Mueble;
                    if (mueble_won != null) {
                        // Furniture shop ids are offset by 2000, so furniture 15 becomes shop id
                        // 2015.
                        item_picked.shopId = 2000 + mueble_won.mueble;
                        item_picked.name = mueble_won.nombre;
                        item_picked.iconName = mueble_won.imagen;
                        // Premium furniture shows the store product's localized price and value;
                        // regular furniture shows its in-game price.
                        if (mueble_won.isPremium()) {
                            StoreKitUnity.Product product = StoreKitUnity.GetProductOfThisId(mueble_won.premium);
                            item_picked.priceLocale = product.price;
                            item_picked.value = product.productValue;
                        } else
                            item_picked.value = mueble_won.precio;
                        item_picked.category = ShopItemCategories.Furniture;

                        // I put this inside the IF to avoid error in the Editor when called from path Main Menu - Cup List - Race Detail - Ranking 
                        bool bAlreadyhasMueble = false;
                        // If the inventory already holds this furniture, its unit count goes up by
                        // one; null entries are skipped.
                        for (int i = 0; i < this.info.muebles_inventario.Count; i++)
                            if (null != this.info.muebles_inventario [i] && (this.info.muebles_inventario [i] as MuebleInv).mueble == mueble_won.mueble) {
                                (this.info.muebles_inventario [i] as MuebleInv).unidades++;
                                bAlreadyhasMueble = true;
                                break;
                            }
                        // Otherwise a new inventory entry with one unit is appended.
                        if (!bAlreadyhasMueble) {
                            MuebleInv newMueble = new MuebleInv();												
                            newMueble.mueble = mueble_won.mueble;
                            newMueble.unidades = 1;
                            this.info.muebles_inventario.Add(newMueble);
                        }
						
                        // The popup's accept button calls ContinueToNext, so the screen only
                        // advances once the player accepts.
                        StartCoroutine(this.ShowMuebleNotification(item_picked));
                    } else {
                        this.ContinueToNext();
                    }
                } else {
                    (this.endOfRace.GetComponent(typeof(EndRace)) as EndRace).setBScoresInScreen(5);
                    this.ContinueToNext();
                }
            } else
                this.ContinueToGlobal();
        }
    }

    /// <summary>
    /// Infinite-mode exit: saves the user, mutes the camera audio and removes EndRace, then acts by
    /// this object's name. bt_play_again replays the level and bt_continue opens the infinite menu
    /// in the main menu.
    /// </summary>
    public virtual IEnumerator FinCarrera() {
        this.info.publishAction("earn", "bunch_of_coins");
        info.GuardarUsuario();
        ((AudioSource)Camera.main.GetComponent(typeof(AudioSource))).audio.mute = true;
        Destroy(GameObject.Find("EndRace"));
        if (this.gameObject.name == "bt_play_again") {
            this.info.bComingFromCup = true;
            bool start = true;
            this.gameObject.GetComponent("Button").GetComponent<Button>().enabled = false;
            // With no heart to spend, the flea market is opened to sell one instead of starting
            // the level, unless a market notification is already up. The button is re-enabled so
            // the player can try again.
            if (!info.usuario.HasEnoughHearts(1) && GameObject.Find("MarketNotificationPopup") == null) {
                MenuFleaMarket flea_market = (MenuFleaMarket)transform.FindChild("../../FleaMarketExpress").GetComponent(typeof(MenuFleaMarket));
                LocalInfo.MutantSetActiveRecursively(flea_market.gameObject, true);
                flea_market.ForceNewNotify();
                // Shifts the market by -1000.6 on z, so a local z of 0 becomes -1000.6, apart from
                // the menu.
                float originalZ = flea_market.transform.localPosition.z, distanceWithMenu = -1000.6f;
                Vector3 outMenu = flea_market.transform.localPosition;
                outMenu.z = originalZ + distanceWithMenu;
                flea_market.transform.localPosition = outMenu;
                StartCoroutine(flea_market.ConfirmPurchase(0));
                start = false;
                this.gameObject.GetComponent("Button").GetComponent<Button>().enabled = true;
                yield return null;
            }
            if (start) {
                // One heart is spent per replay before the gameplay scene loads.
                info.usuario.AddHearts(-1);
                info.setDestiniLoad(TiposPantallas.GamePlay);
                if (info.infinite_mode)
                    info.level_should_load = "Nivel-Infinito";
                yield return StartCoroutine(info.loadingScreen("Blanco", string.Empty, false, false));
            }
        }
        if (this.gameObject.name == "bt_continue") {
            info.bOpenInfiniteMenu = true;
            info.level_should_load = "Menu Principal";
            info.setDestiniLoad(TiposPantallas.MenuPrincipal);
            yield return StartCoroutine(info.loadingScreen("Marron", string.Empty, false, false));
        }
    }

    /// <summary>
    /// Removes the prize popup if present and extends camera maxTime by the connection's social end
    /// time in multiplayer. It then sets the end-race screen to score state 6 and hides this
    /// button.
    /// </summary>
    public virtual void ContinueToNext() {
        Destroy(GameObject.Find("RacePrizePopup"));
        if ((bool)this.multi_conexion)
            ((Camara)Camera.main.GetComponent(typeof(Camara))).maxTime = ((Camara)Camera.main.GetComponent(typeof(Camara))).maxTime + this.multi_conexion.TE_end_social;
        (this.endOfRace.GetComponent(typeof(EndRace)) as EndRace).setBScoresInScreen(6);
        LocalInfo.MutantSetActiveRecursively(this.gameObject, false);
    }


    /// <summary>
    /// In multiplayer, maxTime grows by the VIP or the normal ranking end time, chosen by the game
    /// type. The background then shows the Global classification, and the EndOfRace object is
    /// destroyed.
    /// </summary>
    public virtual void ContinueToGlobal() {
        if ((bool)this.multi_conexion) {
            if (this.multi_conexion.typeGame == "VIP")
                ((Camara)Camera.main.GetComponent(typeof(Camara))).maxTime =
                    ((Camara)Camera.main.GetComponent(typeof(Camara))).maxTime + this.multi_conexion.TE_end_ranking_vip;
            else
                ((Camara)Camera.main.GetComponent(typeof(Camara))).maxTime =
                    ((Camara)Camera.main.GetComponent(typeof(Camara))).maxTime + this.multi_conexion.TE_end_ranking;
        }
        this.bckFinal.StartCoroutine(this.bckFinal.MostrarClasificacion("Global"));
        Destroy(this.endOfRace);
    }

    /// <summary>
    /// Finds BackgroundFinal, EndOfRace and LocalInfo; every other method relies on these fields.
    /// </summary>
    public override void Start() {
        bckFinal = (BackgroundFinal)FindObjectOfType(typeof(BackgroundFinal));
        endOfRace = GameObject.Find("EndOfRace");
        info = (LocalInfo)FindObjectOfType(typeof(LocalInfo));
    }

    /// <summary>
    /// Builds the reward popup from the Notification/NotificationPopup resource and names it
    /// RacePrizePopup so that ContinueToNext can destroy it by name. It then fills the popup with
    /// the won item.
    /// </summary>
    public virtual IEnumerator ShowMuebleNotification(ShopItemInfo item_picked) {
        NotificationPopup popup = (NotificationPopup)((GameObject)Instantiate(
            (GameObject)Resources.Load("Notification/NotificationPopup"))).
                                GetComponent(typeof(NotificationPopup));
        popup.gameObject.name = "RacePrizePopup";

        popup.ChangeHeader("n_header_tadaaa");
        popup.ChangeImage("v_notification_box");
        popup.AddTextLine("You got a reward by being");
        popup.AddTextLine("first in the race!");
        popup.AddButton("m_btext_accept", () => {
            this.ContinueToNext();
        });
        // Moves the popup +1000 on z from where it was spawned.
        float originalZ = popup.transform.localPosition.z, distanceWithMenu = 1000;
        Vector3 menuOut = popup.transform.localPosition;
        menuOut.z = originalZ + distanceWithMenu;
        popup.transform.localPosition = menuOut;

        yield return StartCoroutine(popup.ChangeMarketInfo(item_picked));
    }

    public override void Update() {

    }
}
