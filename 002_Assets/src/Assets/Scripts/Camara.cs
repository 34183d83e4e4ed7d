/*
 * Runs a race level from the main orthographic camera. Awake sizes the view to the screen's
 * height-to-width ratio and finds or creates LocalInfo. Start then runs DoStart, which waits for
 * the loading screen, builds the UI and starting grid through InitializeRaceElemets and
 * PreloadThings, snaps the player onto the ground and hands off to NuevaCarrera for rivals, music
 * and the countdown. Each frame, Update turns input into bButtonFlyPressed for Player.Fly, ranks
 * racers and runs Muerte when the player falls out of view, while LateUpdate lets the camera
 * follow the player upward. Music fades are requested by setting flags that UpdateMusic consumes,
 * and ModoInfinito stacks zones loaded from an asset bundle.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class Camara : MonoBehaviour
{
    public GameObject parrilla_multiplayer;
    public GameObject parrilla_single;
    public GameObject particulas_muerte;
    public GameObject flash;
    private GameObject flash_obj;
    private float flash_time;
    /// <summary>
    /// Seconds the death flash takes to fade out; Muerte passes it to StartFlash.
    /// </summary>
    public float flash_duration = 0.25f;
    private float cur_flash_duration;
    [System.NonSerialized]
    public static float max_screen_ratio = 1.775f;
    /// <summary>
    /// Awake compares the screen's height/width ratio against this value; below it the visible
    /// half-width grows past ancho_nivel.
    /// </summary>
    [System.NonSerialized]
    public static float min_screen_ratio = 1.5f;
    /// <summary>
    /// Divides the pixel diagonal by Screen.dpi to give inches, using 90 when dpi is reported as
    /// zero or less. For example, 1080x1920 at dpi 0 gives sqrt(1080²+1920²) ≈ 2202.9, divided by
    /// 90 ≈ 24.5.
    /// </summary>
    public static float GetScreenDiagonal()
    {
        float my_dpi = Screen.dpi;
        if (my_dpi <= 0) my_dpi = 90;
        return Mathf.Sqrt(Screen.height * Screen.height + Screen.width * Screen.width) / my_dpi;
    }
    /// <summary>
    /// Real seconds between Update calls, measured with realtimeSinceStartup so it keeps advancing
    /// while timeScale is 0; UpdateMusic uses it as the per-frame volume step for fades.
    /// </summary>
    private float dt;
    private float lastUpdate;
    private GameObject player;
    /// <summary>
    /// Muerte only increments this in cup 0 while race 0 of that cup has no best time.
    /// </summary>
    public int muertes;
    private Player playerScript;
    private Conexion conexion;
    private bool multiplayerMode;
    private LocalInfo info;
    private float race_start_time;
    public float posGoal;
    public AudioClip musicaNivel;
    public string musicaNivelName;
    public AudioClip musicaGoal;
    public string musicaGoalName;
    private bool musicaFadeIn;
    private bool musicaFadeOut;
    /// <summary>
    /// Target volume for a fade-out; UpdateMusic clears musicaFadeOut once the volume reaches
    /// exactly this value.
    /// </summary>
    private float fadeOutLimit;
    private bool musicaFadeGoal;
    public bool muerteSubita;
    public bool hayGanador;
    public float tiempoRestante;
    public float maxTime;
    /// <summary>
    /// Half-width of the playable area in world units. Awake resets it to 5, and LateUpdate only
    /// pans the camera sideways when it is larger than 5.
    /// </summary>
    public float ancho_nivel = 5;
    public float lateral_scroll_factor = 0.05f;
    /// <summary>
    /// Half-width the camera actually shows. It equals ancho_nivel unless the screen is relatively
    /// wider than min_screen_ratio allows, and the extra width is covered by side bands in
    /// InitializeRaceElemets.
    /// </summary>
    public float limit_w;
    /// <summary>
    /// Holds the child objects of the "Zonas"+difficulty root loaded by LoadZonesWithDifficult;
    /// ModoInfinito instantiates copies of entries picked by random index.
    /// </summary>
    public UnityScript.Lang.Array zonasDisponibles = new UnityScript.Lang.Array();
    public GameObject zonas;
    public AssetBundle nivelAsset;
    /// <summary>
    /// Counts zones placed so far, while zonaAnterior keeps the last picked index so the next pick
    /// differs from it.
    /// </summary>
    public short nZonasCreadas;
    public short zonaAnterior;
    /// <summary>
    /// World y at which the next infinite-mode zone is placed; each placed zone adds 15.
    /// </summary>
    public float altura_zona = 0f;
    private GameObject powerUpButton_onscreen;
    private bool is_tutorial = false;
    public int start_cup;
    public int start_race;
    private GameObject rivales_ia;
	public bool bButtonFlyPressed;
	public bool powerUpActivado;
    private JoystickController joystick = null;

    private AudioSource music_source;

    /// <summary>
    /// Returns the raw start stamp; 0 or less means the race has not been stamped yet.
    /// </summary>
    public virtual float GetRaceStartTime()
    {
        return race_start_time;
    }
    /// <summary>
    /// Reads the same clock that SetRaceStartTime and StartRace use: real time in multiplayer, so
    /// pausing timeScale does not stop it, and Time.time otherwise. For example, a start at 12.0
    /// read at 47.5 gives 35.5, and an unstamped race gives 0.
    /// </summary>
    public virtual float GetRaceTime()
    {
        if (race_start_time <= 0) return 0;
        return (this.multiplayerMode ? Time.realtimeSinceStartup : Time.time) - race_start_time;
    }
    /// <summary>
    /// Overwrites the stamp unconditionally, whereas StartRace only stamps when it is still 0 or
    /// less, so calling this first fixes the start time StartRace keeps.
    /// </summary>
    public virtual void SetRaceStartTime()
    {
        race_start_time = this.multiplayerMode ? Time.realtimeSinceStartup : Time.time;
    }
    private float prev_music_time;

    /// <summary>
    /// LateUpdate first stores the camera's previous y here, then replaces it with the vertical
    /// speed in units per second.
    /// </summary>
    public float camera_vel;
    /// <summary>
    /// Catch-up progress of the camera in LateUpdate: 0 means not following, values between 0 and 1
    /// are lerp progress, and 1 means locked onto the player's y.
    /// </summary>
    private float damp_time;
    /// <summary>
    /// Rate at which damp_time grows per second; at 0.33 a full catch-up from 0 to 1 takes about 3
    /// seconds.
    /// </summary>
    public float lerp_vel = 0.33f;
    private UnityScript.Lang.Array rivales;
    public int startMediumZone;
    public int startHardZone;
    /// <summary>
    /// Runs before Start. Find or create LocalInfo, fit the camera to the screen ratio, create the
    /// pool holders and park the camera and player before DoStart finishes the setup.
    /// </summary>
    public virtual void Awake()
    {
        if (!info)
        {
            GameObject obj;
            if (!GameObject.Find("LocalInfo"))
            {
                obj = (GameObject)GameObject.Instantiate(Resources.Load("LocalInfo"));
                obj.name = "LocalInfo";
            }
            info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
        }
        //Zona valida
        float cur_ratio = 1f * Screen.height / Screen.width;
        // Ratio is height/width. A 768x1024 screen gives 1.333, below 1.5, so limit_w = 5 * 1.5 /
        // 1.333 = 5.625; a 640x960 screen gives exactly 1.5 and keeps limit_w at 5.
        if (cur_ratio < min_screen_ratio)
        {
            ancho_nivel = 5f;
            limit_w = ancho_nivel * min_screen_ratio / cur_ratio;
        }
        else
        {
            ancho_nivel = 5f;
            limit_w = ancho_nivel;
        }
        ((Camera)GetComponent(typeof(Camera))).orthographicSize = limit_w * Screen.height / Screen.width;
        // A negative near plane is allowed for orthographic cameras and keeps objects placed
        // behind the camera's z in view.
        this.camera.nearClipPlane = -10.0001f;
        // Two empty holders are created here. The second is parented to "Zonas", so the scene must
        // contain that object, or Find returns null and reading .transform throws.
        Transform tmp_go = new GameObject().transform;
        tmp_go.name = "tmp_pool";
        tmp_go.parent = null;
        Transform tmp_go2 = new GameObject().transform;
        tmp_go2.gameObject.name = "pool_obj";
        tmp_go2.parent = GameObject.Find("Zonas").transform;
        // Early placement when a Player already exists in the scene: camera 3.33 units above it at
        // x 0 and z -10, with the player's X and Y frozen until DoStart replaces the constraints.
        if (GameObject.Find("Player"))
        {
            //Ajustamos la posición de la cámara sobre el jugador
            GameObject obj = GameObject.Find("Player").gameObject;
            Player playerScript = (Player)obj.GetComponent(typeof(Player));
            playerScript.reproducirSonidos = false;
            playerScript.SetRaceStarted(false);
            Vector3 tmpPos = transform.position;
            tmpPos.y = obj.transform.position.y + 3.33f;
            transform.position = tmpPos;
            tmpPos = transform.position;
            tmpPos.x = 0;
            transform.position = tmpPos;
            tmpPos = transform.position;
            tmpPos.z = -10;
            transform.position = tmpPos;
            // The flags are OR'd onto the existing constraints, so any constraints already set
            // stay in place.
            obj.rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
            obj.rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
        }
        // Multiplayer is decided only by whether an object named multiplayerConnection exists.
        // conexion stays null in single player, which StartRace relies on before calling it.
        multiplayerMode = GameObject.Find("multiplayerConnection") != null;
        if (multiplayerMode) conexion = (Conexion)GameObject.Find("multiplayerConnection").GetComponent(typeof(Conexion));
    }
    /// <summary>
    /// Builds the per-race objects (side bands, player, item display, UI, RaceStart, fly button),
    /// all placed relative to the camera's orthographicSize, then waits for PreloadThings.
    /// </summary>
    public virtual IEnumerator InitializeRaceElemets()
    {
        // Side bands are needed only when the view is wider than the play area. With limit_w 5.625
        // and ancho_nivel 5, each band is 0.625 wide, centred at x = ±5.3125, and as tall as the
        // whole view.
        if (limit_w != ancho_nivel)
        {
            Transform ratio_band = ((GameObject)Instantiate((GameObject)Resources.Load("Backgrounds/RatioBand", typeof(GameObject)))).transform;
            ratio_band.name = "RatioBandRight";
            ratio_band.parent = transform;
            ratio_band.localPosition = new Vector3(ancho_nivel + (limit_w - ancho_nivel) * 0.5f, 0, -0.59f);
            ratio_band.localScale = new Vector3(limit_w - ancho_nivel, ((Camera)GetComponent(typeof(Camera))).orthographicSize * 2f, 0);
            // Texture tiling follows the band's world scale, so the pattern keeps a fixed density
            // instead of stretching with the band's size.
            ratio_band.renderer.material.mainTextureScale = new Vector2(ratio_band.transform.lossyScale.x * 64f / 34f, ratio_band.transform.lossyScale.y * 64f / 60f);
            ratio_band = ((GameObject)Instantiate(ratio_band.gameObject)).transform;
            ratio_band.parent = transform;
            ratio_band.name = "RatioBandLeft";
            ratio_band.localPosition = new Vector3(-(ancho_nivel + (limit_w - ancho_nivel) * 0.5f), 0, -0.59f);
            ratio_band.localScale = new Vector3(limit_w - ancho_nivel, ((Camera)GetComponent(typeof(Camera))).orthographicSize * 2f, 0);
        }
        // A Player is created from Resources only when none exists; on the Nivel-Infinito level it
        // is switched into infinite mode right away.
        if (!GameObject.Find("Player"))
        {
            //Creamos al personaje
            GameObject nuevoPlayer = Instantiate(Resources.Load("Player")) as GameObject;
            if (Application.loadedLevelName == "Nivel-Infinito") (nuevoPlayer.GetComponent("Player") as Player).ModoInfinito();
            nuevoPlayer.name = "Player";
            nuevoPlayer.transform.position = new Vector3(0, -3.5f, 0);
            this.player = nuevoPlayer;
        }
        else this.player = GameObject.Find("Player").gameObject;
        // The tutorial is detected only by an object named "Yayo" being present; the GameObject
        // converts to bool through Unity's existence check.
        is_tutorial = GameObject.Find("Yayo");
        playerScript = this.player.GetComponent("Player") as Player;
        playerScript.reproducirSonidos = false;
        playerScript.SetRaceStarted(false);
        // Any previous copy is destroyed before a new one is created, so later Find calls by name
        // are meant to reach the fresh instance.
        if (GameObject.Find("PlayerItemsDisplay")) Destroy(GameObject.Find("PlayerItemsDisplay"));
        //Creamos el item display
        GameObject nuevoItemDisplay = Instantiate(Resources.Load("PlayerItemsDisplay")) as GameObject;
        nuevoItemDisplay.transform.parent = this.transform;
        // Placed 1.56 units below the top edge of the view (local y = orthographicSize - 1.56), at
        // x 5.
        nuevoItemDisplay.transform.localPosition = new Vector3(5, ((Camera)GetComponent(typeof(Camera))).orthographicSize - 1.56f, 1);
        nuevoItemDisplay.name = "PlayerItemsDisplay";
        if (GameObject.Find("UI")) Destroy(GameObject.Find("UI"));
        //Creamos la interfaz de usuario
        GameObject nuevoUI = (GameObject)Instantiate(Resources.Load("UI"));
        if (Application.loadedLevelName == "Nivel-Infinito") (nuevoUI.transform.FindChild("Posicion").GetComponent("Posicion") as Posicion).ModoInfinito();
        nuevoUI.transform.parent = this.transform;
        nuevoUI.transform.localPosition = new Vector3(0, ((Camera)GetComponent(typeof(Camera))).orthographicSize - 0.6f, 1);
        nuevoUI.name = "UI";
        // RaceStart is skipped in the tutorial; NuevaCarrera later looks it up by name to start
        // the countdown, so the two must agree.
        if (!is_tutorial)
        {
            if (GameObject.Find("RaceStart")) Destroy(GameObject.Find("RaceStart"));
            GameObject raceStart = Instantiate(Resources.Load("RaceStart")) as GameObject;
            raceStart.name = "RaceStart";
        }
        if (GameObject.Find("Boton Fly")) Destroy(GameObject.Find("Boton Fly"));
        //Creamos el Botón Fly
        GameObject botonFly = Instantiate(Resources.Load("Boton Fly")) as GameObject;
        botonFly.transform.parent = this.transform;
        // The fly button sits 1.5 units above the bottom edge of the view; PreloadThings and
        // DoStart position the single-player grid relative to it.
        botonFly.transform.localPosition = new Vector3(0, -((Camera)GetComponent(typeof(Camera))).orthographicSize + 1.5f, 8);
        botonFly.name = "Boton Fly";
        musicaFadeGoal = false;
        musicaFadeIn = false;
        // Waiting here guarantees "Parrilla" and the popups exist before DoStart looks them up.
        yield return StartCoroutine(PreloadThings());
    }
    /// <summary>
    /// Creates the starting grid, notification popup, flea market and power-up button under the
    /// camera, and deactivates the last three until other code shows them.
    /// </summary>
    public virtual IEnumerator PreloadThings()
    {
        GameObject parrilla = null;
        // In single player the grid goes one unit above the fly button, which must already exist;
        // in multiplayer it goes at the camera's height.
        if (!multiplayerMode)
        {
            //Creamos la parrilla de salida (single player)
            parrilla = (GameObject)Instantiate(parrilla_single);
            Vector3 tmpPos = parrilla.transform.position;
            tmpPos.y = GameObject.Find("Boton Fly").transform.position.y + 1;
            parrilla.transform.position = tmpPos;
        }
        else
        {
            //Creamos la parrilla de salida (multiplayer)
            parrilla = (GameObject)Instantiate(parrilla_multiplayer);
            Vector3 tmpPos = parrilla.transform.position;
            tmpPos.y = Camera.main.transform.position.y;
            parrilla.transform.position = tmpPos;
        }
        parrilla.name = "Parrilla";
        // Parenting under "Zona 0" when it exists makes the grid move and be removed together with
        // that zone.
        if (GameObject.Find("Zona 0")) parrilla.transform.parent = GameObject.Find("Zona 0").transform;
        // The popup is cleared, repositioned and hidden right after creation, so it is ready to be
        // shown later without setup.
        GameObject ingame_notification = Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject;
        ingame_notification.name = "IngameNotificationPopup";
        Vector3 notifPos = ingame_notification.transform.localPosition;
        notifPos.z = 1.5f;
        ingame_notification.transform.localPosition = notifPos;
        ((NotificationPopup)ingame_notification.GetComponent(typeof(NotificationPopup))).ClearNotification();
        ((NotificationPopup)ingame_notification.GetComponent(typeof(NotificationPopup))).ChangeHeaderImage("m_continue_wait_0" + 0);
        ((NotificationPopup)ingame_notification.GetComponent(typeof(NotificationPopup))).RepositionNotification(false);
        ingame_notification.transform.parent = transform;
        LocalInfo.MutantSetActiveRecursively(ingame_notification, false);
        // The flea market's Start is called directly instead of waiting for Unity. It is parked at
        // z -1000.6 while it fills, and the loop below waits frame by frame until filling_shop
        // clears. If that flag never clears, PreloadThings and therefore DoStart never continue.
        GameObject flea_market = Instantiate(Resources.Load("FleaMarketExpress")) as GameObject;
        flea_market.name = "FleaMarketExpress";
        flea_market.transform.parent = transform;
        ((MenuFleaMarket)flea_market.GetComponent(typeof(MenuFleaMarket))).Start();
        Vector3 fleaPos = flea_market.transform.localPosition;
        fleaPos.z = -1000.6f;
        flea_market.transform.localPosition = fleaPos;
        while (((MenuFleaMarket)flea_market.GetComponent(typeof(MenuFleaMarket))).filling_shop) yield return null;
        // After filling, the flea market moves to its working depth of -0.6 and is hidden.
        fleaPos = flea_market.transform.localPosition;
        fleaPos.z = -0.6f;
        flea_market.transform.localPosition = fleaPos;
        LocalInfo.MutantSetActiveRecursively(flea_market, false);
        // Preloads one pooled death-particle instance, which Muerte later takes with GetPooledFX.
        info.PrecachePooledFX(particulas_muerte, 1);
        powerUpButton_onscreen = (GameObject)Instantiate(Resources.Load("PowerUps/PowerUpButton"));
        powerUpButton_onscreen.transform.parent = transform;
        // Power-up button at the lower left, 1.8 units above the bottom edge. It stays hidden
        // until StartRace (with the honey-start charm) or other code activates it;
        // GetPowerUpButton exposes it.
        powerUpButton_onscreen.transform.localPosition = new Vector3(-3.35f, -Camera.mainCamera.orthographicSize + 1.8f, 3f);
        powerUpButton_onscreen.name = "PowerUpButton";
        LocalInfo.MutantSetActiveRecursively(powerUpButton_onscreen, false);
    }
    public virtual GameObject GetPowerUpButton()
    {
        return powerUpButton_onscreen;
    }
    /// <summary>
    /// Only raises a flag; UpdateMusic ramps the volume toward 0.55 while no loading screen is
    /// shown.
    /// </summary>
    public virtual void DoFadeIn()
    {
        this.musicaFadeIn = true;
    }
    /// <summary>
    /// UpdateMusic moves the volume toward limit by dt per frame and clears the flag when it gets
    /// there.
    /// </summary>
    public virtual void DoFadeOut(float limit)
    {
        this.musicaFadeOut = true;
        this.fadeOutLimit = limit;
    }
    /// <summary>
    /// UpdateMusic fades the current track to 0, then swaps in musicaGoal and fades it in.
    /// </summary>
    public virtual void DoFadeGoal()
    {
        this.musicaFadeGoal = true;
    }
	public virtual bool IsTutorial ()
	{
		return is_tutorial;
	}
	public virtual void Start ()
	{
			StartCoroutine (DoStart ());
	}
    /// <summary>
    /// Main setup sequence. It waits for the loading screen, builds the race elements, resolves the
    /// cup and race indexes, positions the goal, camera, player and grid, prepares players, snaps
    /// the player onto the ground, and then starts the race or the tutorial.
    /// </summary>
    public virtual IEnumerator DoStart()
    {
        // The loop waits while a LoadingScreen exists and is not yet parented under this camera;
        // it ends when none is found or once it is.
        LoadingScreen loading = (LoadingScreen)FindObjectOfType(typeof(LoadingScreen));
        while (loading && loading.transform && loading.transform.parent != transform) yield return null;
        // LocalInfo is looked up again here, creating it if absent, so DoStart does not depend on
        // what Awake found.
        if (!GameObject.Find("LocalInfo"))
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("LocalInfo"));
            obj.name = "LocalInfo";
        }
        info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
        yield return StartCoroutine(InitializeRaceElemets());
        // Re-evaluated after InitializeRaceElemets, so a "Yayo" object created during that setup
        // is also counted.
        is_tutorial = GameObject.Find("Yayo");
        if (multiplayerMode)
        {
            start_cup = conexion.multi_cup_selected;
            start_race = conexion.multi_race_selected;
        }
        else
        {
            start_cup = info.usuario.last_cup_selected;
            start_race = info.usuario.last_race_selected;
        }
        // A non-zero posGoal set on the component moves the "Goal" object to that height; zero
        // means the height is read from Goal instead. Either way the scene must contain "Goal".
        if (posGoal != 0)
        {
            Vector3 goalPos = GameObject.Find("Goal").transform.position;
            goalPos.y = posGoal;
            GameObject.Find("Goal").transform.position = goalPos;
        }
        else posGoal = GameObject.Find("Goal").transform.position.y;
        // maxTime comes from the race table only when both indexes are in range; otherwise the
        // value set on the component stays. IsInMuerteSubita measures against it.
        if (start_cup < info.jetbee_cups.Length && start_race < info.jetbee_cups[start_cup].races.Length) maxTime = info.jetbee_cups[start_cup].races[start_race].max_time;
        if (!multiplayerMode)
        {
            //Ajustamos la posición de la cámara sobre el jugador
            Vector3 playerPosX = this.player.transform.position;
            playerPosX.x = 0;
            this.player.transform.position = playerPosX;
        }
        Vector3 camPos = transform.position;
        camPos.y = player.transform.position.y + 3.33f;
        transform.position = camPos;
        camPos = transform.position;
        camPos.x = 0;
        transform.position = camPos;
        camPos = transform.position;
        camPos.z = -10;
        transform.position = camPos;
        // Constraints are replaced, not OR'd, so the Y freeze from Awake is lifted and the player
        // can move vertically, while X, Z and rotation stay locked until StartRace.
        this.player.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
        // The grid is placed again because the fly button and camera may have moved since
        // PreloadThings.
        Transform parrilla = GameObject.Find("Parrilla").transform;
        if (!multiplayerMode)
        {
            Vector3 parrillaPos = parrilla.position;
            parrillaPos.y = GameObject.Find("Boton Fly").transform.position.y + 1;
            parrilla.position = parrillaPos;
        }
        else
        {
            Vector3 parrillaPos = parrilla.position;
            parrillaPos.y = Camera.main.transform.position.y;
            parrilla.position = parrillaPos;
        }
        // In multiplayer the local player is registered with conexion and all net players are
        // spawned by crear_rivales before the name label is filled. In single player the label is
        // removed and the user's trail and body are loaded.
        if (multiplayerMode)
        {
            conexion.jetBeePlayer = playerScript;
            conexion.jetBee = player.transform;
            yield return StartCoroutine(crear_rivales());
            ((TextMesh)player.transform.FindChild("name_bg/name").GetComponent(typeof(TextMesh))).text = info.usuario.name;
        }
        else
        {
            if (player.transform.FindChild("name_bg")) Destroy(player.transform.FindChild("name_bg").gameObject);
            playerScript.setCustom_trail(info.usuario.custom_trail);
            yield return StartCoroutine(playerScript.LoadTrails());
            yield return StartCoroutine(playerScript.setCustom_body(info.usuario.custom_body));
        }
        // Ground snap: cast straight down 20 units on layers 10 and 11 (mask 1<<10 | 1<<11 =
        // 3072).
        RaycastHit hit= new RaycastHit();
        Vector3 playerPos = player.transform.position;
        Vector3 playerPos2 = playerPos + Vector3.down * 20;
        // When the hit collider is named "Block", the player is placed on it, raised by half its y
        // scale. Any other hit moves the start 0.01 below that point and casts again, stepping
        // through stacked colliders; the end point stays fixed, and the loop ends at the first
        // miss.
        while (true)
        {
            bool cast_hit = Physics.Linecast(playerPos, playerPos2, out hit, (1 << 10) | (1 << 11));
            if (cast_hit && hit.collider.name == "Block")
            {
                player.transform.position = hit.point + Vector3.up * player.transform.localScale.y * 0.5f;
                break;
            }
            if (cast_hit) playerPos = hit.point - new Vector3(0, 0.01f, 0);
            if (!cast_hit) break;
        }

        // The tutorial skips NuevaCarrera and its countdown, starts the music directly and runs
        // info.loadingScreen.
        if (!is_tutorial) yield return StartCoroutine(NuevaCarrera());
        else
        {
            StartCoroutine(StartLevelMusic());
            yield return StartCoroutine(info.loadingScreen("", "Blanco"));
        }
    }
    public virtual IEnumerator PreloadGoalMusic()
    {
        string realpath = Application.dataPath + "/OBB/" + musicaGoalName;
        realpath = "jar:file://" + realpath + "!/assets/" + musicaGoalName;
        WWW www = new WWW(realpath);
        yield return www;
        musicaGoal = www.audioClip;
    }
    /// <summary>
    /// Two ways to start level music. A named stream (musicaNivelName) hands its file to an mStream
    /// object; otherwise a per-race file is derived from the cup and race numbers.
    /// </summary>
    public virtual IEnumerator StartLevelMusic()
    {
        GameObject go_mstream;
        // In the editor a new mStream object with an AudioSource is created. On a device the
        // existing "mStream" object is reused, unless the PowerUpManager reports a mute item, in
        // which case no music object is set up.
        if (this.musicaNivelName != "")
        {
            string realpath = musicaNivelName;
            if(Application.isEditor) go_mstream = new GameObject("mStream", typeof(AudioSource), typeof(mStream));
            else
            {
				if(FindObjectOfType(typeof(PowerUpManager)) && ((PowerUpManager)FindObjectOfType(typeof(PowerUpManager))).HasMuteItem()) go_mstream = null;
				else go_mstream = GameObject.Find("mStream");
            }
            // DontDestroyOnLoad keeps the stream alive across scene loads, and music_source is
            // pointed at its AudioSource so UpdateMusic fades that source instead of the camera's.
            if(go_mstream)
			{
				DontDestroyOnLoad(go_mstream);
				mStream mStreamScript = go_mstream.GetComponent(typeof(mStream)) as mStream;
				music_source = go_mstream.audio;
				// The editor gets the whole path. On a device only the part after the last '/' is
				// used, so "Music/lvl.mp3" becomes "lvl.mp3".
				if (Application.isEditor) mStreamScript.path = realpath;
				else mStreamScript.filename = realpath.Remove(0, realpath.LastIndexOf('/') + 1);
			}
            yield break;
        }
        else
        {
            // Cup and race are 1-based in the file name: start_cup 0 and start_race 2 give
            // "Sound/music_levels/Level1-3".
            string snd_file = "Sound/music_levels/Level" + (start_cup + 1) + "-" + (start_race + 1);
            // When the file is listed in music_stream_list the method returns without loading
            // anything. Each entry is trimmed, so a trailing '\r' left by splitting on '\n' does
            // not break the match.
            TextAsset stream_list = (TextAsset)Resources.Load("music_stream_list");
            string[] files = stream_list.text.Trim().Split('\n');
            foreach (string file in files)
            {
                if (file.Trim() == snd_file.Trim())
                {
                    yield break;
                }
            }
            string realpath;
            if (Application.isEditor) realpath = Application.dataPath + "/Resources/" + snd_file + ".mp3";
            else
            {
                // On a device the file is read from the Music archive under info.obbpath, with the
                // folder part of snd_file stripped and ".mp3" appended.
                realpath = info.obbpath + "/Music";
                realpath = "jar:file://" + realpath + "!/assets/" + snd_file.Remove(0, snd_file.LastIndexOf('/') + 1) + ".mp3";
            }
            WWW www = new WWW(realpath);
            yield return www;
            musicaNivel = www.audioClip;
            if(Application.isEditor) go_mstream = new GameObject("mStream", typeof(AudioSource), typeof(mStream));
            else
            {
                if (FindObjectOfType(typeof(PowerUpManager)) && ((PowerUpManager)FindObjectOfType(typeof(PowerUpManager))).HasMuteItem()) go_mstream = null;
				else go_mstream = GameObject.Find("mStream");
            }
			if(go_mstream)
			{
				DontDestroyOnLoad(go_mstream);
				mStream mStreamScript = go_mstream.GetComponent(typeof(mStream)) as mStream;
				music_source = go_mstream.audio;
                // The mStream object gets only the file name, for example "Level1-3.mp3".
                mStreamScript.filename = snd_file.Remove(0, snd_file.LastIndexOf('/') + 1) + ".mp3";
			}
        }
    }
    /// <summary>
    /// Builds the rivales list of BeeInfo used for live ranking, then either announces readiness to
    /// the server (multiplayer) or waits for the scene and starts music and the countdown (single
    /// player).
    /// </summary>
    public virtual IEnumerator NuevaCarrera()
    {
        // Captured before the multiplayer branch destroys "Rivales". Once destroyed, the reference
        // tests as false, so Update falls back to height-based ranking in multiplayer.
        rivales_ia = GameObject.Find("Rivales");
        //Buscamos los rivales
        if (multiplayerMode)
        {
            // Every object tagged Player, local and remote, gets its BeeInfo filled from its
            // netPlayer data and its cup points from its current cup rank.
            Destroy(GameObject.Find("Rivales"));
            rivales = new UnityScript.Lang.Array();
            GameObject[] lstpl = GameObject.FindGameObjectsWithTag("Player");
            for (int j = 0; j < lstpl.Length; j++)
            {
                Player rivalScript = lstpl[j].GetComponent("Player") as Player;
                rivalScript.bee_info.owner = rivalScript.gameObject;
                rivalScript.bee_info.bee_name = rivalScript.netPlayer.nombre;
                rivalScript.bee_info.bee_index = rivalScript.netPlayer.numPlayer;
                rivalScript.bee_info.user_id = rivalScript.netPlayer.id;
                // Points come from the current_cup entry at the rank that GetCurrentCupRank
                // returns for this bee index.
                rivalScript.bee_info.cup_points = info.current_cup[info.GetCurrentCupRank(rivalScript.bee_info.bee_index)].points;
                rivales.Add(rivalScript.bee_info);
            }
        }
        else
        {
            rivales = new UnityScript.Lang.Array();
            GameObject[] lstrival = GameObject.FindGameObjectsWithTag("Rival");
            for (int j = 0; j < lstrival.Length; j++)
            {
                IAEnemiga rival_info = lstrival[j].GetComponent("IAEnemiga") as IAEnemiga;
                rival_info.bee_info.owner = rival_info.gameObject;
                rival_info.bee_info.cup_points = info.current_cup[info.GetCurrentCupRank(rival_info.bee_info.bee_index)].points;
                StartCoroutine(rival_info.LoadTrails());
                rivales.Add(rival_info.bee_info);
                rival_info.SetRaceStarted(false);
            }
            // In single player the local player's BeeInfo is appended after every rival, with
            // points taken from the player's own rank.
            playerScript.bee_info.cup_points = info.current_cup[info.GetCurrentPlayerRank()].points;
            playerScript.bee_info.bee_name = info.usuario.name;
            playerScript.bee_info.user_id = info.usuario.idUser;
            playerScript.bee_info.owner = playerScript.gameObject;
            rivales.Add(playerScript.bee_info);
        }
        // Adds 100 energy, the same amount Muerte removes.
        playerScript.AddEnergy(100);
        if (multiplayerMode)
        {
            // After 3 seconds a "/PREPARED#RACE" request is sent. Online points drop by 1 for
            // FRIENDS games and by 5 otherwise, at this stage and regardless of the race result.
            yield return new WaitForSeconds(3);
			string peticion = "/PREPARED";
			peticion = peticion + "#RACE";
			conexion.enviar(peticion);
			// For example, 20 online points become 19 in a FRIENDS game and 15 in any other type.
			if(conexion.typeGame == "FRIENDS") info.usuario.puntos_online = info.usuario.puntos_online - 1;
			else info.usuario.puntos_online = info.usuario.puntos_online - 5;
        }
        else
        {
            while (GameObject.Find("Camara Temp")) yield return null;
            // Single player waits until "Camara Temp" is gone and the camera's "Background" child
            // has a texture; that child must exist, or reading its renderer throws.
            Transform bg_obj = this.transform.FindChild("Background");
            while (!bg_obj.renderer.material.mainTexture) yield return null;
            StartCoroutine(StartLevelMusic());
			RaceStart raceStart = (RaceStart)GameObject.Find("RaceStart").GetComponent(typeof(RaceStart));
			// The countdown coroutine runs on the RaceStart component, so it stops if that object
			// is destroyed or deactivated.
			raceStart.StartCoroutine(raceStart.StartCountdown());
        }
    }
    /// <summary>
    /// Spawns or positions every networked player on the grid, using slot j for
    /// conexion.jugadores[j]; with more than 8 players the slot array index goes out of range.
    /// </summary>
    public virtual IEnumerator crear_rivales()
    {
        // Slots sit in two rows, y -3 and -5.28 relative to the grid, alternating sides outward: x
        // 1, -1, -1, 1, 3, -3, -3, 3.
        Vector3[] posiciones = new Vector3[8];
        posiciones[0] = new Vector3(1, -3, 0);
        posiciones[1] = new Vector3(-1, -5.28f, 0);
        posiciones[2] = new Vector3(-1, -3, 0);
        posiciones[3] = new Vector3(1, -5.28f, 0);
        posiciones[4] = new Vector3(3, -3, 0);
        posiciones[5] = new Vector3(-3, -5.28f, 0);
        posiciones[6] = new Vector3(-3, -3, 0);
        posiciones[7] = new Vector3(3, -5.28f, 0);
        for (int j = 0; j < conexion.jugadores.Length; j++)
        {
            Vector3 posicion = posiciones[j] + GameObject.Find("Parrilla").transform.position;
            // The local player is recognised by matching id with info.usuario.idUser and moved to
            // its slot, pushed to z -0.1.
            if (conexion.jugadores[j].id == info.usuario.idUser)
            {
                //Posicionamos el jugador local
                player.transform.position = posicion;
                Vector3 tmpPos = player.transform.position;
                tmpPos.z = -0.1f;
                player.transform.position = tmpPos;
                ((TextMesh)player.transform.FindChild("name_bg/name").GetComponent(typeof(TextMesh))).text = conexion.jugadores[j].nombre;
                playerScript.setCustom_trail(info.usuario.custom_trail);
                yield return StartCoroutine(playerScript.LoadTrails());
                yield return StartCoroutine(playerScript.setCustom_body(info.usuario.custom_body));
            }
            else
            {
                //Emparejamos al jugador
                GameObject rival = Instantiate(Resources.Load("Player")) as GameObject;
                rival.transform.position = posicion;
                Vector3 tmpPos = rival.transform.position;
                tmpPos.z = -0.1f;
                rival.transform.position = tmpPos;
                rival.name = "Rival" + conexion.jugadores[j].numPlayer;
                ((TextMesh)rival.transform.FindChild("name_bg/name").GetComponent(typeof(TextMesh))).text = conexion.jugadores[j].nombre;
                Player rivalScript = (Player)rival.GetComponent("Player");
                // Remote racers are marked as rivals, drain no energy locally and take their name,
                // trail and skin from the network data.
                rivalScript.esRival = true;
                rivalScript.energia_consumption_speed = 0;
                rivalScript.netPlayer = conexion.jugadores[j];
                rivalScript.setCustom_trail(conexion.jugadores[j].trail);
                yield return StartCoroutine(rivalScript.LoadTrails());
                yield return StartCoroutine(rivalScript.setCustom_body(conexion.jugadores[j].skin));
                StartCoroutine(info.RequestCustomizePlayer(rivalScript));
                // Remote racers are started immediately, whereas the local player waits for
                // StartRace.
                rivalScript.SetRaceStarted(true);
            }
            // Unused assets are released after each player, since every iteration may load trails
            // and bodies.
            yield return Resources.UnloadUnusedAssets();
        }
    }
    /// <summary>
    /// Sorts higher racers first by comparing world y. x at y 10 and y at y 4 gives diff -6, so it
    /// returns -1 and x comes first; equal heights give 0.
    /// </summary>
    public virtual int current_race_order_function(BeeInfo x, BeeInfo y)
    {
        float diff = y.owner.transform.position.y - x.owner.transform.position.y;
        return diff >= 0 ? (diff <= 0 ? 0 : 1) : -1;
    }
    /// <summary>
    /// Per-frame driver: flash fade, music, death detection, ranking, race time, the sudden-death
    /// end check and flight input.
    /// </summary>
    public virtual void Update()
    {
        if (!info) return;
        // Keeps the device awake, re-enabling it whenever LocalInfo reports it off.
        if (!info.is_never_sleep) info.NeverSleepMode(true);
        dt = Time.realtimeSinceStartup - lastUpdate;
        // The flash fades with the square of the remaining fraction. With a duration of 0.25 and
        // 0.125 left, alpha = 0.5² = 0.25; once time runs out it is hidden with alpha reset to 0.
        if (flash_obj && flash_obj.activeInHierarchy)
        {
        	if(flash_time > 0)
        	{
				float final_alpha = (flash_time/cur_flash_duration);
				final_alpha *= final_alpha;
				flash_obj.renderer.material.SetColor("_Color", new Color(1f, 1f, 1f, final_alpha));
      			flash_time -= Time.deltaTime;
    		}
    		else
    		{
    			LocalInfo.MutantSetActiveRecursively(flash_obj, false);
    			flash_obj.renderer.material.SetColor("_Color", new Color(1f, 1f, 1f, 0));
    		}
    	}
        UpdateMusic();
        if (player)
        {
            // Death triggers when the player is more than 1.1 units below the bottom edge of the
            // view, not kinematic and at z above -4.9. Muerte makes the body kinematic, so this
            // fires only once per fall.
            if (player.transform.position.y < transform.position.y - (((Camera)GetComponent(typeof(Camera))).orthographicSize + 1.1f) && !player.rigidbody.isKinematic && player.transform.position.z > -4.9f)
            {
                // Death is skipped only in multiplayer once a winner is decided, sudden death is
                // active and less than about 10 seconds remain.
                if (!multiplayerMode || !hayGanador || !muerteSubita || !IsInMuerteSubita()) StartCoroutine(Muerte());
            }
            if (rivales_ia)
            {
                if (rivales != null && rivales.Count > 0)
                {
                    // Re-sorted every frame by height. Only entries whose race_time is 0 or less
                    // get a new position, so the rest keep the position they already have.
                    rivales.Sort((object x, object y) => current_race_order_function(x as BeeInfo, y as BeeInfo));
                    for (int i = 0; i < rivales.Count; i++)
                    {
                        if ((rivales[i] as BeeInfo).race_time <= 0) (rivales[i] as BeeInfo).race_position = i + 1;
                    }
                }
                else
                {
                    // When the list is empty it is rebuilt from Rival-tagged objects only; unlike
                    // NuevaCarrera, the local player is not added here.
                    rivales = new UnityScript.Lang.Array();
                    GameObject[] lstrival = GameObject.FindGameObjectsWithTag("Rival");
                    for (int i = 0; i < lstrival.Length; i++)
                    {
                        IAEnemiga rival_info = lstrival[i].GetComponent("IAEnemiga") as IAEnemiga;
                        rival_info.bee_info.owner = rival_info.gameObject;
                        rival_info.bee_info.cup_points = info.current_cup[info.GetCurrentCupRank(rival_info.bee_info.bee_index)].points;
                        rivales.Add(rival_info.bee_info);
                    }
                }
            }
            else if (multiplayerMode)
            {
                // Multiplayer ranking by height: a player below posGoal gets 1 plus the number of
                // players above it. With heights 50, 30 and 30, each player at 30 gets position 2;
                // players at or above the goal keep their last value.
                GameObject[] lstpl = GameObject.FindGameObjectsWithTag("Player");
                for (int i = 0; i < lstpl.Length; i++)
                {
                    if (lstpl[i].transform.position.y < posGoal)
                    {
                        int pos = 1;
                        for (int k = 0; k < lstpl.Length; k++)
                        {
                            if (lstpl[i].transform.position.y < lstpl[k].transform.position.y) pos++;
                        }
                        (lstpl[i].GetComponent("Player") as Player).bee_info.race_position = pos;
                    }
                }
            }
            // Uses the same clock choice as GetRaceTime; it is written every frame, including
            // before StartRace stamps the start.
            if (playerScript) playerScript.race_time = (multiplayerMode ? Time.realtimeSinceStartup : Time.time) - race_start_time;
        }
        else if (this.transform.FindChild("Background"))
        {
            // With no player reference but a Background child present, the player is found again
            // by name and its name label is set or removed as in DoStart.
            player = GameObject.Find("Player");
            if (player)
            {
                playerScript = player.GetComponent("Player") as Player;
                if (multiplayerMode) ((TextMesh)player.transform.FindChild("name_bg/name").GetComponent(typeof(TextMesh))).text = info.usuario.name;
                else if (player.transform.FindChild("name_bg")) Destroy(player.transform.FindChild("name_bg").gameObject);
            }
        }
		// Starts ForceEndMuerteSubita while these conditions hold. That coroutine clears
		// muerteSubita when it finishes, which ends this condition.
		if (multiplayerMode && hayGanador && muerteSubita && IsInMuerteSubita()) StartCoroutine(ForceEndMuerteSubita());
        if (playerScript)
        {
			// The rainbow flower power-up forces flight regardless of control type.
			if(((PowerUpManager)playerScript.gameObject.GetComponent(typeof(PowerUpManager))).HasRainbowFlower()) bButtonFlyPressed = true;
			else if (info.usuario.control_type == 2)
			{
				// Control type 2 inverts touch: with no touch the bee flies (unless Space is held
				// or time is paused), and a finger held on screen stops it. A touch that begins on
				// the PowerUpButton collider sets powerUpActivado instead, which keeps flight on
				// until the touch ends.
				if (Input.touchCount > 0)
				{
					if (!powerUpActivado)
					{
						Ray ray = new Ray();
						RaycastHit hit = new RaycastHit();
						ray = ((Camera)GetComponent(typeof(Camera))).ScreenPointToRay((Vector3)Input.touches[0].position);
						if (Input.touches[0].phase == TouchPhase.Began && Time.timeScale > 0)
						{
							if (Physics.Raycast(ray, out hit))
							{
								if (hit.collider.name == "PowerUpButton") powerUpActivado = true;
							}
						}
						else this.bButtonFlyPressed = false;
						
					}
					else this.bButtonFlyPressed = true;
				}
				else
				{
					// On the first frame without touches after a power-up tap, only the flag is
					// cleared; flight input resumes on the next frame.
					if (powerUpActivado) powerUpActivado = false;
					else this.bButtonFlyPressed = (!Input.GetKey(KeyCode.Space) && Time.timeScale > 0);
				}
            }
			else if (info.usuario.control_type == 10)
			{
				// The joystick is looked up lazily and cached; flight is on while its vertical
				// input is above 0.5.
				if (!joystick)
					joystick = (JoystickController) FindObjectOfType(typeof(JoystickController));
				
				if (joystick) bButtonFlyPressed = joystick.GetJoystickInput().y > 0.5f;
			}
			else this.bButtonFlyPressed = ((Input.GetKey(KeyCode.Space) || Input.touchCount > 0) && Time.timeScale > 0);
            playerScript.Fly(bButtonFlyPressed);
			if (multiplayerMode && player && !player.rigidbody.isKinematic)
			{
				// In multiplayer the local flight state and vertical speed are published through
				// conexion for the slot miNumPlayer, and only while the body is not kinematic.
				conexion.jugadores[conexion.miNumPlayer].bif_Flying = bButtonFlyPressed;
				conexion.jetBeeVelocity = player.rigidbody.velocity.y;
			}
        }
        // Stamped last so the next frame's dt spans a whole Update.
        lastUpdate = Time.realtimeSinceStartup;
    }
    /// <summary>
    /// Death sequence: freeze the body just below the view, remove 100 energy, flash, cancel active
    /// power-ups, release any balloon and spawn pooled particles. After about 1.55 seconds it
    /// either ends the run (infinite mode) or shows MenuContinue under the camera, then checks the
    /// die-and-position mission.
    /// </summary>
    public virtual IEnumerator Muerte()
    {
        if (start_cup == 0 && info.jetbee_cups[0].races[0].best_time <= 0) muertes++;
        // The analytics event is sent only when the cup and race indexes are in range.
        if (start_cup < info.jetbee_cups.Length && start_race < info.jetbee_cups[start_cup].races.Length)
        FlurryUnityPlugin.LogEventWithParams("Deaths level", info.jetbee_cups[start_cup].races[start_race].race_name, "Level");
        info.ReproducirSonido(13);
        // Setting isKinematic is also what stops Update from starting Muerte again on later
        // frames.
        this.player.rigidbody.isKinematic = true;
        Vector3 deadPos = player.transform.position;
        // Pinned exactly 1.1 units below the bottom edge of the view, the same line Update tests
        // against.
        deadPos.y = transform.position.y - (((Camera)GetComponent(typeof(Camera))).orthographicSize + 1.1f);
        player.transform.position = deadPos;
        playerScript.AddEnergy(-100);
        StartFlash(flash_duration);
        // The player must carry a PowerUpManager; each active effect is ended with its own
        // deactivate call.
        PowerUpManager currentPowerUp = (PowerUpManager)playerScript.gameObject.GetComponent("PowerUpManager");
        if (currentPowerUp.HasBubble()) StartCoroutine(currentPowerUp.DeactivateBubble());
        if (currentPowerUp.HasBaby()) currentPowerUp.DeactivateBaby();
        if (currentPowerUp.HasGhost()) StartCoroutine(currentPowerUp.DeactivateGhost());
        if (currentPowerUp.HasCake()) currentPowerUp.DeactivateCake();
        if (currentPowerUp.IsHoneyInvencible()) currentPowerUp.DeactivateHoneyInvencible();
        // The looped sound at object_sounds index 12 is stopped only if it is playing.
        if(playerScript.IsSoundPlaying(playerScript.object_sounds[12])) playerScript.StopLoopedSound(playerScript.object_sounds[12]);
        // A child named "Balloon(Clone)" is detached from the player before Libre is called on it.
        Transform balloonChild = player.transform.FindChild("Balloon(Clone)");
        if (balloonChild)
        {
            balloonChild.parent = null;
            ((Balloon)balloonChild.gameObject.GetComponent(typeof(Balloon))).Libre();
        }
        if (particulas_muerte)
        {
            // The particles come from LocalInfo's pool, primed in PreloadThings, and spawn 1 unit
            // above the player at z -1.81.
            GameObject fx_dead = info.GetPooledFX(particulas_muerte);
            fx_dead.transform.position = new Vector3(this.player.transform.position.x, this.player.transform.position.y + 1f, -1.81f);
			fx_dead.name = "FX_dead";
        }
        yield return new WaitForSeconds(0.05f);
        playerScript.PlaySound(playerScript.player_sounds[7], player.transform);
        yield return new WaitForSeconds(1.5f);
        // In infinite mode, death ends the run through FinalGoal; otherwise MenuContinue is
        // parented under the camera at z 2.5.
        if (info.infinite_mode) playerScript.FinalGoal();
        else
        {
            GameObject mensajeMuerte = Instantiate(Resources.Load("MenuContinue")) as GameObject;
            mensajeMuerte.transform.parent = this.transform;
            Vector3 menuPos = mensajeMuerte.transform.position;
            menuPos.z = 2.5f;
            mensajeMuerte.transform.position = menuPos;
        }
        if (info.mision_actual != null && info.mision_actual.mission_objective == MissionObjectivesEnum.muere_y_posicion) info.ObjetivoMisionConseguido();
    }
    /// <summary>
    /// Returns the live list that Update keeps sorting; callers see positions change from frame to
    /// frame.
    /// </summary>
    public virtual UnityScript.Lang.Array GetRivales()
    {
        return rivales;
    }
    /// <summary>
    /// Releases the racers: rivals and all Player-tagged objects are started and their power-up
    /// managers set up, X movement is unlocked, the start time is stamped if not set yet, and the
    /// honey-start charm grants a free power-up.
    /// </summary>
    public virtual void StartRace()
    {
		// Outside infinite mode the camera object must carry an ItemsImportantes component.
		if(!info.infinite_mode) gameObject.transform.GetComponent<ItemsImportantes>().itemsImportantes();
		
        // conexion exists only in multiplayer (see Awake), so single player skips this call.
        if (conexion) conexion.startRace();

			GameObject[] rivales = GameObject.FindGameObjectsWithTag("Rival");
            for (int j = 0; j < rivales.Length; j++)
            {
                ((IAEnemiga)rivales[j].GetComponent(typeof(IAEnemiga))).SetRaceStarted(true);
                ((PowerUpManager)rivales[j].GetComponent(typeof(PowerUpManager))).InitPowerUpManager();
            }
            playerScript.AplicarMultiplicadorMaxSpeed();
			GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
            for (int j = 0; j < players.Length; j++)
            {
                ((Player)players[j].GetComponent(typeof(Player))).SetRaceStarted(true);
                ((PowerUpManager)players[j].GetComponent(typeof(PowerUpManager))).InitPowerUpManager();
                // Only Z and rotation stay frozen, so players can now move sideways as well as up.
                players[j].rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            }
        // Keeps an earlier stamp from SetRaceStartTime instead of overwriting it.
        if (race_start_time <= 0) race_start_time = this.multiplayerMode ? Time.realtimeSinceStartup : Time.time;
        if (info.usuario.charm_honeystart)
        {
            LocalInfo.MutantSetActiveRecursively(powerUpButton_onscreen, true);
            ((PowerUpButton)powerUpButton_onscreen.GetComponent(typeof(PowerUpButton))).SetPowerUp(1);
            ((PowerUpButton)powerUpButton_onscreen.GetComponent(typeof(PowerUpButton))).SetFreePowerUp();
            // Presses the granted power-up automatically when the user has auto power-up enabled.
            if (info.usuario.control_autopowerup) ((PowerUpButton)powerUpButton_onscreen.GetComponent(typeof(PowerUpButton))).ForceAutoPresh();
        }
    }
    /// <summary>
    /// Only the first call has an effect; once hayGanador is set, later calls change nothing.
    /// </summary>
    public virtual void StartMuerteSubita()
    {
        if (!hayGanador)
        {
            this.hayGanador = true;
            this.muerteSubita = true;
        }
    }
    /// <summary>
    /// True once fewer than 10.01 seconds remain, always measured on the real-time clock. Start
    /// 100, maxTime 90 and now 181 leave 9, so it returns true.
    /// </summary>
    public virtual bool IsInMuerteSubita()
    {
        return race_start_time + maxTime - Time.realtimeSinceStartup < 10.01f;
    }
    /// <summary>
    /// Returns the seconds left. If time has already run out, maxTime is shrunk so the result
    /// becomes about -0.001. Start 100, maxTime 90 and now 195 give -5, so maxTime becomes 94.999
    /// and the return value is -0.001.
    /// </summary>
    public virtual float TiempoRestanteMuerteSubita()
    {
        float toret = race_start_time + maxTime - Time.realtimeSinceStartup;
        if (toret < 0)
        {
            maxTime = Time.realtimeSinceStartup - race_start_time - 0.001f;
            toret = race_start_time + maxTime - Time.realtimeSinceStartup;
        }
        return toret;
    }
    /// <summary>
    /// Ends a multiplayer race by timeout. Unless an end-of-race or ranking screen already exists,
    /// it extends maxTime, runs the loading screen, removes the race UI, player and rivals, and
    /// shows the local classification. It clears muerteSubita in every case.
    /// </summary>
    public virtual IEnumerator ForceEndMuerteSubita()
    {
        if (muerteSubita && hayGanador && !GameObject.Find("EndOfRace") && !GameObject.Find("RankingRace"))
        {
            maxTime = maxTime + conexion.TE_end_puntuacion;
            yield return StartCoroutine(info.loadingScreen("Blanco", ""));
            Destroy(GameObject.Find("UI"));
            Destroy(GameObject.Find("FlorAzulUI"));
            Destroy(GameObject.Find("PowerUpButton"));
            Destroy(GameObject.Find("Boton Fly"));
            Vector3 camPos = transform.position;
            // The camera is placed one full view height (2 * orthographicSize) above the goal.
            camPos.y = posGoal + Camera.main.orthographicSize * 2;
            transform.position = camPos;
            StartCoroutine(((BackgroundFinal)GameObject.Find("Background Final").GetComponent(typeof(BackgroundFinal))).MostrarClasificacion("Local"));
            conexion.inRace = false;
            Destroy(GameObject.Find("Player"));
            GameObject[] lstrival = GameObject.FindGameObjectsWithTag("Rival");
            for (int j = 0; j < lstrival.Length; j++)
            {
                Destroy(lstrival[j]);
            }
            yield return StartCoroutine(info.loadingScreen("", "Blanco"));
        }
        muerteSubita = false;
    }
    /// <summary>
    /// With these references cleared, Update and LateUpdate skip player logic; Update may find
    /// "Player" again by name if a Background child exists.
    /// </summary>
    public virtual void eliminarPlayer()
    {
        player = null;
        playerScript = null;
    }
    /// <summary>
    /// Restarts the flash timer and remembers its duration for the alpha ratio in Update. The flash
    /// is created on first use and only reactivated afterwards.
    /// </summary>
    public virtual void StartFlash(float _flash_duration)
    {
    	flash_time = _flash_duration;
    	cur_flash_duration = _flash_duration;
    	if(!flash_obj)
    	{
    		flash_obj = (GameObject)Instantiate(flash, this.transform.position, Quaternion.identity);
    		flash_obj.transform.parent = this.transform;
    		flash_obj.transform.localPosition = new Vector3(0, 0, 0.001f);
    		// The flash's y scale is set to 2 * orthographicSize, the full view height; its x
    		// scale keeps the prefab's value.
    		float tmp_localScale = ((Camera)GetComponent(typeof(Camera))).orthographicSize;
        	tmp_localScale = tmp_localScale + tmp_localScale;
        	Vector3 tmpScale = flash_obj.transform.localScale;
        	tmpScale.y = tmp_localScale;
        	flash_obj.transform.localScale = tmpScale;
    	} else LocalInfo.MutantSetActiveRecursively(flash_obj, true);
    }
    /// <summary>
    /// Follows the player upward only. The camera never moves down here, and it catches up with a
    /// lerp that starts 2 units below the player.
    /// </summary>
    public virtual void LateUpdate()
    {
        if (player)
        {
            // camera_vel briefly holds the camera's previous y, used at the end to compute speed.
            float myPosY = this.camera_vel = this.transform.position.y;
            //Actualizar a la última posición del player justo antes de renderizar la imagen
            myPosY = player.transform.position.y;
            // Any frame where the player is not rising faster than 0.01 resets the catch-up, so
            // the camera stops following until the player again gets more than 2 units above it.
            if (player.rigidbody.velocity.y <= 0.01f) damp_time = 0;
            if (damp_time >= 1f)
            {
                Vector3 camPos = transform.position;
                camPos.y = myPosY;
                transform.position = camPos;
                damp_time = 1f;
            }
            else if (damp_time > 0)
            {
                Vector3 camPos = transform.position;
                // For example, with damp_time 0.5 and the player at y 20, the camera sits at
                // lerp(18, 20, 0.5) = 19.
                camPos.y = Mathf.Lerp(myPosY - 2, myPosY, damp_time);
                transform.position = camPos;
                damp_time += Time.deltaTime * lerp_vel;
            }
            else if (player.transform.position.y > transform.position.y + 2) damp_time = Time.deltaTime;
			//Fix lateral
            if (ancho_nivel > 5)
            {
                // Pans sideways within ±(ancho_nivel - 5). With ancho_nivel 6 and the player at x
                // 3, the camera x is clamped to 1.
                float grado_desplazamiento = Mathf.Clamp(player.transform.position.x, 5 - ancho_nivel, ancho_nivel - 5);
                Vector3 camPosX = transform.position;
                camPosX.x = grado_desplazamiento;
                transform.position = camPosX;
            }
            // Vertical camera speed in units per second, or 0 when deltaTime is 0 (paused).
            camera_vel = Time.deltaTime <= 0 ? 0 : (transform.position.y - camera_vel) / Time.deltaTime;
        }
    }
    /// <summary>
    /// Fades the music to 0 and waits until the fade ends or the source or its clip disappears.
    /// </summary>
    public virtual IEnumerator StopMusic()
    {
        this.fadeOutLimit = 0;
        this.musicaFadeOut = true;
        while (this.musicaFadeOut && music_source && music_source.clip)
        {
            if (!enabled) UpdateMusic(); // the loading screen disables the race camera before it waits for its music
            yield return null;
        }
    }
    /// <summary>
    /// Applies the requested fades to music_source and keeps the track looping. It falls back to
    /// the camera's own AudioSource when no stream source was set.
    /// </summary>
    public virtual void UpdateMusic()
    {
        if (!music_source) music_source = (AudioSource)GetComponent(typeof(AudioSource));
        if (!music_source || !music_source.clip) return;
        if (musicaFadeIn && !info.loading_screen)
        {
            // Moves the volume by dt per frame, so a fade-in from 0 to 0.55 takes about 0.55 real
            // seconds; it pauses while a loading screen is shown.
            music_source.volume = Mathf.MoveTowards(music_source.volume, 0.55f, dt);
            if (music_source.audio.volume == 0.55f) this.musicaFadeIn = false;
        }
        if (musicaFadeOut)
        {
            music_source.volume = Mathf.MoveTowards(music_source.volume, fadeOutLimit, dt);
            if (music_source.audio.volume == fadeOutLimit) this.musicaFadeOut = false;
        }
        if (musicaFadeGoal && !info.loading_screen)
        {
            // The goal fade steps by Time.deltaTime, so it stalls while timeScale is 0. At volume
            // 0 the clip is swapped for musicaGoal, which then fades in.
            music_source.volume = Mathf.MoveTowards(music_source.volume, 0, Time.deltaTime);
            if (music_source.volume == 0)
            {
                music_source.clip = musicaGoal;
                music_source.volume = 0;
                music_source.Play();
                musicaFadeIn = true;
                this.musicaFadeGoal = false;
            }
        }
        // Restarts playback when the source has stopped while audible, or when the play position
        // passes clip length - 0.1. For a 120 s clip, Play is called again once time exceeds
        // 119.9.
        if (music_source.clip)
        {
            if (music_source.volume > 0)
                if (!music_source.isPlaying || prev_music_time < music_source.time)
                    music_source.Play();
            prev_music_time = music_source.clip.length - 0.1f;
        }
    }

    //Zones System
    public virtual IEnumerator LoadZonesWithDifficult(string difficult)
    {
        // Loads the <cup>-<difficulty> zone bundle from
        // persistentDataPath/asset_bundles/Niveles/<folder_version>/ModoInfinito, adds its scene
        // to the current one and replaces zonasDisponibles with the children of
        // "Zonas"+difficulty. If the bundle fails to load, the previous list and root stay as they
        // were.
        string file_bundle = null;
        file_bundle = Application.persistentDataPath + "/asset_bundles/Niveles/" + info.folder_version + "/ModoInfinito/Streamed-" + info.jetbee_cups_InfMod[info.usuario.last_cup_selected_infinite_mode].cup_name + "-" + difficult + ".unity3d";

        WWW www = new WWW("file:///" + file_bundle);
        yield return www;
        // The WWW is disposed right after taking the bundle, and unused assets are released before
        // the scene loads.
        nivelAsset = www.assetBundle;
        www.Dispose();
        www = null;
        yield return Resources.UnloadUnusedAssets();
        if (nivelAsset)
        {
            // The additive scene name must match the bundle's cup and difficulty, and it must
            // contain a root named "Zonas"+difficulty, or the enumeration below fails.
            AsyncOperation scene = Application.LoadLevelAdditiveAsync(info.jetbee_cups_InfMod[info.usuario.last_cup_selected_infinite_mode].cup_name + "-" + difficult);
            yield return scene;
            this.zonasDisponibles.Clear();
            // The previous zone root is destroyed before the new one is looked up, so the list
            // only ever holds zones of one difficulty.
            if (zonas) Destroy(zonas);
            zonas = GameObject.Find("Zonas" + difficult);
            foreach (Transform t in zonas.transform) this.zonasDisponibles.push(t.gameObject);
            // Every bundle except Easy is unloaded here; ModoInfinito unloads the Easy bundle
            // itself after instantiating its first zones.
            if (difficult != "Easy") nivelAsset.Unload(false);
        }
        yield return Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Starts infinite mode with three Easy zones stacked 15 units apart above the camera. Each is
    /// a random pick that differs from the previous one, so at least two zones must be available or
    /// the re-pick loop never ends.
    /// </summary>
    public virtual IEnumerator ModoInfinito()
    {
        GameObject zonas_container = GameObject.Find("Zonas");
        // First zone at camera y + 8.5. With the camera at 0, zones land at 8.5, 23.5 and 38.5,
        // and altura_zona ends at 53.5.
        altura_zona = Camera.main.transform.position.y + 8.5f;
        // Zone counts at which medium and hard zones begin are read for the selected cup and
        // difficulty.
        startMediumZone = info.jetbee_cups_InfMod[info.usuario.last_cup_selected_infinite_mode].nZonesDifficulty[info.usuario.last_difficult_selected_infinite_mode].medium;
        startHardZone = info.jetbee_cups_InfMod[info.usuario.last_cup_selected_infinite_mode].nZonesDifficulty[info.usuario.last_difficult_selected_infinite_mode].hard;
        yield return StartCoroutine(LoadZonesWithDifficult("Easy"));
        if (nivelAsset)
        {
            // Create initial zones
            short zonaACrear = (short)Random.Range(0, zonasDisponibles.length);
            // Random.Range with ints excludes the upper bound, so picks cover indexes 0 to length
            // - 1.
            zonaAnterior = zonaACrear;
            GameObject zona = (GameObject)Instantiate((GameObject)zonasDisponibles[zonaACrear]);
            LocalInfo.MutantSetActiveRecursively(zona.gameObject, true);
            zona.transform.parent = zonas_container.transform;
            zona.transform.localPosition = new Vector3(0, altura_zona, 0);
            zona.name = "Zona 0";
            // Each zone raises the next spawn height by 15 and bumps the count.
            altura_zona += 15;
            nZonasCreadas++;
            // Re-picks until the index differs from zonaAnterior, so no zone follows itself.
            zonaACrear = (short)Random.Range(0, zonasDisponibles.length);
            while (zonaACrear == zonaAnterior) zonaACrear = (short)Random.Range(0, zonasDisponibles.length);
            zonaAnterior = zonaACrear;
            zona = (GameObject)Instantiate((GameObject)zonasDisponibles[zonaACrear]);
            LocalInfo.MutantSetActiveRecursively(zona.gameObject, true);
            zona.transform.parent = zonas_container.transform;
            zona.transform.localPosition = new Vector3(0, altura_zona, 0);
            zona.name = "Zona 1";
            altura_zona += 15;
            nZonasCreadas++;
            zonaACrear = (short)Random.Range(0, zonasDisponibles.length);
            while (zonaACrear == zonaAnterior) zonaACrear = (short)Random.Range(0, zonasDisponibles.length);
            zonaAnterior = zonaACrear;
            zona = (GameObject)Instantiate((GameObject)zonasDisponibles[zonaACrear]);
            LocalInfo.MutantSetActiveRecursively(zona.gameObject, true);
            zona.transform.parent = zonas_container.transform;
            zona.transform.localPosition = new Vector3(0, altura_zona, 0);
            zona.name = "Zona 2";
            altura_zona += 15;
            nZonasCreadas++;

            // The Easy bundle is unloaded without destroying loaded objects, because the zone
            // prototypes and their copies are still in use.
            nivelAsset.Unload(false);
        }
    }
}
