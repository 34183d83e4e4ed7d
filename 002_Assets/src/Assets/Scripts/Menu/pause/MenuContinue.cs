/*
 * Runs the "continue?" screen: on Start it pauses the game, rebuilds a shared notification popup
 * with a back-to-menu button and a continue-for-one-heart button, and shows either a tutorial
 * banner (when a "Yayo" object exists) or the flea market. Continue spends a heart and resumes
 * play, while MainMenu loads the main menu. Both run as coroutines that set `clicked` and then
 * destroy this object. Update animates the popup header until a button is pressed. In the tutorial
 * case, when the user has no hearts, Update also flies a gift heart to the hearts icon and grants
 * it.
 */
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using System;

[Serializable]
public class MenuContinue : MonoBehaviour
{
    /// <summary>
    /// Prefab cloned as the gift heart in the tutorial branch when the user has no hearts.
    /// </summary>
    public GameObject corazon;
    private GameObject bg_tutorial;
    /// <summary>
    /// Set only when the gift heart is spawned; Update moves the heart only while this is true.
    /// </summary>
    private bool corazonTutorial;
    private Player player;
    private LocalInfo info;
    public Texture2D[] bee_header_tex;
    private GameObject flea_market;
    private GameObject corazonRegalo;
    private NotificationPopup continue_popup;
    /// <summary>
    /// Seconds to wait after a button press before acting. WaitForSeconds uses scaled time, so both
    /// actions set timeScale back to 1 first, or the wait would never end while paused.
    /// </summary>
    public float click_delay = 0.5f;
    private bool boton;
    private Ray ray;
    private GameObject botonActivo;
    /// <summary>
    /// Once true, Update stops rewriting the header image, so a button's header stays visible and
    /// the later nulled popup is never touched.
    /// </summary>
    private bool clicked;
    /// <summary>
    /// Real-time stamp used for Update's delta, because scaled time is frozen while timeScale is 0.
    /// </summary>
    private float prev_time;

    public virtual void Awake()
    {
        // Any popup named "NotificationPopupPause" is removed so only this screen's popup is
        // shown.
        info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
        if (GameObject.Find("NotificationPopupPause")) Destroy(GameObject.Find("NotificationPopupPause"));
    }

    public virtual void Start()
    {
        var powerButton = (Camera.main.GetComponent(typeof(Camara)) as Camara).GetPowerUpButton();
        if (powerButton) LocalInfo.MutantSetActiveRecursively(powerButton, false);

        // Without a Player the component removes itself before timeScale is changed, so the game
        // is never paused.
        if (!GameObject.Find("Player")) {
            Destroy(gameObject);
            return;
        }

        player = GameObject.Find("Player").GetComponent(typeof(Player)) as Player;
        // The camera's existing popup is reused if present; otherwise one is created and named so
        // later name lookups, such as the flea market's depth, can find it.
        var notification_child = Camera.mainCamera.transform.FindChild("IngameNotificationPopup");
        GameObject notification_parent = notification_child ? notification_child.gameObject : null;
        if (!notification_parent)
        {
            notification_parent = Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject;
            notification_parent.name = "IngameNotificationPopup";
            var popupPosition = notification_parent.transform.localPosition;
            var popupZ = 1.5f;
            popupPosition.z = popupZ;
            notification_parent.transform.localPosition = popupPosition;
        }
        LocalInfo.MutantSetActiveRecursively(notification_parent, true);
        continue_popup = notification_parent.GetComponent(typeof(NotificationPopup)) as NotificationPopup;
        // The shared popup is cleared before headers and buttons are added, so earlier content is
        // dropped.
        continue_popup.ClearNotification();
        continue_popup.ChangeHeader("m_game_header_inside_continue", 2);
        // String plus int concatenates, giving the key "m_game_header_inside_continue0".
        continue_popup.ChangeHeaderImage("m_game_header_inside_continue" + 0);
        continue_popup.ChangeImage(string.Empty);
        continue_popup.AddButton("m_btext_nobacktomenupng_new", MainMenu, 0, true);
        continue_popup.AddButton("m_btext_continueyes_-1heart_new", Continue, 0, true);
        continue_popup.RepositionNotification(true);
        // Forces hearts, coins and power-ups to show while the choice is made; a successful
        // Continue turns these back off.
        var display = GameObject.Find("PlayerItemsDisplay").GetComponent("PlayerItemsDisplay") as PlayerItemsDisplay;
        display.bForceShowHearts = true;
        display.bForceShowCoins = true;
        display.bForceShowPowerups = true;
        // The left display is shown only when the player has more than zero blue flowers.
        if ((player.GetComponent("Player") as Player).GetFloresAzules() > 0) (GameObject.Find("PlayerLeftDisplay").GetComponent("PlayerLeftDisplay") as PlayerLeftDisplay).showInMenu(true);
        Camera.main.transform.FindChild("UI/MenuPause/Pause").gameObject.SetActive(false);
        (Camera.main.GetComponent("Camara") as Camara).DoFadeOut(0.1f);
        // A "Yayo" object selects the tutorial banner; otherwise the flea market is shown.
        if (GameObject.Find("Yayo"))
        {
            bg_tutorial = Instantiate(Resources.Load("Notification/notification_bg_tutorial")) as GameObject;
            LocalInfo.MutantSetActiveRecursively(bg_tutorial, true);
            bg_tutorial.transform.position = continue_popup.transform.position;
            bg_tutorial.transform.parent = continue_popup.transform;

            // Sets the banner's y so its bottom edge meets the bottom of the camera view: with
            // orthographicSize 5 and lossyScale.y 2, y = -5 + 1 = -4.
            var tutorialY = -Camera.mainCamera.orthographicSize + bg_tutorial.transform.lossyScale.y * 0.5f;
            var tutorialPosition = bg_tutorial.transform.localPosition;
            tutorialPosition.y = tutorialY;
            bg_tutorial.transform.localPosition = tutorialPosition;

            // A small negative z places the banner just in front of the popup it is parented to.
            var tutorialZ = -0.1f;
            var tutorialDepth = bg_tutorial.transform.localPosition;
            tutorialDepth.z = tutorialZ;
            bg_tutorial.transform.localPosition = tutorialDepth;

            string t1 = null;
            string k1 = null;
            string p1 = null;
            // The banner text depends on whether the user has a heart. Each line uses the
            // TextManager result, or the English key itself when that result is null or empty.
            if (info.usuario.HasEnoughHearts(1)) {
                t1 = TextManager.GetText("Mind your head! Are you ok boy?");
                k1 = TextManager.GetText("You can use one heart to continue.");

                if (!String.IsNullOrEmpty(t1))
                    (bg_tutorial.transform.FindChild("Linea1").gameObject.GetComponent("TextMesh") as TextMesh).text = t1;
                else
                    (bg_tutorial.transform.FindChild("Linea1").gameObject.GetComponent("TextMesh") as TextMesh).text = "Mind your head! Are you ok boy?";

                if (!String.IsNullOrEmpty(k1))
                    (bg_tutorial.transform.FindChild("Linea2").gameObject.GetComponent("TextMesh") as TextMesh).text = k1;
                else
                    (bg_tutorial.transform.FindChild("Linea2").gameObject.GetComponent("TextMesh") as TextMesh).text = "You can use one heart to continue.";

                (bg_tutorial.transform.FindChild("Linea3").gameObject.GetComponent("TextMesh") as TextMesh).text = string.Empty;
            }
            else
            {
                t1 = TextManager.GetText("Holy crud buckets!");
                k1 = TextManager.GetText("YayoBee will give one of its hearts");
                p1 = TextManager.GetText("to help you boy.");

                if (!String.IsNullOrEmpty(t1)) (bg_tutorial.transform.FindChild("Linea1").gameObject.GetComponent("TextMesh") as TextMesh).text = t1;
                else (bg_tutorial.transform.FindChild("Linea1").gameObject.GetComponent("TextMesh") as TextMesh).text = "Holy crud buckets!";

                if (!String.IsNullOrEmpty(k1)) (bg_tutorial.transform.FindChild("Linea2").gameObject.GetComponent("TextMesh") as TextMesh).text = k1;
                else (bg_tutorial.transform.FindChild("Linea2").gameObject.GetComponent("TextMesh") as TextMesh).text = "YayoBee will give one of its hearts";

                if (!String.IsNullOrEmpty(p1)) (bg_tutorial.transform.FindChild("Linea3").gameObject.GetComponent("TextMesh") as TextMesh).text = p1;
                else (bg_tutorial.transform.FindChild("Linea3").gameObject.GetComponent("TextMesh") as TextMesh).text = "to help you boy.";

                // The gift heart starts three units below the camera. It is untagged and on layer
                // 0, then moved to z -8, and the flag lets Update animate it.
                corazonRegalo = Instantiate(corazon, new Vector3(0, Camera.main.transform.position.y - 3, -5), Quaternion.identity) as GameObject;
                LocalInfo.MutantSetActiveRecursively(corazonRegalo, true);
                corazonRegalo.name = "Corazon Regalo";
                corazonRegalo.tag = "Untagged";
                corazonRegalo.layer = 0;
                var heartZ = -8;
                var heartPosition = corazonRegalo.transform.position;
                heartPosition.z = heartZ;
                corazonRegalo.transform.position = heartPosition;
                corazonTutorial = true;
            }
        }
        else
        {
            // An existing flea market under the camera is reused; otherwise one is created under
            // the camera.
            if (Camera.main.transform.FindChild("FleaMarketExpress"))
                flea_market = Camera.main.transform.FindChild("FleaMarketExpress").gameObject;

            if (!flea_market)
            {
                flea_market = Instantiate(Resources.Load("FleaMarketExpress")) as GameObject;
                flea_market.name = "FleaMarketExpress";
                flea_market.transform.parent = Camera.main.transform;
                // Places the market 0.001 nearer than the popup in z.
                var marketZ = flea_market.transform.parent.FindChild("IngameNotificationPopup").position.z - 0.001f;
                var marketPosition = flea_market.transform.position;
                marketPosition.z = marketZ;
                flea_market.transform.position = marketPosition;
            }

            LocalInfo.MutantSetActiveRecursively(flea_market, true);
        }
        // Time is frozen only in single player; with a "multiplayerConnection" object present, the
        // game keeps running behind the popup.
        if (!GameObject.Find("multiplayerConnection")) Time.timeScale = 0;
        // Seeds the real-time stamp so Update's first delta is small.
        prev_time = Time.realtimeSinceStartup;
    }

    public virtual void Continue()
    {
        StartCoroutine_Auto(DoContinueAction());
    }

    public virtual IEnumerator DoContinueAction()
    {
        // With a heart, the player gets 100 energy and loses one heart. After the delay the
        // rigidbody is made non-kinematic, z is set to -5 and honey invincibility is turned on.
        // The popup, market and banner are then hidden or destroyed. After either branch, the left
        // display is hidden and the camera fades in, even when the continue did not happen.
        if (info.usuario.HasEnoughHearts(1))
        {
            PlayerItemsDisplay itemsDisplay = GameObject.Find("PlayerItemsDisplay").GetComponent("PlayerItemsDisplay") as PlayerItemsDisplay;
            itemsDisplay.bForceShowHearts = false;
            itemsDisplay.bForceShowCoins = false;
            itemsDisplay.bForceShowPowerups = false;
            // Restored before the wait so click_delay can elapse.
            Time.timeScale = 1;
            player.AddEnergy(100f);
            player.AddCorazones(-1);
            player.MuertoCaliente(true);
            clicked = true;
            continue_popup.ChangeHeaderImage("m_continue_yes");
            yield return new WaitForSeconds(click_delay);
            player.rigidbody.isKinematic = false;
            var playerZ = -5;
            var playerPosition = player.transform.position;
            playerPosition.z = playerZ;
            player.transform.position = playerPosition;
            PowerUpManager powerup = player.gameObject.GetComponent("PowerUpManager") as PowerUpManager;
            powerup.ActivateHoneyInvencible();
            continue_popup.ClearNotification();
            LocalInfo.MutantSetActiveRecursively(continue_popup.gameObject, false);
            // The popup is nulled after clicked was set, so Update does not use it again.
            continue_popup = null;
            if (flea_market) LocalInfo.MutantSetActiveRecursively(flea_market, false);
            Camera.main.transform.FindChild("UI/MenuPause/Pause").gameObject.SetActive(true);
            Destroy(bg_tutorial);
            Destroy(gameObject);
        }
        else
        {
            // Without hearts and outside the tutorial, the attempt is logged and the flea market's
            // purchase confirmation is opened with argument 0. In the tutorial case nothing is
            // bought here; the gift heart from Update is what supplies a heart.
            if (!GameObject.Find("Yayo")) {
                FlurryUnityPlugin.LogEvent("Try to continue without hearts");
                (flea_market.GetComponent(typeof(MenuFleaMarket)) as MenuFleaMarket).ForceNewNotify();
                StartCoroutine_Auto((flea_market.GetComponent(typeof(MenuFleaMarket)) as MenuFleaMarket).ConfirmPurchase(0));
            }
        }
        (GameObject.Find("PlayerLeftDisplay").GetComponent("PlayerLeftDisplay") as PlayerLeftDisplay).showInMenu(false);
        (Camera.main.GetComponent("Camara") as Camara).DoFadeIn();
    }

    public virtual void MainMenu()
    {
        StartCoroutine_Auto(DoMainMenuAction());
    }

    public virtual IEnumerator DoMainMenuAction()
    {
        // Time is resumed first so the click_delay wait can finish.
        Time.timeScale = 1;
        clicked = true;
        continue_popup.ChangeHeaderImage("m_continue_no_gameover");
        yield return new WaitForSeconds(click_delay);
        // In multiplayer the connection is told to finish the game and is then destroyed before
        // leaving.
        GameObject multiplayer = GameObject.Find("multiplayerConnection");
        if (multiplayer)
        {
            (multiplayer.GetComponent("Conexion") as Conexion).finishGame();
            Destroy(multiplayer);
        }
        (Camera.main.GetComponent("Camara") as Camara).DoFadeOut(0);
        // These flags set the load target. The popup is hidden only after the loading screen
        // coroutine finishes.
        info.level_should_load = "Menu Principal";
        info.bOpenWelcomeMenu = true;
        (GameObject.Find("PlayerLeftDisplay").GetComponent("PlayerLeftDisplay") as PlayerLeftDisplay).showInMenu(false);
        info.setDestiniLoad(TiposPantallas.MenuPrincipal);
        yield return StartCoroutine_Auto(info.loadingScreen("Marron", string.Empty, false, false));
        if (flea_market) LocalInfo.MutantSetActiveRecursively(flea_market, false);
        LocalInfo.MutantSetActiveRecursively(continue_popup.gameObject, false);
        continue_popup = null;
        Destroy(gameObject);
    }

    public virtual void Update()
    {
        // PingPong over frameCount cycles 0 to 2 and is rounded by the "0" format. Frame 4 gives
        // 1.32, so "m_continue_wait_01"; frame 5 gives 1.65, so "..._02". Frame counts keep
        // advancing while paused.
        if (!clicked) continue_popup.ChangeHeaderImage("m_continue_wait_0" + Mathf.PingPong(Time.frameCount * 0.33f, 2).ToString("0"));
        // Real elapsed time since the last frame, valid even with timeScale 0.
        float delta = Time.realtimeSinceStartup - prev_time;
        prev_time = Time.realtimeSinceStartup;
        if (corazonTutorial && corazonRegalo) {
            // The heart moves 10 units per real second toward the hearts icon. MoveTowards lands
            // exactly on the target on the final step, so the equality check then removes the
            // heart and adds one heart to the user.
            corazonRegalo.transform.position = Vector3.MoveTowards(corazonRegalo.transform.position, GameObject.Find("hearts_display_bg_icon").transform.position, delta * 10);
            if (corazonRegalo.transform.position == GameObject.Find("hearts_display_bg_icon").transform.position) {
                Destroy(corazonRegalo);
                info.usuario.AddHearts(1);
            }
        }
    }
}
