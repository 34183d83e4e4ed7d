/*
 * Drives the main menu scene of a racing game. One MonoBehaviour keeps every sub-menu as a named
 * child of its own transform and switches between them by name. Awake and Start choose the first
 * screen from flags on the shared LocalInfo object. Every later change goes through GoToMenu,
 * which clears the children with unActiveAllContent, creates or activates the target, records
 * current_menu and prev_menu, relays out with RepositionBasedOnResolution and may close the
 * loading screen. Back maps the active sub-menu to its parent, and Update runs music fades, the
 * back key, splash taps, the multiplayer countdown and the cheat gesture. startThisGame charges
 * hearts or coins and hands a level name to LocalInfo.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System;

/// <summary>
/// One component holds all menu navigation; its private fields are shared state between the
/// coroutines below and Update, so a coroutine started from one menu can change what Update does on
/// the next frame.
/// </summary>
[Serializable]

public class MainMenu : MonoBehaviour
{

	/// <summary>
	/// Scene names filled in a fixed order by ReadLevels.
	/// </summary>
	UnityScript.Lang.Array level_names = new UnityScript.Lang.Array();
	/// <summary>
	/// Material of the header label renderer, fetched in Start; GoToMenu and SetHeaderLabel swap
	/// its mainTexture, so neither may run before Start has set it.
	/// </summary>
	Material header_label;
	
	public Texture2D tut_icon_tex;
	/// <summary>
	/// Four icons per cup, in cup order; load_race_icons_tex replaces the whole array, filling
	/// locally stored cups from their asset bundles.
	/// </summary>
	public Texture2D[] race_icons_tex;
	public Texture2D[] infinite_icons_tex;
	public Texture2D[] difficulties_tex;
	public Texture2D[] stars_tex;	
	
	/// <summary>
	/// Seconds the device must stay tilted, or C held, on the welcome menu before the cheat panel
	/// opens.
	/// </summary>
	public float cheatWaitingTime;
	/// <summary>
	/// Multiplier applied to 9.81 to set the vertical gravity when the cheat panel opens; e.g. -2
	/// gives a gravity y of -19.62.
	/// </summary>
	public float cheatDownForce;


	/// <summary>
	/// Shared LocalInfo found in Awake; holds the user, cups, loading screen and the navigation
	/// flags read in Start.
	/// </summary>
	LocalInfo info;
	/// <summary>
	/// Scene object named multiplayerConnection carrying the Conexion component; findMultiplayer
	/// sets it together with bMultiplayer.
	/// </summary>
	GameObject multiplayer = null;
	bool bMultiplayer = false;
	/// <summary>
	/// Seconds the auto-start countdown runs from, built up by autoStart and coolddownStart; zero
	/// means no countdown is running.
	/// </summary>
	int autoStartIn = 0;
	/// <summary>
	/// Text object showing the countdown; null stops Update from counting, and autoStart treats
	/// null as no countdown shown yet.
	/// </summary>
	GameObject txt_cuentratras;
	/// <summary>
	/// Seconds elapsed since the countdown began, added to each frame in Update and reset together
	/// with autoStartIn.
	/// </summary>
	float timer = 0;
	/// <summary>
	/// Flags read in Update: fade the AudioSource volume up to 0.55 or down to zero, each clearing
	/// itself when its target is reached.
	/// </summary>
	bool musicaFadeIn;
	bool musicaFadeOut;
	
	public string apartadoFacebook = "Invite";
	
	/// <summary>
	/// Set when a press on the game splash starts outside any Button-tagged collider, so only a
	/// full tap, press and release both off buttons, leaves the splash.
	/// </summary>
	bool destroy_game_splash;
	
	/// <summary>
	/// Time.time at which the tilt or C key began on the welcome menu; zero when no gesture is in
	/// progress.
	/// </summary>
	float pantallaGirada=0;
	/// <summary>
	/// Keeps the cheat panel from being created more than once per held gesture.
	/// </summary>
	bool mostrarCheats = false;
	
	/// <summary>
	/// Prefabs cloned for the profile hint that GoToMenu adds to the welcome menu.
	/// </summary>
	public GameObject mini_notificacion;
	public GameObject mano;

	float bee_scape_time=-1;
	
	/// <summary>
	/// Header textures indexed by menu in GoToMenu; indexes 0 to 11 are used, so the array needs at
	/// least twelve entries. Awake swaps in localized versions.
	/// </summary>
	public Texture2D[] header_label_tex;
	
    /// <summary>
    /// current_menu is the name last passed to GoToMenu; prev_menu is the one before it, with both
    /// welcome pages recorded as Welcome.
    /// </summary>
    string prev_menu = "Welcome", current_menu = "Welcome";

    /// <summary>
    /// Prepares shared state before Start: ensures a LocalInfo object exists, prunes duplicate
    /// components, localizes header textures, mutes this menu's music and builds the level list.
    /// </summary>
    public void Awake()
    {
	
		#region Crear LocalInfo
		// Instantiates the LocalInfo prefab only when none is in the scene, and renames it so
		// later lookups by the plain name LocalInfo find it instead of missing it because of the
		// (Clone) suffix.
		if(!GameObject.Find("LocalInfo")){	
			var game_info = Instantiate(Resources.Load("LocalInfo")) as GameObject;
			game_info.name = "LocalInfo";
		}
		#endregion
		//Para que no tenga problemas locales
		info = FindObjectOfType(typeof(LocalInfo)) as LocalInfo;

      	// When more than one component of this type exists, destroys every one whose transform is
      	// not parented directly to LocalInfo, so only copies held under LocalInfo remain.
      	Kamcord[] kamcros = FindObjectsOfType(typeof(Kamcord)) as Kamcord[];

    	if (kamcros.Length > 1) { //the object that is the singleton is the only one that will have 2 
        	for (int a = kamcros.Length - 1; a >= 0; a--){
            	if (kamcros[a].transform.parent != info.transform)
                	Destroy(kamcros[a].gameObject);
        	}
    	}
		
		// For each header texture, loads a localized replacement named after it with the language
		// suffix; e.g. with idioma es and a texture named hdr the path is Localization/es/hdr_es.
		// Textures without a replacement stay as assigned.
		for(int i=0;i<header_label_tex.Length;i++)
			if(Resources.Load("Localization/"+info.idioma+"/"+header_label_tex[i].name+"_"+info.idioma))
				header_label_tex[i] = Resources.Load("Localization/"+info.idioma+"/"+header_label_tex[i].name+"_"+info.idioma, typeof(Texture2D)) as Texture2D;
		
        // Starts silent; Start sets musicaFadeIn and Update raises the volume once no loading
        // screen is up.
        this.GetComponent<AudioSource>().audio.volume=0;

        if (GameObject.Find("Musica Fondo(Clone)"))
            Destroy(GameObject.Find("Musica Fondo(Clone)")); //destruimos la canción que se crea en la carga de nivel

		ReadLevels();	
	
    }

    // Use this for initialization
    public IEnumerator Start()
    {
		// Start always clears infinite mode first and re-sets it only on the infinite-menu path
		// below.
		info.infinite_mode = false;
					
        musicaFadeIn = true;
        info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo; //Que no lo borre si se recarga
		
		// Runs up to its first yield now and finishes loading the icons over later frames.
		StartCoroutine(load_race_icons_tex());
		
		// The header label material is taken once here and reused by every menu switch to change
		// the header text image.
		header_label = transform.FindChild("mainmenu_header").transform.FindChild("mainmenu_header_label").renderer.material;

		// With espera false the coroutine has no yield, so StartCoroutine sets multiplayer and
		// bMultiplayer before the next lines read them.
		StartCoroutine(findMultiplayer(false));

		Transform mutant_splash = transform.FindChild("mainmenu_mutantsplash");
		// Chooses the first screen in priority order: an open multiplayer connection, the
		// infinite-menu flag, a return from a cup, the welcome flag, else the game splash. Every
		// path but the last removes the splash picture straight away.
		if(bMultiplayer){
			if(mutant_splash)
                Destroy(mutant_splash.gameObject);		
			yield return Resources.UnloadUnusedAssets();
			// The connection's typeGame picks the VIP or open tournament screen; afterwards the
			// connection is told to join the next game.
			if(((Conexion)multiplayer.GetComponent("Conexion")).typeGame == "VIP"){
				info.setDestiniLoad(TiposPantallas.MenuMultiplayerVIP);
				StartCoroutine(GoToMenu("MultiplayerTournamentVip"));
			}else{
				info.setDestiniLoad(TiposPantallas.MenuMultiplayerOpen);
				StartCoroutine(GoToMenu("MultiplayerTournamentOpen"));
			}
			((Conexion)multiplayer.GetComponent("Conexion")).enviar("/PARTIDA"); //Entramos en la siguiente partida
		}else if(Convert.ToBoolean(info.bOpenInfiniteMenu)){
			if(mutant_splash)
                Destroy(mutant_splash.gameObject);
			yield return Resources.UnloadUnusedAssets();
			info.setDestiniLoad(TiposPantallas.MenuPrincipal);
			// Cleared so a later run of Start does not reopen the infinite menu.
			info.bOpenInfiniteMenu = false;
			info.infinite_mode = true;
			StartCoroutine(GoToMenu("InfiniteMode"));
		}else if(Convert.ToBoolean(info.bComingFromCup)){
			if(mutant_splash)
                Destroy(mutant_splash.gameObject);		
			yield return Resources.UnloadUnusedAssets();
			info.setDestiniLoad(TiposPantallas.MenuSingleplayerStartRace);
			// A last_race_selected of 0 sends the player to cup selection instead of straight to
			// the start-race screen.
			if(info.usuario.last_race_selected == 0)
				StartCoroutine(GoToMenu("SingleCupSelect"));
			else
				StartCoroutine(GoToMenu("StartRace"));
		}else if(Convert.ToBoolean(info.bOpenWelcomeMenu)){
			if(mutant_splash)
                Destroy(mutant_splash.gameObject);
			yield return Resources.UnloadUnusedAssets();
			info.setDestiniLoad(TiposPantallas.MenuPrincipal);
			StartCoroutine(GoToMenu("Welcome"));
		}else{
			// Default path: hide all content except the background, show the splash picture for
			// 1.25 seconds, run the loading transition and only then move to GameSplash.
			StartCoroutine(unActiveAllContent());
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("bg_main").gameObject,true);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_mutantsplash").gameObject,true);
			yield return new WaitForSeconds(.25f); //Bien dado hasta que el mutant_splash esta activado
			yield return new WaitForSeconds(1f); //Esperamos un poquico para que se lea
			info.setDestiniLoad(TiposPantallas.MenuPrincipal);
			yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty,false,true)); //expecifico que sea por transicion
			if(mutant_splash)
				Destroy(mutant_splash.gameObject);			
			yield return Resources.UnloadUnusedAssets();
			StartCoroutine(GoToMenu("GameSplash"));
				
		}
		// Cleared on every path, so the cup-return branch runs only for the first Start after the
		// flag is set.
		info.bComingFromCup = false;
    }
	
	/// <summary>
	/// Plays the intro movie full screen with the given background colour, turning to landscape for
	/// playback and back to portrait after it, then waits half a second.
	/// </summary>
	public IEnumerator PlayIntroVideo(Color bg_color) {
				
		string moviePath = "file://" + Application.persistentDataPath + "!/assets/"; //Path android
		//por ahora pongo el del proyecto 
		moviePath += "jetbee_intro.3gp";

		moviePath = "jetbee_intro.3gp";
		moviePath = "http://media-host.example/jb_webservices/asset_bundles/videos/jetbee_intro.3gp";
		
		Screen.orientation = ScreenOrientation.LandscapeRight;
		
		Handheld.PlayFullScreenMovie (moviePath, bg_color, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.Fill);
		
		Screen.orientation = ScreenOrientation.Portrait;
		
		yield return new WaitForSeconds(.5f); //esperamos que le de tiempo de seleccionar la carga async
	}
	
	/// <summary>
	/// Fits the menu to the camera: pins the legal notice and the header to the bottom and top of
	/// the orthographic view, stretches the header, marquee and info bars to the full width
	/// limit_w*2, and shrinks their children by the same factor. Each part is skipped when it is
	/// not found.
	/// </summary>
	public void RepositionBasedOnResolution(){
		
		CamaraMenu cfg_cam = (CamaraMenu)Camera.mainCamera.GetComponent(typeof(CamaraMenu));
		
		Transform poner_aqui;
		
		poner_aqui = transform.FindChild("mainmenu_gamesplash/mm_startscreen_legal_notice"); //puede que ni este
		if(poner_aqui){
			
			// Orthographic size is half the view height, so with size 5 the notice is placed at y
			// -4.75, just above the bottom edge.
			float bottom = -Camera.mainCamera.orthographicSize+0.25f;
			Vector3 pos = poner_aqui.position;	pos.y = bottom; poner_aqui.position =  pos;
		}

		poner_aqui = transform.FindChild("mainmenu_header");
		if(poner_aqui){
			
			// Puts the header's top edge on the top of the view: centre equals menu y plus half
			// the view height minus half the header height.
			float top = transform.position.y + Camera.mainCamera.orthographicSize - poner_aqui.lossyScale.y*.5f;
			Vector3 pos = poner_aqui.position;	pos.y = top; poner_aqui.position =  pos;
			
			// Stretching the parent by new over original scales every child too; dividing each
			// child's x scale by that ratio undoes it. E.g. original 2 and limit_w 3 give 6, ratio
			// 3, so a child at 1.5 becomes 0.5 and keeps its world width.
			float escala_original = poner_aqui.localScale.x;
			float escala_que_quiero = cfg_cam.limit_w*2;
			Vector3 new_scale = poner_aqui.localScale;  new_scale.x = escala_que_quiero; poner_aqui.localScale = new_scale;
			
			foreach(Transform child in poner_aqui.transform){
				// Active children are switched off and back on around the rescale; inactive ones
				// are rescaled without being activated.
				if(child.gameObject.activeInHierarchy){
					LocalInfo.MutantSetActiveRecursively(child.gameObject,false);
					child.localScale = new Vector3(child.localScale.x/(poner_aqui.localScale.x/escala_original),child.localScale.y,child.localScale.z);
					LocalInfo.MutantSetActiveRecursively(child.gameObject,true);
				}else{
					child.localScale = new Vector3(child.localScale.x/(poner_aqui.localScale.x/escala_original),child.localScale.y,child.localScale.z);
				}
			}
			
			
		}
		
		poner_aqui = transform.FindChild("mainmenu_infopanel");
		
		
			
		// The info panel is only moved when the marquee exists, because its position is derived
		// from the marquee's.
		Transform marquee = transform.FindChild("mainmenu_marquee");		
		if(marquee && poner_aqui){			
			
			// The marquee's bottom edge sits on the bottom of the view, and the info panel is
			// stacked right above it: its centre is the marquee centre plus half the marquee
			// height plus half the panel height.
			float bottom = transform.position.y - Camera.mainCamera.orthographicSize + marquee.lossyScale.y*.5f;
			Vector3 pos = marquee.position;	pos.y = bottom; marquee.position =  pos;
			
			float escala_original = marquee.localScale.x;
			float escala_que_quiero = cfg_cam.limit_w*2;
			Vector3 new_scale = marquee.localScale;  new_scale.x = escala_que_quiero; marquee.localScale = new_scale;
			
			foreach(Transform child in marquee.transform)
				child.localScale = new Vector3(child.localScale.x/(marquee.localScale.x/escala_original),child.localScale.y,child.localScale.z);
			
			float top = marquee.position.y + marquee.lossyScale.y*.5f + poner_aqui.lossyScale.y*.5f;
			Vector3 pos2 = poner_aqui.position;	pos2.y = top; poner_aqui.position =  pos2;
			
		}

		// The three info bars are only stretched to full width with the same child correction,
		// never moved.
		marquee = transform.FindChild("mainmenu_modeConecting/info_bar");
		if(marquee){
			
			float escala_original = marquee.localScale.x;
			float escala_que_quiero = cfg_cam.limit_w*2;
			Vector3 new_scale = marquee.localScale;  new_scale.x = escala_que_quiero; marquee.localScale = new_scale;
			
			foreach(Transform child in marquee.transform)
				child.localScale = new Vector3(child.localScale.x/(marquee.localScale.x/escala_original),child.localScale.y,child.localScale.z);
			
		}

		marquee = transform.FindChild("mainmenu_modeTournament/info_bar");
		if(marquee){
			
			float escala_original = marquee.localScale.x;
			float escala_que_quiero = cfg_cam.limit_w*2;
			Vector3 new_scale = marquee.localScale;  new_scale.x = escala_que_quiero; marquee.localScale = new_scale;
			
			foreach(Transform child in marquee.transform)
				child.localScale = new Vector3(child.localScale.x/(marquee.localScale.x/escala_original),child.localScale.y,child.localScale.z);
			
		}

		marquee = transform.FindChild("mainmenu_sp_startrace/info_bar");
		if(marquee){
			
			float escala_original = marquee.localScale.x;
			float escala_que_quiero = cfg_cam.limit_w*2;
			Vector3 new_scale = marquee.localScale;  new_scale.x = escala_que_quiero; marquee.localScale = new_scale;
			
			foreach(Transform child in marquee.transform)
				child.localScale = new Vector3(child.localScale.x/(marquee.localScale.x/escala_original),child.localScale.y,child.localScale.z);
			
		}
		
		
	}
	
	/// <summary>
	/// Lets a caller wait for the fade-out: sets the flag and yields frame by frame until Update
	/// clears it at a volume of 0.01 or less.
	/// </summary>
	public IEnumerator StopMusic(){
		musicaFadeOut = true;
		while(musicaFadeOut) //esperamos que pare la musica
			yield return null;
	}
	
	// Update is called once per frame
	public void Update(){
		
		// Volume moves by Time.deltaTime per frame, so a fade from 0 to 0.55 takes about 0.55
		// seconds; the fade-in waits while LocalInfo shows a loading screen.
		if(musicaFadeIn && !info.loading_screen){
			this.GetComponent<AudioSource>().audio.volume = Mathf.MoveTowards(this.GetComponent<AudioSource>().audio.volume,.55f,Time.deltaTime);
			if(this.GetComponent<AudioSource>().audio.volume == .55f) musicaFadeIn = false;
		}
		if(musicaFadeOut){
			this.GetComponent<AudioSource>().audio.volume = Mathf.MoveTowards(this.GetComponent<AudioSource>().audio.volume,0,Time.deltaTime);
			// Fade-out ends at 0.01 or below rather than at exact zero.
			if(this.GetComponent<AudioSource>().audio.volume <= 0.01f) musicaFadeOut = false;
		}
		
		// The back key calls Back only on the welcome menu with no bee-of-the-week child, no
		// active cheat panel and no NotificationPopup on screen.
		if(Input.GetKeyDown(KeyCode.Escape)){ //boton atras
			if(transform.FindChild("mainmenu_welcome") && transform.FindChild("mainmenu_welcome").gameObject.activeInHierarchy && !transform.FindChild("mainmenu_beeoftheweek"))
				if(!transform.FindChild("mainmenu_cheatpanel") || !transform.FindChild("mainmenu_cheatpanel").gameObject.activeInHierarchy)
					if(!(NotificationPopup)FindObjectOfType(typeof(NotificationPopup))) //solo podemos volver atras cuando no hay ninguna notificaciom en panlla
						StartCoroutine(Back());
		
		}
		
		// On the game splash a tap anywhere except a Button-tagged collider opens the welcome
		// menu; the press and the release must both miss buttons.
		if(current_menu == "GameSplash" && (Input.touchCount > 0 || Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)))
		{
			Ray ray = new Ray();
			RaycastHit hit = new RaycastHit();				
			
			// The ray comes from the single touch or, failing that, from the mouse while its
			// button is held.
			if(Input.touchCount == 1) ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
			else if(Input.GetMouseButton(0)) ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				
			if(((Input.touchCount==1) && (Input.GetTouch(0).phase == TouchPhase.Began)) || Input.GetMouseButtonDown(0)){
				if(!(Physics.Raycast(ray, out hit) && hit.collider && hit.collider.gameObject.CompareTag("Button")))
					destroy_game_splash = true;
			}
			
			if(destroy_game_splash){	
				if(((Input.touchCount==1) && (Input.GetTouch(0).phase == TouchPhase.Ended)) || Input.GetMouseButtonUp(0)){
					if(!(Physics.Raycast(ray, out hit) && hit.collider && hit.collider.gameObject.CompareTag("Button")))
						StartCoroutine(MostrarWelcome());							
				}
			}

		}else{
			// Leaving the splash clears the pending tap so it cannot carry over to a later visit.
			destroy_game_splash = false;
		}
		
		// Multiplayer countdown: shown value is autoStartIn minus the whole seconds elapsed. E.g.
		// autoStartIn 30 and timer 12.7 give 30 - 12 = 18 on the label.
		if(bMultiplayer && txt_cuentratras && autoStartIn > 0){
			timer += Time.deltaTime;
			int countdown = (int) (autoStartIn-Mathf.Floor(timer%60));
				
			// Falls back to the English text when TextManager has no translation.
			string texto = TextManager.GetText("Race will start automatically in: ");
			if(!string.IsNullOrEmpty(texto))
				((TextMesh)txt_cuentratras.GetComponent(typeof(TextMesh))).text = texto+" "+countdown; 
			else
				((TextMesh)txt_cuentratras.GetComponent(typeof(TextMesh))).text = "Race will start automatically in: "+countdown; 
			
			// At zero, starts the race from the start-race screen, or clicks the tournament accept
			// button when that screen and its button are active; both wait while a LoadingScreen
			// hangs under the main camera.
			if(countdown == 0){
				if(transform.FindChild("mainmenu_sp_startrace") && transform.FindChild("mainmenu_sp_startrace").gameObject.activeInHierarchy && !Camera.main.transform.FindChild("LoadingScreen")){
					// Cleared before starting so later frames stop counting and startThisGame runs
					// only once.
					txt_cuentratras = null;
					StartCoroutine(startThisGame());			
				}else if(transform.FindChild("mainmenu_modeTournament") && transform.FindChild("mainmenu_modeTournament").gameObject.activeInHierarchy && !Camera.main.transform.FindChild("LoadingScreen")){
					MenuMultiStartGame boton_boton_empezar = (MenuMultiStartGame)transform.FindChild("mainmenu_modeTournament/bt_acept_multiplayer").GetComponent(typeof(MenuMultiStartGame));
					if(boton_boton_empezar.gameObject.activeInHierarchy)
						boton_boton_empezar.click();
				}
			}
		}
        // Cheat gesture: on the welcome menu with no cheat panel yet, tilting so acceleration.y
        // exceeds 0.2, or holding C, for longer than cheatWaitingTime seconds creates the panel
        // once, changes gravity and logs an analytics event. Letting go resets the start time and
        // the once flag.
        if(transform.FindChild("mainmenu_welcome") && transform.FindChild("mainmenu_welcome").gameObject.activeInHierarchy && !transform.FindChild("mainmenu_beeoftheweek")){
            if((Input.acceleration.y > 0.2f || Input.GetKey(KeyCode.C)) && !transform.FindChild("mainmenu_cheatpanel")){
				if(pantallaGirada==0) pantallaGirada = Time.time;
				else if(Time.time-pantallaGirada > cheatWaitingTime){
					if(!mostrarCheats){
						mostrarCheats = true;
						GameObject new_menu2 = (GameObject) Instantiate(Resources.Load("MainMenu/mainmenu_cheatpanel", typeof(GameObject)));
						new_menu2.name = "mainmenu_cheatpanel"; new_menu2.transform.parent = transform;
						// E.g. cheatDownForce 0.5 gives a gravity y of 4.905; only the y component
						// is replaced.
						float value = 9.81f*cheatDownForce;
						Vector3 gravity = Physics.gravity; gravity.y = value; Physics.gravity = gravity;
						FlurryUnityPlugin.LogEvent("Activate Cheat Panel");
					}
				}
			}else{
				pantallaGirada = 0;
				mostrarCheats = false;					
			}
		}
	}

	
	/// <summary>
	/// Ignored while a loading screen is up, so repeated taps during the transition do nothing.
	/// </summary>
	public IEnumerator MostrarWelcome(){
		if(info.loading_screen) yield break;
		info.ReproducirSonido(1); //Sonido acceso menu welcome
		info.setDestiniLoad(TiposPantallas.MenuPrincipal);
		yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty,false,true)); //expecifico que sea por transicion
		yield return StartCoroutine(GoToMenu("Welcome"));
	}
	
	/// <summary>
	/// Looks up the connection object by name and sets bMultiplayer from whether it exists. espera
	/// true waits one frame first, which lets a Destroy issued just before take effect, since Unity
	/// destroys objects at the end of the frame.
	/// </summary>
	public IEnumerator findMultiplayer(bool espera){
		if(espera) yield return null;
		
		if(GameObject.Find("multiplayerConnection")){
			multiplayer = GameObject.Find("multiplayerConnection");
			bMultiplayer = true;
		}else{
			multiplayer = null;
			bMultiplayer = false;
		}
	}
	
	/// <summary>
	/// Checks and charges the cost of one race, then starts it, with the start button disabled
	/// meanwhile. Without a heart and with no market popup up, cancelPlay opens the purchase offer.
	/// In multiplayer an open market popup gets ten seconds; if it stays or hearts are still short,
	/// the player leaves the game and goes Back once the popup closes. VIP games also take 100
	/// coins. On success one heart is taken and the chosen race's level loads.
	/// </summary>
	public IEnumerator startThisGame(){
		bool start = true;
		
		((Button)GameObject.Find("bt_start").GetComponent("Button")).enabled = false;
		
		if(!info.usuario.HasEnoughHearts(1) && !GameObject.Find("MarketNotificationPopup")){
			cancelPlay();
			start = false;
			((Button)GameObject.Find("bt_start").GetComponent("Button")).enabled = true;
			yield return null;
		}
		
		// Cup and race indexes come from the server's selection in multiplayer and from the user's
		// last choice otherwise.
		int start_cup, start_race;

		if(bMultiplayer){
			Conexion multi_conexion = null;
			multi_conexion = (Conexion)multiplayer.GetComponent(typeof(Conexion));
			if(GameObject.Find("MarketNotificationPopup")){
				yield return new WaitForSeconds(10);
				if(GameObject.Find("MarketNotificationPopup") || !info.usuario.HasEnoughHearts(1)){
					((Button)GameObject.Find("bt_start").GetComponent("Button")).enabled = false;
					start = false;					
					string peticion = "/SALIR";					
					peticion += "#GAME"; 					
					multi_conexion.enviar(peticion);
					
					// Polls every half second so Back runs only after the market popup has been
					// closed.
					while (GameObject.Find("MarketNotificationPopup"))
						yield return new WaitForSeconds(.5f); //No entra a la carrera hasta que se haya cerrado la notificacion
					
					StartCoroutine(Back());
				}else start = true;
			}
			
			
			if(multi_conexion.typeGame == "VIP"){
				if(start){
					// VIP entry fee is 100 coins; with 99 or fewer the purchase offer opens and
					// the race does not start.
					if(info.usuario.coins < 100){
						cancelPlay();
						start = false;
					}else{
						info.usuario.coins -= 100; //restamos 100 coins por correr en el mutijugador
						info.usuario.guardar = "OK";
						// The 100 coins are both deducted from the balance and reported as spent.
						info.usuario.UpdateCoinsSpent(100);
					}
				}
			}
			start_cup = multi_conexion.multi_cup_selected;
			start_race = multi_conexion.multi_race_selected;
		}else{
			start_cup = info.usuario.last_cup_selected;
			start_race = info.usuario.last_race_selected;
		}
		
		if(start){
			// One heart is consumed only after every check above passed.
			info.usuario.AddHearts(-1);
			info.setDestiniLoad(TiposPantallas.GamePlay);
			// The level name comes from info.jetbee_cups indexed by cup, then by race within that
			// cup.
			StartCoroutine(StartGame(info.jetbee_cups[start_cup].races[start_race].level_name));
		}
	}
	
	/// <summary>
	/// Infinite mode ignores the requested level and always sets Nivel-Infinito; the name is left
	/// in LocalInfo and the loading screen coroutine is awaited.
	/// </summary>
	public IEnumerator StartGame(string level){	
	
		if(info.infinite_mode)
			info.level_should_load = "Nivel-Infinito";
		else
			info.level_should_load = level;
	
		yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty,false,false));
	}
	/// <summary>
	/// Rebuilds the scene-name list from scratch, so repeated calls never duplicate entries: the
	/// menu, the home scene, the tutorial, then cups 1 to 5 with races 1 to 4 each, 23 names in
	/// all.
	/// </summary>
	public void ReadLevels()
	{
		
		//Importamos los niveles que tenemos para poder mostrar su info y tiempo record solo.
		level_names.Clear();
		
		level_names.Add("Menu Principal");  
		level_names.Add("DulceHogar"); 
		level_names.Add("Nivel-Tutorial"); 
		level_names.Add("Nivel-1-1"); 
		level_names.Add("Nivel-1-2"); 
		level_names.Add("Nivel-1-3"); 
		level_names.Add("Nivel-1-4"); 
		level_names.Add("Nivel-2-1"); 
		level_names.Add("Nivel-2-2"); 
		level_names.Add("Nivel-2-3"); 
		level_names.Add("Nivel-2-4"); 
		level_names.Add("Nivel-3-1"); 
		level_names.Add("Nivel-3-2"); 
		level_names.Add("Nivel-3-3"); 
		level_names.Add("Nivel-3-4"); 
		level_names.Add("Nivel-4-1"); 
		level_names.Add("Nivel-4-2"); 
		level_names.Add("Nivel-4-3"); 
		level_names.Add("Nivel-4-4"); 
		level_names.Add("Nivel-5-1"); 
		level_names.Add("Nivel-5-2"); 
		level_names.Add("Nivel-5-3"); 
		level_names.Add("Nivel-5-4"); 
	}
	
	/// <summary>
	/// Rebuilds the list after every scene load.
	/// </summary>
	public void OnLevelWasLoaded(int level){
		ReadLevels();
	}
	
	public void SetHeaderLabel(Texture2D new_label){
		header_label.mainTexture = new_label;
	}
	
	/// <summary>
	/// Maps the active screen to the one above it. Checks run in order and the first match wins, so
	/// an open NotificationPopup is closed before any navigation. Most branches set the LocalInfo
	/// destination, await the loading transition and then call GoToMenu; leaving multiplayer
	/// screens also tells the connection to exit, or ends and destroys it.
	/// </summary>
	public IEnumerator Back(){
	
            
        if(GameObject.Find("NotificationPopup(Clone)")){ //Approach de forzar a un estado de tratar la notificación existente
			Destroy(GameObject.Find("NotificationPopup(Clone)"));

		}else if(transform.FindChild("mainmenu_welcome") && transform.FindChild("mainmenu_welcome").gameObject.activeInHierarchy){
			// Page 0 sitting at x 0 means the first welcome page is showing, so back saves
			// everything and quits; from the other page it scrolls to page 0.
			if(transform.FindChild("mainmenu_welcome/page_0").position.x == 0){					
				Debug.Log("Cerramos la aplicación");
				info.GuardarTodo();
				Application.Quit();
			}else
				StartCoroutine(GoToMenu("Welcome_Page_0"));
		}else if(transform.FindChild("mainmenu_modeselect") && transform.FindChild("mainmenu_modeselect").gameObject.activeInHierarchy){
			info.setDestiniLoad(TiposPantallas.MenuPrincipal);
			yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty));
			StartCoroutine(GoToMenu("Welcome"));
		}else if(transform.FindChild("mainmenu_sp_cupinfo") && transform.FindChild("mainmenu_sp_cupinfo").gameObject.activeInHierarchy){
			LocalInfo.MutantSetActiveRecursively(GameObject.Find("Menu Principal").transform.FindChild("mainmenu_sp_cupinfo").gameObject,false);
		}else if(transform.FindChild("mainmenu_sp_cupselect") && transform.FindChild("mainmenu_sp_cupselect").gameObject.activeInHierarchy){
		
			// A best_time of zero or less for the first race of the first cup means it was never
			// finished, so back goes to mode selection; otherwise to bee selection.
			if(info.jetbee_cups[0].races[0].best_time <= 0){  // solo vuelvo a la seleccion de modo si no he terminado la primera carrera.
				info.setDestiniLoad(TiposPantallas.MenuPrincipal);
				yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty));
				StartCoroutine(GoToMenu("ModeSelect"));
			}else{
				info.setDestiniLoad(TiposPantallas.MenuSingleplayer);
				yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty,false,false));
				StartCoroutine(GoToMenu("BeeSelection"));
			}
		}else if(transform.FindChild("mainmenu_sp_startrace") && transform.FindChild("mainmenu_sp_startrace").gameObject.activeInHierarchy){
			if(bMultiplayer){
				info.setDestiniLoad(TiposPantallas.MenuMultiplayer);
				yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty));
				((Conexion)multiplayer.GetComponent("Conexion")).exitGame();
				StartCoroutine(GoToMenu("MultiplayerChooseType"));
			}else{
				info.setDestiniLoad(TiposPantallas.MenuSingleplayer);
				yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty,false,false));
				info.setDestiniLoad(TiposPantallas.MenuSingleplayer);
				StartCoroutine(GoToMenu("SingleCupSelect"));
			}
		}else if(transform.FindChild("mainmenu_fleamarket") && transform.FindChild("mainmenu_fleamarket").gameObject.activeInHierarchy){
			info.setDestiniLoad(TiposPantallas.MenuPrincipal);
			yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty,false,false));
			StartCoroutine(GoToMenu("Welcome"));
		}else if(transform.FindChild("mainmenu_modeMulti") && transform.FindChild("mainmenu_modeMulti").gameObject.activeInHierarchy){
		
	
			// Ends the stream and destroys the connection, then rechecks after one frame so
			// bMultiplayer turns false once the Destroy has taken effect.
			yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty));
			
			((Conexion)multiplayer.GetComponent("Conexion")).EndStream();	
			Destroy(multiplayer);
			StartCoroutine(findMultiplayer(true));
			
			info.setDestiniLoad(TiposPantallas.MenuPrincipal);
			StartCoroutine(GoToMenu("ModeSelect"));
		}else if(transform.FindChild("mainmenu_modeConecting") && transform.FindChild("mainmenu_modeConecting").gameObject.activeInHierarchy){
			if(multiplayer)
				Destroy(multiplayer);
			StartCoroutine(findMultiplayer(true));
			info.setDestiniLoad(TiposPantallas.MenuPrincipal);
			StartCoroutine(GoToMenu("ModeSelect"));
		}else if(transform.FindChild("mainmenu_modeTournament") && transform.FindChild("mainmenu_modeTournament").gameObject.activeInHierarchy){
			yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty));
			((Conexion)multiplayer.GetComponent("Conexion")).exitGame();
			// Clears the countdown so Update stops counting after leaving the tournament.
			txt_cuentratras = null;
			autoStartIn = 0;
			timer = 0;
			info.setDestiniLoad(TiposPantallas.MenuMultiplayer);
			StartCoroutine(GoToMenu("MultiplayerChooseType"));
		}else if(transform.FindChild("mainmenu_modeMultiFriends") && transform.FindChild("mainmenu_modeMultiFriends").gameObject.activeInHierarchy){
			yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty));
			info.setDestiniLoad(TiposPantallas.MenuMultiplayer);
			StartCoroutine(GoToMenu("MultiplayerChooseType"));
		}else if(transform.FindChild("mainmenu_cinema") && transform.FindChild("mainmenu_cinema").gameObject.activeInHierarchy){
			if(multiplayer){
				info.setDestiniLoad(TiposPantallas.MenuMultiplayer);
				yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty));
				StartCoroutine(GoToMenu("MultiplayerChooseType"));
			}else{
				info.setDestiniLoad(TiposPantallas.MenuPrincipal);
				yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty));
				StartCoroutine(GoToMenu("Welcome"));
			}
		}else if(transform.FindChild("mainmenu_vending") && transform.FindChild("mainmenu_vending").gameObject.activeInHierarchy){
			info.setDestiniLoad(TiposPantallas.MenuPrincipal);
			yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty));
			StartCoroutine(GoToMenu("Welcome"));
		}else if(transform.FindChild("mainmenu_beeprofile") && transform.FindChild("mainmenu_beeprofile").gameObject.activeInHierarchy){
			// Ignored while the profile keyboard is open. From the main profile view it saves the
			// user and returns to prev_menu, resending the login when connected; from a sub-view
			// it switches back to view 0.
			if(!MenuBeeProfileButtons.IsKeyboardOpened()){
				if(transform.FindChild("mainmenu_beeprofile/profile_main_img") && transform.FindChild("mainmenu_beeprofile/profile_main_img").gameObject.activeInHierarchy){
					yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty,false,false));

					info.GuardarUsuario();
					if(multiplayer){
						info.setDestiniLoad(TiposPantallas.MenuMultiplayer);
						((Conexion)multiplayer.GetComponent("Conexion")).lanzar_login(); //Volvemos a mandar el login
					}else			
						info.setDestiniLoad(TiposPantallas.MenuPrincipal);
					StartCoroutine(GoToMenu(prev_menu));
				}else{
					StartCoroutine(((MainMenuBeeProfile)transform.GetComponentInChildren(typeof(MainMenuBeeProfile))).ChangeWindow(0));
				}
			}
		}else if(transform.FindChild("mainmenu_facebook_friends") && transform.FindChild("mainmenu_facebook_friends").gameObject.activeInHierarchy){
			if(multiplayer){
				info.setDestiniLoad(TiposPantallas.MenuMultiplayer);
				yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty));
				StartCoroutine(GoToMenu("MultiplayerChooseType"));
			}else{
				info.setDestiniLoad(TiposPantallas.MenuPrincipal);
				yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty));
				StartCoroutine(GoToMenu("Welcome"));
			}
		}else if(transform.FindChild("mainmenu_beeselect") && transform.FindChild("mainmenu_beeselect").gameObject.activeInHierarchy){
			info.setDestiniLoad(TiposPantallas.MenuPrincipal);
			yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty));
			info.infinite_mode = false;
			StartCoroutine(GoToMenu("ModeSelect"));
			
		}
		
	}
	
	public string GetCurrentMenu(){
		return current_menu;
	}
	
	/// <summary>
	/// Central menu switch. Except for the two welcome pages it resets the header colour and awaits
	/// unActiveAllContent, whose asset unload spans frames, so destroyed menus are gone before a
	/// case below finds or instantiates them by name. Each case shows the shared panels it needs,
	/// sets the header texture and creates its menu from Resources when missing. The loading screen
	/// is closed at the end only while wait_more_load stays false.
	/// </summary>
	public IEnumerator GoToMenu(string menu_name){

		bool wait_more_load = false;
		
	
		if(menu_name != "Welcome_Page_0" && menu_name != "Welcome_Page_1"){ //son las dos paginas pertenecientes a mainmenu_welcome que no queremos volver a crear, solo movernos entre ellas			
			transform.FindChild("mainmenu_header").gameObject.renderer.material.SetColor("_Color", new Color(0.21568627450980392156862745098039f,0.87058823529411764705882352941176f,0.99607843137254901960784313725490f));
			yield return StartCoroutine(unActiveAllContent());
		}		

		switch (menu_name)
		{
			case "GameSplash":{
				// Menus created from prefabs are renamed without the (Clone) suffix so FindChild
				// and unActiveAllContent find them by plain name.
				if(!transform.FindChild("mainmenu_gamesplash")){
					GameObject new_menu = Instantiate(Resources.Load("MainMenu/mainmenu_gamesplash")) as GameObject;
					new_menu.name = "mainmenu_gamesplash";
					new_menu.transform.parent = transform; //Lo añadimos a la parte de main menu
				}
				
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_gamesplash").gameObject,true);
				
				GameObject facebook_loguin = transform.FindChild("mainmenu_gamesplash/mm_startscreen_FB").gameObject;
				LocalInfo.MutantSetActiveRecursively(facebook_loguin,false);
				// Login block: destroyed when the detected country is CHN and use_weibo is off;
				// shown with only the matching button when no session is valid; otherwise left
				// hidden.
				bool is_china = info.usuario.detectedCountry == "CHN";
				if(is_china && !FacebookUnityPlugin.use_weibo)
					Destroy(facebook_loguin);
				else if(!FacebookUnityPlugin.FacebookIsSessionValid()){
					if(FacebookUnityPlugin.use_weibo)
						Destroy(facebook_loguin.transform.FindChild("mm_startscreen_FB_bt").gameObject);
					else
						Destroy(facebook_loguin.transform.FindChild("mm_startscreen_weibo_bt").gameObject);
					LocalInfo.MutantSetActiveRecursively(facebook_loguin,true);
				}
			} break;
			
			case "Welcome": {
                musicaFadeIn = true; //Cuando llegamos al menu Welcome hacemos visible la marquesina y el menu		
                LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_infopanel").gameObject,true);
                LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_marquee").gameObject,true);
				
				if(transform.FindChild("mainmenu_infopanel/bg_cardpanel/NewGift(Clone)"))
					Destroy(transform.FindChild("mainmenu_infopanel/bg_cardpanel/NewGift(Clone)").gameObject);
				
				// New-gift badge appears when the mail gift was never viewed, use_weibo is off and
				// num_ejecuciones is at least five; any old badge is destroyed first so at most
				// one exists.
				if(info && info.usuario.HasAlreadyVisited(FirstVisit.MailViewGift)==0 && !FacebookUnityPlugin.use_weibo && info.num_ejecuciones >= 5){
					GameObject newAlert = Instantiate(Resources.Load("NewGift")) as GameObject;
					newAlert.transform.parent= transform.FindChild("mainmenu_infopanel/bg_cardpanel");
					newAlert.transform.localPosition = new Vector3(-0.35f,0.4f,-1);
				}
				
				// The welcome menu is a separate scene loaded additively, then found by name and
				// reparented under this menu.
				if(!transform.FindChild("mainmenu_welcome")) { //Permito que carge aunque este mal ubicado
					yield return Application.LoadLevelAdditiveAsync("mainmenu_welcome");
                    GameObject new_menu = GameObject.Find("mainmenu_welcome");
					new_menu.transform.parent = transform; //Lo añadimos a la parte de main menu
				}
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_welcome").gameObject,true);

				// The profile hint is added once the first race has a best time and the profile
				// tutorial was never visited; unActiveAllContent destroys it by name on the next
				// menu change.
				if(info.usuario.HasAlreadyVisited(FirstVisit.TutoProfile)==0 && info.jetbee_cups[0].races[0].best_time > 0){ //Ya hemos terminado la primera carrera
							
					GameObject notificacion = (GameObject) Instantiate(mini_notificacion);
					GameObject mano_profile = (GameObject) Instantiate(mano);
					
					Destroy(notificacion.transform.FindChild("Flecha").gameObject);
					((ManoTutorial)(mano_profile.GetComponent(typeof(ManoTutorial)))).enabled = false;
					((Animacion)(mano_profile.GetComponent(typeof(Animacion)))).unaVez = false;
					((Animacion)(mano_profile.GetComponent(typeof(Animacion)))).CambiarAnimacion(0,1);
					
					notificacion.name = "Mini Notificacion Profile";  mano_profile.name = "Mano";
					
					notificacion.transform.parent = transform.FindChild("mainmenu_infopanel");
					mano_profile.transform.parent = notificacion.transform;
					
					float y_scale = notificacion.transform.parent.localScale.y;
					float x_scale = notificacion.transform.parent.localScale.x;
					
					// Dividing by the parent scale keeps the offset fixed in world units; e.g. a
					// parent x scale of 2 turns 2.3 into 1.15.
					notificacion.transform.localPosition = new Vector3(2.3f/x_scale,3.85f/y_scale,-.2f);
					
					mano_profile.transform.localPosition = new Vector3(-3.33f,-1f,-.2f);
					int rotation = 250; Quaternion rot = mano_profile.transform.localRotation; Vector3 euler = rot.eulerAngles; euler.z = rotation; rot.eulerAngles = euler; mano_profile.transform.localRotation = rot;
					mano_profile.transform.localScale = new Vector3(-2.8125f, 3.703125f, 1f);
					
					string text1 = TextManager.GetText("Touch here to");
					string text2 = TextManager.GetText("enter your");
					string text3 = TextManager.GetText("profile and edit");	
					string text4 = TextManager.GetText("your bee.");
						
					
					// Each line falls back to English text when TextManager returns nothing.
					if(!string.IsNullOrEmpty(text1))
						((TextMesh)notificacion.transform.FindChild("Caja Texto").transform.FindChild("Linea 1").GetComponent(typeof(TextMesh))).text = text1;
					else
						((TextMesh)notificacion.transform.FindChild("Caja Texto").transform.FindChild("Linea 1").GetComponent(typeof(TextMesh))).text = "Touch here to.";
					
					if(!string.IsNullOrEmpty(text2))
						((TextMesh)notificacion.transform.FindChild("Caja Texto").transform.FindChild("Linea 2").GetComponent(typeof(TextMesh))).text = text2;
					else
						((TextMesh)notificacion.transform.FindChild("Caja Texto").transform.FindChild("Linea 2").GetComponent(typeof(TextMesh))).text = "enter to your";
					
					if(!string.IsNullOrEmpty(text3))
						((TextMesh)notificacion.transform.FindChild("Caja Texto").transform.FindChild("Linea 3").GetComponent(typeof(TextMesh))).text = text3;
					else
						((TextMesh)notificacion.transform.FindChild("Caja Texto").transform.FindChild("Linea 3").GetComponent(typeof(TextMesh))).text = "profile and edit";
						
					if(!string.IsNullOrEmpty(text4))
						((TextMesh)notificacion.transform.FindChild("Caja Texto").transform.FindChild("Linea 4").GetComponent(typeof(TextMesh))).text = text4;
					else
						((TextMesh)notificacion.transform.FindChild("Caja Texto").transform.FindChild("Linea 4").GetComponent(typeof(TextMesh))).text = "your bee.";	
				}
				
				// wait_more_load keeps the loading screen open here instead of closing it at the
				// end of GoToMenu.
				wait_more_load = true;
			} break;
			
			// Only scrolls the existing welcome strip; these two pages skip the content clearing
			// at the top.
			case "Welcome_Page_0": {				
                wait_more_load = true;
                ((MenuScrollStrip)transform.FindChild("mainmenu_welcome").GetComponent(typeof(MenuScrollStrip))).GoTo(0,false);
			} break;
			case "Welcome_Page_1": {
                wait_more_load = true;
				((MenuScrollStrip)transform.FindChild("mainmenu_welcome").GetComponent(typeof(MenuScrollStrip))).GoTo(1,false);
			} break;
			
			case "ModeSelect": {
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_infopanel").gameObject,true);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_marquee").gameObject,true);
		
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header").gameObject,true);
                LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header/bt_home").gameObject, false);
				// Header index 0 belongs to mode selection; the other cases use 1 to 11.
				header_label.mainTexture = header_label_tex[0];

                LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_modeselect").gameObject,true);
				
			} break;
			
			case "SingleCupSelect": {
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_infopanel").gameObject,false);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_marquee").gameObject,true);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header").gameObject,true);
				header_label.mainTexture = header_label_tex[1];

				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_sp_cupselect").gameObject,true);
                wait_more_load = true;
				
			} break;
			
			case "BeeSelection": {
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_infopanel").gameObject,false);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_marquee").gameObject,true);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header").gameObject,true);
				header_label.mainTexture = header_label_tex[11];
                wait_more_load = true;
				if(!transform.FindChild("mainmenu_beeselect")){
					GameObject new_menu = Instantiate(Resources.Load("MainMenu/mainmenu_beeselect")) as GameObject;
					new_menu.name = "mainmenu_beeselect";
					new_menu.transform.parent = transform; //Lo añadimos a la parte de main menu
				}
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_beeselect").gameObject,true);
				
			} break;
			
			case "InfiniteMode": {
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_infopanel").gameObject,false);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_marquee").gameObject,true);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header").gameObject,true);
				header_label.mainTexture = header_label_tex[10];
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_sp_cupselect").gameObject,true);
				
				if(info.usuario.HasAlreadyVisited(FirstVisit.InfiniteMode) == 0)
					info.usuario.SetVisited(FirstVisit.InfiniteMode);
				
                wait_more_load = true;
				
			} break;
			
			case "StartRace": {
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_marquee").gameObject,true);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header").gameObject,true);
				
				transform.FindChild("mainmenu_header").gameObject.renderer.material.SetColor("_Color", new Color(0.56470588235294117647058823529412f,0.48235294117647058823529411764706f,0.36078431372549019607843137254902f));
				
				header_label.mainTexture = header_label_tex[2];
				
				if(!transform.FindChild("mainmenu_sp_startrace")){
					GameObject new_menu = Instantiate(Resources.Load("MainMenu/mainmenu_sp_startrace")) as GameObject;
					new_menu.name = "mainmenu_sp_startrace";
					new_menu.transform.parent = transform; //Lo añadimos a la parte de main menu
				}
				
				
				// The accept button found under MenuCamera is moved into the cup select menu and
				// hidden so it does not show over the start-race screen.
				GameObject cup_select_but =  GameObject.Find("MenuCamera/bt_accept");
				if(cup_select_but){ //lo metemos en el otro menu 
					cup_select_but.transform.parent = transform.FindChild("mainmenu_sp_cupselect");
					LocalInfo.MutantSetActiveRecursively(cup_select_but,false);
				}
				
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_sp_startrace").gameObject,true);
				
				
				// Sets up the multiplayer countdown, or hides the info bar and coin cost in single
				// player.
				autoStart();
                wait_more_load = true;
			} break;
			
			case "MultiplayerConecting": {
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header").gameObject,true);
				header_label.mainTexture = header_label_tex[3];
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_marquee").gameObject,true);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_modeConecting").gameObject,true);
				
				// Waits until the bee sheet uses the player's body, then plays the round animation
				// at 0.09 seconds per frame.
				AnimacionSheet bee_sheet = (AnimacionSheet)transform.FindChild("mainmenu_modeConecting/bee_round").gameObject.GetComponent(typeof(AnimacionSheet));
				yield return StartCoroutine(bee_sheet.SetBeeSheet(info.usuario.custom_body));
				bee_sheet.SetAnimation("bee_round_");
				bee_sheet.timeFrame = .09f;
				
			} break;
			
			case "MultiplayerChooseType": {
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header").gameObject,true);
				header_label.mainTexture = header_label_tex[3];
				// Stops any countdown left from a previous game.
				autoStartIn = 0;
				timer = 0;
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_marquee").gameObject,true);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_modeMulti").gameObject,true);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_infopanel").gameObject,true);
				
				// First-visit explanation popup, shown once and then marked visited.
				if(info.usuario.HasAlreadyVisited(FirstVisit.Multiplayer) == 0){
					NotificationPopup new_popup = (GameObject.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
					new_popup.gameObject.name = "FirstVisitNotificationPopup";
					new_popup.ChangeHeader("n_header_welcome",1);
					new_popup.ChangeImage("n_illust_yayo");
					new_popup.AddButton("m_btext_accept", () => Destroy(GameObject.Find("FirstVisitNotificationPopup")), 0, false);
					new_popup.AddTextLine("Crud buckets boy!");
					new_popup.AddTextLine("This is the funnest game mode,");						
					new_popup.AddTextLine("choose VIP mode only if you want");
					new_popup.AddTextLine("to bet some beechips and earn");
					new_popup.AddTextLine("more if you win the race.");						
					new_popup.RepositionNotification(false);							
					info.usuario.SetVisited(FirstVisit.Multiplayer);
				}
			} break;
			
			case "MultiplayerTournamentOpen": {
				autoStartIn = 0;
				timer = 0;
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header").gameObject,true);
				header_label.mainTexture = header_label_tex[4];
				
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_modeTournament").gameObject,true);								
			} break;
			
			case "MultiplayerTournamentVip": {
				autoStartIn = 0;
				timer = 0;
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header").gameObject,true);
				header_label.mainTexture = header_label_tex[5];
				
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_modeTournament").gameObject,true);
			} break;
			
			case "MultiplayerTournamentFriends": {
				autoStartIn = 0;
				timer = 0;
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header").gameObject,true);
				header_label.mainTexture = header_label_tex[3];
				
				if(!transform.FindChild("mainmenu_modeMultiFriends")){
					GameObject new_menu = Instantiate(Resources.Load("MainMenu/mainmenu_modeMultiFriends")) as GameObject;
					new_menu.name = "mainmenu_modeMultiFriends";
					new_menu.transform.parent = transform; //Lo añadimos a la parte de main menu
				}
				
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_modeMultiFriends").gameObject,true);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_marquee").gameObject,true);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_infopanel").gameObject,true);
                wait_more_load = true;
			} break;
			
			case "FleaMarket": {
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header").gameObject,true);
                LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header/bt_home").gameObject, false);
				
				transform.FindChild("mainmenu_header").gameObject.renderer.material.SetColor("_Color", new Color(0.56470588235294117647058823529412f,0.48235294117647058823529411764706f,0.36078431372549019607843137254902f));
				
				header_label.mainTexture = header_label_tex[6];
				
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_infopanel").gameObject,true);
                LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_marquee").gameObject, true);
				
				if(transform.FindChild("mainmenu_infopanel/bg_cardpanel/NewGift(Clone)"))
					Destroy(transform.FindChild("mainmenu_infopanel/bg_cardpanel/NewGift(Clone)").gameObject);
				
				if(info && info.usuario.HasAlreadyVisited(FirstVisit.MailViewGift)==0 && info.num_ejecuciones >= 5){
					GameObject newGift = Instantiate(Resources.Load("NewGift")) as GameObject;
					newGift.transform.parent= transform.FindChild("mainmenu_infopanel/bg_cardpanel");
					newGift.transform.localPosition = new Vector3(-0.35f,0.4f,-1);
				}
				
				if(!transform.FindChild("mainmenu_fleamarket")){
					GameObject new_menu = Instantiate(Resources.Load("MainMenu/mainmenu_fleamarket")) as GameObject;
					new_menu.name = "mainmenu_fleamarket";
					new_menu.transform.parent = transform;
				}
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_fleamarket").gameObject,true);
				
                wait_more_load = true;
			} break;
			case "VendingMachine": {
				// Fades out the menu music before the vending machine; the Cinema case does the
				// same.
				musicaFadeOut = true;
			
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header").gameObject,true);
                LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header/bt_home").gameObject, false);
				header_label.mainTexture = header_label_tex[7];
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_marquee").gameObject,true);
				
				if(!transform.FindChild("mainmenu_vending")){
					GameObject new_menu = Instantiate(Resources.Load("MainMenu/mainmenu_vending")) as GameObject;
					new_menu.name = "mainmenu_vending";
					new_menu.transform.parent = transform;
				}
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_vending").gameObject,true);
                wait_more_load = true;
			} break;

			case "Cinema": {
				musicaFadeOut = true;
				if(!transform.FindChild("mainmenu_cinema")){
					GameObject new_menu = Instantiate(Resources.Load("MainMenu/mainmenu_cinema")) as GameObject;
					new_menu.name = "mainmenu_cinema";
					new_menu.transform.parent = transform;
				}
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_cinema").gameObject,true);
                wait_more_load = true;
			} break;
			
			case "BeeProfile": {
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_infopanel").gameObject,true);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_marquee").gameObject,true);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header").gameObject,true);
				
				if(transform.FindChild("mainmenu_infopanel/bg_cardpanel/NewGift(Clone)"))
					Destroy(transform.FindChild("mainmenu_infopanel/bg_cardpanel/NewGift(Clone)").gameObject);
				
				
				header_label.mainTexture = header_label_tex[8];
				
				if(!transform.FindChild("mainmenu_beeprofile")){
					GameObject new_menu = Instantiate(Resources.Load("MainMenu/mainmenu_beeprofile")) as GameObject;
					new_menu.name = "mainmenu_beeprofile";
					new_menu.transform.parent = transform;
				}
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_beeprofile").gameObject,true);
                wait_more_load = true;
			} break;
			
			case "FacebookFirends": {
				transform.FindChild("mainmenu_header").gameObject.renderer.material.SetColor("_Color", new Color(0.56470588235294117647058823529412f,0.48235294117647058823529411764706f,0.36078431372549019607843137254902f));
				
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_marquee").gameObject,true);
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header").gameObject,true);
                LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_header/bt_home").gameObject, false);
				header_label.mainTexture = header_label_tex[9];
				if(!transform.FindChild("mainmenu_facebook_friends")){
					GameObject new_menu = Instantiate(Resources.Load("MainMenu/mainmenu_facebook_friends")) as GameObject;
					new_menu.name = "mainmenu_facebook_friends";
					new_menu.transform.parent = transform;
				}
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_facebook_friends").gameObject,true);
			} break;
			
		}

        // prev_menu feeds the profile's back action; welcome sub-pages are stored as Welcome.
        prev_menu = (current_menu != "Welcome_Page_0" && current_menu != "Welcome_Page_1") ? current_menu : "Welcome"; //set in any case so as to account for sub menus (all but first page of Welcome)
		current_menu = menu_name;
        // A pending grats_facebook reward is shown once on reaching Welcome and then cleared.
        if (current_menu == "Welcome" && info.grats_facebook)
        {
            StartCoroutine(info.gratsFacebook());
            info.grats_facebook = false;
        }
		
		// Relayout after every switch because newly created menus bring their own header and bars
		// at prefab scale.
		RepositionBasedOnResolution();
		
		if(!wait_more_load)
			yield return StartCoroutine(info.loadingScreen(string.Empty,"Blanco"));
		
	}
	
	/// <summary>
	/// Clears the menu for the next screen: destroys the profile hint, deactivates every direct
	/// child except bg_main, and destroys the menus that GoToMenu creates on demand so they are
	/// rebuilt fresh. Shared panels such as the header, marquee and info panel are only
	/// deactivated. A forced garbage collection followed by UnloadUnusedAssets frees what the
	/// destroyed menus held, and the coroutine ends when the unload finishes.
	/// </summary>
	public IEnumerator unActiveAllContent(){
		Destroy(GameObject.Find("Mini Notificacion Profile"));
		foreach(Transform child in transform){ //Desactivamos todos los hijos del main menu
			if(child.name != "bg_main"){
				LocalInfo.MutantSetActiveRecursively(child.gameObject,false);
			}	
		}
		
		if(transform.FindChild("mainmenu_welcome")) Destroy(transform.FindChild("mainmenu_welcome").gameObject);
        if (transform.FindChild("mainmenu_sp_startrace")) Destroy(transform.FindChild("mainmenu_sp_startrace").gameObject);
        if (transform.FindChild("mainmenu_fleamarket")) Destroy(transform.FindChild("mainmenu_fleamarket").gameObject);
        if (transform.FindChild("mainmenu_vending")) Destroy(transform.FindChild("mainmenu_vending").gameObject);
        if (transform.FindChild("mainmenu_cinema")) Destroy(transform.FindChild("mainmenu_cinema").gameObject);
        if (transform.FindChild("mainmenu_beeprofile")) Destroy(transform.FindChild("mainmenu_beeprofile").gameObject);
        if (transform.FindChild("mainmenu_facebook_friends")) Destroy(transform.FindChild("mainmenu_facebook_friends").gameObject);
		if (transform.FindChild("mainmenu_gamesplash")) Destroy(transform.FindChild("mainmenu_gamesplash").gameObject);
		if (transform.FindChild("mainmenu_beeselect")) Destroy(transform.FindChild("mainmenu_beeselect").gameObject);

		if(transform.FindChild("mainmenu_beeoftheweek")) Destroy(transform.FindChild("mainmenu_beeoftheweek").gameObject);
		
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
	    yield return Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Opens the purchase offer through the start-race screen's FleaMarketExpress, so
	/// mainmenu_sp_startrace must exist when this is called.
	/// </summary>
	public void cancelPlay(){
		MenuFleaMarket flea = (MenuFleaMarket)transform.FindChild("mainmenu_sp_startrace/FleaMarketExpress").GetComponent(typeof(MenuFleaMarket));
		flea.ForceNewNotify();
		StartCoroutine(flea.ConfirmPurchase(0));
	}
	
	/// <summary>
	/// Adds 1000 hearts and closes the popup named MoreHeartsNotificationPopup.
	/// </summary>
	public void AcceptMoreHearts(){
		info.usuario.AddHearts(1000);
		CancelMoreHearts();
	}
	public void CancelMoreHearts(){
		Destroy(GameObject.Find("MoreHeartsNotificationPopup"));
	}
	
	/// <summary>
	/// In multiplayer, adds the connection's entry time to autoStartIn: TE_entrar_compra when a VIP
	/// game finds fewer than 100 coins, after a warning popup, TE_entrar otherwise, and TE_entrar
	/// once more when no countdown text was set. E.g. TE_entrar 15 with no text gives 30. It then
	/// points the countdown at the start-race info bar. Single player hides the bar and the coin
	/// cost.
	/// </summary>
	public void autoStart(){
		if(bMultiplayer){
			if(info.usuario.coins < 100  &&  ((Conexion)multiplayer.GetComponent("Conexion")).typeGame == "VIP"){
				
				NotificationPopup new_popup = (GameObject.Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
				new_popup.gameObject.name = "NotificationPopup";
				new_popup.ChangeHeader("n_header_attention",1);
				new_popup.ChangeImage("n_illust_sad");
				new_popup.AddButton("m_btext_accept", () => Destroy(GameObject.Find("NotificationPopup")), 0, false);
				new_popup.AddTextLine("you don't have enough credit, you");
				new_popup.AddTextLine("can buy more at the FleaMarket EXPRESS");
				new_popup.RepositionNotification(false);
				
				autoStartIn = (int)(autoStartIn + ((Conexion)multiplayer.GetComponent(typeof(Conexion))).TE_entrar_compra);
			}else{
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_sp_startrace/coste_coins").gameObject,false);
				autoStartIn = (int)(autoStartIn + ((Conexion)multiplayer.GetComponent(typeof(Conexion))).TE_entrar);
			}
			
			if(!txt_cuentratras) //Si al cancelar seguimos en en el mismo menu
				autoStartIn = (int)(autoStartIn + ((Conexion)multiplayer.GetComponent(typeof(Conexion))).TE_entrar);
			
			txt_cuentratras = transform.FindChild("mainmenu_sp_startrace/info_bar/Waiting for more bees...").gameObject;			
			
			// The coin cost is shown only for VIP games.
			if(((Conexion)multiplayer.GetComponent("Conexion")).typeGame == "VIP")
				LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_sp_startrace/coste_coins").gameObject,true);
		}else{
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_sp_startrace/info_bar").gameObject,false);
			LocalInfo.MutantSetActiveRecursively(transform.FindChild("mainmenu_sp_startrace/coste_coins").gameObject,false);
		}
	}
	
	/// <summary>
	/// Starts the tournament countdown at TE_empezar seconds, only while the tournament screen is
	/// active and no countdown is running.
	/// </summary>
	public void coolddownStart(){
		if(transform.FindChild("mainmenu_modeTournament").gameObject.activeInHierarchy && autoStartIn == 0){
				txt_cuentratras = transform.FindChild("mainmenu_modeTournament/info_bar/Waiting for more bees...").gameObject;
				autoStartIn = (int)(autoStartIn + ((Conexion)multiplayer.GetComponent(typeof(Conexion))).TE_empezar);
		}
	}
	
	/// <summary>
	/// Builds the race icon array, four per cup, taking built-in textures for cups kept in the
	/// build and loading circuit images from asset bundles for cups stored locally.
	/// </summary>
	public IEnumerator load_race_icons_tex(){
				
		// E.g. six cups give (6-1)*4 = 20 slots; the loop steps by four, so cup_id runs from 1 to
		// 5 and cup 0 is left out.
		int num_races = (info.jetbee_cups.Length-1)*4; //4 carreras por copa, menos el tutorial
		Texture2D[] temp_tex = new Texture2D[num_races];
		Texture2D temp_circuit = null;

		int cup_id;
		
		for(int i=0;i<num_races;i=i+4){
				
			cup_id = i/4 + 1;
			
			// Cups not stored locally keep the built-in icons when the inspector array reaches
			// that slot; local cups load m_cup_circuit-1 to m_cup_circuit-4 from their bundle.
			if(race_icons_tex.Length > i && !info.IsCupInLocal(cup_id)){
				temp_tex[i+0] = race_icons_tex[i+0];
				temp_tex[i+1] = race_icons_tex[i+1];
				temp_tex[i+2] = race_icons_tex[i+2];
				temp_tex[i+3] = race_icons_tex[i+3];
			}else if(info.IsCupInLocal(cup_id)){
				// Prefers the downloaded bundle under persistentDataPath for the current
				// folder_version, falling back to bundle bytes embedded in Resources.
				string asset_location = Application.persistentDataPath+"/asset_bundles/Niveles/"+info.folder_version+"/Cup-"+cup_id+".unity3d";					
				AssetBundle myLoadedAssetBundle = null;
				
				if(File.Exists(asset_location)){

					WWW bundleJB = new WWW("file:///"+asset_location);
					yield return bundleJB;
					myLoadedAssetBundle = bundleJB.assetBundle;
				}else{
					TextAsset unit3d;
					unit3d = (TextAsset)Resources.Load("levelsAndroid/Cup-"+cup_id+"_bundle", typeof(TextAsset));
					if(unit3d){
						AssetBundleCreateRequest www = AssetBundle.CreateFromMemory(unit3d.bytes);
						yield return www;
						myLoadedAssetBundle = www.assetBundle;
					}				
				}
				
				temp_tex[i+0] = (Texture2D) myLoadedAssetBundle.Load("m_cup_circuit-1",typeof(Texture2D));
				temp_tex[i+1] = (Texture2D) myLoadedAssetBundle.Load("m_cup_circuit-2",typeof(Texture2D));
				temp_tex[i+2] = (Texture2D) myLoadedAssetBundle.Load("m_cup_circuit-3",typeof(Texture2D));
				temp_tex[i+3] = (Texture2D) myLoadedAssetBundle.Load("m_cup_circuit-4",typeof(Texture2D));
				
				// Unload(false) frees the bundle but keeps the textures already loaded from it.
				myLoadedAssetBundle.Unload(false);
			}
			// Unused assets are released after each cup rather than once at the end.
			yield return Resources.UnloadUnusedAssets();
		}
		// The field is replaced only after all cups finish, so readers see either the old array or
		// the complete new one.
		race_icons_tex = temp_tex;
	}
}
