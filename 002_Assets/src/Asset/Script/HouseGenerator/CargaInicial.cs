/*
 * Builds a house scene in stages, driven by Update polling the `carga` counter. The stages are the
 * room structure, then the furniture, then either the player's inventory (own house) or the daily
 * challenge setup (a neighbour's house), and finally the start of play. Each loading stage is a
 * coroutine that starts downloads for furniture codes not held locally and waits until the shared
 * pending-download count reaches zero. It then instantiates objects and increments `carga`. In
 * challenge mode the script picks three furniture pieces, runs a countdown, reveals each target
 * with a short image cycle, and adds one of the three to the inventory on success.
 */
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;

/* ___________________________________________________________________________________________________________
**
**  Esta clase se encarga de generar toda la casa. Va cargando el json de la posicion y los muebles y en cargando todo
** que se necesita en el Play.
**
**  CargaCompleta: esta funcion se llama desde el MageGameController. Aqui se comprueban todos los elementos y cuando 
** estan todos cargados se devuelve un true y sigue cargando el juego.
** _____________________________________________________________________________________________________ /!\ */

[System.Serializable]
public class CargaInicial : MonoBehaviour {
    /// <summary>
    /// Root object found or created in OnEnable; ponerMueble uses it as a parent for some furniture
    /// instead of a room.
    /// </summary>
    private GameObject mobiliario;
    /// <summary>
    /// Template cloned once per furniture entry in ponerMueble; it must carry InfoMueble, Rigidbody
    /// and a renderer, because ponerMueble reads all three.
    /// </summary>
    public GameObject muebleVacio;
    /// <summary>
    /// Templates for extra colliders; ponerMueble expects a BoxCollider on this one and a
    /// CapsuleCollider on colisionCapsule.
    /// </summary>
    public GameObject colisionBox;
    public GameObject colisionCapsule;

    private GameObject habitaciones;
    private LocalInfo info;
    private Player player;

    /// <summary>
    /// Stage counter read by Update: 0 builds rooms, 1 places furniture, 2 loads the inventory or
    /// sets up the challenge, 3 starts play, and 4 or more means CargaCompleta reports true.
    /// </summary>
    private int carga;
    public bool muebleGenerado;
    public GameObject ultimoMuebleGenerado;
    /// <summary>
    /// One wall code per floor, stored boxed, so its length is the number of floors and each
    /// element goes through RuntimeServices.UnboxInt32.
    /// </summary>
    private UnityScript.Lang.Array casa;
    /// <summary>
    /// MueblePos entries giving code, position and floor for each placed piece; ponerMueble uses
    /// the index as the object's name suffix.
    /// </summary>
    private System.Collections.ArrayList muebles_casa;
    public int puntuacion_casa;
    public bool challenge;
    public bool challenge_successful;
    public GameObject mano;
    private homeMouse homeMouse;
    public GameObject mano_tuto;
    /// <summary>
    /// These flags stay true while the matching coroutine runs, so Update does not launch the same
    /// stage again in later frames.
    /// </summary>
    private bool mobiliario_loading;
    private bool estructura_loading;
    private bool inventario_loading;
    private bool starting_challenge;
    // Si estaba jugando con control alternativo, lo paso a ratón desactivando al principio lo activo al final
    private bool controlAlternativo;

    /// <summary>
    /// Three distinct indices into info.muebles_vecino, filled when the challenge is set up at
    /// stage 2.
    /// </summary>
    private int[] buscarMuebles;
    /// <summary>
    /// How many of the three targets have been revealed; BuscarMueble ends the challenge once it
    /// reaches 3.
    /// </summary>
    private int muebleActual;
    /// <summary>
    /// Furniture code of the current target, or -1 while the images are cycling and after the
    /// challenge ends.
    /// </summary>
    public int idMuebleActual;
    private Material radar;
    /// <summary>
    /// Computed on the first RadarMueble call together with the radar material.
    /// </summary>
    private float radar_limite = 0;
    public float tiempoBusquedaPorPiso = 10f;
    /// <summary>
    /// Whole seconds of Time.time at ChallengeGo; the countdown in Update subtracts from this.
    /// </summary>
    private int startTime;
    private int restSeconds;
    private int roundedRestSeconds;
    private int displaySeconds;
    private int displayMinutes;
    /// <summary>
    /// Seconds allowed for the search, set to floors × tiempoBusquedaPorPiso and capped at 90; for
    /// example, 4 floors at 10 gives 40.
    /// </summary>
    private int tiempoBusquedaMueble;
    public bool challengeGo;

    /// <summary>
    /// Returns 0 until OnEnable has assigned casa.
    /// </summary>
    public int NumPisos() {
    	return (casa!=null) ? casa.length : 0;
    }
    /// <summary>
    /// True once stage 4 is reached, either through the normal start step in Update or after
    /// StartChallenge increments the counter.
    /// </summary>
    public bool CargaCompleta() { // MageGameController pregunta si se he cargado todo
    	return carga>=4;
    }
    /// <summary>
    /// Resolves the scene singletons and creates the Habitaciones and Mobiliario roots if they are
    /// missing. It resets `carga` to 0 so Update runs the stages from the start, then chooses
    /// neighbour or own-house data and shows or hides the editing UI to match.
    /// </summary>
    public void OnEnable() {
		info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		player = GameObject.Find("PlayerHome").GetComponent("Player") as Player;
		// Sounds stay off during loading; empezarChallenge or the stage-3 start step turns them
		// back on.
		player.reproducirSonidos = false;
		// Habitaciones
		habitaciones = GameObject.Find("Habitaciones");
		if (!habitaciones) {
			habitaciones = new GameObject();
			habitaciones.name = "Habitaciones";
		}
		// Mobiliario
		mobiliario = GameObject.Find("Mobiliario");
		if (!mobiliario) {
			mobiliario = new GameObject();
			mobiliario.name = "Mobiliario";
		}

		this.homeMouse = transform.GetComponent("homeMouse") as homeMouse;

		carga = 0;
		// A visit counts as a neighbour's house only when visitar_vecino is non-zero and differs
		// from the user's own id; Update repeats this same test at stage 2.
		if (info.visitar_vecino!=0 && info.visitar_vecino!=info.usuario.idUser) {
			// Se está visitando la casa de un vecino: Se obtienen los datos de su casa
			casa = info.casa_vecino;
			muebles_casa = info.muebles_vecino;
			// Se desactivan elementos para que no salgan en la casa de un vecino
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("Edit").gameObject, false);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("Inventario").gameObject, false);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("Eliminar").gameObject, false);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("Kamcord").gameObject, false);
		} else {
			// Es la casa del jugador, se elijen sus datos de casa
			casa = info.pisos;
			muebles_casa = info.muebles_casa;
			// Se activan elementos para editar
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("Edit").gameObject, true);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("Inventario").gameObject, true);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("Eliminar").gameObject, true);
			// Se abre el inventario (Opciones en vez de los grupos)
			(transform.FindChild("Inventario/Options").GetComponent("homeOptionButton") as homeOptionButton).click();
		}
		// Si el juego está en horizontal, se reposiciona el PlayerItemsDisplay
    	if (FindObjectOfType(typeof(PlayerItemsDisplay))) (FindObjectOfType(typeof(PlayerItemsDisplay)) as PlayerItemsDisplay).RepositionBasedOnScreen();
	}

    /// <summary>
    /// Runs only when the inventory strip has items. It spawns the tutorial hand as a child of the
    /// main camera, places it near the right edge (limit_w - 3.15) and the bottom
    /// (-orthographicSize + 2.65), and disables its ManoTutorial so it stays put.
    /// </summary>
    public void IniciarHomeTutorial() {
		if (transform.FindChild("Inventario/Items").childCount>0) {
			LocalInfo.MutantSetActiveRecursively(GameObject.Find("Kamcord"), false);
			mano_tuto = Instantiate(mano) as GameObject;
			(mano_tuto.GetComponent(typeof(ManoTutorial)) as ManoTutorial).enabled = false;
			mano_tuto.name = "Mano";
			mano_tuto.transform.parent = Camera.mainCamera.transform;
			mano_tuto.transform.localPosition = new Vector3(
					(Camera.mainCamera.GetComponent(typeof(CamaraPlayer)) as CamaraPlayer).limit_w - 3.15f,
					-Camera.mainCamera.orthographicSize + 2.65f,
					2);
			// The glove is turned to 250 degrees on z and, by the negative x scale below, mirrored
			// horizontally.
			int angle = 250;
			Quaternion rot = mano_tuto.transform.FindChild("mano_enguantada").localRotation;
			Vector3 euler = rot.eulerAngles;
			euler.z = angle;
			rot.eulerAngles = euler;
			mano_tuto.transform.FindChild("mano_enguantada").localRotation = rot;
			mano_tuto.transform.FindChild("mano_enguantada").localScale = new Vector3(-2.8125f, 3.703125f, 1);
		}
    }

	/// <summary>
	/// First loop only starts downloads; the wait checks the global pending count, so any other
	/// downloads in progress also hold this stage back. The score is recomputed after every piece
	/// is placed, and `carga` then moves to 2.
	/// </summary>
	public IEnumerator LoadMobiliario() {
		// Loading
		mobiliario_loading = true;
		for (int a=0; a<muebles_casa.Count; a++) {
			int cod_mue = (muebles_casa[a] as MueblePos).mueble;
			if (!info.IsMuebleInLocal(cod_mue))
				StartCoroutine(info.DownloadCompleteMueble(info.mueblesDB[cod_mue] as Mueble));
		}
		while (info.GetPendingMueblesDownloading() > 0)	yield return null;
		// Placing one piece at a time means each ponerMueble reads GetLastLoadedMueble right after
		// its own RequestMueble, with no other request from this loop in between.
		for (int i=0; i<muebles_casa.Count; i++) {
			yield return StartCoroutine(ponerMueble(i));
		}
		// Actualizacion de la puntuacion de la casa
		if (GetComponentInChildren(typeof(UpdateHomeScore))) (GetComponentInChildren(typeof(UpdateHomeScore)) as UpdateHomeScore).RecomputeHomeScore(-1, null, 0);

		// Fin del loading
		carga++;
		mobiliario_loading = false;
	}
	/// <summary>
	/// Same download-then-wait pattern as LoadMobiliario, applied to the wall codes in casa. Rooms
	/// are built in floor order so that nuevaHabitacion can tell the top floor from casa.length.
	/// </summary>
	public IEnumerator LoadEstructuraCasa() {
		// Loading
		estructura_loading = true;
		homeMouse homeMouse = transform.GetComponent("homeMouse") as homeMouse;
		for (int a=0; a<casa.length; a++) {
			int casa_mueble_id = RuntimeServices.UnboxInt32(casa[a]);
			if (!info.IsMuebleInLocal(casa_mueble_id))
				StartCoroutine(info.DownloadCompleteMueble(info.mueblesDB[casa[a]] as Mueble));
		}
		while (info.GetPendingMueblesDownloading() > 0)	yield return null;
		for (int a=0; a<casa.length; a++) {
			yield return StartCoroutine(nuevaHabitacion(a, RuntimeServices.UnboxInt32(casa[a])));
		}
		// Mouse limits are refreshed with the floor count only after every room exists.
		homeMouse.recargarLimites(casa.length);
		// Fin del loading
		carga++;
		estructura_loading = false;
	}
	/// <summary>
	/// Only reached for the player's own house. It sizes the item strip before the downloads start,
	/// then selects group 0 and inventory 0. The inventory object is hidden again when the stage
	/// ends.
	/// </summary>
	public IEnumerator LoadInventario() {
		// Loading
		inventario_loading = true;
		GameObject inventario_obj = transform.FindChild("Inventario").gameObject;
		// GameObject.Find only returns active objects, so the inventory has to be active before
		// "Items" is looked up here and in the lines that follow.
		LocalInfo.MutantSetActiveRecursively(inventario_obj, true);
		(GameObject.Find("Items").GetComponent("MenuScrollStrip") as MenuScrollStrip).SetItemCount(info.muebles_inventario.Count);
		for (int a=0; a<info.muebles_inventario.Count; a++) {
			int cod_mue = (info.muebles_inventario[a] as MuebleInv).mueble;
			if (!info.IsMuebleInLocal(cod_mue))
				StartCoroutine(info.DownloadCompleteMueble(info.mueblesDB[cod_mue] as Mueble));
		}
		while (info.GetPendingMueblesDownloading() > 0)	yield return null;
		yield return StartCoroutine(homeMouse.CambiarGrupoActual(0));
		(inventario_obj.GetComponent(typeof(ControladorInventario)) as ControladorInventario).CambiarInventario(0);
	    // Solo carga la primera vez
	    (GameObject.Find("Items").GetComponent("MenuScrollStrip") as MenuScrollStrip).DoScroll();
		// Fin del loading
		carga++;
		inventario_loading = false;
		// The inventory is hidden again after loading; OnEnable's Options click and the editing UI
		// deal with it later.
		LocalInfo.MutantSetActiveRecursively(transform.FindChild("Inventario").gameObject, false);
    }
    /// <summary>
    /// Control type 2 is switched to 0 for the duration of the challenge, and controlAlternativo
    /// records that empezarChallenge must restore it. On the first challenge visit, a popup waits
    /// for Accept before the challenge begins; otherwise it begins immediately.
    /// </summary>
    public IEnumerator StartChallenge() {
    	// El control nintendo no está disponible para el challenge. Lo paso  tactil mientras jugando
    	if (info.usuario.control_type==2) {
	    	info.usuario.control_type = 0;
	    	controlAlternativo = true;
	    }
    	// Update reads this while the loading screen is awaited and does not launch StartChallenge
    	// again while it is true.
    	starting_challenge = true;
    	// Challenge. Se comprueba si es la primera vez que lo ve.
   		yield return StartCoroutine(info.loadingScreen(string.Empty,"Blanco"));
		StartCoroutine((Camera.main.GetComponent(typeof(CamaraPlayer)) as CamaraPlayer).StartHomePlayer());
   		if (info.usuario.HasAlreadyVisited(FirstVisit.HomeChallenge)==0) {
	        // Time is frozen until the Accept handler calls empezarChallenge, which sets timeScale
	        // back to 1.
	        Time.timeScale = 0;
	        NotificationPopup visit_popup = (Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
	        visit_popup.gameObject.name = "FirstVisitNotificationPopup";
	        visit_popup.ChangeHeader("n_header_welcome", 1);
	        visit_popup.ChangeImage("n_illust_maribee");
	        visit_popup.AddButton("m_btext_accept", () => {
	            Destroy(GameObject.Find("FirstVisitNotificationPopup"));
				info.usuario.SetVisited(FirstVisit.HomeChallenge);
	            empezarChallenge();
	        }, 0, false);
	        visit_popup.AddTextLine("You have to find the furniture");
	        visit_popup.AddTextLine("indicated in the top right corner.");
	        visit_popup.AddTextLine("If you touch 3 before the time is up");
	        visit_popup.AddTextLine("one will be yours! Ready?");
	        visit_popup.RepositionNotification(false);
   		} else {
   			empezarChallenge();
   		}
    	// The counter moves to 4 as soon as the popup is shown, not when it is accepted, so
    	// CargaCompleta can be true while the popup is still waiting.
    	carga++;
    	starting_challenge = false;
    }
    /// <summary>
    /// Freezes player movement and gives PlayerHome a trigger box of 0.6 × 0.8 × 3. It spawns the
    /// RaceStart countdown, resets muebleActual to 0 and starts BuscarMueble for the first target.
    /// </summary>
    private void empezarChallenge() {
    	Time.timeScale = 1;
        player.SetRaceStarted(false);
        GameObject.Find("PlayerHome").AddComponent(typeof(BoxCollider));
        (GameObject.Find("PlayerHome").GetComponent(typeof(BoxCollider)) as BoxCollider).isTrigger = true;
        (GameObject.Find("PlayerHome").GetComponent(typeof(BoxCollider)) as BoxCollider).size = new Vector3(0.6f, 0.8f, 3);
        GameObject rs_go = Instantiate(Resources.Load("RaceStart")) as GameObject;
        rs_go.name = "RaceStart";
        RaceStart rs = rs_go.GetComponent(typeof(RaceStart)) as RaceStart;
        rs.StartCoroutine(rs.StartCountdown());
		player.reproducirSonidos = true;
        muebleActual = 0;
        StartCoroutine(BuscarMueble());
        if (controlAlternativo) {
	    	info.usuario.control_type = 2;
	    	controlAlternativo = false;
	    }
    }
    /// <summary>
    /// Polls the loading stages each frame. While the challenge timer is running it also updates
    /// the countdown display.
    /// </summary>
    public void Update() {
    	// Stage 0 starts only once no requests are active. It first counts every code not held
    	// locally (furniture, walls and, when visitar_vecino is 0, inventory) into DLCpendientes,
    	// then launches the structure load.
    	if (carga==0 && info.peticionesActivas==0 && !estructura_loading) {
    		info.DLCatlas_pendientes.Clear();
    		int pendientes = 0;
			for (int a=0; a<muebles_casa.Count; a++) {
				if (!info.IsMuebleInLocal((muebles_casa[a] as MueblePos).mueble))
					pendientes++;
			}
			for (int a=0; a<casa.length; a++) {
				int casa_mueble_id = RuntimeServices.UnboxInt32(casa[a]);
				if (!info.IsMuebleInLocal(casa_mueble_id))
					pendientes++;
			}
			if (info.visitar_vecino==0){
				for (int a=0; a<info.muebles_inventario.Count; a++) {
					if (!info.IsMuebleInLocal((info.muebles_inventario[a] as MuebleInv).mueble))
						pendientes++;
				}
			}
			info.DLCpendientes = pendientes;
    		StartCoroutine(LoadEstructuraCasa());
    	}
    	// Stage 1 waits for both earlier coroutines and all requests to finish before placing the
    	// furniture.
    	if (carga==1 && info.peticionesActivas==0 && !estructura_loading && !mobiliario_loading) {
    		StartCoroutine(LoadMobiliario());
    	}
    	// Stage 2 branches on the same own-house versus neighbour test as OnEnable.
    	if (carga==2 && (info.visitar_vecino==0 || info.visitar_vecino==info.usuario.idUser)) {
    		if (!estructura_loading && !mobiliario_loading && !inventario_loading && info.peticionesActivas==0) {
    			StartCoroutine(LoadInventario());
    		}
    	} else if (carga==2 && info.visitar_vecino!=0 && info.visitar_vecino!=info.usuario.idUser) {
    		// Es la casa de un vecino
    		if (challenge) {
	 			// Es el challenge del día
		    	buscarMuebles = new int[3];
				// Each pick is redrawn until its furniture's premium value is not "C", and later
				// picks also until they differ from the earlier ones. The neighbour's list
				// therefore needs at least three eligible entries, or these loops keep drawing.
				buscarMuebles[0] = Random.Range(0,info.muebles_vecino.Count);
				while ((info.mueblesDB[(info.muebles_vecino[buscarMuebles[0]] as MueblePos).mueble] as Mueble).premium=="C")
					buscarMuebles[0] = Random.Range(0,info.muebles_vecino.Count);
				buscarMuebles[1] = Random.Range(0,info.muebles_vecino.Count);
				while ( (buscarMuebles[0]==buscarMuebles[1]) || ((info.mueblesDB[(info.muebles_vecino[buscarMuebles[1]] as MueblePos).mueble] as Mueble).premium=="C") )
					buscarMuebles[1] = Random.Range(0,info.muebles_vecino.Count);
				buscarMuebles[2] = Random.Range(0,info.muebles_vecino.Count);
				while ( (buscarMuebles[2]==buscarMuebles[0]) || (buscarMuebles[2]==buscarMuebles[1]) || ((info.mueblesDB[(info.muebles_vecino[buscarMuebles[2]] as MueblePos).mueble] as Mueble).premium=="C"))
					buscarMuebles[2] = Random.Range(0,info.muebles_vecino.Count);
				// Establece la posicion del player y la comprueba
				int limite = Random.Range(0,casa.length);
				// Puts the player on a random floor: odd floors start at x = -10, even floors at x
				// = 10, and y = -6.11 + 6.175 × floor. For floor 2 that gives x = 10 and y = 6.24.
				Transform playerHome = GameObject.Find("PlayerHome").transform;
				Vector3 playerPos = playerHome.position;
				if (limite%2!=0) {
					playerPos.x = -10;
				} else {
					playerPos.x = 10;
				}
				playerPos.y = -6.11f + 6.175f * limite;
				playerHome.position = playerPos;
				// For example, 3 floors give 30 seconds, while 12 floors give 120, which is capped
				// to 90.
				tiempoBusquedaMueble = (int)(casa.length * tiempoBusquedaPorPiso);
				if (tiempoBusquedaMueble>90) tiempoBusquedaMueble = 90;
				// The challenge header is shown, but its furniture image stays hidden until
				// BuscarMueble loads a target.
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("Challenge").gameObject, true);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("Challenge/Header/Lupa/Mueble").gameObject, false);
				// For 90 seconds: 90 % 60 = 30 and 90 / 60 = 1, so the header reads "01:30".
				roundedRestSeconds = Mathf.CeilToInt (tiempoBusquedaMueble);
				displaySeconds = roundedRestSeconds % 60;
				displayMinutes = roundedRestSeconds / 60;
				(transform.FindChild("Challenge/Header/Time").GetComponent(typeof(TextMesh)) as TextMesh).text = string.Format ("{0:00}:{1:00}", displayMinutes, displaySeconds);
    		}
    		// The neighbour branch advances to stage 3 in the same frame, whether or not a
    		// challenge was set up.
    		carga++;
    	}
    	// Stage 3 stops energy consumption. With an active challenge it launches StartChallenge
    	// when none is starting; otherwise it starts play, moves to stage 4, removes the home menu
    	// and starts the camera.
    	if (carga == 3 && info.peticionesActivas == 0) {
    		player.energia_consumption_speed = 0;
    		if (challenge && !starting_challenge) {
    			(player.GetComponent(typeof(Player)) as Player).bee_state = BeeState.walk;
    			StartCoroutine(StartChallenge());
    		} else {
		        player.SetRaceStarted(true);
    			carga++;
    			Destroy(GameObject.Find("MenuPrincipalHome"));
		        StartCoroutine(info.loadingScreen(string.Empty,"Blanco"));
				StartCoroutine((Camera.main.GetComponent(typeof(CamaraPlayer)) as CamaraPlayer).StartHomePlayer());
				player.reproducirSonidos = true;
		        // The edit tutorial hand appears only on the first visit to the player's own
		        // house.
		        if (info.usuario.HasAlreadyVisited(FirstVisit.TutoSweetHome)==0) {
			        if (info.visitar_vecino==0 || info.visitar_vecino==info.usuario.idUser) {
				        // El jugador debe editar por primera vez
				        IniciarHomeTutorial();
				    }
			    }
	    	}
	    	// Own-house welcome popup. Time is frozen, movement stopped and the tutorial hand
	    	// hidden; Accept reverses all three. The visit is recorded at once, so the popup is
	    	// not built again.
	    	if (info.visitar_vecino==0 && info.usuario.HasAlreadyVisited(FirstVisit.HomeHouse)==0) {
				Time.timeScale = 0;
				player.SetRaceStarted(false);
				if (mano_tuto) LocalInfo.MutantSetActiveRecursively(mano_tuto.transform.FindChild("mano_enguantada").gameObject, false);
				NotificationPopup first_visit_popup = (Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
				first_visit_popup.gameObject.name = "FirstVisitNotificationPopup";
				first_visit_popup.ChangeHeader("n_header_welcome", 1);
				first_visit_popup.ChangeImage("n_illust_maribee");
				first_visit_popup.AddButton("m_btext_accept", () => {
					Destroy(GameObject.Find("FirstVisitNotificationPopup"));
					player.SetRaceStarted(true);
					if (mano_tuto) LocalInfo.MutantSetActiveRecursively(mano_tuto.transform.FindChild("mano_enguantada").gameObject, true);
					Time.timeScale = 1;
				}, 0, false);
				first_visit_popup.AddTextLine("I'm lovely!");
				first_visit_popup.AddTextLine("To start furnishing your home");
				first_visit_popup.AddTextLine("touch Edit and drag the furniture");
				first_visit_popup.AddTextLine("to it's place.");
				first_visit_popup.AddTextLine("I'll come back later to see");
				first_visit_popup.AddTextLine("if you have good taste. Kisses!");
				first_visit_popup.RepositionNotification(false);
				info.usuario.SetVisited(FirstVisit.HomeHouse);
	        }
		}
		
		// Remaining time is the allowance minus the seconds since ChallengeGo, truncated to int.
		// For example, 30 - (112.6 - 100) = 17.4 gives 17, shown as "00:17".
		if (challenge && challengeGo) {
			restSeconds = (int)(tiempoBusquedaMueble - (Time.time - startTime));
			// The time-over branch fires on a frame where the truncated remainder is exactly 0. It
			// clears challengeGo, so it does not repeat, and freezes time until AcceptChallenge.
			if (restSeconds == 0) {
				FlurryUnityPlugin.LogEventWithParams("Challenge Completed","NO","Action");
				player.PlaySound(player.player_sounds[14], transform);
				GameObject notification_go = Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject;
				notification_go.name = "ChallengeNotificationPopup";
				NotificationPopup notification = notification_go.GetComponent("NotificationPopup") as NotificationPopup;
	            notification.ChangeHeader("home_header_timeover", 1);
	            notification.ChangeImage("n_illust_maribee");
	            notification.AddButton("m_btext_accept", AcceptChallenge, 0, false);
	            notification.AddTextLine("Too Bad! Try again");
	            notification.AddTextLine("tomorrow. Good luck!");
	            notification.RepositionNotification(false);
	            StartCoroutine((GetComponent(typeof(FadeMusica)) as FadeMusica).CambiarMusica(1));
				challenge = false;
				challengeGo = false;
				challenge_successful = true;
				Time.timeScale = 0;
			}
			// restSeconds is already an int, so CeilToInt leaves it unchanged before the
			// minutes:seconds split.
			roundedRestSeconds = Mathf.CeilToInt (restSeconds);
			displaySeconds = roundedRestSeconds % 60;
			displayMinutes = roundedRestSeconds / 60;
			(transform.FindChild("Challenge/Header/Time").GetComponent(typeof(TextMesh)) as TextMesh).text = string.Format ("{0:00}:{1:00}", displayMinutes, displaySeconds);
		}
    }
    public bool ObtenerChallengeGo() {
		return challengeGo;
    }
    /// <summary>
    /// `id` is an index into muebles_vecino, not a furniture code. The texture is awaited before
    /// the header image is swapped and shown.
    /// </summary>
    public IEnumerator CicloImagenes(int id) {
    	int idMuebleCiclo = (info.muebles_vecino[id] as MueblePos).mueble;
    	yield return StartCoroutine(info.RequestMueble(idMuebleCiclo, true));
		transform.FindChild("Challenge/Header/Lupa/Mueble").renderer.material.mainTexture = (Texture)info.GetLastLoadedMueble();
    	LocalInfo.MutantSetActiveRecursively(transform.FindChild("Challenge/Header/Lupa/Mueble").gameObject, true);
    }

    /// <summary>
    /// The radar is reset on every call. While fewer than three targets have been revealed, it
    /// shows 8 random images 0.075 s apart, each different from the one before, and then the real
    /// target, whose code becomes idMuebleActual. After the third, it ends the challenge and awards
    /// a piece.
    /// </summary>
    public IEnumerator BuscarMueble() {
    	RadarMueble(0);
    	if (muebleActual < 3) {
    		int idMuebleCiclo = Random.Range(0,info.muebles_vecino.Count);
    		int i=0;
    		idMuebleActual = -1;
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("Challenge/Header/Lupa/Mueble").gameObject, false);
			// The image is enlarged by 1.2 while cycling; dividing by 1.2 after the target is
			// shown restores the original size.
			transform.FindChild("Challenge/Header/Lupa/Mueble").localScale *= 1.2f;
    		while(i<8){
				yield return StartCoroutine(CicloImagenes(idMuebleCiclo));
				yield return new WaitForSeconds(0.075f);
				i++;
				// Redraws until the index differs from the previous one, so the neighbour's list
				// needs at least two entries for this loop to finish.
				int tmp = Random.Range(0,info.muebles_vecino.Count);
				while (tmp == idMuebleCiclo) tmp = Random.Range(0,info.muebles_vecino.Count);
				idMuebleCiclo = tmp;
    		}
    		yield return StartCoroutine(CicloImagenes(buscarMuebles[muebleActual]));
    		idMuebleActual = (info.muebles_vecino[buscarMuebles[muebleActual]] as MueblePos).mueble;
    		muebleActual++;
    		transform.FindChild("Challenge/Header/Lupa/Mueble").localScale /= 1.2f;
		} else {
			// Success path: it publishes a win action for the friend whose codigo matches the
			// visited neighbour and stops at the first match.
			FlurryUnityPlugin.LogEventWithParams("Challenge Completed","YES","Action");
			foreach (Amigo friend in info.amigos) {
				if(friend.codigo==info.visitar_vecino){
					info.publishAction("win","home",friend);
					break;
				}
			}
			idMuebleActual = -1;
			challenge = false;
			challengeGo = false;
			player.PlaySound(player.player_sounds[15], transform);
			GameObject notification_go = Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject;
			notification_go.name = "ChallengeNotificationPopup";
			NotificationPopup notification = notification_go.GetComponent("NotificationPopup") as NotificationPopup;
	        notification.ChangeHeader("n_header_welldone", 1);
	        notification.ChangeImage("v_notification_box");
	        notification.AddButton("m_btext_accept", AcceptChallenge, 0, false);
	        notification.AddTextLine("You made it! Now you have");
	        notification.AddTextLine("your own copy of this item.");
	        // The prize is one of the three targets chosen at random, converted from a list index
	        // to a furniture code.
	        int idFurnitureWon = (info.muebles_vecino[buscarMuebles[Random.Range(0,buscarMuebles.Length)]] as MueblePos).mueble;
			// Comprueba si el mueble es premium
			ShopItemInfo shopItem = new ShopItemInfo();
			Mueble mueble_data = info.mueblesDB[idFurnitureWon] as Mueble;
			if (mueble_data!=null) {
				// The shop id is 2000 plus the furniture code, so code 35 gives 2035. Premium
				// pieces take their price from the store product; others take precio.
				shopItem.shopId = 2000 + mueble_data.mueble;
				shopItem.name = mueble_data.nombre;
				shopItem.iconName = mueble_data.imagen;
				bool mueble_premium = mueble_data.isPremium();
				if (mueble_premium) {
					StoreKitUnity.Product mueble_product = StoreKitUnity.GetProductOfThisId(mueble_data.premium);
					shopItem.priceLocale = mueble_product.price;
					shopItem.value = mueble_product.productValue;
				} else {
					shopItem.value = mueble_data.precio;
				}
				shopItem.category = ShopItemCategories.Furniture;
			}
			// Se saca la notificación al borde y se coloca por el centro
			float new_z = notification_go.transform.localPosition.z + 1000f;
			Vector3 finalPos = notification_go.transform.localPosition;
			finalPos.z = new_z;
			notification_go.transform.localPosition = finalPos;
			yield return StartCoroutine(notification.ChangeMarketInfo(shopItem));
			notification.RepositionNotification(false);
			bool alreadyHas = false;
			// If the prize is already in the inventory, its unit count goes up by one; otherwise a
			// new entry with 1 unit is appended.
			for (int i = 0; i<info.muebles_inventario.Count; i++) {
				if ((info.muebles_inventario[i] as MuebleInv).mueble == idFurnitureWon) {
					(info.muebles_inventario[i] as MuebleInv).unidades++;
					alreadyHas=true;
					break;
				}
			}
			if (!alreadyHas) {
				MuebleInv tmpMueble = new MuebleInv();
				tmpMueble.mueble = idFurnitureWon;
				tmpMueble.unidades = 1;
				info.muebles_inventario.Add(tmpMueble);
			}

			// Time stays frozen until AcceptChallenge sets it back to 1.
			Time.timeScale = 0;
		}
    }
    /// <summary>
    /// On the first call it caches the radar material and radar_limite = Lupa world x scale × 0.4 /
    /// (2 × limit_w). `porcentage` runs from 0 to 100. For example, a limit of 0.02 at 50 gives a
    /// fade-out of 0.01 and a fade-in of 0.013.
    /// </summary>
    public void RadarMueble(float porcentage) {
    	if (!radar) {
			radar = transform.FindChild("Challenge/Header/Lupa/Radar").renderer.material;
			float mundo = 1f / ( (Camera.mainCamera.GetComponent(typeof(CamaraPlayer)) as CamaraPlayer).limit_w * 2f);
			radar_limite = transform.FindChild("Challenge/Header/Lupa").lossyScale.x * 0.4f * mundo;
    	}
		float radar_percentage = radar_limite * porcentage / 100;
		radar.SetFloat("_FadeInLimit", radar_percentage + 0.003f);
		radar.SetFloat("_FadeOutLimit", radar_percentage);
    }
    /// <summary>
    /// Accept handler for both the time-over and success popups. It unfreezes time, removes the
    /// popup, hides the challenge header and changes the music.
    /// </summary>
    public void AcceptChallenge() {
        Time.timeScale = 1;
        Destroy(GameObject.Find("ChallengeNotificationPopup"));
		LocalInfo.MutantSetActiveRecursively(transform.FindChild("Challenge").gameObject, false);
        StartCoroutine((GetComponent(typeof(FadeMusica)) as FadeMusica).CambiarMusica(1));
    }
    /// <summary>
    /// startTime is truncated to whole seconds, so the elapsed time counts up to one second extra
    /// and the displayed remainder can be that much shorter.
    /// </summary>
    public void ChallengeGo() {
    	challengeGo = true;
    	startTime = (int)Time.time;
    }
    public bool ObtenerChallenge() {
    	return challenge;
    }
    /// <summary>
    /// Floors are placed at y = 6.265625 × (floor - 1.25): floor 0 at -7.83203125, floor 1 at
    /// -1.56640625, floor 2 at 4.69921875. Floor 0 keeps "suelo" and drops both "par" and "inpar";
    /// higher floors drop "suelo" and keep "par" when even or "inpar" when odd.
    /// </summary>
    public IEnumerator nuevaHabitacion(int numHabitacion, int codPared) {
        Vector3 pos = new Vector3(0, 6.265625f*(numHabitacion-1.25f),-0.2f);
        GameObject habitacion = null;
        habitacion = Instantiate(Resources.Load("DulceHogar/Habitacion",typeof(GameObject)), pos, Quaternion.identity) as GameObject;
        if (numHabitacion == 0) {
            Destroy(habitacion.transform.FindChild("inpar").gameObject);
            Destroy(habitacion.transform.FindChild("par").gameObject);
        } else {
            Destroy(habitacion.transform.FindChild("suelo").gameObject);
            if (numHabitacion % 2 == 0)
                Destroy(habitacion.transform.FindChild("inpar").gameObject);
            else
                Destroy(habitacion.transform.FindChild("par").gameObject);
        }
        // Only the top floor (floor + 1 == casa.length) keeps its roof, which is handed to
        // homeMouse.
        if (numHabitacion + 1 != casa.length)
            Destroy(habitacion.transform.FindChild("tejado").gameObject);
        else
            homeMouse.setTejado(habitacion.transform.FindChild("tejado").gameObject);
        habitacion.name = "Habitacion " + numHabitacion;
        habitacion.transform.parent = habitaciones.transform;
        // Cambia el color y las texturas de la habitación
        GameObject pared = habitacion.transform.FindChild("pared/Pared").gameObject;
        // The texture request must finish before GetLastLoadedMueble is read; it is tiled with
        // repeat wrapping at 8 × 2.0859375.
        yield return StartCoroutine(info.RequestMueble(codPared, false));
        pared.renderer.material.mainTexture = (Texture)info.GetLastLoadedMueble();
        pared.renderer.material.mainTexture.wrapMode = TextureWrapMode.Repeat;
        pared.renderer.material.SetTextureScale("_MainTex",new Vector2(8, 2.0859375f));
        
        habitacion.transform.FindChild("pared/sueloUp").gameObject.renderer.material.SetColor("_Color",(info.paredes[codPared] as Pared).up);
        habitacion.transform.FindChild("pared/sueloDown").gameObject.renderer.material.SetColor("_Color", (info.paredes[codPared] as Pared).down);
        
        // Cullling por y
        Transform cam = Camera.main.transform;
        // A room stays active only when its vertical distance to the camera is within 2.1 ×
        // orthographicSize, for example 10.5 when the size is 5.
        float cull_dist = Camera.main.orthographicSize * 2.1f;
        if (Mathf.Abs(habitacion.transform.position.y-cam.position.y) <= cull_dist) {
			if (!habitacion.activeInHierarchy) LocalInfo.MutantSetActiveRecursively(habitacion, true);
        } else {
			if (habitacion.activeInHierarchy) LocalInfo.MutantSetActiveRecursively(habitacion, false);
        }
    }
    /// <summary>
    /// Builds one furniture object from muebles_casa[a]. Background pieces ("F") get a fixed 2 × 2
    /// × 1 scale and a unit solid box; others use their data scale. Every type letter except "O"
    /// makes the body kinematic. "O" is kinematic only when no active "Inventario" object can be
    /// found.
    /// </summary>
    public IEnumerator ponerMueble(int a) {
        GameObject tmp = Instantiate(muebleVacio) as GameObject;
        MueblePos mue = muebles_casa[a] as MueblePos;
        Mueble data_mueble = info.mueblesDB[mue.mueble] as Mueble;
        bool isFondo = (data_mueble.tipo=="F");
        tmp.transform.position = mue.pos;
        tmp.name = "Mueble" + a;
        if (!isFondo) {
        	tmp.transform.localScale = data_mueble.scale;
        } else {
        	tmp.transform.localScale = new Vector3(2,2,1);
        }
        GameObject caja = null;

        InfoMueble infomueble = tmp.GetComponent("InfoMueble") as InfoMueble;
        string tipo_mueble = (info.mueblesDB[mue.mueble] as Mueble).tipo;
        if (tipo_mueble == "S") { // Suelo
            infomueble.TipoMueble = TiposMueble.Suelo;
            (tmp.GetComponent(typeof(Rigidbody)) as Rigidbody).isKinematic = true;
        } else if (tipo_mueble == "T") { // Techo
            infomueble.TipoMueble = TiposMueble.Techo;
            (tmp.GetComponent(typeof(Rigidbody)) as Rigidbody).isKinematic = true;
        } else if (tipo_mueble == "O") { // Objetos
            infomueble.TipoMueble = TiposMueble.Objeto;
			(tmp.GetComponent(typeof(Rigidbody)) as Rigidbody).isKinematic = !GameObject.Find("Inventario");
        } else if (tipo_mueble == "P") { // Paredes
            infomueble.TipoMueble = TiposMueble.Pared;
            (tmp.GetComponent(typeof(Rigidbody)) as Rigidbody).isKinematic = true;
        } else if (tipo_mueble == "F") { // Fondos
            infomueble.TipoMueble = TiposMueble.Fondo;
            (tmp.GetComponent(typeof(Rigidbody)) as Rigidbody).isKinematic = true;
            caja = Instantiate(colisionBox) as GameObject;
            (caja.GetComponent(typeof(BoxCollider)) as BoxCollider).center = new Vector3(0,0,0);
            (caja.GetComponent(typeof(BoxCollider)) as BoxCollider).size = new Vector3(1,1,1);
            (caja.GetComponent(typeof(BoxCollider)) as BoxCollider).isTrigger = false;
            caja.name = "Box";
            caja.transform.position = tmp.transform.position;
            caja.transform.parent = tmp.transform;
            caja.transform.localScale = new Vector3(1,1,1);
        }
        infomueble.nombre = data_mueble.nombre;
        infomueble.idMueble = mue.mueble;
        infomueble.posMueble = a;

        // Comprueba si tiene colisiones extras
        for (int i=0; i < (data_mueble).numcol; ++i) {
            if ((info.mueblesDB[mue.mueble] as Mueble).colisiones[i].tipo == "B") {
                caja = Instantiate(colisionBox) as GameObject;
                (caja.GetComponent(typeof(BoxCollider)) as BoxCollider).center = data_mueble.colisiones[i].pos;
                (caja.GetComponent(typeof(BoxCollider)) as BoxCollider).size = data_mueble.colisiones[i].size;
                (caja.GetComponent(typeof(BoxCollider)) as BoxCollider).isTrigger = !data_mueble.colisiones[i].chkcol;
                caja.name = "Box";
                caja.transform.position = tmp.transform.position;
                caja.transform.parent = tmp.transform;
                caja.transform.localScale = new Vector3(1,1,1);
            } else if (data_mueble.colisiones[i].tipo == "C") {
                caja = Instantiate(colisionCapsule) as GameObject;
                (caja.GetComponent(typeof(CapsuleCollider)) as CapsuleCollider).center = data_mueble.colisiones[i].pos;
                (caja.GetComponent(typeof(CapsuleCollider)) as CapsuleCollider).radius = data_mueble.colisiones[i].radius;
                (caja.GetComponent(typeof(CapsuleCollider)) as CapsuleCollider).height = data_mueble.colisiones[i].height;
                (caja.GetComponent(typeof(CapsuleCollider)) as CapsuleCollider).direction = data_mueble.colisiones[i].direje;
                (caja.GetComponent(typeof(CapsuleCollider)) as CapsuleCollider).isTrigger = data_mueble.colisiones[i].chkcol;
                caja.name = "Capsule";
                caja.transform.position = tmp.transform.position;
                caja.transform.parent = tmp.transform;
                caja.transform.localScale = new Vector3(1,1,1);
            }
        }

        // The parent is chosen from mue.piso by the room named "Habitacion " plus that number.
        if (mue.piso < 0 && habitaciones.transform.FindChild("Habitacion " + mue.piso))
            tmp.transform.parent = mobiliario.transform;
        else
            tmp.transform.parent = habitaciones.transform.FindChild("Habitacion " + mue.piso);
        // Links the data entry to its scene object, and the public fields below expose the latest
        // piece to other components.
        mue.obj_mueble = tmp;

        ultimoMuebleGenerado = tmp;
        muebleGenerado = true;

        // Zini is read after parenting, so it is the local depth under the new parent. The piece
        // is parked at z = -555.5 until its texture arrives, then returned to Zini.
        float Zini = tmp.transform.localPosition.z;

        Vector3 hiddenPos = tmp.transform.localPosition;
        hiddenPos.z = -555.5f;
        tmp.transform.localPosition = hiddenPos;

		// The second argument is false only for background pieces.
		yield return StartCoroutine(info.RequestMueble(mue.mueble, !isFondo));
  
        // Skips the texture and depth restore if the object was destroyed during the request.
        if(tmp){
            tmp.renderer.material.mainTexture = (Texture)info.GetLastLoadedMueble();
            Vector3 restoredPos = tmp.transform.localPosition;
            restoredPos.z = Zini;
            tmp.transform.localPosition = restoredPos;
            // A piece whose room was culled inactive is deactivated as well, matching its room.
            if (tmp.transform.parent && !tmp.transform.parent.gameObject.activeInHierarchy) LocalInfo.MutantSetActiveRecursively(tmp, false);
        }
    }
}
