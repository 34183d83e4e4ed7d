/*
 * A pause button that loads localized textures, pulses its scale when pressed, and opens a pause
 * popup with resume, back-to-menu and how-to-play buttons when a tap or click lands within 1.2
 * world units of it. PressedDown freezes play, mutes every "Sound"-tagged audio source, swaps the
 * button to texturaON, and shows either a flea market panel or a tutorial background depending on
 * whether a "Yayo" object exists. Continue reverses those steps, BackToMainMenu ends any
 * multiplayer session and loads the main menu, and HTP loads an in-game help screen. Update treats
 * "renderer shows texturaON" as the paused flag and shows the four control-type buttons only while
 * it holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;


[Serializable]
public class MenuPause : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Unpaused texture; Awake may replace it with a localized copy and applies it to the renderer
    /// at once.
    /// </summary>
    public UnityEngine.Texture2D texturaOFF;
    /// <summary>
    /// Paused texture; Update compares the renderer's texture against it to decide whether the
    /// control buttons are visible.
    /// </summary>
    public UnityEngine.Texture2D texturaON;
    private UnityEngine.Ray ray;
    private UnityEngine.GameObject bg_tutorial;
    /// <summary>
    /// Set by PressedDown; Update grows the scale toward 1.2 times the rest scale, then clears it
    /// so the scale eases back.
    /// </summary>
    public bool boing;
    /// <summary>
    /// Rest scale captured once in Start while x is still 0; z is forced to 1.
    /// </summary>
    private UnityEngine.Vector3 scale;
    /// <summary>
    /// Frame time measured with realtimeSinceStartup, so the pulse animation keeps running while
    /// timeScale is 0.
    /// </summary>
    private float dt;
    private float lastUpdate;
    private LocalInfo info;
    /// <summary>
    /// Stays null unless a "multiplayerConnection" object existed at Start; when set, pausing
    /// freezes only the player's rigidbody instead of setting timeScale.
    /// </summary>
    private UnityEngine.GameObject multiplayer;
    private UnityEngine.GameObject player;
    /// <summary>
    /// These four stay null until PressedDown finds a "control_type_0" child, so Update does
    /// nothing with them before the first press.
    /// </summary>
    private UnityEngine.GameObject control1_bt;
    private UnityEngine.GameObject control2_bt;
    private UnityEngine.GameObject control3_bt;
    private UnityEngine.GameObject control4_bt;
    private UnityEngine.GameObject flea_market;
    /// <summary>
    /// Non-null while the pause popup is open; PressedDown refuses to open a second one, and
    /// Continue and BackToMainMenu clear it.
    /// </summary>
    private NotificationPopup pause_popup;
    
    public virtual void Awake()
    {
        // info is used here and later in Update, Continue, BackToMainMenu and HTP for language,
        // user settings and loading screens.
        info = ((LocalInfo)UnityEngine.Object.FindObjectOfType(typeof(LocalInfo)));
        // Lookup path is "Localization/<idioma>/<texture name>_<idioma>", e.g. idioma "es" and
        // texture "pause" give "Localization/es/pause_es"; if nothing loads, the inspector texture
        // stays.
        if (UnityEngine.Resources.Load(((("Localization/" + info.idioma) + "/") + ((UnityEngine.Object)texturaOFF).name + "_" + info.idioma)))
        {
            texturaOFF = ((UnityEngine.Texture2D)UnityEngine.Resources.Load(((("Localization/" + info.idioma) + "/") + ((UnityEngine.Object)texturaOFF).name + "_" + info.idioma), typeof(UnityEngine.Texture2D)));
            ((UnityEngine.Component)this).renderer.material.mainTexture = texturaOFF;
        }
        // The ON texture is only swapped, not shown; PressedDown applies it when pausing.
        if (UnityEngine.Resources.Load(((("Localization/" + info.idioma) + "/") + ((UnityEngine.Object)texturaON).name + "_" + info.idioma))) texturaON = ((UnityEngine.Texture2D)UnityEngine.Resources.Load(((("Localization/" + info.idioma) + "/") + ((UnityEngine.Object)texturaON).name + "_" + info.idioma), typeof(UnityEngine.Texture2D)));
    }
    
    public virtual void Start()
    {
        // The sibling "AutoJet" starts hidden; PressedDown shows it and Continue hides it again.
        LocalInfo.MutantSetActiveRecursively(((UnityEngine.Component)((UnityEngine.Component)this).transform.parent.FindChild("AutoJet")).gameObject, false);
        if (scale.x == 0) scale = new UnityEngine.Vector3(((UnityEngine.Component)this).transform.localScale.x, ((UnityEngine.Component)this).transform.localScale.y, 1);
        // Seeds lastUpdate so the first dt in Update is near zero rather than the whole time since
        // startup.
        lastUpdate = UnityEngine.Time.realtimeSinceStartup;
        UnityEngine.GameObject instance0;
        // Creates a "LocalInfo" object from the Resources prefab when none is found by that name.
        if (!((UnityEngine.Object)UnityEngine.GameObject.Find("LocalInfo")))
        {
            instance0 = ((UnityEngine.GameObject)((UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("LocalInfo"))));
            ((UnityEngine.Object)instance0).name = "LocalInfo";
        }
        if (((UnityEngine.Object)UnityEngine.GameObject.Find("multiplayerConnection"))) multiplayer = UnityEngine.GameObject.Find("multiplayerConnection");
        player = UnityEngine.GameObject.Find("Player");
    }
    
    public virtual void Update()
    {
        dt = UnityEngine.Time.realtimeSinceStartup - lastUpdate;
        // MoveTowards with step dt/0.0625 moves 16 units per real second; from scale (1,1,1) the
        // target (1.2,1.2,1) is about 0.283 away, so the grow takes under 0.02 s.
        if (boing)
        {
            ((UnityEngine.Component)this).transform.localScale = UnityEngine.Vector3.MoveTowards(((UnityEngine.Component)this).transform.localScale, new UnityEngine.Vector3(scale.x * 1.2f, scale.y * 1.2f, 1), dt / 0.0625f);
            // Once within 0.001 of the enlarged scale the pulse ends and the else branch shrinks
            // it back toward scale.
            if (UnityEngine.Vector3.Distance(((UnityEngine.Component)this).transform.localScale, new UnityEngine.Vector3(scale.x * 1.2f, scale.y * 1.2f, 1)) < 0.001f) boing = false;
        }
        else if (((UnityEngine.Component)this).transform.localScale != scale) ((UnityEngine.Component)this).transform.localScale = UnityEngine.Vector3.MoveTowards(((UnityEngine.Component)this).transform.localScale, scale, dt / 0.0625f);
        lastUpdate = UnityEngine.Time.realtimeSinceStartup;
        // Index -1 stands for the mouse; indices 0 and up are touches, so one loop handles both
        // inputs.
        for (int i = -1; i < UnityEngine.Input.touchCount; i++)
        {
            UnityEngine.Vector3 touch = new UnityEngine.Vector3();
            // Only a touch in its Began phase or a left-button press this frame counts, so holding
            // does not retrigger.
            if ((i >= 0 && UnityEngine.Input.touches[i].phase != UnityEngine.TouchPhase.Began) || (i < 0 && !UnityEngine.Input.GetMouseButtonDown(0))) continue;
            if (i >= 0) touch = UnityEngine.Camera.main.ScreenToWorldPoint(UnityEngine.Input.touches[i].position); else touch = UnityEngine.Camera.main.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
            // Both points get z 0 so the 1.2 radius test is a flat 2D distance, independent of
            // camera depth.
            touch.z = 0;
            UnityEngine.Vector3 position = ((UnityEngine.Component)this).transform.position;
            position.z = 0;
            if (UnityEngine.Vector3.Distance(position, touch) < 1.2f)
            {
                PressedDown();
                // break ensures at most one PressedDown per frame even with several touches on the
                // button.
                break;
            }
        }
        // Controls show only while paused, i.e. while the renderer shows texturaON.
        if (((UnityEngine.Object)control1_bt) && ((UnityEngine.Object)((UnityEngine.Component)this).renderer.material.mainTexture == texturaON))
        {
            LocalInfo.MutantSetActiveRecursively(control1_bt, true);
            LocalInfo.MutantSetActiveRecursively(control2_bt, true);
            LocalInfo.MutantSetActiveRecursively(control3_bt, true);
            LocalInfo.MutantSetActiveRecursively(control4_bt, true);
            // control_type 0 to 3 picks which button gets imgB while the other three get imgA; any
            // other value leaves their textures as they were.
            switch (info.usuario.control_type)
            {
                case 0:
                    control1_bt.renderer.material.mainTexture = ((Button)control1_bt.GetComponent(typeof(Button))).imgB;
                    control2_bt.renderer.material.mainTexture = ((Button)control2_bt.GetComponent(typeof(Button))).imgA;
                    control3_bt.renderer.material.mainTexture = ((Button)control3_bt.GetComponent(typeof(Button))).imgA;
                    control4_bt.renderer.material.mainTexture = ((Button)control4_bt.GetComponent(typeof(Button))).imgA;
                    break;
                case 1:
                    control1_bt.renderer.material.mainTexture = ((Button)control1_bt.GetComponent(typeof(Button))).imgA;
                    control2_bt.renderer.material.mainTexture = ((Button)control2_bt.GetComponent(typeof(Button))).imgB;
                    control3_bt.renderer.material.mainTexture = ((Button)control3_bt.GetComponent(typeof(Button))).imgA;
                    control4_bt.renderer.material.mainTexture = ((Button)control4_bt.GetComponent(typeof(Button))).imgA;
                    break;
                case 2:
                    control1_bt.renderer.material.mainTexture = ((Button)control1_bt.GetComponent(typeof(Button))).imgA;
                    control2_bt.renderer.material.mainTexture = ((Button)control2_bt.GetComponent(typeof(Button))).imgA;
                    control3_bt.renderer.material.mainTexture = ((Button)control3_bt.GetComponent(typeof(Button))).imgB;
                    control4_bt.renderer.material.mainTexture = ((Button)control4_bt.GetComponent(typeof(Button))).imgA;
                    break;
                case 3:
                    control1_bt.renderer.material.mainTexture = ((Button)control1_bt.GetComponent(typeof(Button))).imgA;
                    control2_bt.renderer.material.mainTexture = ((Button)control2_bt.GetComponent(typeof(Button))).imgA;
                    control3_bt.renderer.material.mainTexture = ((Button)control3_bt.GetComponent(typeof(Button))).imgA;
                    control4_bt.renderer.material.mainTexture = ((Button)control4_bt.GetComponent(typeof(Button))).imgB;
                    break;
            }
        }
        else if (((UnityEngine.Object)control1_bt))
        {
            // Not paused: the control buttons are hidden every frame.
            LocalInfo.MutantSetActiveRecursively(control1_bt, false);
            LocalInfo.MutantSetActiveRecursively(control2_bt, false);
            LocalInfo.MutantSetActiveRecursively(control3_bt, false);
            LocalInfo.MutantSetActiveRecursively(control4_bt, false);
        }
    }
    
    public virtual void PressedDown()
    {
        // Any object tagged "NotificationPopup" blocks opening the pause popup.
        bool fleas_display = UnityEngine.GameObject.FindGameObjectWithTag("NotificationPopup") != null;
        // Outside the tutorial level, when the player has more than zero GetFloresAzules, the
        // lives display is shown in menu mode even if the popup then does not open.
        if (UnityEngine.Application.loadedLevelName != "Nivel-Tutorial" && ((UnityEngine.Object)player) && ((Player)player.GetComponent(typeof(Player))).GetFloresAzules() > 0) ((PlayerLeftDisplay)UnityEngine.GameObject.Find("PlayerLeftDisplay").GetComponent(typeof(PlayerLeftDisplay))).showInMenu(true);
        UnityEngine.GameObject notification;
        if (!fleas_display && !((UnityEngine.Object)pause_popup))
        {
            ((Camara)((UnityEngine.Component)UnityEngine.Camera.main).GetComponent("Camara")).DoFadeOut(0.2f);
            boing = true;
            UnityEngine.GameObject[] objs = UnityEngine.GameObject.FindGameObjectsWithTag("Sound");
            for (int i = 0, objs_Length = objs.Length; i < objs_Length; i++) ((UnityEngine.AudioSource)objs[i].GetComponent(typeof(UnityEngine.AudioSource))).audio.volume = 0;
            // In multiplayer the world keeps running and only the player's body is made kinematic;
            // otherwise the whole game is frozen with timeScale 0.
            if (((UnityEngine.Object)multiplayer)) player.rigidbody.isKinematic = true; else UnityEngine.Time.timeScale = 0;
            ((UnityEngine.Component)this).renderer.material.mainTexture = texturaON;
            // An existing "IngameNotificationPopup" under the main camera is reused; only when
            // none exists is one instantiated and given that name.
            UnityEngine.Transform notification_t = ((UnityEngine.Component)(UnityEngine.Camera.mainCamera)).transform.FindChild("IngameNotificationPopup");
            notification = ((UnityEngine.Object)notification_t) ? ((UnityEngine.Component)notification_t).gameObject : null;
            if (!((UnityEngine.Object)notification))
            {
                notification = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Notification/NotificationPopup")) as UnityEngine.GameObject;
                ((UnityEngine.Object)notification).name = "IngameNotificationPopup";
                // New popups get local z 1.5.
                float z_pos = 1.5f;
                UnityEngine.Vector3 temp_vect3 = notification.transform.localPosition;
                temp_vect3.z = z_pos;
                notification.transform.localPosition = temp_vect3;
            }
            LocalInfo.MutantSetActiveRecursively(notification, true);
            pause_popup = (NotificationPopup)notification.GetComponent(typeof(NotificationPopup));
            // Clearing before adding buttons keeps repeated opens from stacking duplicate buttons
            // on a reused popup.
            pause_popup.ClearNotification();
            pause_popup.ChangeHeader("m_game_header_inside_pause", 0);
            pause_popup.ChangeImage(String.Empty);
            pause_popup.ChangeHeaderImage(String.Empty);
            // Each button's callback is a method of this class: Continue, BackToMenu or HowToPlay.
            pause_popup.AddButton("m_btext_resume", Continue, 0, false);
            pause_popup.AddButton("m_btext_backtomenu", BackToMenu, 0, false);
            pause_popup.AddButton("m_btext_howtoplay", HowToPlay, 0, false);
            pause_popup.RepositionNotification(false);
            // No "Yayo" object: normal level with flea market panel; otherwise the tutorial
            // background branch runs.
            if (!((UnityEngine.Object)(UnityEngine.GameObject.Find("Yayo"))))
            {
                UnityEngine.Object.Destroy((UnityEngine.Object)(UnityEngine.GameObject.Find("bg_tutorial")));
                // A "FleaMarketExpress" child of the camera is reused when present; otherwise one
                // is instantiated below.
                if (((UnityEngine.Object)(((UnityEngine.Component)UnityEngine.Camera.main).transform.FindChild("FleaMarketExpress")))) flea_market = ((UnityEngine.GameObject)((UnityEngine.Component)((UnityEngine.Component)UnityEngine.Camera.main).transform.FindChild("FleaMarketExpress")).gameObject);
                if (!((UnityEngine.Object)flea_market))
                {
                    flea_market = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("FleaMarketExpress")) as UnityEngine.GameObject;
                    ((UnityEngine.Object)flea_market).name = "FleaMarketExpress";
                    flea_market.transform.parent = ((UnityEngine.Component)UnityEngine.Camera.main).transform;
                    // The new panel's z is placed 0.001 less than the popup's world z.
                    float flea_pos = flea_market.transform.parent.FindChild("IngameNotificationPopup").position.z - 0.001f;
                    UnityEngine.Vector3 temp_vect3 = flea_market.transform.position;
                    temp_vect3.z = flea_pos;
                    flea_market.transform.position = temp_vect3;
                }
                LocalInfo.MutantSetActiveRecursively(flea_market, true);
                // Forces hearts, coins and power-ups to show while paused; Continue turns these
                // flags back off.
                PlayerItemsDisplay pid = (PlayerItemsDisplay)UnityEngine.GameObject.Find("PlayerItemsDisplay").GetComponent("PlayerItemsDisplay");
                pid.bForceShowHearts = true;
                pid.bForceShowCoins = true;
                pid.bForceShowPowerups = true;
                // The popup window sits at local y 1.23 here and at 1.55 in the tutorial branch.
                float window_y = 1.23f;
                UnityEngine.Vector3 temp_vect3_de_la_puta_madre = ((UnityEngine.Component)pause_popup).transform.FindChild("window").localPosition;
                temp_vect3_de_la_puta_madre.y = window_y;
                ((UnityEngine.Component)pause_popup).transform.FindChild("window").localPosition = temp_vect3_de_la_puta_madre;
            }
            else
            {
                // This background is parented to the popup and kept in bg_tutorial so Continue and
                // BackToMainMenu can destroy it.
                bg_tutorial = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Notification/notification_bg_tutorial")) as UnityEngine.GameObject;
                LocalInfo.MutantSetActiveRecursively(bg_tutorial, true);
                bg_tutorial.transform.position = ((UnityEngine.Component)pause_popup).transform.position;
                bg_tutorial.transform.parent = ((UnityEngine.Component)pause_popup).transform;
                // Local y equals negative orthographicSize plus half the world height; e.g. size 5
                // and lossy height 2 give -4.
                float real_height = (-UnityEngine.Camera.mainCamera.orthographicSize + (bg_tutorial.transform.lossyScale.y * 0.5f));
                UnityEngine.Vector3 temp_bg_tut_vect = bg_tutorial.transform.localPosition;
                temp_bg_tut_vect.y = real_height;
                bg_tutorial.transform.localPosition = temp_bg_tut_vect;
                float z_pos = -0.1f;
                temp_bg_tut_vect = bg_tutorial.transform.localPosition;
                temp_bg_tut_vect.z = z_pos;
                bg_tutorial.transform.localPosition = temp_bg_tut_vect;
                // Falls back to the lookup key itself as the displayed line when TextManager
                // returns null or empty.
                string text = TextManager.GetText("Who the hell told you to pause the game?");
                if (!string.IsNullOrEmpty(text)) (((UnityEngine.Component)bg_tutorial.transform.FindChild("Linea1")).gameObject.GetComponent("TextMesh") as UnityEngine.TextMesh).text = text; else (((UnityEngine.Component)bg_tutorial.transform.FindChild("Linea1")).gameObject.GetComponent("TextMesh") as UnityEngine.TextMesh).text = "Who the hell told you to pause the game?";
                (((UnityEngine.Component)bg_tutorial.transform.FindChild("Linea2")).gameObject.GetComponent("TextMesh") as UnityEngine.TextMesh).text = string.Empty;
                (((UnityEngine.Component)bg_tutorial.transform.FindChild("Linea3")).gameObject.GetComponent("TextMesh") as UnityEngine.TextMesh).text = string.Empty;
                float window_y = 1.55f;
                UnityEngine.Vector3 temp_vect3_de_la_puta_madre = ((UnityEngine.Component)pause_popup).transform.FindChild("window").localPosition;
                temp_vect3_de_la_puta_madre.y = window_y;
                ((UnityEngine.Component)pause_popup).transform.FindChild("window").localPosition = temp_vect3_de_la_puta_madre;
            }
        }
        // The control buttons are looked up on every press, whether or not the popup opened, which
        // is what lets Update start managing them.
        if (((UnityEngine.Object)(((UnityEngine.Component)((UnityEngine.Component)this).transform.FindChild("control_type_0")))))
        {
            control1_bt = ((UnityEngine.GameObject)((UnityEngine.Component)((UnityEngine.Component)this).transform.FindChild("control_type_0")).gameObject);
            control2_bt = ((UnityEngine.GameObject)((UnityEngine.Component)((UnityEngine.Component)this).transform.FindChild("control_type_1")).gameObject);
            control3_bt = ((UnityEngine.GameObject)((UnityEngine.Component)((UnityEngine.Component)this).transform.FindChild("control_type_2")).gameObject);
            control4_bt = ((UnityEngine.GameObject)((UnityEngine.Component)((UnityEngine.Component)this).transform.FindChild("control_type_3")).gameObject);
        }
        // Shows "AutoJet" on every press, regardless of the popup branch.
        LocalInfo.MutantSetActiveRecursively(((UnityEngine.Component)((UnityEngine.Component)this).transform.parent.FindChild("AutoJet")).gameObject, true);
    }
    
    public virtual void Continue()
    {
        ((PlayerLeftDisplay)UnityEngine.GameObject.Find("PlayerLeftDisplay").GetComponent("PlayerLeftDisplay")).showInMenu(false);
        // Undoes the multiplayer freeze; the single-player freeze is undone by the timeScale line
        // below.
        if (((UnityEngine.Object)multiplayer)) player.rigidbody.isKinematic = false;
        UnityEngine.GameObject[] objs = UnityEngine.GameObject.FindGameObjectsWithTag("Sound");
        // Every "Sound" object is set to volume 1, not restored to its value before the pause.
        for (int i = 0, objs_Length = objs.Length; i < objs_Length; i++) ((UnityEngine.AudioSource)objs[i].GetComponent(typeof(UnityEngine.AudioSource))).audio.volume = 1;
        LocalInfo.MutantSetActiveRecursively(((UnityEngine.Component)((UnityEngine.Component)this).transform.parent.FindChild("AutoJet")).gameObject, false);
        if (((UnityEngine.Object)bg_tutorial)) UnityEngine.Object.Destroy((UnityEngine.Object)bg_tutorial);
        PlayerItemsDisplay pid = (PlayerItemsDisplay)UnityEngine.Object.FindObjectOfType(typeof(PlayerItemsDisplay));
        // PlayerItemsDisplay is put back at local z -0.3; BackToMenu and HTP set the same value.
        float restore_z_pid = -0.3f;
        UnityEngine.Vector3 temp_vect = ((UnityEngine.Component)pid).transform.localPosition;
        temp_vect.z = restore_z_pid;
        ((UnityEngine.Component)pid).transform.localPosition = temp_vect;
        pid.bForceShowHearts = false;
        pid.bForceShowCoins = false;
        pid.bForceShowPowerups = false;
        // When both "Yayo" and "Night" exist the game stays at timeScale 0; otherwise play resumes
        // at 1.
        if (((UnityEngine.Object)(UnityEngine.GameObject.Find("Yayo"))) && ((UnityEngine.Object)(UnityEngine.GameObject.Find("Night")))) UnityEngine.Time.timeScale = 0; else UnityEngine.Time.timeScale = 1;
        ((UnityEngine.Component)this).renderer.material.mainTexture = texturaOFF;
        // Switching the texture back to texturaOFF ends Update's paused branch, which hides the
        // control buttons next frame.
        pause_popup.ClearNotification();
        LocalInfo.MutantSetActiveRecursively(((UnityEngine.Component)pause_popup).gameObject, false);
        // Clearing the reference lets the next PressedDown open the popup again.
        pause_popup = null;
        if (((UnityEngine.Object)flea_market)) LocalInfo.MutantSetActiveRecursively(flea_market, false);
        UnityEngine.GameObject btn_powerup = ((Camara)((UnityEngine.Component)UnityEngine.Camera.main).GetComponent(typeof(Camara))).GetPowerUpButton();
        // Only when the user's auto power-up setting is on and the power-up button exists and is
        // active in the hierarchy.
        if (info.usuario.control_autopowerup && ((UnityEngine.Object)btn_powerup) && btn_powerup.activeInHierarchy) ((PowerUpButton)btn_powerup.GetComponent(typeof(PowerUpButton))).ForceAutoPresh();
        ((Camara)((UnityEngine.Component)UnityEngine.Camera.main).GetComponent("Camara")).DoFadeIn();
    }
    
    public virtual void BackToMenu()
    {
        // The coroutine runs up to its first yield before the lines below, so the fade-out and
        // info settings happen first.
        StartCoroutine_Auto(BackToMainMenu());
        float restore_z_pid = -0.3f;
        UnityEngine.Vector3 temp_vect = ((UnityEngine.Component)((PlayerItemsDisplay)UnityEngine.Object.FindObjectOfType(typeof(PlayerItemsDisplay)))).transform.localPosition;
        temp_vect.z = restore_z_pid;
        ((UnityEngine.Component)((PlayerItemsDisplay)UnityEngine.Object.FindObjectOfType(typeof(PlayerItemsDisplay)))).transform.localPosition = temp_vect;
        ((PlayerLeftDisplay)UnityEngine.Object.FindObjectOfType(typeof(PlayerLeftDisplay))).showInMenu(false);
    }
    
    public virtual IEnumerator BackToMainMenu()
    {
        ((Camara)((UnityEngine.Component)UnityEngine.Camera.main).GetComponent("Camara")).DoFadeOut(0);
        if (((UnityEngine.Object)bg_tutorial)) UnityEngine.Object.Destroy((UnityEngine.Object)bg_tutorial);
        info.bComingFromCup = false;
        // Ends the multiplayer game through Conexion and destroys the connection object before
        // leaving the level.
        if (((UnityEngine.Object)multiplayer))
        {
            ((Conexion)multiplayer.GetComponent("Conexion")).finishGame();
            UnityEngine.Object.Destroy((UnityEngine.Object)multiplayer);
        }
        // These info fields tell the loading screen which scene and menu to open next.
        info.level_should_load = "Menu Principal";
        info.bOpenWelcomeMenu = true;
        info.setDestiniLoad(TiposPantallas.MenuPrincipal);
        // Waits for the loading screen coroutine; the cleanup below runs only after it finishes.
        yield return StartCoroutine_Auto(info.loadingScreen("Marron", String.Empty, false, false));
        if (((UnityEngine.Object)flea_market)) LocalInfo.MutantSetActiveRecursively(flea_market, false);
        LocalInfo.MutantSetActiveRecursively(((UnityEngine.Component)pause_popup).gameObject, false);
        pause_popup = null;
        // Resets timeScale so the next scene does not start frozen from the pause.
        UnityEngine.Time.timeScale = 1;
        // The pause button destroys its own GameObject as the last step.
        UnityEngine.Object.Destroy((UnityEngine.Object)((UnityEngine.Component)this).gameObject);
    }
    
    public virtual void HowToPlay()
    {
        // HTP is started here; the lives display is hidden in the same frame, before HTP's first
        // yield completes.
        StartCoroutine_Auto(HTP());
        ((PlayerLeftDisplay)UnityEngine.GameObject.Find("PlayerLeftDisplay").GetComponent("PlayerLeftDisplay")).showInMenu(false);
    }
    
    public virtual IEnumerator HTP()
    {
        float restore_z_pid = -0.3f;
        UnityEngine.Vector3 temp_vect = ((UnityEngine.Component)((PlayerItemsDisplay)UnityEngine.Object.FindObjectOfType(typeof(PlayerItemsDisplay)))).transform.localPosition;
        temp_vect.z = restore_z_pid;
        ((UnityEngine.Component)((PlayerItemsDisplay)UnityEngine.Object.FindObjectOfType(typeof(PlayerItemsDisplay)))).transform.localPosition = temp_vect;
        // Sets the loading destination to the in-game how-to-play screen before the white loading
        // screen runs.
        info.setDestiniLoad(TiposPantallas.HowToPlayInGame);
        yield return StartCoroutine_Auto(info.loadingScreen("Blanco", String.Empty));
        // The help screen is parented to the camera at local z -0.1, and the HUD children are
        // hidden while it shows.
        UnityEngine.GameObject htp = (UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.GameObject)(UnityEngine.Resources.Load("HowToPlayInGame") as UnityEngine.GameObject));
        htp.transform.parent = ((UnityEngine.Component)UnityEngine.Camera.main).transform;
        htp.transform.localPosition = new UnityEngine.Vector3(0, 0, -0.1f);
        LocalInfo.MutantSetActiveRecursively(((UnityEngine.Component)((UnityEngine.Component)UnityEngine.Camera.main).transform.FindChild("PlayerItemsDisplay")).gameObject, false);
        LocalInfo.MutantSetActiveRecursively(((UnityEngine.Component)((UnityEngine.Component)UnityEngine.Camera.main).transform.FindChild("UI")).gameObject, false);
        LocalInfo.MutantSetActiveRecursively(((UnityEngine.Component)((UnityEngine.Component)UnityEngine.Camera.main).transform.FindChild("FleaMarketExpress")).gameObject, false);
        // The closing loading transition is started on info, not on this component, and is not
        // awaited.
        info.StartCoroutine(info.loadingScreen(String.Empty, "Blanco"));
    }
    
    public virtual void Main()
    {
    }
}
