/*
 * Runs a home screen whose child panels are switched by a MenuCasa value. Awake starts InitMenus,
 * which makes sure a LocalInfo object exists, maps each MenuCasa key to a child panel and opens
 * the main menu. OnEnable shows a one-time welcome popup, fits headers and camera-attached buttons
 * to the orthographic view height and the CamaraPlayer limit_w half-width, and writes the
 * floor-count text. AbrirMenu picks, per menu, whether to show a panel through cargar, wait on
 * LocalInfo loading screens, or hand off to EntrarEnRanking or RecargaCasa. The info field is
 * shared by almost every method; OnEnable can read it because a started coroutine runs
 * synchronously up to its first yield, so InitMenus assigns it during Awake.
 */
using UnityEngine;

[System.Serializable]
public class MenuPrincipalHome : MonoBehaviour
{

    /// <summary>
    /// Maps each MenuCasa key to its child panel GameObject; filled in InitMenus and read by cargar
    /// to decide which single panel stays active.
    /// </summary>
    private System.Collections.Hashtable menus;
    
    /// <summary>
    /// LocalInfo component taken from the object named "LocalInfo"; source of the user, floors,
    /// gift list, loading screens and flags used below.
    /// </summary>
    private LocalInfo info;
    
    /// <summary>
    /// Set while the reward popup from DarPremio is open; DarPremio keeps yielding until
    /// AceptarPremio clears it.
    /// </summary>
    private bool mostrando_popup_premio = false;
    
    /// <summary>
    /// Default overload: stretches the object to the view width and also pins it to the top edge.
    /// </summary>
    public virtual void  CorrectAspectRatio ( Transform ob  )
    {
        CorrectAspectRatio(ob, true);
    }
    
    /// <summary>
    /// Stretches ob to the full visible width (limit_w * 2) and, when with_pos is true, moves it so
    /// its top edge meets the top of the camera view. A null ob leaves everything untouched.
    /// Children get their x scale divided by the parent's growth so their world width stays the
    /// same: old x 2, new x 6 gives a factor of 3, and a child at 0.9 becomes 0.3.
    /// </summary>
    public virtual void  CorrectAspectRatio ( Transform ob , bool with_pos  )
    {
        if (ob)
        {
            Transform cam = Camera.main.transform;
            CamaraPlayer player = (( CamaraPlayer )Camera.main.GetComponent(typeof( CamaraPlayer )));
            float old_scale;
            if (with_pos)
            {
                // Uses the world height: with camera y 0, orthographicSize 5 and height 1, pos_y
                // is 4.5, so the object spans 4 to 5.
                float pos_y = cam.position.y + Camera.mainCamera.orthographicSize - (ob.lossyScale.y * 0.5f);
                ob.position = new Vector3(ob.position.x, pos_y, ob.position.z);
            }
            // Captured before the overwrite below, because the child compensation needs the ratio
            // of new to old width.
            old_scale = ob.localScale.x;
            ob.localScale = new Vector3(((player.limit_w * 2)), ob.localScale.y, ob.localScale.z);
            foreach (Transform child in ob.transform){
                child.localScale = new Vector3(child.localScale.x / (ob.localScale.x / old_scale), child.localScale.y, child.localScale.z);
            }
        }
    }
    
    public virtual void  OnEnable (  )
    {
        // Resets the camera to the origin so every position below that adds cam.position.y starts
        // from y 0.
        Camera.main.transform.position = new Vector3(0, 0, -10);
        // A result of 0 means the home menu was never visited; SetVisited at the end keeps the
        // popup from showing again.
        if (( this.info.usuario.HasAlreadyVisited(FirstVisit.HomeMenu) == 0 ))
        {
            NotificationPopup notification = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Notification/NotificationPopup"))).GetComponent("NotificationPopup") as NotificationPopup;
            // The accept button finds the popup by this name to destroy it, so the name must match
            // the one in the delegate.
            notification.name = "FirstVisitNotificationPopup";
            notification.ChangeHeader("n_header_welcome", 1);
            notification.ChangeImage("n_illust_maribee");
            notification.AddButton("m_btext_accept", delegate() {
                Object.Destroy(GameObject.Find("FirstVisitNotificationPopup"));
            }, 0, false);
            notification.AddTextLine("Wonderful!");
            notification.AddTextLine("My name is MaryBee.");
            notification.AddTextLine("Welcome to your Sweet Home!");
            notification.AddTextLine("Choose My Home to start your new life!");
            notification.RepositionNotification(false);
            this.info.usuario.SetVisited(FirstVisit.HomeMenu);
        }
        Transform cam = Camera.main.transform;
        CamaraPlayer player = (( CamaraPlayer )Camera.main.GetComponent(typeof( CamaraPlayer )));
        // Headers are stretched and pinned to the top; Ranking/Fondo is only stretched. The
        // Challenge header hangs under the camera, not under this object.
        CorrectAspectRatio(this.transform.FindChild("Menu Principal/Header"));
        CorrectAspectRatio(this.transform.FindChild("Ranking/Header"));
        CorrectAspectRatio(this.transform.FindChild("Ranking/Fondo"), false);
        CorrectAspectRatio(this.transform.FindChild("Daily Score/Header"));
        CorrectAspectRatio(cam.FindChild("Challenge/Header"));
        CorrectAspectRatio(this.transform.FindChild("Weekly Bonus/Header"));
        Transform boton = cam.FindChild("Edit");
        if (boton)
        {
            // Puts the Edit button's bottom edge 0.1 above the bottom of the view (size 5, height
            // 1 gives -4.4), then 0.6 of its width in from the right edge, in camera-local
            // coordinates.
            float cat = (-Camera.mainCamera.orthographicSize) + (boton.lossyScale.y * 0.5f) + 0.1f;
            boton.localPosition = new Vector3(boton.localPosition.x, cat, boton.localPosition.z);
            float dog = (player.limit_w - (boton.lossyScale.x * 0.6f));
            boton.localPosition = new Vector3(dog, boton.localPosition.y, boton.localPosition.z);
        }
        boton = (cam.FindChild("Exit"));
        if (boton)
        {
            // Exit sits 0.65 below the top of the view and 0.7 in from the left edge; Home below
            // mirrors it on the right.
            float pig = cam.position.y + Camera.mainCamera.orthographicSize - 0.65f;
            boton.position = new Vector3(boton.position.x, pig, boton.position.z);
            float horse = -player.limit_w + 0.7f;
            boton.localPosition = new Vector3(horse, boton.localPosition.y, boton.localPosition.z);
        }
        boton = cam.FindChild("Home");
        if (boton)
        {
            float mouse = cam.position.y + Camera.mainCamera.orthographicSize - 0.65f;
            boton.position = new Vector3(boton.position.x, mouse, boton.position.z);
            float rat = (player.limit_w - 0.7f);
            boton.localPosition = new Vector3(rat, boton.localPosition.y, boton.localPosition.z);
            // Home starts hidden; AbrirMenu turns it back on only for the daily score and ranking
            // panels.
            LocalInfo.MutantSetActiveRecursively((( GameObject )boton.gameObject), false);
        }
        boton = cam.FindChild("home_score");
        if (boton)
        {
            // Uses localScale rather than lossyScale for the height, placing home_score 0.1 below
            // the top edge before hiding it.
            float bird = Camera.mainCamera.orthographicSize - (boton.localScale.y * 0.5f) - 0.1f;
            boton.localPosition = new Vector3(boton.localPosition.x, bird, boton.localPosition.z);
            LocalInfo.MutantSetActiveRecursively((( GameObject )boton.gameObject), false);
        }
        boton = cam.FindChild("Eliminar");
        if (boton)
        {
            float snake = Camera.mainCamera.orthographicSize - (boton.localScale.y * 0.5f) + 0.05f;
            boton.localPosition = new Vector3(boton.localPosition.x, snake, boton.localPosition.z);
            // Places Eliminar 2 units past the left edge, outside the visible width.
            float monkey = ((-player.limit_w) - 2);
            boton.localPosition = new Vector3(monkey, boton.localPosition.y, boton.localPosition.z);
        }
        boton = cam.FindChild("Inventario");
        if (boton)
        {
            CorrectAspectRatio(boton.FindChild("Fondo_Central"), false);
            // Stretches the central background first, then parks the inventory 4 units below the
            // bottom of the view.
            float dragon = (-Camera.mainCamera.orthographicSize) - 4;
            boton.localPosition = new Vector3(boton.localPosition.x, dragon, boton.localPosition.z);
        }
        boton = cam.FindChild("Kamcord");
        if (boton)
        {
            // Places this button's bottom half-height minus 0.3 below the bottom edge in world y,
            // and 0.7 in from the left edge.
            float monkey1 = (-Camera.mainCamera.orthographicSize) + (boton.lossyScale.y * 0.5f) - 0.3f;
            boton.position = new Vector3(boton.position.x, monkey1, boton.position.z);
            float dragon1 = -player.limit_w + 0.7f;
            boton.localPosition = new Vector3(dragon1, boton.localPosition.y, boton.localPosition.z);
        }
        boton = cam.FindChild("KamcordWindow");
        if (boton)
        {
            // Builds a frame of four strips around the view: top and bottom strips on the top and
            // bottom edges at full width, left and right strips on the ±limit_w edges at full
            // height (2 * orthographicSize); the whole window is then hidden.
            float snake1 = Camera.mainCamera.orthographicSize;
            ((UnityEngine.Transform)boton.FindChild("KCWUp")).transform.position = new Vector3(((UnityEngine.Transform)boton.FindChild("KCWUp")).transform.position.x, snake1, ((UnityEngine.Transform)boton.FindChild("KCWUp")).transform.position.z);
            float bird1 = (player.limit_w * 2);
            ((UnityEngine.Transform)boton.FindChild("KCWUp")).transform.localScale = new Vector3(bird1, ((UnityEngine.Transform)boton.FindChild("KCWUp")).transform.localScale.y, ((UnityEngine.Transform)boton.FindChild("KCWUp")).transform.localScale.z);
            Transform down = boton.FindChild("KCWDown");
            float rat1 = -Camera.mainCamera.orthographicSize;
            down.position = new Vector3(down.position.x, rat1, down.position.z);
            float horse1 = (player.limit_w * 2);
            down.localScale = new Vector3(horse1, down.localScale.y, down.localScale.z);
            foreach (Transform child in down){
                // Sets each child's x scale to its world height over the strip's world width, so
                // after the strip's stretch the child is as wide in world units as it is tall.
                float mouse1 = (child.lossyScale.y / down.lossyScale.x);
                child.localScale = new Vector3(mouse1, child.localScale.y, child.localScale.z);
            }
            float snake2 = player.limit_w;
            ((UnityEngine.Transform)boton.FindChild("KCWRight")).transform.position = new Vector3(snake2, ((UnityEngine.Transform)boton.FindChild("KCWRight")).transform.position.y, ((UnityEngine.Transform)boton.FindChild("KCWRight")).transform.position.z);
            float bird2 = (Camera.mainCamera.orthographicSize * 2);
            ((UnityEngine.Transform)boton.FindChild("KCWRight")).transform.localScale = new Vector3(((UnityEngine.Transform)boton.FindChild("KCWRight")).transform.localScale.x, bird2, ((UnityEngine.Transform)boton.FindChild("KCWRight")).transform.localScale.z);
            float rat2 = -player.limit_w;
            ((UnityEngine.Transform)boton.FindChild("KCWLeft")).transform.position = new Vector3(rat2, ((UnityEngine.Transform)boton.FindChild("KCWLeft")).transform.position.y, ((UnityEngine.Transform)boton.FindChild("KCWLeft")).transform.position.z);
            float dog1 = (Camera.mainCamera.orthographicSize * 2);
            ((UnityEngine.Transform)boton.FindChild("KCWLeft")).transform.localScale = new Vector3(((UnityEngine.Transform)boton.FindChild("KCWLeft")).transform.localScale.x, dog1, ((UnityEngine.Transform)boton.FindChild("KCWLeft")).transform.localScale.z);
            LocalInfo.MutantSetActiveRecursively((( GameObject )boton.gameObject), false);
        }
        // Pins the magnifier to the top-right corner of the view, half its size in from each edge.
        boton = cam.FindChild("Challenge/Header/Lupa");
        if (boton)
        {
            float cat1 = Camera.mainCamera.orthographicSize - (boton.lossyScale.y * 0.5f);
            boton.position = new Vector3(boton.position.x, cat1, boton.position.z);
            float bird3 = player.limit_w - (boton.lossyScale.x * 0.5f);
            boton.position = new Vector3(bird3, boton.position.y, boton.position.z);
            Vector3 light_pos = new Vector3();
            // limit_w world units span half the screen, so this converts world length to pixels:
            // width 1280 and limit_w 8 give 80 pixels per unit, and a button 1 unit wide puts the
            // light x at 1240 plus the fixed offset.
            float pixels_perworldunit = Screen.width * 0.5f / player.limit_w;
            light_pos.y = (( Screen.height - (boton.lossyScale.y * 0.5f * pixels_perworldunit) )+ 3.8981f);
            light_pos.x = (( Screen.width - (boton.lossyScale.x * 0.5f * pixels_perworldunit) ) + 4.2781f);
            ((UnityEngine.Transform)boton.FindChild("Fondo")).renderer.material.SetVector("_LightPos", light_pos);
            ((UnityEngine.Transform)boton.FindChild("Radar")).renderer.material.SetVector("_LightPos", light_pos);
            // Multiplying by this turns a world length into a fraction of the full view width,
            // which is how the two fade limits below are expressed.
            float quarter_screen = 1.0f / (player.limit_w * 2);
            ((UnityEngine.Transform)boton.FindChild("Fondo")).renderer.material.SetFloat("_FadeInLimit", (( ( boton.lossyScale.x * 0.4f ) * quarter_screen) + 0.0001f));
            ((UnityEngine.Transform)boton.FindChild("Fondo")).renderer.material.SetFloat("_FadeOutLimit", ((boton.lossyScale.x * 0.4f) * quarter_screen));
        }
        boton = cam.FindChild("Challenge/Header/Mueble");
        if (boton)
        {
            // Pins the furniture icon to the top-right corner the same way as the magnifier.
            float cat2 = Camera.mainCamera.orthographicSize - (boton.lossyScale.y * 0.5f);
            boton.position = new Vector3(boton.position.x, cat2, boton.position.z);
            float bird4 = player.limit_w - (boton.lossyScale.x * 0.5f);
            boton.position = new Vector3(bird4, boton.position.y, boton.position.z);
        }
        string text_floor = TextManager.GetText("Your home has");
        // Singular text only for exactly one floor; any other count, zero included, takes the
        // plural.
        string text_floor1 = (((System.Collections.CollectionBase)this.info.pisos).Count != 1)? TextManager.GetText(" floors."): TextManager.GetText(" floor.");
        string text_upgrade = TextManager.GetText("Upgrade your home");
        string text_upgrade1 = TextManager.GetText("with an extra floor.");
        string text = ((((((text_floor + ((System.Collections.CollectionBase)this.info.pisos).Count) + text_floor1) + "\n") + text_upgrade) + "\n") + text_upgrade1);
        // When the TextManager lookup comes back empty, the same message is built from the English
        // literals instead.
        if (!string.IsNullOrEmpty(text_floor))
        {
            // At exactly 26 floors only the floor-count line is shown, without the two upgrade
            // lines.
            if (((System.Collections.CollectionBase)this.info.pisos).Count == 26)
            {
                ((( TextMesh )this.transform.FindChild("Menu Principal/Upgrade Home/Texto Upgrade").GetComponent(typeof( TextMesh )))).text = ((text_floor + ((System.Collections.CollectionBase)this.info.pisos).Count) + text_floor1);
            }
            else
            {
                ((( TextMesh )this.transform.FindChild("Menu Principal/Upgrade Home/Texto Upgrade").GetComponent(typeof( TextMesh )))).text = text;
            }
        }
        else
        {
            if (((System.Collections.CollectionBase)this.info.pisos).Count == 26)
            {
                ((( TextMesh )this.transform.FindChild("Menu Principal/Upgrade Home/Texto Upgrade").GetComponent(typeof( TextMesh )))).text = (("Your home has " + ((System.Collections.CollectionBase)this.info.pisos).Count) + " floors");
            }
            else
            {
                ((( TextMesh )this.transform.FindChild("Menu Principal/Upgrade Home/Texto Upgrade").GetComponent(typeof( TextMesh )))).text = (((((("Your home has " + ((System.Collections.CollectionBase)this.info.pisos).Count) + " floors") + "\n") + "Upgrade your home") + "\n") + "with an extra floor.");
            }
        }
        Transform up = this.transform.FindChild("Menu Principal/Upgrade Home");
        Transform marquee = this.transform.FindChild("MarqueeHome");
        // Both are first stretched and pinned to the top, then moved: the marquee's bottom edge
        // goes to the bottom of the view and Upgrade Home is stacked right on top of it. With
        // camera y 0, size 5, marquee height 1 and upgrade height 2, the marquee lands at -4.5 and
        // Upgrade Home at -3.
        if (marquee && up)
        {
            CorrectAspectRatio(up);
            CorrectAspectRatio(marquee);
            float horse_gaper = (cam.position.y - Camera.mainCamera.orthographicSize) + (marquee.lossyScale.y * 0.5f);
            marquee.position = new Vector3(marquee.position.x, horse_gaper, marquee.position.z);
            float the_pos = marquee.position.y + (marquee.lossyScale.y * 0.5f) + (up.lossyScale.y * 0.5f);
            up.position = new Vector3(up.position.x, the_pos, up.position.z);
        }
        // Lets the item display re-fit itself to the screen if one exists in the scene.
        if (UnityEngine.Object.FindObjectOfType(typeof( PlayerItemsDisplay )))
        {
            ((( PlayerItemsDisplay )UnityEngine.Object.FindObjectOfType(typeof( PlayerItemsDisplay )))).RepositionBasedOnScreen();
        }
    }
    
    public virtual void  Awake (  )
    {
        // Runs InitMenus as a coroutine; the part before its first yield finishes here, before
        // OnEnable.
        StartCoroutine_Auto(this.InitMenus());
    }
    
    public virtual System.Collections.IEnumerator InitMenus (  )
    {
        // Creates LocalInfo from its Resources prefab only when none exists, and renames it so the
        // Find calls here and in other methods locate it by the plain name.
        if (!UnityEngine.GameObject.Find("LocalInfo"))
        {
            UnityEngine.GameObject localInfo = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("LocalInfo")));
            localInfo.name = "LocalInfo";
        }
        this.info = (( LocalInfo )UnityEngine.GameObject.Find("LocalInfo").GetComponent("LocalInfo"));
        this.menus = new System.Collections.Hashtable();
        // Each key points at one child panel; cargar compares children against these entries by
        // reference.
        this.menus[MenuCasa.menu] = this.transform.FindChild("Menu Principal").gameObject;
        this.menus[MenuCasa.ranking] = this.transform.FindChild("Ranking").gameObject;
        this.menus[MenuCasa.puntDiaria] = this.transform.FindChild("Daily Score").gameObject;
        this.menus[MenuCasa.miCasa] = this.transform.FindChild("Weekly Bonus").gameObject;
        this.menus[MenuCasa.premios] = this.transform.FindChild("NextGift").gameObject;
        // The main menu is opened without waiting, while this coroutine waits on the loading
        // screen call.
        StartCoroutine_Auto(this.AbrirMenu(MenuCasa.menu));
        yield return StartCoroutine_Auto(this.info.loadingScreen(string.Empty, "Blanco", true));
    }
    
    public virtual System.Collections.IEnumerator AbrirMenu ( MenuCasa menu  )
    {
        // Removes the invite button and hides Home on every menu change; only the daily score and
        // ranking paths turn Home back on.
        if (UnityEngine.GameObject.Find("BotonInvitarFB"))
        {
            Object.Destroy(UnityEngine.GameObject.Find("BotonInvitarFB").gameObject);
        }
        LocalInfo.MutantSetActiveRecursively(Camera.main.transform.FindChild("Home").gameObject, false);
        switch (menu)
        {
            case MenuCasa.menu:
            {
                this.CheckRegalos();
                this.CheckAlerts();
                // Keeps the counter at the same share of the top half as on a 7.5-size view: size
                // 7.5 gives y 5.5, size 5 gives about 3.67.
                float down = Camera.mainCamera.orthographicSize / 7.5f * 5.5f;
                Vector3 up = this.transform.FindChild("Menu Principal/contador").position;
                up.y = down;
                ((UnityEngine.Transform)this.transform.FindChild("Menu Principal/contador")).position = up;
                this.info.setDestiniLoad(TiposPantallas.MenuHome);
                // Daily score notifications are raised only when that panel is active in the
                // hierarchy and reports its first time.
                if (UnityEngine.GameObject.Find("Daily Score/Fondo") && UnityEngine.GameObject.Find("Daily Score/Fondo").activeInHierarchy)
                {
                    HomeMenuDailyScore dailyScore = (( HomeMenuDailyScore )UnityEngine.GameObject.Find("Daily Score/Fondo").GetComponent(typeof( HomeMenuDailyScore )));
                    if (dailyScore.primera_vez)
                    {
                        dailyScore.Notifications();
                    }
                }
                cargar(menu);
                break;
            }
            case MenuCasa.ranking:
            {
                // Without internet nothing happens. If some bodies are missing locally, a loading
                // screen is shown and the download awaited before EntrarEnRanking, which checks
                // again for itself.
                if (this.info.tieneInternet(true))
                {
                    if (!this.info.HasAllBodiesInLocal())
                    {
                        this.info.setDestiniLoad(TiposPantallas.MenuHomeRanking);
                        yield return StartCoroutine_Auto(this.info.loadingScreen("Blanco", string.Empty, false, false));
                        yield return StartCoroutine_Auto(this.info.CheckCustomsBodiesDownload());
                        StartCoroutine_Auto(EntrarEnRanking());
                    }
                    else
                    {
                        StartCoroutine_Auto(EntrarEnRanking());
                    }
                }
                break;
            }
            case MenuCasa.puntDiaria:
            {
                if (this.info.tieneInternet(true))
                {
                    // Clears the flag that CheckAlerts uses to add the daily score alert.
                    this.info.premioDailyScore = false;
                    this.info.setDestiniLoad(TiposPantallas.MenuHomeDailyScore);
                    yield return StartCoroutine_Auto(this.info.loadingScreen("Blanco", string.Empty));
                    LocalInfo.MutantSetActiveRecursively(Camera.main.transform.FindChild("Home").gameObject, true);
                    cargar(menu);
                }
                break;
            }
            case MenuCasa.miCasa:
            {
                // If the weekly bonus was not last taken today, the My Home panel is shown between
                // two loading screen calls; otherwise control passes to RecargaCasa.EntrarEnCasa.
                if (this.info.last_date_weekly_bonus.Date != System.DateTime.Today)
                {
                    this.info.setDestiniLoad(TiposPantallas.MenuHomeMyHome);
                    yield return StartCoroutine_Auto(this.info.loadingScreen("Blanco", string.Empty));
                    cargar(menu);
                    yield return StartCoroutine_Auto(this.info.loadingScreen(string.Empty, "Blanco"));
                }
                else
                {
                    if (this.info.last_date_weekly_bonus.Date != System.DateTime.Now.Date)
                    {
                        this.info.dias_consecutivos_weekly_bonus = 0;
                    }
                    StartCoroutine_Auto(((RecargaCasa)Camera.main.GetComponent(typeof(RecargaCasa))).EntrarEnCasa());
                }
                break;
            }
            case MenuCasa.premios:
            {
                cargar(menu);
                // The loading screen is closed only when LocalInfo reports one is showing.
                if (this.info.loading_screen)
                {
                    yield return StartCoroutine_Auto(this.info.loadingScreen(string.Empty, "Blanco"));
                }
                break;
            }
        }
    }
    
    public virtual System.Collections.IEnumerator EntrarEnRanking (  )
    {
        if (this.info.tieneInternet(true))
        {
            // If bodies are still missing after the download in AbrirMenu, this only shows and
            // closes a loading screen and does not open the ranking.
            if (!this.info.HasAllBodiesInLocal())
            {
                this.info.setDestiniLoad(TiposPantallas.MenuHomeRanking);
                yield return StartCoroutine_Auto(this.info.loadingScreen("Blanco", string.Empty, false, false));
                yield return StartCoroutine_Auto(this.info.CheckCustomsBodiesDownload());
                yield return StartCoroutine_Auto(this.info.loadingScreen(string.Empty, "Blanco"));
            }
            else
            {
                LocalInfo.MutantSetActiveRecursively(Camera.main.transform.FindChild("Home").gameObject, true);
                // Shows the ranking panel, clears any listed rows and goes back to the first page
                // before reloading.
                cargar(MenuCasa.ranking);
                HomeRanking homeRanking = (( HomeRanking )UnityEngine.GameObject.Find("Ranking/Fondo").GetComponent(typeof( HomeRanking )));
                homeRanking.BorrarRanking();
                homeRanking.paginaActual = 0;
                UnityEngine.GameObject friends = UnityEngine.GameObject.Find("Friends");
                UnityEngine.GameObject uglys_toggle = UnityEngine.GameObject.Find("Global");
                // An ultimoRanking of 0 selects the friends list: the Global toggle stops rotating
                // and its quaternion z component is zeroed, Friends rotates, and friends data is
                // requested. Any other value does the opposite and requests the global list.
                if (( (( RecargaCasa )Camera.main.GetComponent(typeof( RecargaCasa )))).ultimoRanking == 0)
                {
                    (((Rotacion)uglys_toggle.GetComponent(typeof(Rotacion)))).enabled = false;
                    int horse_des = 0;
                    UnityEngine.Quaternion uglys_toggle_des = uglys_toggle.transform.rotation;
                    uglys_toggle_des.z = horse_des;
                    uglys_toggle.transform.rotation = uglys_toggle_des;
                    (((Rotacion)friends.GetComponent(typeof(Rotacion)))).enabled = true;
                    this.info.getRankingFriends();
                }
                else
                {
                    (((Rotacion)friends.GetComponent(typeof(Rotacion)))).enabled = false;
                    int horse_des1 = 0;
                    UnityEngine.Quaternion friends_des = friends.transform.rotation;
                    friends_des.z = horse_des1;
                    friends.transform.rotation = friends_des;
                    (((Rotacion)uglys_toggle.GetComponent(typeof(Rotacion)))).enabled = true;
                    this.info.getRankingGlobal();
                }
            }
        }
        // Closes a loading screen still left open by either branch above.
        if (this.info.loading_screen)
        {
            yield return StartCoroutine_Auto(this.info.loadingScreen(string.Empty, "Blanco"));
        }
    }
    
    /// <summary>
    /// Activates only the child stored in menus for this key plus MarqueeHome and deactivates every
    /// other direct child; camera children are not touched. A key with no entry leaves only the
    /// marquee on.
    /// </summary>
    private void  cargar ( MenuCasa menu  )
    {
        foreach (Transform hijo in this.transform){
            bool activado = ((object)hijo.gameObject == this.menus[menu]) || hijo.gameObject.name == "MarqueeHome";
            LocalInfo.MutantSetActiveRecursively(hijo.gameObject, activado);
        }
        PlayerItemsDisplay display = (( PlayerItemsDisplay )UnityEngine.Object.FindObjectOfType(typeof( PlayerItemsDisplay )));
        if (display)
        {
            display.RepositionBasedOnScreen();
            display.EsconderContadores();
        }
    }
    
    /// <summary>
    /// Stores the choice on the camera's RecargaCasa, where EntrarEnRanking reads it back.
    /// </summary>
    public virtual void  UltimoRanking ( int valor  )
    {
        (( RecargaCasa )Camera.main.GetComponent(typeof( RecargaCasa ))).ultimoRanking = valor;
    }
    
    public virtual string ObtenerUltimoRanking (  )
    {
        // Nonzero maps to "global" and 0 to "friends", matching the branches in EntrarEnRanking.
        return (( RecargaCasa )Camera.main.GetComponent(typeof( RecargaCasa ))).ultimoRanking != 0? "global": "friends";
    }
    
    /// <summary>
    /// Walks the gift list in order and stops at the first unclaimed gift above the score, so
    /// available only reflects unclaimed gifts before that point. With score 1234 and gifts 500
    /// (claimed), 1000 and 2000 (unclaimed), available becomes true at 1000 and the text becomes
    /// "01234/02000".
    /// </summary>
    public virtual void  CheckRegalos (  )
    {
        string next_gift = null;
        bool available = false;
        PremioPuntuacionCasa[] premios_casa = (( PremioPuntuacionCasa[] )this.info.premios_casa);
        for (int x = 0; x < ((System.Array)premios_casa).Length; x++)
        {
            if (( (( (! premios_casa[x].conseguido) )&&((premios_casa[x].puntuacion <= this.info.usuario.home_score)) )))
            {
                available = true;
            }
            if (( (( (! premios_casa[x].conseguido) )&&((premios_casa[x].puntuacion > this.info.usuario.home_score)) )))
            {
                next_gift = ((this.info.usuario.home_score.ToString("00000") + "/") + premios_casa[x].puntuacion.ToString("00000"));
                break;
            }
        }
        // Adds the alert marker only once, checking for an existing clone under the gift button
        // first.
        if (( available && !this.transform.FindChild("Menu Principal/contador/Premio Puntos/NewAlert(Clone)") ))
        {
            UnityEngine.GameObject alert = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate((( GameObject )UnityEngine.Resources.Load("NewAlert", typeof( GameObject )))));
            alert.transform.parent = ((UnityEngine.Transform)this.transform.FindChild("Menu Principal/contador/Premio Puntos"));
            alert.transform.localPosition = new Vector3(0.4f, 0.5f, - 0.001f);
        }
        // When no unclaimed gift lies above the score, only the score is shown, padded to seven
        // digits.
        if (string.IsNullOrEmpty(next_gift))
        {
            next_gift = this.info.usuario.home_score.ToString("0000000");
        }
        ((( TextMesh )this.transform.FindChild("Menu Principal/contador/Texto Puntos").GetComponent(typeof( TextMesh )))).text = next_gift;
    }
    
    /// <summary>
    /// Buys the item through MenuFleaMarket, shows a reward popup, records the transaction and then
    /// holds the coroutine open until the player accepts.
    /// </summary>
    public virtual System.Collections.IEnumerator  DarPremio ( string item  )
    {
        ShopItemInfo itemInfo = this.info.getItem(item);
        MenuFleaMarket.StaticMakePurchase(itemInfo);
        this.mostrando_popup_premio = true;
        NotificationPopup notification = (( NotificationPopup )((UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Notification/NotificationPopup"))).GetComponent(typeof( NotificationPopup )));
        notification.name = "DarPremioNotificationPopup";
        notification.ChangeHeader("n_header_tadaaa", 1);
        notification.ChangeImage("v_notification_box");
        notification.ChangeHeaderImage(string.Empty);
        notification.AddTextLine("Well done! It's fresh and cool!");
        notification.AddTextLine("Take this reward for your great work!");
        // The popup is kept 1000 units further along local z while ChangeMarketInfo runs and moved
        // back once it finishes.
        float finalpos = ((UnityEngine.Transform)notification.transform).localPosition.z + 1000;
        ((UnityEngine.Transform)notification.transform).localPosition = new Vector3(((UnityEngine.Transform)notification.transform).localPosition.x, ((UnityEngine.Transform)notification.transform).localPosition.y, finalpos);
        yield return StartCoroutine_Auto((( NotificationPopup )notification).ChangeMarketInfo(itemInfo));
        finalpos = ((UnityEngine.Transform)notification.transform).localPosition.z - 1000;
        ((UnityEngine.Transform)notification.transform).localPosition = new Vector3(((UnityEngine.Transform)notification.transform).localPosition.x, ((UnityEngine.Transform)notification.transform).localPosition.y, finalpos);
        // Logged under the item name with a " (premio casa)" suffix.
        this.info.SaveTransaction(itemInfo.shopId, (itemInfo.name + " (premio casa)"), itemInfo.value, itemInfo.pay_in_money());
        notification.AddButton("m_btext_accept", delegate() {
            this.AceptarPremio();
        }, 0, false);
        notification.RepositionNotification(false);
        // AceptarPremio, wired to the accept button above, clears the flag and ends this wait.
        while (this.mostrando_popup_premio)
        {
            yield return null;
        }
    }
    
    /// <summary>
    /// Destroys the popup by the name DarPremio gave it and lets DarPremio's loop finish.
    /// </summary>
    public virtual void  AceptarPremio (  )
    {
        UnityEngine.Object.Destroy(GameObject.Find("DarPremioNotificationPopup"));
        this.mostrando_popup_premio = false;
    }
    
    public virtual void  CheckAlerts (  )
    {
        UnityEngine.GameObject alert = null;
        // Adds the daily score alert only when the reward flag is set, the home menu has been
        // visited before, and no alert clone is already under that button.
        if (( this.info.premioDailyScore && this.info.usuario.HasAlreadyVisited(FirstVisit.HomeMenu) != 0 && !this.transform.FindChild("Menu Principal/Botones/Daily Score/NewAlert(Clone)") ))
        {
            alert = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate((( GameObject )UnityEngine.Resources.Load("NewAlert", typeof( GameObject )))));
            alert.transform.parent = ((UnityEngine.Transform)this.transform.FindChild("Menu Principal/Botones/Daily Score"));
            alert.transform.localPosition = new Vector3(0.4f, 0.5f, -1);
        }
    }
}
