/// <summary>
/// Drives a tutorial guide character that flies ahead of the player along a route of child
/// waypoints, and freezes the game at set moments to spotlight a piece of the interface. Under
/// ExecuteInEditMode, Update has two modes. In the editor it keeps the "Punto Final &lt;n&gt;"
/// children and the puntos array matched to puntosTrayecto. In play mode, Awake ensures a LocalInfo
/// exists, Start reads the waypoints and picks a control type from the screen size, and the
/// PlayAutoJetTutorialButtons coroutine calls Comenzar for the joystick type, which shows a welcome
/// popup. Its accept button runs PopUpAccept, which sets comenzarTutorial. Update then follows the
/// player, fires one-shot hints through ZonaPause, and once the player passes a height it opens a
/// race popup whose button calls PopUpRace. Pause state (pause, poderQuitarPause) and the scene
/// objects "Night", "Mano" and "Mini Notificacion" are shared between ZonaPause, Update,
/// AutoUsarPowerUp and setpoderQuitarPause, which find and destroy them by name.
/// </summary>
[@System.Serializable]
[@UnityEngine.ExecuteInEditMode]
public class Yayo : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Prefab that ZonaPause instantiates as the dimming overlay named "Night". Its material
    /// receives _MainColor, _LightPos, _FadeInLimit and _FadeOutLimit, and Update raycasts against
    /// it to dismiss a pause.
    /// </summary>
    public UnityEngine.GameObject nigth;
    /// <summary>
    /// Number of waypoint children. puntos always holds one more entry than this, and the extra
    /// last slot is the object's starting position. In the editor, Update creates or destroys
    /// children until the child count equals this value.
    /// </summary>
    public int puntosTrayecto = 0;
    /// <summary>
    /// Starting speed only. Comenzar copies it into cur_velocidad, and from then on Update eases
    /// cur_velocidad toward the player's speed instead.
    /// </summary>
    public float velocidad = 5f;
    /// <summary>
    /// Current flying speed in units per second, used as the MoveTowards step in Update.
    /// </summary>
    private float cur_velocidad;
    /// <summary>
    /// Vertical lead used to advance waypoints. With this object at y 50 and a distance of 3, the
    /// next waypoint is targeted once the player's y rises above 47.
    /// </summary>
    public float distanciaPlayer = 3f;
    /// <summary>
    /// Hint prefab. The code expects a "Caja Texto" child holding "Linea 1" to "Linea 3" TextMesh
    /// children, plus a "Flecha" arrow child.
    /// </summary>
    public UnityEngine.GameObject notificacion_tutorial;
    /// <summary>
    /// Hand prefab used for the opening hint, the power-up hint and the type 2 zone hint. It must
    /// carry an Animacion component, and DoManoInicialTutorial also expects a ManoTutorial
    /// component.
    /// </summary>
    public UnityEngine.GameObject manoTutorial;
    /// <summary>
    /// Mirrored hand prefab that ZonaPause uses for control types 0 and 10.
    /// </summary>
    public UnityEngine.GameObject manoTutorialInversa;
    /// <summary>
    /// Seconds before the energy hint is destroyed. WaitForSeconds runs on scaled time and
    /// ZonaPause sets timeScale to 0, so the countdown only advances once the pause is lifted.
    /// </summary>
    public float duracionMensajeEnergia = 4f;
    /// <summary>
    /// Lifetime of the yellow flower hint, counted in scaled time like the energy hint.
    /// </summary>
    public float duracionMensajeFlorAmarilla = 4f;
    /// <summary>
    /// Lifetime of the blue flower hint, counted in scaled time.
    /// </summary>
    public float duracionMensajeFlorAzul = 4f;
    /// <summary>
    /// Lifetime of the power-up hint, counted in scaled time.
    /// </summary>
    public float duracionMensajePowerUp = 4f;
    /// <summary>
    /// Prefab spawned by MostrarMensajeFullEnergy, parented to the camera.
    /// </summary>
    public UnityEngine.GameObject fullEnergyMSG;
    /// <summary>
    /// Prefab spawned by MostrarMensajeTurbo.
    /// </summary>
    public UnityEngine.GameObject turboMSG;
    /// <summary>
    /// Prefab spawned by MostrarMensajeSuperHoney, which AutoUsarPowerUp calls.
    /// </summary>
    public UnityEngine.GameObject superHoneyMSG;
    /// <summary>
    /// Real-time stamp from the previous play-mode Update. It gives an unscaled delta, so the
    /// power-up hand keeps sliding while timeScale is 0.
    /// </summary>
    private float last_time;
    /// <summary>
    /// True while Update slides manoPowerUp toward x -1.75. It is set only for control type 0 in
    /// the power-up hint.
    /// </summary>
    private bool moverMano = false;
    /// <summary>
    /// True while a ZonaPause overlay is up. Update only treats a tap as a dismissal attempt while
    /// this is set.
    /// </summary>
    private bool pause = false;
    /// <summary>
    /// Arms dismissal of the current pause. ZonaPause clears it, and Update sets it only on a frame
    /// with no touches, so a finger still held down when the pause began cannot dismiss it.
    /// </summary>
    private bool poderQuitarPause = false;
    /// <summary>
    /// True when the spotlighted object is named "Plataforma Especial". On a tap dismissal with
    /// control type 2, Camara.powerUpActivado is set to the opposite of this flag.
    /// </summary>
    private bool poderCaerPause = false;
    /// <summary>
    /// Position captured at start in play mode, or every frame in the editor. It fills the last
    /// puntos slot.
    /// </summary>
    private UnityEngine.Vector2 puntoInicial;
    /// <summary>
    /// Index into puntos of the current target. It starts at 0 and is only increased by Update.
    /// </summary>
    private int puntoActual;
    /// <summary>
    /// Route points in world XY, with length puntosTrayecto + 1.
    /// </summary>
    private UnityEngine.Vector2[] puntos;
    /// <summary>
    /// Latch that lets Update advance only one waypoint per arrival. It is set when advancing and
    /// cleared once the object reaches the target.
    /// </summary>
    private bool siguientePunto = false;
    /// <summary>
    /// Scene object named "Player". Start and Comenzar look it up lazily, only if it is not yet
    /// set.
    /// </summary>
    private UnityEngine.GameObject player;
    /// <summary>
    /// Player component of player. Update reads its energy and flower counters, and the tutorial
    /// methods switch its modes.
    /// </summary>
    private Player playerScript;
    /// <summary>
    /// Power-up button returned by the main camera's Camara component. Update checks it to arm
    /// dismissal, and the power-up hint spotlights it.
    /// </summary>
    private UnityEngine.GameObject powerUpButton;
    /// <summary>
    /// Hand created for the control type 0 power-up hint. Update drops the reference once the slide
    /// ends.
    /// </summary>
    private UnityEngine.GameObject manoPowerUp;
    /// <summary>
    /// Most recently spawned hint. Each hint overwrites this field, and the hints are removed by
    /// name rather than through it.
    /// </summary>
    private UnityEngine.GameObject notificacion;
    /// <summary>
    /// Scene object "Posicion". Start hides it during the tutorial and PopUpRace shows it again.
    /// </summary>
    private UnityEngine.GameObject ocultarPosicion;
    /// <summary>
    /// One-shot flag for the low-energy hint. Once set, that hint never shows again for this
    /// instance.
    /// </summary>
    private bool tuto_energia = false;
    /// <summary>
    /// One-shot flag for the yellow flower hint.
    /// </summary>
    private bool tuto_flor_amarilla = false;
    /// <summary>
    /// One-shot flag for the blue flower hint.
    /// </summary>
    private bool tuto_flor_azul = false;
    /// <summary>
    /// One-shot flag for the power-up hint.
    /// </summary>
    private bool tuto_power_up = false;
    /// <summary>
    /// Set by BloqueoPowerUps. It is the trigger for the power-up hint in Update.
    /// </summary>
    private bool power_up_recogido = false;
    /// <summary>
    /// Set once the player passes y 240. It prevents the race popup from opening twice, and
    /// ObtenerCarreraComenzada exposes it.
    /// </summary>
    private bool comenzarCarrera = false;
    /// <summary>
    /// Gate for the whole play-mode branch of Update. It stays false until PopUpAccept runs.
    /// </summary>
    private bool comenzarTutorial = false;
    /// <summary>
    /// Shared LocalInfo holding the user's control_type and settings.
    /// </summary>
    private LocalInfo info;
    /// <summary>
    /// Welcome popup created by Comenzar and destroyed through this field in PopUpAccept.
    /// </summary>
    private NotificationPopup init_notification;
    /// <summary>
    /// Under ExecuteInEditMode, Awake also runs in the editor. The isPlaying check keeps it from
    /// instantiating LocalInfo into the edited scene.
    /// </summary>
    public virtual void Awake()
    {
        if ((UnityEngine.Application.isPlaying))
        {
            // If no object named "LocalInfo" exists, one is loaded from Resources. The rename
            // drops Unity's "(Clone)" suffix, so later Find("LocalInfo") calls match it.
            if ((!((bool)UnityEngine.GameObject.Find("LocalInfo"))))
            {
                UnityEngine.GameObject go3 = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("LocalInfo")));
                go3.name = "LocalInfo";
            }
            
            // The lookup is by type, so it picks up whichever LocalInfo instance is present,
            // whether it was created just above or already in the scene.
            info = ((LocalInfo)UnityEngine.Object.FindObjectOfType(typeof(LocalInfo)));
            // Seeds the real-time stamp so the first unscaled delta in Update is measured from
            // here.
            last_time = ((float)UnityEngine.Time.realtimeSinceStartup);
        }
        
    }
    
    /// <summary>
    /// Coroutine started at the end of Start. It repeats the control-type choice, then waits frame
    /// by frame while info.loading_screen evaluates true, removing the unneeded panel images once.
    /// After loading ends it finishes that cleanup if it is still undone. The joystick type then
    /// goes straight into Comenzar, while the other types only play the AutoJetTutorialButtons
    /// audio.
    /// </summary>
    public virtual System.Collections.IEnumerator PlayAutoJetTutorialButtons()
    {
        // Keeps Update's play branch idle until the welcome popup is accepted.
        comenzarTutorial = false;
        // Same screen-diagonal threshold of 6.9 as Start. Below it the control type is 0, and at
        // or above it the type is 10. Only the type 10 branch here sets guardar and logs the
        // Flurry event.
        if ((!(Camara.GetScreenDiagonal() >= 6.9f)))
        {
            info.usuario.control_type = 0;
        }
        else
        {
            info.usuario.control_type = 10;
            info.usuario.guardar = "OK";
            FlurryUnityPlugin.LogEventWithParams("Control Type", "Joystick", "Type");
        }
        
        // Records whether the panel cleanup already happened, so it runs at most once.
        bool panel_info_init = false;
        // Yields one frame per pass, so the panel objects can appear while the loading screen is
        // showing.
        while ((bool)info.loading_screen)
        {
            if ((!panel_info_init))
            {
                // Both tests require a control type other than 10. With the joystick type, nothing
                // is removed inside the loop and the cleanup falls to the block after it.
                if (((info.usuario.control_type != 10) && ((bool)UnityEngine.GameObject.Find("ImagenJoystick"))))
                {
                    UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("ImagenJoystick"));
                    panel_info_init = true;
                }
                else
                {
                    // Reached only when ImagenJoystick is not found. It removes both the buttons
                    // panel and ImagenIphone, then marks the cleanup done.
                    if (((info.usuario.control_type != 10) && ((bool)UnityEngine.GameObject.Find("ImagenIphone"))))
                    {
                        UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("AutoJetTutorialButtons"));
                        UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("ImagenIphone"));
                        panel_info_init = true;
                    }
                    
                }
                
            }
            
            // A null yield resumes on the next frame whatever the timeScale is.
            yield return null;
        }
        
        // Runs only if the loop removed nothing. A type other than 10 loses ImagenJoystick, and
        // type 10 loses the buttons panel and ImagenIphone.
        if ((!panel_info_init))
        {
            if ((info.usuario.control_type != 10))
            {
                UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("ImagenJoystick"));
            }
            else
            {
                UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("AutoJetTutorialButtons"));
                UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("ImagenIphone"));
            }
            
        }
        
        // The joystick type starts the welcome popup right away.
        if ((info.usuario.control_type == 10))
        {
            Comenzar();
        }
        else
        {
            // For the other types, the audio is played only if the buttons panel still exists.
            if ((bool)UnityEngine.GameObject.Find("AutoJetTutorialButtons"))
            {
                ((UnityEngine.AudioSource)UnityEngine.GameObject.Find("AutoJetTutorialButtons").GetComponent(typeof(UnityEngine.AudioSource))).audio.Play();
            }
            
        }
        
    }
    
    /// <summary>
    /// Play-mode setup. It resolves the player and locks its X movement, builds the route, moves
    /// this object to the first waypoint, settles the control type and removes the panel for the
    /// other scheme. The coroutine is started last.
    /// </summary>
    public virtual void Start()
    {
        if ((UnityEngine.Application.isPlaying))
        {
            // Skips the lookup if player was already assigned, for example by an earlier Comenzar
            // call.
            if ((!((bool)player)))
            {
                player = UnityEngine.GameObject.Find("Player");
                if ((bool)player)
                {
                    playerScript = ((Player)player.GetComponent(typeof(Player)));
                    // Freezes rotation and movement along Z and X, so the player can only move
                    // vertically. PopUpAccept later releases X.
                    player.rigidbody.constraints = (UnityEngine.RigidbodyConstraints.FreezeRotation | (UnityEngine.RigidbodyConstraints.FreezePositionZ | UnityEngine.RigidbodyConstraints.FreezePositionX));
                }
                
            }
            
            // "Posicion" is hidden until PopUpRace reactivates it.
            ocultarPosicion = UnityEngine.GameObject.Find("Posicion");
            LocalInfo.MutantSetActiveRecursively(ocultarPosicion, false);
            // Captured before the object is moved, so the last route slot keeps the scene
            // position.
            puntoInicial = ((UnityEngine.Vector2)((UnityEngine.Component)this).transform.position);
            // Example with puntosTrayecto 3: four entries. Slots 0 to 2 take the world XY of
            // children 0 to 2 in hierarchy order, and slot 3 is puntoInicial. The object then
            // jumps to puntos[0], which is the start position itself when there are no waypoints.
            puntos = new UnityEngine.Vector2[(this.puntosTrayecto + 1)];
            for (int i = 0; (i < puntos.Length); i++)
            {
                if ((i < this.puntosTrayecto))
                {
                    this.puntos[i].x = ((UnityEngine.Component)this).transform.GetChild(i).position.x;
                    this.puntos[i].y = ((UnityEngine.Component)this).transform.GetChild(i).position.y;
                }
                else
                {
                    this.puntos[i].x = this.puntoInicial.x;
                    this.puntos[i].y = this.puntoInicial.y;
                }
                
            }
            
            ((UnityEngine.Component)this).transform.position = ((UnityEngine.Vector3)puntos[0]);
            // Below a 6.9 diagonal the control type is 0 (touch) and ImagenJoystick is removed.
            // Otherwise it is 10 (joystick), the buttons panel and ImagenIphone are removed and a
            // Flurry event is logged. Both branches set guardar to "OK".
            if ((!(Camara.GetScreenDiagonal() >= 6.9f)))
            {
                info.usuario.control_type = 0;
                info.usuario.guardar = "OK";
                UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("ImagenJoystick"));
            }
            else
            {
                info.usuario.control_type = 10;
                info.usuario.guardar = "OK";
                UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("AutoJetTutorialButtons"));
                UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("ImagenIphone"));
                FlurryUnityPlugin.LogEventWithParams("Control Type", "Joystick", "Type");
            }
            
            ((UnityEngine.MonoBehaviour)this).StartCoroutine(PlayAutoJetTutorialButtons());
        }
        
    }
    
    /// <summary>
    /// Opens the welcome popup whose Accept button calls PopUpAccept. It also switches the player
    /// into tutorial mode, caches the power-up button and resets cur_velocidad. The player lookup
    /// is repeated here because this can run before Start has found it.
    /// </summary>
    public virtual void Comenzar()
    {
        if ((!((bool)player)))
        {
            player = UnityEngine.GameObject.Find("Player");
            if ((bool)player)
            {
                playerScript = ((Player)player.GetComponent(typeof(Player)));
                player.rigidbody.constraints = (UnityEngine.RigidbodyConstraints.FreezeRotation | (UnityEngine.RigidbodyConstraints.FreezePositionZ | UnityEngine.RigidbodyConstraints.FreezePositionX));
            }
            
        }
        
        // The power-up button is obtained through the Camara component on Camera.main, so a main
        // camera carrying Camara is required.
        powerUpButton = ((Camara)((UnityEngine.Component)UnityEngine.Camera.main).GetComponent(typeof(Camara))).GetPowerUpButton();
        playerScript.Tutorial();
        // The popup prefab is loaded from Resources and its NotificationPopup component is kept.
        // PopUpAccept destroys it through this field, not by name.
        init_notification = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Notification/NotificationPopup")) as UnityEngine.GameObject).GetComponent("NotificationPopup") as NotificationPopup;
        init_notification.name = "YayoInitNotificationPopup";
        init_notification.ChangeHeader("n_header_welcome", (1));
        init_notification.ChangeImage("n_illust_yayo");
        init_notification.ChangeHeaderImage(string.Empty);
        // The Accept button is wired to PopUpAccept.
        init_notification.AddButton("m_btext_accept", new System.Action(this.PopUpAccept), ((int)Button2Style.NORMAL), ((bool)false));
        init_notification.AddTextLine("Oh, crud buckets!");
        init_notification.AddTextLine("YayoBee has been waiting for you boy.");
        init_notification.AddTextLine("Why don\'t you turn on your");
        // The last line depends on the control type: 0 for touch, 10 for joystick, 2 for a third
        // scheme. Any other value adds no fourth line.
        if ((info.usuario.control_type == (0)))
        {
            init_notification.AddTextLine("Jet B and touch the screen to fly?");
        }
        else
        {
            if ((info.usuario.control_type == (10)))
            {
                init_notification.AddTextLine("Jet B and move the joystick up to fly?");
            }
            else
            {
                if ((info.usuario.control_type == 2))
                {
                    init_notification.AddTextLine("Jet B and start learning to fly?");
                }
                
            }
            
        }
        
        init_notification.RepositionNotification(((bool)false));
        // Yayo starts each tutorial at velocidad. Update then eases this value toward the player's
        // speed.
        cur_velocidad = velocidad;
    }
    
    /// <summary>
    /// Accept callback of the welcome popup. It enables Update's play branch, removes the popup and
    /// sets timeScale to 1. It re-resolves info and the power-up button if they were lost, lets the
    /// player move along X and marks the race as started on the player. It also fades or removes
    /// "Boton Fly" and, for types 0 and 10, shows the opening hand hint.
    /// </summary>
    public virtual void PopUpAccept()
    {
        comenzarTutorial = true;
        if ((bool)init_notification)
        {
            UnityEngine.Object.Destroy((UnityEngine.Object)((UnityEngine.Component)init_notification).gameObject);
        }
        
        // Time is set back to 1 no matter what it was, so the tutorial always resumes from here.
        UnityEngine.Time.timeScale = ((float)1);
        if ((!((bool)info)))
        {
            info = ((LocalInfo)UnityEngine.Object.FindObjectOfType(typeof(LocalInfo)));
        }
        
        if ((!((bool)powerUpButton)))
        {
            powerUpButton = ((Camara)((UnityEngine.Component)UnityEngine.Camera.main).GetComponent(typeof(Camara))).GetPowerUpButton();
        }
        
        // Drops FreezePositionX while keeping rotation and Z frozen, giving the player
        // two-dimensional movement.
        player.rigidbody.constraints = (UnityEngine.RigidbodyConstraints.FreezeRotation | UnityEngine.RigidbodyConstraints.FreezePositionZ);
        playerScript.SetRaceStarted(((bool)true));
        // An active "Boton Fly" fades out through its Desvanecer coroutine. The coroutine runs on
        // this MonoBehaviour, so it stops if this object is deactivated or destroyed.
        UnityEngine.GameObject botonFly = UnityEngine.GameObject.Find("Boton Fly");
        if ((((bool)botonFly) && ((bool)botonFly.activeSelf)))
        {
            ((UnityEngine.MonoBehaviour)this).StartCoroutine(((BotonFly)botonFly.GetComponent(typeof(BotonFly))).Desvanecer(5f));
        }
        else
        {
            // An inactive "Boton Fly" is destroyed outright.
            UnityEngine.Object.Destroy((UnityEngine.Object)botonFly);
        }
        
        // Only the touch and joystick types get the hand hint. Type 2 gets none.
        if (((info.usuario.control_type == 0) || (info.usuario.control_type == 10)))
        {
            ((UnityEngine.MonoBehaviour)this).StartCoroutine(DoManoInicialTutorial());
        }
        
    }
    
    /// <summary>
    /// Spawns the opening hand as a camera child that a ManoTutorial lifetime of 5 controls. It
    /// sits near the bottom of the view, rotated 105 degrees, showing frame 1 of a play-once
    /// animation. Half a second later it switches to frame 0.
    /// </summary>
    public virtual System.Collections.IEnumerator DoManoInicialTutorial()
    {
        UnityEngine.GameObject mano = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(manoTutorial));
        (mano.GetComponent("ManoTutorial") as ManoTutorial).tiempoActivo = 5;
        mano.transform.parent = ((UnityEngine.Component)UnityEngine.Camera.main).transform;
        // Y is measured from the camera's bottom edge. With orthographicSize 5 this gives (2,
        // -1.5, 4), and the joystick offset then moves it to (1.75, -0.75, 4).
        mano.transform.localPosition = new UnityEngine.Vector3(2f, (-UnityEngine.Camera.mainCamera.orthographicSize + 3.5f), 4f);
        if ((info.usuario.control_type == 10))
        {
            mano.transform.localPosition = (mano.transform.localPosition + new UnityEngine.Vector3((-0.25f), 0.75f, 0f));
        }
        
        // Quaternion is a struct, so its Euler angles are edited on a copy and written back.
        UnityEngine.Quaternion rotacionMano = mano.transform.localRotation;
        UnityEngine.Vector3 angulosMano = rotacionMano.eulerAngles;
        angulosMano.z = 105;
        rotacionMano.eulerAngles = angulosMano;
        mano.transform.localRotation = rotacionMano;
        ((Animacion)mano.GetComponent(typeof(Animacion))).unaVez = ((bool)true);
        ((Animacion)mano.GetComponent(typeof(Animacion))).imagenActual = (1);
        // WaitForSeconds uses scaled time, so if time is stopped the frame switch waits until it
        // resumes.
        yield return new UnityEngine.WaitForSeconds(0.5f);
        // The hand may have been destroyed during the wait, and a destroyed object converts to
        // false.
        if ((bool)mano)
        {
            ((Animacion)mano.GetComponent(typeof(Animacion))).imagenActual = (0);
        }
        
    }
    
    /// <summary>
    /// Runs in the editor and in play mode. The editor branch rebuilds waypoint children and
    /// puntos. The play branch handles the pause UI, following the player, the one-shot hints and
    /// the race trigger.
    /// </summary>
    public virtual void Update()
    {
        if ((!((bool)UnityEngine.Application.isPlaying)))
        {
            // In the editor the start position follows the object, so the last route point and the
            // gizmo loop move with it.
            this.puntoInicial = ((UnityEngine.Vector2)((UnityEngine.Component)this).transform.position);
            if ((this.puntosTrayecto != ((int)((UnityEngine.Component)this).transform.childCount)))
            {
                // Too many children: children are removed from the highest index down to
                // puntosTrayecto by the name "Punto Final <i>". With 5 children and puntosTrayecto
                // 3, "Punto Final 4" and then "Punto Final 3" are destroyed.
                if ((this.puntosTrayecto < ((int)((UnityEngine.Component)this).transform.childCount)))
                {
                    for (int i = (((int)((UnityEngine.Component)this).transform.childCount - 1)); (i >= this.puntosTrayecto); --i)
                    {
                        // DestroyImmediate is used because deferred Destroy does not complete
                        // outside play mode in the editor.
                        UnityEngine.Object.DestroyImmediate((UnityEngine.Object)((UnityEngine.Component)this).transform.FindChild(("Punto Final " + i)).gameObject);
                    }
                    
                }
                else
                {
                    // Too few children: every missing "Punto Final <i>" below puntosTrayecto is
                    // created at the parent's origin with a "Posicion Final" component, which is
                    // added by its string name.
                    for (int i = 0; (i < this.puntosTrayecto); ++i)
                    {
                        if ((!((bool)((UnityEngine.Component)this).transform.FindChild(("Punto Final " + i)))))
                        {
                            UnityEngine.GameObject child = new UnityEngine.GameObject();
                            child.name = ("Punto Final " + i);
                            child.AddComponent("Posicion Final");
                            child.transform.parent = ((UnityEngine.Component)this).transform;
                            child.transform.localPosition = UnityEngine.Vector3.zero;
                        }
                        
                    }
                    
                }
                
            }
            
            // Rebuilt each editor frame with the same layout as in Start, so gizmos track moved
            // children. Points are read by hierarchy index, not by name.
            this.puntos = new UnityEngine.Vector2[(this.puntosTrayecto + 1)];
            for (int i = 0; (i < puntos.Length); i++)
            {
                if ((i < this.puntosTrayecto))
                {
                    this.puntos[i].x = ((UnityEngine.Component)this).transform.GetChild(i).position.x;
                    this.puntos[i].y = ((UnityEngine.Component)this).transform.GetChild(i).position.y;
                }
                else
                {
                    this.puntos[i].x = this.puntoInicial.x;
                    this.puntos[i].y = this.puntoInicial.y;
                }
                
            }
            
        }
        else
        {
            // Nothing below runs until PopUpAccept has set this flag.
            if (comenzarTutorial)
            {
                // Unscaled delta, so the hand below keeps moving while timeScale is 0.
                float deltaTime = (float)(UnityEngine.Time.realtimeSinceStartup - last_time);
                last_time = ((float)UnityEngine.Time.realtimeSinceStartup);
                if (moverMano)
                {
                    // Slides the hand toward x -1.75 at 1.5 units per real second. From the start
                    // of -0.45 it covers 1.3 units in about 0.87 seconds.
                    float nuevaX = UnityEngine.Mathf.MoveTowards(manoPowerUp.transform.localPosition.x, (-1.75f), ((float)(deltaTime * 1.5f)));
                    UnityEngine.Vector3 posicionMano = manoPowerUp.transform.localPosition;
                    posicionMano.x = nuevaX;
                    manoPowerUp.transform.localPosition = posicionMano;
                    // MoveTowards returns the target exactly once it is within one step, so the
                    // exact comparison ends the slide. The reference is then dropped.
                    if ((manoPowerUp.transform.localPosition.x == (-1.75f)))
                    {
                        moverMano = ((bool)false);
                        manoPowerUp = null;
                    }
                    
                }
                
                // Arms dismissal on a frame with no touches, while paused and not yet armed, when
                // the power-up button is inactive in the hierarchy and PowerUpButton.cogido is
                // false.
                if ((((UnityEngine.Input.touchCount == 0) && (pause && (!poderQuitarPause))) && (!powerUpButton.activeInHierarchy)) && (!PowerUpButton.cogido))
                {
                    poderQuitarPause = ((bool)true);
                }
                
                // Reacts to exactly one touch, or to the frame the left mouse button goes down.
                if (((UnityEngine.Input.touchCount == 1) || UnityEngine.Input.GetMouseButtonDown(0)))
                {
                    // The ray comes from the touch or the mouse. The pause ends only if it hits
                    // the collider named "Night", which ZonaPause adds to the overlay, and
                    // dismissal is armed.
                    if (pause)
                    {
                        UnityEngine.Ray raycast = new UnityEngine.Ray();
                        UnityEngine.RaycastHit hit = new UnityEngine.RaycastHit();
                        if ((UnityEngine.Input.touchCount == 1))
                        {
                            raycast = UnityEngine.Camera.main.ScreenPointToRay(((UnityEngine.Vector3)UnityEngine.Input.touches[0].position));
                        }
                        else
                        {
                            if (UnityEngine.Input.GetMouseButtonDown(0))
                            {
                                raycast = UnityEngine.Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
                            }
                            
                        }
                        
                        if (((UnityEngine.Physics.Raycast(raycast, out hit) && (((UnityEngine.Object)hit.collider).name == "Night")) && poderQuitarPause))
                        {
                            // Tears down the pause: time resumes and the overlay, the hand and the
                            // plain "Mini Notificacion" object are removed. Named hints such as
                            // "Mini Notificacion Energia" do not match this Find and are left for
                            // DestroyMiniNotificacion.
                            pause = ((bool)false);
                            poderQuitarPause = ((bool)false);
                            UnityEngine.Time.timeScale = ((float)1f);
                            UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("Night"));
                            UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("Mano"));
                            UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("Mini Notificacion"));
                            // For control type 2, the power-up is enabled on the camera unless the
                            // paused zone was "Plataforma Especial".
                            if ((info.usuario.control_type == 2))
                            {
                                (((UnityEngine.Component)UnityEngine.Camera.main).GetComponent("Camara") as Camara).powerUpActivado = ((bool)((!poderCaerPause)));
                            }
                            
                        }
                        
                    }
                    
                }
                
                // Following runs only with at least one waypoint, a player present and time not
                // stopped, so Yayo freezes during every pause and popup.
                if (((this.puntosTrayecto > 0) && ((bool)player)) && (!((UnityEngine.Time.timeScale <= 0))))
                {
                    // Advances when the player is above this object's y minus distanciaPlayer, the
                    // latch is clear and the current index is not Length - 2. With 3 waypoints
                    // (Length 4), advancing stops at index 2, so the appended start slot is never
                    // targeted.
                    if (((!((player.transform.position.y <= (((UnityEngine.Component)this).transform.position.y - distanciaPlayer)))) && ((!siguientePunto) && (this.puntoActual != (puntos.Length - 2)))))
                    {
                        siguientePunto = ((bool)true);
                        // Increments the field and stores the result modulo Length. Because
                        // advancing stops at Length - 2, the wrap never occurs.
                        puntoActual = ((puntoActual += 1) % puntos.Length);
                    }
                    
                    // Eases speed toward the player's speed plus 2 at 10 units per second squared.
                    // With the player at 6 and cur_velocidad at 5, the target is 8, and after 0.1
                    // seconds the speed is 6. The object then steps toward the target at z -0.2.
                    cur_velocidad = UnityEngine.Mathf.MoveTowards(cur_velocidad, (player.rigidbody.velocity.magnitude + 2f), (10 * UnityEngine.Time.deltaTime));
                    ((UnityEngine.Component)this).transform.position = UnityEngine.Vector3.MoveTowards(((UnityEngine.Component)this).transform.position, new UnityEngine.Vector3(puntos[puntoActual].x, puntos[puntoActual].y, (-0.2f)), ((float)(cur_velocidad * UnityEngine.Time.deltaTime)));
                    // While travelling, the frames are chosen by distance: over 5 gives 16 to 19,
                    // between 1 and 5 gives 12 to 15, under 1 gives 8 to 11. A distance of exactly
                    // 5 or exactly 1 matches no branch and keeps the current animation.
                    if ((((UnityEngine.Component)this).transform.position != new UnityEngine.Vector3(puntos[puntoActual].x, puntos[puntoActual].y, (-0.2f))))
                    {
                        if ((UnityEngine.Vector3.Distance(((UnityEngine.Component)this).transform.position, ((UnityEngine.Vector3)puntos[puntoActual])) > 5f))
                        {
                            (((UnityEngine.Component)this).gameObject.GetComponent("Animacion") as Animacion).CambiarAnimacion(16, 19);
                        }
                        else
                        {
                            if (((UnityEngine.Vector3.Distance(((UnityEngine.Component)this).transform.position, ((UnityEngine.Vector3)puntos[puntoActual])) < 5f) && (UnityEngine.Vector3.Distance(((UnityEngine.Component)this).transform.position, ((UnityEngine.Vector3)puntos[puntoActual])) > 1f)))
                            {
                                (((UnityEngine.Component)this).gameObject.GetComponent("Animacion") as Animacion).CambiarAnimacion(12, 15);
                            }
                            else
                            {
                                if ((UnityEngine.Vector3.Distance(((UnityEngine.Component)this).transform.position, ((UnityEngine.Vector3)puntos[puntoActual])) < 1f))
                                {
                                    (((UnityEngine.Component)this).gameObject.GetComponent("Animacion") as Animacion).CambiarAnimacion(8, 11);
                                }
                                
                            }
                            
                        }
                        
                    }
                    else
                    {
                        // On arrival the latch is cleared, so the next advance can happen, and the
                        // idle frames 0 to 7 play.
                        if (siguientePunto)
                        {
                            siguientePunto = ((bool)false);
                        }
                        
                        (((UnityEngine.Component)this).gameObject.GetComponent("Animacion") as Animacion).CambiarAnimacion(0, 7);
                    }
                    
                    // Faces the player by flipping the X scale: 2 when the player is to the right,
                    // and -2 when the player is level or to the left.
                    if ((!((player.transform.position.x <= ((UnityEngine.Component)this).transform.position.x))))
                    {
                        UnityEngine.Vector3 escala = ((UnityEngine.Component)this).transform.localScale;
                        escala.x = 2;
                        ((UnityEngine.Component)this).transform.localScale = escala;
                    }
                    else
                    {
                        UnityEngine.Vector3 escala = ((UnityEngine.Component)this).transform.localScale;
                        escala.x = -2;
                        ((UnityEngine.Component)this).transform.localScale = escala;
                    }
                    
                    // One-time low-energy hint once GetEnergy drops below 0.7. The cleanup
                    // coroutine is started first and finds the hint by the name "Mini Notificacion
                    // Energia", which is set further down.
                    if (((!tuto_energia) && (!((playerScript.GetEnergy() >= 0.7f)))))
                    {
                        tuto_energia = ((bool)true);
                        ((UnityEngine.MonoBehaviour)this).StartCoroutine(DestroyMiniNotificacion("Energia", this.duracionMensajeEnergia));
                        // The hint is a camera child at z 10. The text box sits at
                        // orthographicSize - 3.1 and the arrow at orthographicSize - 1.9, turned
                        // 45 degrees. With size 5 these are y 1.9 and y 3.1.
                        notificacion = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)notificacion_tutorial));
                        notificacion.transform.parent = ((UnityEngine.Component)UnityEngine.Camera.main).transform;
                        string mensaje1;
                        mensaje1 = TextManager.GetText("Flying Energy");
                        notificacion.transform.localPosition = new UnityEngine.Vector3(((float)0), ((float)0), 10f);
                        notificacion.transform.FindChild("Caja Texto").localPosition = new UnityEngine.Vector3(((float)0), ((float)(UnityEngine.Camera.mainCamera.orthographicSize - 3.1f)), (-8));
                        ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 1").GetComponent(typeof(UnityEngine.TextMesh))).text = string.Empty;
                        // If TextManager returns null or empty, the English key text is shown
                        // instead. Every hint line below uses the same fallback.
                        if ((!((bool)System.String.IsNullOrEmpty(mensaje1))))
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 2").GetComponent(typeof(UnityEngine.TextMesh))).text = mensaje1;
                        }
                        else
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 2").GetComponent(typeof(UnityEngine.TextMesh))).text = "Flying Energy";
                        }
                        
                        ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 3").GetComponent(typeof(UnityEngine.TextMesh))).text = string.Empty;
                        notificacion.transform.FindChild("Flecha").localPosition = new UnityEngine.Vector3(-2.5f, (UnityEngine.Camera.mainCamera.orthographicSize - 1.9f), (-8.5f));
                        UnityEngine.Quaternion rotacionFlecha = notificacion.transform.FindChild("Flecha").localRotation;
                        UnityEngine.Vector3 angulosFlecha = rotacionFlecha.eulerAngles;
                        angulosFlecha.z = 45;
                        rotacionFlecha.eulerAngles = angulosFlecha;
                        notificacion.transform.FindChild("Flecha").localRotation = rotacionFlecha;
                        notificacion.name = "Mini Notificacion Energia";
                        // Pauses the game with the spotlight on "EnergyBar" and a fade limit of
                        // 0.2, without an extra notification.
                        ZonaPause(UnityEngine.GameObject.Find("EnergyBar"), 0.2f, ((bool)false));
                    }
                    
                    // One-time hint that fires only when GetExtraEnergy equals exactly 1. It uses
                    // the same top layout as the energy hint.
                    if ((((!tuto_flor_amarilla) && (playerScript.GetExtraEnergy() == 1))))
                    {
                        tuto_flor_amarilla = ((bool)true);
                        ((UnityEngine.MonoBehaviour)this).StartCoroutine(DestroyMiniNotificacion("Flor Amarilla", this.duracionMensajeFlorAmarilla));
                        notificacion = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)notificacion_tutorial));
                        notificacion.transform.parent = ((UnityEngine.Component)UnityEngine.Camera.main).transform;
                        string mensaje2;
                        mensaje2 = TextManager.GetText("Tank");
                        string mensaje3;
                        mensaje3 = TextManager.GetText("Capacity");
                        string mensaje4;
                        mensaje4 = TextManager.GetText("Increased");
                        notificacion.transform.localPosition = new UnityEngine.Vector3(((float)0), ((float)0), 10f);
                        notificacion.transform.FindChild("Caja Texto").localPosition = new UnityEngine.Vector3(((float)0), ((float)(UnityEngine.Camera.mainCamera.orthographicSize - 3.1f)), (-8));
                        if ((!((bool)System.String.IsNullOrEmpty(mensaje2))))
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 1").GetComponent(typeof(UnityEngine.TextMesh))).text = mensaje2;
                        }
                        else
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 1").GetComponent(typeof(UnityEngine.TextMesh))).text = "Tank";
                        }
                        
                        if ((!((bool)System.String.IsNullOrEmpty(mensaje3))))
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 2").GetComponent(typeof(UnityEngine.TextMesh))).text = mensaje3;
                        }
                        else
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 2").GetComponent(typeof(UnityEngine.TextMesh))).text = "Capacity";
                        }
                        
                        if ((!((bool)System.String.IsNullOrEmpty(mensaje4))))
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 3").GetComponent(typeof(UnityEngine.TextMesh))).text = mensaje4;
                        }
                        else
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 3").GetComponent(typeof(UnityEngine.TextMesh))).text = "Increased";
                        }
                        
                        notificacion.transform.FindChild("Flecha").localPosition = new UnityEngine.Vector3(-2.5f, (UnityEngine.Camera.mainCamera.orthographicSize - 1.9f), (-8.5f));
                        UnityEngine.Quaternion rotacionFlecha = notificacion.transform.FindChild("Flecha").localRotation;
                        UnityEngine.Vector3 angulosFlecha = rotacionFlecha.eulerAngles;
                        angulosFlecha.z = 45;
                        rotacionFlecha.eulerAngles = angulosFlecha;
                        notificacion.transform.FindChild("Flecha").localRotation = rotacionFlecha;
                        notificacion.name = "Mini Notificacion Flor Amarilla";
                        ZonaPause(UnityEngine.GameObject.Find("EnergyBar"), 0.2f, ((bool)false));
                    }
                    
                    // One-time hint when GetFloresAzules equals exactly 1. This one is mirrored to
                    // the bottom: box y at -orthographicSize + 3.1 and arrow at the lower right,
                    // rotated -135 degrees. The spotlight is on "Speed-Energy-Up".
                    if ((((!tuto_flor_azul) && (playerScript.GetFloresAzules() == 1))))
                    {
                        tuto_flor_azul = ((bool)true);
                        ((UnityEngine.MonoBehaviour)this).StartCoroutine(DestroyMiniNotificacion("Flor Azul", this.duracionMensajeFlorAzul));
                        notificacion = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)notificacion_tutorial));
                        notificacion.transform.parent = ((UnityEngine.Component)UnityEngine.Camera.main).transform;
                        string mensaje11;
                        mensaje11 = TextManager.GetText("Max.");
                        string mensaje12;
                        mensaje12 = TextManager.GetText("Speed");
                        string mensaje13;
                        mensaje13 = TextManager.GetText("Increased");
                        notificacion.transform.localPosition = new UnityEngine.Vector3(((float)0), ((float)0), 10f);
                        notificacion.transform.FindChild("Caja Texto").localPosition = new UnityEngine.Vector3(0.25f, ((float)(-UnityEngine.Camera.mainCamera.orthographicSize + 3.1f)), (-8));
                        if ((!((bool)System.String.IsNullOrEmpty(mensaje11))))
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 1").GetComponent(typeof(UnityEngine.TextMesh))).text = mensaje11;
                        }
                        else
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 1").GetComponent(typeof(UnityEngine.TextMesh))).text = "Max.";
                        }
                        
                        if ((!((bool)System.String.IsNullOrEmpty(mensaje12))))
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 2").GetComponent(typeof(UnityEngine.TextMesh))).text = mensaje12;
                        }
                        else
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 2").GetComponent(typeof(UnityEngine.TextMesh))).text = "Speed";
                        }
                        
                        if ((!((bool)System.String.IsNullOrEmpty(mensaje13))))
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 3").GetComponent(typeof(UnityEngine.TextMesh))).text = mensaje13;
                        }
                        else
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 3").GetComponent(typeof(UnityEngine.TextMesh))).text = "Increased";
                        }
                        
                        notificacion.transform.FindChild("Flecha").localPosition = new UnityEngine.Vector3(2.75f, ((float)(-UnityEngine.Camera.mainCamera.orthographicSize + 1.9f)), (-8.5f));
                        UnityEngine.Quaternion rotacionFlecha = notificacion.transform.FindChild("Flecha").localRotation;
                        UnityEngine.Vector3 angulosFlecha = rotacionFlecha.eulerAngles;
                        angulosFlecha.z = -135;
                        rotacionFlecha.eulerAngles = angulosFlecha;
                        notificacion.transform.FindChild("Flecha").localRotation = rotacionFlecha;
                        notificacion.name = "Mini Notificacion Flor Azul";
                        ZonaPause(UnityEngine.GameObject.Find("Speed-Energy-Up"), 0.2f, ((bool)false));
                    }
                    
                    // One-time power-up hint, triggered by BloqueoPowerUps. It adds a hand rotated
                    // 100 degrees with its X scale set to 2.8125, removes the hint's arrow and
                    // spotlights the power-up button.
                    if ((((!tuto_power_up) && power_up_recogido)))
                    {
                        UnityEngine.GameObject manoT = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)manoTutorial));
                        manoT.transform.parent = ((UnityEngine.Component)UnityEngine.Camera.main).transform;
                        UnityEngine.Quaternion rotacionManoT = manoT.transform.localRotation;
                        UnityEngine.Vector3 angulosManoT = rotacionManoT.eulerAngles;
                        angulosManoT.z = 100;
                        rotacionManoT.eulerAngles = angulosManoT;
                        manoT.transform.localRotation = rotacionManoT;
                        UnityEngine.Vector3 escalaManoT = manoT.transform.localScale;
                        escalaManoT.x = 2.8125f;
                        manoT.transform.localScale = escalaManoT;
                        manoT.name = "Mano PowerUp";
                        manoPowerUp = manoT;
                        tuto_power_up = ((bool)true);
                        ((UnityEngine.MonoBehaviour)this).StartCoroutine(DestroyMiniNotificacion("PowerUp", this.duracionMensajePowerUp));
                        notificacion = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)notificacion_tutorial));
                        UnityEngine.Object.Destroy((UnityEngine.Object)notificacion.transform.FindChild("Flecha").gameObject);
                        notificacion.transform.parent = ((UnityEngine.Component)UnityEngine.Camera.main).transform;
                        string mensaje20 = null;
                        // Type 0 shows "Move your Finger", holds the hand on frame 1 and turns on
                        // the slide in Update. Types 2 and 10 show "Touch" with a fixed hand at x
                        // -1.65. Any other type leaves the first line unset and the hand at its
                        // default position.
                        if ((info.usuario.control_type == 0))
                        {
                            mensaje20 = TextManager.GetText("Move your Finger");
                            manoT.transform.localPosition = new UnityEngine.Vector3((-0.45f), ((float)(-UnityEngine.Camera.mainCamera.orthographicSize + 4)), 2f);
                            (manoT.GetComponent("Animacion") as Animacion).imagenActual = 1;
                            (manoT.GetComponent("Animacion") as Animacion).imagenFinal = 1;
                            moverMano = ((bool)true);
                        }
                        else
                        {
                            if (((info.usuario.control_type == 2) || (info.usuario.control_type == 10)))
                            {
                                mensaje20 = TextManager.GetText("Touch");
                                manoT.transform.localPosition = new UnityEngine.Vector3((-1.65f), ((float)(-UnityEngine.Camera.mainCamera.orthographicSize + 4)), 2f);
                            }
                            
                        }
                        
                        string mensaje21;
                        mensaje21 = TextManager.GetText("here to Use");
                        string mensaje22;
                        mensaje22 = TextManager.GetText("the Power-Up");
                        notificacion.transform.localPosition = new UnityEngine.Vector3(((float)0), ((float)0), 2f);
                        // The fallback for the first line also depends on the control type,
                        // matching the branch above.
                        if ((!((bool)System.String.IsNullOrEmpty(mensaje20))))
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 1").GetComponent(typeof(UnityEngine.TextMesh))).text = mensaje20;
                        }
                        else
                        {
                            if ((info.usuario.control_type == 0))
                            {
                                ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 1").GetComponent(typeof(UnityEngine.TextMesh))).text = "Move your Finger";
                            }
                            else
                            {
                                if (((info.usuario.control_type == 2) || (info.usuario.control_type == 10)))
                                {
                                    ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 1").GetComponent(typeof(UnityEngine.TextMesh))).text = "Touch";
                                }
                                
                            }
                            
                        }
                        
                        if ((!((bool)System.String.IsNullOrEmpty(mensaje21))))
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 2").GetComponent(typeof(UnityEngine.TextMesh))).text = mensaje21;
                        }
                        else
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 2").GetComponent(typeof(UnityEngine.TextMesh))).text = "here to Use";
                        }
                        
                        if ((!((bool)System.String.IsNullOrEmpty(mensaje22))))
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 3").GetComponent(typeof(UnityEngine.TextMesh))).text = mensaje22;
                        }
                        else
                        {
                            ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 3").GetComponent(typeof(UnityEngine.TextMesh))).text = "the Power-Up";
                        }
                        
                        // The name matches the DestroyMiniNotificacion call above and the explicit
                        // removal when the race begins.
                        notificacion.name = "Mini Notificacion PowerUp";
                        ZonaPause(powerUpButton, 0.2f, ((bool)false));
                    }
                    
                    // Fires once when the player passes y 240. The player stops and is marked as
                    // not racing, and the power-up hint is removed. The camera snaps to y 243,
                    // time stops, and the race popup opens with its button bound to PopUpRace.
                    if ((((!((player.transform.position.y <= 240))) && (!comenzarCarrera))))
                    {
                        comenzarCarrera = ((bool)true);
                        player.rigidbody.velocity = UnityEngine.Vector3.zero;
                        playerScript.SetRaceStarted(((bool)false));
                        if ((bool)UnityEngine.GameObject.Find("Mini Notificacion PowerUp"))
                        {
                            UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("Mini Notificacion PowerUp"));
                        }
                        
                        UnityEngine.Vector3 posicionCamara = ((UnityEngine.Component)UnityEngine.Camera.main).transform.position;
                        posicionCamara.y = 243;
                        ((UnityEngine.Component)UnityEngine.Camera.main).transform.position = posicionCamara;
                        // With timeScale at 0, the following block above and physics stay halted
                        // until PopUpRace sets time back to 1.
                        UnityEngine.Time.timeScale = ((float)0f);
                        NotificationPopup notificacionCarrera = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Notification/NotificationPopup")) as UnityEngine.GameObject).GetComponent("NotificationPopup") as NotificationPopup;
                        // The popup is renamed so PopUpRace can find and destroy it by this name.
                        notificacionCarrera.name = "NotificationPopup";
                        notificacionCarrera.ChangeHeader("n_header_attention", (1));
                        notificacionCarrera.ChangeImage("n_illust_yayo");
                        notificacionCarrera.ChangeHeaderImage(string.Empty);
                        notificacionCarrera.AddButton("m_btext_accept", new System.Action(this.PopUpRace), ((int)Button2Style.NORMAL), ((bool)false));
                        notificacionCarrera.AddTextLine("Well done boy.");
                        notificacionCarrera.AddTextLine("Now you\'re ready for a real challenge!");
                        notificacionCarrera.AddTextLine("Can you beat my other apprentices?");
                        notificacionCarrera.AddTextLine("Pick a gold medal for YayoBee!");
                        notificacionCarrera.RepositionNotification(((bool)false));
                    }
                    
                }
                
            }
            
        }
    }
    
    /// <summary>
    /// Reports whether the race trigger at y 240 has already fired.
    /// </summary>
    public virtual bool ObtenerCarreraComenzada()
    {
        return comenzarCarrera;
    }
    
    /// <summary>
    /// Accept callback of the race popup. It destroys the popup by name and spawns the RaceStart
    /// prefab. It starts Camara.NuevaCarrera as a coroutine on this MonoBehaviour, shows "Posicion"
    /// again and resumes time.
    /// </summary>
    public virtual void PopUpRace()
    {
        UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("NotificationPopup"));
        UnityEngine.GameObject raceStart = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("RaceStart")));
        raceStart.name = "RaceStart";
        ((UnityEngine.MonoBehaviour)this).StartCoroutine((((UnityEngine.Component)UnityEngine.Camera.main).GetComponent("Camara") as Camara).NuevaCarrera());
        LocalInfo.MutantSetActiveRecursively(ocultarPosicion, true);
        UnityEngine.Time.timeScale = ((float)1f);
    }
    
    /// <summary>
    /// Waits on scaled time, then destroys the object named "Mini Notificacion " plus the suffix.
    /// Because each hint is created together with a ZonaPause that stops time, the countdown only
    /// begins after the pause is lifted.
    /// </summary>
    public virtual System.Collections.IEnumerator DestroyMiniNotificacion(string nombre, float tiempo)
    {
        yield return new UnityEngine.WaitForSeconds((float)tiempo);
        UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find(("Mini Notificacion " + nombre)));
    }
    
    /// <summary>
    /// Marks a power-up as collected, which triggers the hint in Update. It also removes the
    /// BoxCollider from each direct child of padre named "PowerUpBox". Deeper descendants are not
    /// visited.
    /// </summary>
    public virtual void BloqueoPowerUps(UnityEngine.GameObject padre)
    {
        power_up_recogido = ((bool)true);
        foreach (UnityEngine.Transform o in padre.transform)
        {
            if ((o.name == "PowerUpBox"))
            {
                UnityEngine.Object.Destroy((UnityEngine.Object)((UnityEngine.BoxCollider)o.GetComponent(typeof(UnityEngine.BoxCollider))));
            }
            
        }
        
    }
    
    /// <summary>
    /// Draws the route in the Scene view. Each point is joined to the previous one, and point 0 is
    /// joined to the last slot, which closes the loop through the start position. With 3 waypoints
    /// the segments are 0–3, 1–0, 2–1 and 3–2. DrawIcon looks for the icon file in the project's
    /// Gizmos folder.
    /// </summary>
    public virtual void OnDrawGizmos()
    {
        UnityEngine.Gizmos.color = UnityEngine.Color.green;
        for (int i = 0; (i < puntos.Length); i++)
        {
            UnityEngine.Vector2 actual = puntos[i];
            UnityEngine.Vector2 siguiente = ((i != 0) ? puntos[(i - 1)] : puntos[puntosTrayecto]);
            UnityEngine.Gizmos.DrawIcon(((UnityEngine.Vector3)actual), "baloon.png");
            UnityEngine.Gizmos.DrawLine(((UnityEngine.Vector3)actual), ((UnityEngine.Vector3)siguiente));
        }
        
    }
    
    /// <summary>
    /// Freezes time and darkens the screen with an overlay that keeps a lit spot over objeto. With
    /// notificar set, it also adds a hint box and a hand whose text depends on the control type.
    /// Update, AutoUsarPowerUp or setpoderQuitarPause later undo the pause.
    /// </summary>
    public virtual void ZonaPause(UnityEngine.GameObject objeto, float diametroLuz, bool notificar)
    {
        // Cast to int before use, so CambiarAnimacion receives 0.
        float velocidadAparicion = 0.5f;
        // Remembers whether the special platform is the target. Update reads this flag on
        // dismissal for control type 2.
        if ((objeto.name == "Plataforma Especial"))
        {
            poderCaerPause = ((bool)true);
        }
        else
        {
            poderCaerPause = ((bool)false);
        }
        
        // Time stops and pause is set before the overlay appears. Dismissal is disarmed, so Update
        // re-arms it only after all touches are released.
        UnityEngine.Time.timeScale = ((float)0);
        pause = ((bool)true);
        poderQuitarPause = ((bool)false);
        UnityEngine.GameObject scrim = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)nigth));
        scrim.transform.parent = ((UnityEngine.Component)UnityEngine.Camera.main).transform;
        // The collider lets the raycast in Update hit the overlay named "Night".
        scrim.AddComponent(typeof(UnityEngine.BoxCollider));
        scrim.transform.localPosition = new UnityEngine.Vector3(((float)0), ((float)0), 3f);
        // The Vector4 is converted to a Color with components r, g, b, a.
        scrim.renderer.material.SetColor("_MainColor", ((UnityEngine.Color)new UnityEngine.Vector4(0.34509805f, 0.24313726f, 0.11372549f, 0.7058824f)));
        // WorldToScreenPoint gives pixel coordinates of the target, with z as depth. The shader
        // reads this as the centre of the lit spot.
        scrim.renderer.material.SetVector("_LightPos", ((UnityEngine.Vector4)UnityEngine.Camera.mainCamera.WorldToScreenPoint(objeto.transform.position)));
        // Both fade limits get the same value, 0.2 in every call in this class.
        scrim.renderer.material.SetFloat("_FadeInLimit", diametroLuz);
        scrim.renderer.material.SetFloat("_FadeOutLimit", diametroLuz);
        scrim.name = "Night";
        if (notificar)
        {
            UnityEngine.GameObject manoZona = null;
            notificacion = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)notificacion_tutorial));
            notificacion.transform.parent = ((UnityEngine.Component)UnityEngine.Camera.main).transform;
            UnityEngine.Object.Destroy((UnityEngine.Object)notificacion.transform.FindChild("Flecha").gameObject);
            // The hint sits at x 2.25, four units above the bottom edge, with its arrow removed.
            notificacion.transform.localPosition = new UnityEngine.Vector3(2.25f, (-UnityEngine.Camera.mainCamera.orthographicSize + 4), 10f);
            notificacion.transform.FindChild("Caja Texto").localPosition = new UnityEngine.Vector3(((float)0), ((float)0), (-8));
            notificacion.name = "Mini Notificacion";
            // Types 0 and 10 use the mirrored hand with landing-by-release text. Type 2 uses the
            // normal hand with braking-by-touch text.
            if (((info.usuario.control_type == 0) || (info.usuario.control_type == 10)))
            {
                manoZona = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)manoTutorialInversa));
                string mensaje15;
                mensaje15 = TextManager.GetText("Release your");
                string mensaje16;
                mensaje16 = TextManager.GetText("finger to land");
                string mensaje17;
                mensaje17 = TextManager.GetText("on platforms");
                if ((!((bool)System.String.IsNullOrEmpty(mensaje15))))
                {
                    ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 1").GetComponent(typeof(UnityEngine.TextMesh))).text = mensaje15;
                }
                else
                {
                    ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 1").GetComponent(typeof(UnityEngine.TextMesh))).text = "Release your";
                }
                
                if ((!((bool)System.String.IsNullOrEmpty(mensaje16))))
                {
                    ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 2").GetComponent(typeof(UnityEngine.TextMesh))).text = mensaje16;
                }
                else
                {
                    ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 2").GetComponent(typeof(UnityEngine.TextMesh))).text = "finger to land";
                }
                
                if ((!((bool)System.String.IsNullOrEmpty(mensaje17))))
                {
                    ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 3").GetComponent(typeof(UnityEngine.TextMesh))).text = mensaje17;
                }
                else
                {
                    ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 3").GetComponent(typeof(UnityEngine.TextMesh))).text = "on platforms";
                }
                
            }
            else
            {
                if ((info.usuario.control_type == 2))
                {
                    manoZona = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)manoTutorial));
                    string mensaje18;
                    mensaje18 = TextManager.GetText("Touch the screen");
                    string mensaje19;
                    mensaje19 = TextManager.GetText("to break and");
                    string mensaje20;
                    mensaje20 = TextManager.GetText("land on platforms");
                    if ((!((bool)System.String.IsNullOrEmpty(mensaje18))))
                    {
                        ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 1").GetComponent(typeof(UnityEngine.TextMesh))).text = mensaje18;
                    }
                    else
                    {
                        ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 1").GetComponent(typeof(UnityEngine.TextMesh))).text = "Touch the screen";
                    }
                    
                    if ((!((bool)System.String.IsNullOrEmpty(mensaje19))))
                    {
                        ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 2").GetComponent(typeof(UnityEngine.TextMesh))).text = mensaje19;
                    }
                    else
                    {
                        ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 2").GetComponent(typeof(UnityEngine.TextMesh))).text = "to break and";
                    }
                    
                    if ((!((bool)System.String.IsNullOrEmpty(mensaje20))))
                    {
                        ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 3").GetComponent(typeof(UnityEngine.TextMesh))).text = mensaje20;
                    }
                    else
                    {
                        ((UnityEngine.TextMesh)notificacion.transform.FindChild("Caja Texto").FindChild("Linea 3").GetComponent(typeof(UnityEngine.TextMesh))).text = "land on platforms";
                    }
                    
                }
                
            }
            
            // The hand sits four units above the hint, rotated 350 degrees. It is named "Mano" so
            // the pause teardown can find it.
            manoZona.transform.parent = ((UnityEngine.Component)UnityEngine.Camera.main).transform;
            manoZona.transform.localPosition = new UnityEngine.Vector3(2, (notificacion.transform.localPosition.y + 4), 2f);
            UnityEngine.Quaternion rotacionManoZona = manoZona.transform.localRotation;
            UnityEngine.Vector3 angulosManoZona = rotacionManoZona.eulerAngles;
            angulosManoZona.z = 350;
            rotacionManoZona.eulerAngles = angulosManoZona;
            manoZona.transform.localRotation = rotacionManoZona;
            manoZona.name = "Mano";
            ((Animacion)manoZona.GetComponent(typeof(Animacion))).unaVez = ((bool)true);
            ((Animacion)manoZona.GetComponent(typeof(Animacion))).CambiarAnimacion(0, 1, (((int)velocidadAparicion)));
        }
        
    }
    
    /// <summary>
    /// Spawns the full-energy message as a camera child at orthographicSize - 1.8 and z 3, near the
    /// top of the view.
    /// </summary>
    public virtual void MostrarMensajeFullEnergy()
    {
        UnityEngine.GameObject fullEnergyObject = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)fullEnergyMSG));
        fullEnergyObject.transform.parent = ((UnityEngine.Component)UnityEngine.Camera.main).transform;
        fullEnergyObject.transform.localPosition = new UnityEngine.Vector3(((float)0), ((float)(UnityEngine.Camera.mainCamera.orthographicSize - 1.8f)), ((float)3));
    }
    
    /// <summary>
    /// Spawns the turbo message as a camera child at orthographicSize - 3.1 and z 3.
    /// </summary>
    public virtual void MostrarMensajeTurbo()
    {
        UnityEngine.GameObject turboObject = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)turboMSG));
        turboObject.transform.parent = ((UnityEngine.Component)UnityEngine.Camera.main).transform;
        turboObject.transform.localPosition = new UnityEngine.Vector3(((float)0), ((float)(UnityEngine.Camera.mainCamera.orthographicSize - 3.1f)), ((float)3));
    }
    
    /// <summary>
    /// Spawns the super honey message at the same spot as the turbo message.
    /// </summary>
    public virtual void MostrarMensajeSuperHoney()
    {
        UnityEngine.GameObject superHoneyObject = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)superHoneyMSG));
        superHoneyObject.transform.parent = ((UnityEngine.Component)UnityEngine.Camera.main).transform;
        superHoneyObject.transform.localPosition = new UnityEngine.Vector3(((float)0), ((float)(UnityEngine.Camera.mainCamera.orthographicSize - 3.1f)), ((float)3));
    }
    
    /// <summary>
    /// Unless the user has control_autopowerup enabled, this waits frame by frame until the
    /// power-up button is inactive and the main camera has no "PowerUpBox" child. It then removes
    /// the pause objects and resumes time, turns off the player's super honey tutorial and shows
    /// the super honey message. For type 2 it also enables the power-up. Unlike the other
    /// teardowns, it leaves the pause flag as it is.
    /// </summary>
    public virtual System.Collections.IEnumerator AutoUsarPowerUp()
    {
        if ((!info.usuario.control_autopowerup))
        {
            while ((powerUpButton.activeInHierarchy || (bool)((UnityEngine.Component)UnityEngine.Camera.mainCamera).transform.FindChild("PowerUpBox")))
            {
                // A null yield keeps polling each frame even while timeScale is 0.
                yield return null;
            }
            
        }
        
        UnityEngine.Time.timeScale = ((float)1);
        UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("Night"));
        UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("Mano"));
        UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("Mini Notificacion"));
        playerScript.CambiarSuperHoneyTutorial(((bool)false));
        MostrarMensajeSuperHoney();
        if ((info.usuario.control_type == 2))
        {
            (((UnityEngine.Component)UnityEngine.Camera.main).GetComponent("Camara") as Camara).powerUpActivado = ((bool)true);
        }
        
    }
    
    /// <summary>
    /// Lets outside code end a pause. Passing true performs the same teardown as tapping the
    /// overlay and leaves dismissal disarmed again. Passing false only disarms.
    /// </summary>
    public virtual void setpoderQuitarPause(bool removePause)
    {
        poderQuitarPause = ((bool)removePause);
        if (poderQuitarPause)
        {
            pause = ((bool)false);
            poderQuitarPause = ((bool)false);
            UnityEngine.Time.timeScale = ((float)1f);
            UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("Night"));
            UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("Mano"));
            UnityEngine.Object.Destroy((UnityEngine.Object)UnityEngine.GameObject.Find("Mini Notificacion"));
        }
        
    }
}
