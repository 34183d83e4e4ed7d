/*
 * Runs a loading screen that covers the switch from one scene to another. It parks itself in front
 * of the main camera, fades a curtain in, shows an animated bee and an info bar, then fades the
 * curtain out. Start launches CleanAndWait, which waits for that curtain to go inactive and for
 * the LocalInfo DLC counters to match. It then tears down the old scene and loads
 * info.level_should_load, either from the build or from an asset bundle on disk. OnLevelWasLoaded
 * re-anchors the screen in the new scene. Other code must call InitWithFade before Update runs,
 * because Update reads the phrase list that InitWithFade fills, and EndWithFade fades out and
 * destroys the object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;

[Serializable]
public class LoadingScreen : MonoBehaviour
{
	/// <summary>
	/// Shared LocalInfo found by object name in Start or InitWithFade; supplies the destination
	/// screen, the level to load and the DLCpendientes/DLCinstalados counters that gate loading and
	/// drive the percentage.
	/// </summary>
	private LocalInfo info;

	/// <summary>
	/// Base text of the info bar; Update strips its trailing dots before appending infobar_points.
	/// </summary>
	private string infobar_text;

	/// <summary>
	/// Animated dots, cycling "." -&gt; ".." -&gt; "..." every 0.75 real seconds in Update.
	/// </summary>
	private string infobar_points;

	/// <summary>
	/// Fade curtain instance. Its active state also acts as a signal: CleanAndWait holds until it
	/// is inactive, and TryToShowInterstitial stops waiting and skips the ad once it is active
	/// again.
	/// </summary>
	private GameObject cortinilla;

	/// <summary>
	/// Set in Start when a "multiplayerConnection" object exists, or through setBMultiplayer; when
	/// true, EndWithFade leaves never-sleep mode on.
	/// </summary>
	private bool bMultiplayer;

	/// <summary>
	/// Bundle loaded by CleanAndWait when the level is not streamable from the build;
	/// DoCleanUpAfterLevelLoaded unloads it with false, so objects already instantiated from it
	/// stay.
	/// </summary>
	private AssetBundle asset;

	/// <summary>
	/// Each group maps screen types to phrase keys; InitWithFade uses element 0 as the fallback, so
	/// the array needs at least one entry.
	/// </summary>
	public GrupoPantalla[] agrupacionPantallas;

	/// <summary>
	/// Read by Update to add the progress of the download in flight to the percentage; nothing in
	/// this class assigns it.
	/// </summary>
	[NonSerialized]
	public static WWW current_www;

	/// <summary>
	/// Phrase keys for the current destination, chosen once in InitWithFade.
	/// </summary>
	private string[] frases;

	/// <summary>
	/// Orthographic size at Awake; AdaptScreenToNewSize scales against it.
	/// </summary>
	private float prev_size;

	private Transform loading_panel;

	/// <summary>
	/// Indices of phrases already shown. It is cleared as soon as its length reaches frases.Length,
	/// so it always holds fewer entries than there are phrases and the probing loop in Update can
	/// always find a free index.
	/// </summary>
	public UnityScript.Lang.Array frasesUsadas = new UnityScript.Lang.Array();

	/// <summary>
	/// When true, InitWithFade stops after the first fade, so the panel is never shown, and
	/// EndWithFade skips its own first fade.
	/// </summary>
	public bool bDoQuick;

	private float last_infobar_change;

	/// <summary>
	/// Seconds each info-bar message stays up; the constructor defaults it to 1.5.
	/// </summary>
	public float dlc_message_duration;

	/// <summary>
	/// Real time of the last message switch; InitWithFade resets it to 0, so the first Update
	/// switches right away.
	/// </summary>
	private float last_dlc_change;

	private int current_dlc_frase;

	/// <summary>
	/// Download percentage; Update only ever raises it.
	/// </summary>
	public float dlc_pct;

	/// <summary>
	/// Count of message switches. While downloads are pending, even counts show the download notice
	/// and odd counts show a phrase.
	/// </summary>
	private int numero_frases_mostradas;

	public LoadingScreen()
	{
		this.dlc_message_duration = 1.5f;
	}

	/// <summary>
	/// Builds the screen hidden: text, bar width, camera parenting and a hidden curtain.
	/// InitWithFade is what makes it visible.
	/// </summary>
	public virtual void Awake()
	{
		// TextManager lookup with the key itself as fallback when no translation comes back; the
		// same pattern recurs in Update.
		this.infobar_text = TextManager.GetText("Loading.");
		if(string.IsNullOrEmpty(this.infobar_text))
			this.infobar_text = "Loading.";
		this.infobar_points = "...";
		this.ResizeInfoBar();
		// Zeroes local x and y and sets z to -1, one axis per line, so the screen sits just in
		// front of the camera.
		this.transform.parent = Camera.main.transform;
		this.transform.localPosition = new Vector3(0, this.transform.localPosition.y, this.transform.localPosition.z);
		this.transform.localPosition = new Vector3(this.transform.localPosition.x, 0, this.transform.localPosition.z);
		this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, -1f);
		this.cortinilla = (GameObject)Instantiate(Resources.Load("Cortinillas/Cortinilla_Fade_Color"));
		this.cortinilla.transform.parent = this.transform;
		// The curtain goes at local (0,0,-0.01), slightly in front of the panel.
		this.cortinilla.transform.localPosition = new Vector3(0, this.cortinilla.transform.localPosition.y, this.cortinilla.transform.localPosition.z);
		this.cortinilla.transform.localPosition = new Vector3(this.cortinilla.transform.localPosition.x, 0, this.cortinilla.transform.localPosition.z);
		this.cortinilla.transform.localPosition = new Vector3(this.cortinilla.transform.localPosition.x, this.cortinilla.transform.localPosition.y, -0.01f);
		LocalInfo.MutantSetActiveRecursively(this.cortinilla, false);
		this.cortinilla.name = "Cortinilla";
		// The "loading" panel (bee, bar, clouds) stays off until InitWithFade has covered the
		// screen.
		LocalInfo.MutantSetActiveRecursively(this.transform.FindChild("loading").gameObject, false);
		this.prev_size = Camera.main.orthographicSize;
		this.loading_panel = this.transform.FindChild("loading");
		this.gameObject.name = "LoadingScreen";
	}

	public virtual void Start()
	{
        // Looks up LocalInfo only if it is not already set and the object exists.
        if (!info && GameObject.Find("LocalInfo"))
            info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
        if((bool)((UnityEngine.Object)GameObject.Find("multiplayerConnection")))
			this.bMultiplayer = true;
		// Any object named "audio" is switched off for the whole load.
		if((bool)((UnityEngine.Object)GameObject.Find("audio")))
			LocalInfo.MutantSetActiveRecursively(GameObject.Find("audio"), false);
		// Starts at once, but CleanAndWait idles until the curtain is inactive again and every
		// pending DLC is installed.
		StartCoroutine(this.CleanAndWait());
	}

	/// <summary>
	/// Loads the user's custom body sheet onto the spinning bee at 0.09 s per frame, then yields
	/// every frame until the material has a main texture, so the caller resumes only once the bee
	/// can render.
	/// </summary>
	public virtual IEnumerator InitBee()
	{
		GameObject load_bee = ((GameObject)this.transform.FindChild("loading/bee_round").gameObject);
		AnimacionSheet anim_sheet = (AnimacionSheet)load_bee.GetComponent(typeof(AnimacionSheet));
		anim_sheet.timeFrame = 0.09f;
		yield return this.StartCoroutine(anim_sheet.SetBeeSheet(this.info.usuario.custom_body));
		anim_sheet.SetAnimation("bee_round_");
		while(!(bool)((UnityEngine.Object)load_bee.renderer.material.mainTexture))
		{
			yield return null;
		}
	}

	public virtual IEnumerator InitWithFade(string nuevoColor)
	{
		if((bool)(UnityEngine.Object)this.info == false && (bool)(UnityEngine.Object)GameObject.Find("LocalInfo"))
			this.info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		// Nested search: the first group whose gruposPantalla contains the destination supplies
		// the phrases, and the inner break plus the frases null check end both loops.
		for (int i = 0; i < this.agrupacionPantallas.Length;)
		{
			for (int j = 0; j < this.agrupacionPantallas[i].gruposPantalla.Length;)
			{
				if(this.agrupacionPantallas[i].gruposPantalla[j] == this.info.getDestiniLoad())
				{
					this.frases = this.agrupacionPantallas[i].frasesGrupo;
					break;
				}
				j++;
			}
			if(this.frases != null)
				break;
			i++;
		}
		if(this.frases == null)
			this.frases = this.agrupacionPantallas[0].frasesGrupo;
		this.last_dlc_change = 0;
		// The int overload of Random.Range excludes the maximum, so with 5 phrases this picks
		// 0..4; the Floor changes nothing.
		this.current_dlc_frase = (int)Mathf.Floor((float)UnityEngine.Random.Range(0, this.frases.Length));
		this.frasesUsadas.Push(this.current_dlc_frase);
		// With a single phrase the list is cleared right after the push, so that phrase can
		// repeat.
		if(this.frasesUsadas.length >= this.frases.Length)
			this.frasesUsadas.Clear();
		this.dlc_pct = 0;
		LocalInfo.MutantSetActiveRecursively(this.cortinilla, true);
		// The panel is switched on between this FadeTo(..., true) and the FadeTo(..., false)
		// below, so it appears while the curtain is up.
		yield return this.StartCoroutine(this.cortinilla.GetComponent<Cortinilla_Fade_Color>().FadeTo(nuevoColor, true));
		if(this.bDoQuick)
			yield break;
		// Keeps the device awake during the load; EndWithFade turns this off except in
		// multiplayer.
		this.info.NeverSleepMode(true);
		LocalInfo.MutantSetActiveRecursively(this.transform.FindChild("loading").gameObject, true);
		yield return this.StartCoroutine(this.InitBee());
		yield return this.StartCoroutine(this.cortinilla.GetComponent<Cortinilla_Fade_Color>().FadeTo(nuevoColor, false));
		// Turning the curtain off is what releases the wait loop in CleanAndWait.
		LocalInfo.MutantSetActiveRecursively(this.cortinilla, false);
		// Seconds played = stored total plus this session's Time.time. Example: 400 stored and 200
		// this session give 600.
		float tiempoJugado = this.info.usuario.totalGameTime + Time.time;
		// Interstitial gate: not a real-money buyer, at least 480 s played, and at least 300 s
		// past tiempoMaxEntreInterstitial. With 600 played and 250 stored, 350 >= 300 passes.
		if(this.info.usuario.comprarConDineroReal == false && (tiempoJugado >= 480) && (tiempoJugado - this.info.usuario.tiempoMaxEntreInterstitial) >= 300)
		{
			// Also requires that this is not a multiplayer gameplay load, and that one of the
			// three per-action timers has run long enough (360, 360 or 300 s).
			if((this.info.getDestiniLoad() != TiposPantallas.GamePlay || (bool)(UnityEngine.Object)GameObject.Find("multiplayerConnection") == false) &&
				(tiempoJugado - this.info.usuario.tiempoAccSinInvitar >= 360 || tiempoJugado - this.info.usuario.tiempoAccSinVerVideos >= 360 || (tiempoJugado - this.info.usuario.tiempoAccSinEntrarMoreGames) >= 300))
			{
				// Not awaited; yield break skips the banner logic, so a load gets either the
				// interstitial or the banner check, never both.
				this.StartCoroutine(this.TryToShowInterstitial());
				yield break;
			}
		}
		if(this.info.usuario.comprarConDineroReal == false && tiempoJugado >= 300)
		{
			// The banner is shown after 300 s of play when downloads are pending, when a level
			// name is queued, or when the destination is one of the six listed menu screens.
			TiposPantallas zona = this.info.getDestiniLoad();
			bool heredaAdmob = false;
			heredaAdmob |= this.info.DLCpendientes > 0;
			heredaAdmob |= this.info.level_should_load != string.Empty;
			heredaAdmob |= zona == TiposPantallas.MenuPrincipalFleaMarket;
			heredaAdmob |= zona == TiposPantallas.MenuPrincipal;
			heredaAdmob |= zona == TiposPantallas.MenuHome;
			heredaAdmob |= zona == TiposPantallas.MenuHomeMyHome;
			heredaAdmob |= zona == TiposPantallas.MenuHomeOtherHome;
			heredaAdmob |= zona == TiposPantallas.MenuHomeChallenge;
			if(heredaAdmob)
				FlurryUnityPlugin.AdMobShowBannerAd(FlurryUnityPlugin.AdMobJetBeeZones["JetBeeLoadingBanner1.03"]);
		}
	}

	/// <summary>
	/// Fades out: waits for any fullscreen ad and opened banner to close, hides the banner, waits
	/// for a running curtain transition, then covers the screen, hides the panel and uncovers
	/// again.
	/// </summary>
	public virtual IEnumerator EndWithFade(string nuevoColor)
	{
		while(FlurryUnityPlugin.AdMobIsFullscreenAdShown())
			yield return null;
		while(FlurryUnityPlugin.AdMobIsBannerAdOpened())
			yield return null;
		FlurryUnityPlugin.AdMobHideBannerAd(FlurryUnityPlugin.AdMobJetBeeZones["JetBeeLoadingBanner1.03"]);
		if(!this.bMultiplayer)
			this.info.NeverSleepMode(false);
		while((bool)(UnityEngine.Object)this.cortinilla && ((Cortinilla_Fade_Color)this.cortinilla.GetComponent(typeof(Cortinilla_Fade_Color))).IsDoingTransition())
			yield return null;
		// If the curtain object is gone, none of the steps below run, including the Destroy.
		if((bool)(UnityEngine.Object)this.cortinilla)
		{
			if(!this.bDoQuick)
			{
				LocalInfo.MutantSetActiveRecursively(this.cortinilla, true);
				yield return this.StartCoroutine(this.cortinilla.GetComponent<Cortinilla_Fade_Color>().FadeTo(nuevoColor, true));
				LocalInfo.MutantSetActiveRecursively(this.transform.FindChild("loading").gameObject, false);
			}
			// Only runs when the curtain is showing, which includes the bDoQuick path where
			// InitWithFade left it up.
			if(this.cortinilla.activeInHierarchy)
				yield return this.StartCoroutine(this.cortinilla.GetComponent<Cortinilla_Fade_Color>().FadeTo(nuevoColor, false));
			LocalInfo.MutantSetActiveRecursively(this.cortinilla, false);
			// Counters reset so the next loading screen starts with no pending downloads.
			this.info.DLCpendientes = 0;
			this.info.DLCinstalados = 0;
			int i = 0;
			// Every "Player"-tagged object needs a rigidbody here; each is locked to its Z plane
			// with rotation frozen.
			GameObject[] playersWithTag = GameObject.FindGameObjectsWithTag("Player");
			for (int n = playersWithTag.Length; i < n; i++)
			{
				playersWithTag [i].rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
			}
            // The object survives scene loads through DontDestroyOnLoad, so this is what removes
            // it.
            UnityEngine.Object.Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// If the fullscreen ad is not ready, requests caching and polls each frame until it is ready
	/// or the curtain becomes active. The ad is shown only while the curtain is inactive, so none
	/// pops up once EndWithFade has begun fading.
	/// </summary>
	public virtual IEnumerator TryToShowInterstitial()
	{
		if (!FlurryUnityPlugin.AdMobIsReadyFullscreenAd(FlurryUnityPlugin.AdMobJetBeeZones["JetBeeLoading1.03"]))
		{
			FlurryUnityPlugin.AdMobCacheFullscreenAd(FlurryUnityPlugin.AdMobJetBeeZones["JetBeeLoading1.03"]);
			while (!FlurryUnityPlugin.AdMobIsReadyFullscreenAd(FlurryUnityPlugin.AdMobJetBeeZones["JetBeeLoading1.03"]) && !cortinilla.activeInHierarchy)
				yield return null;
		}
		if (!cortinilla.activeInHierarchy)
			FlurryUnityPlugin.AdMobShowFullscreenAd(FlurryUnityPlugin.AdMobJetBeeZones["JetBeeLoading1.03"]);
	}

	public virtual IEnumerator CleanAndWait()
	{
		// With no level name queued this coroutine does nothing.
		if(this.info.level_should_load != string.Empty)
		{
			// Holds until InitWithFade has faded the curtain out and every pending DLC has been
			// installed.
			while(this.cortinilla.activeInHierarchy || this.info.DLCinstalados != this.info.DLCpendientes)
				yield return null;
			// Detached from the camera and kept across loads, because the camera and the whole old
			// scene are about to go.
			this.transform.parent = null;
            UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
			// Camera controllers are disabled before their scene objects are destroyed below.
			Camara cam_game = (Camara)(UnityEngine.Object)Camera.mainCamera.GetComponent(typeof(Camara));
			if((bool)(UnityEngine.Object)cam_game)
				cam_game.enabled = false;
			CamaraPlayer cam_home = (CamaraPlayer)(UnityEngine.Object)Camera.mainCamera.GetComponent(typeof(CamaraPlayer));
			if((bool)(UnityEngine.Object)cam_home)
				cam_home.enabled = false;
			CamaraMenu cam_menu = (CamaraMenu)(UnityEngine.Object)Camera.mainCamera.GetComponent(typeof(CamaraMenu));
			if((bool)(UnityEngine.Object)cam_menu)
				cam_menu.enabled = false;
			Bloque.ClearPieces();
			// Unload(true) also frees objects loaded from the level bundle.
			if((bool)(UnityEngine.Object)cam_game && (bool)(UnityEngine.Object)cam_game.nivelAsset)
				cam_game.nivelAsset.Unload(true);
            // Old-scene objects are removed by name; a name that is not present is simply skipped
            // by Find returning null.
            UnityEngine.Object.Destroy(GameObject.Find("Player"));
            UnityEngine.Object.Destroy(GameObject.Find("Rivales"));
            UnityEngine.Object.Destroy(GameObject.Find("UI"));
            UnityEngine.Object.Destroy(GameObject.Find("UI(Clone)"));
            UnityEngine.Object.Destroy(GameObject.Find("Background"));
            UnityEngine.Object.Destroy(GameObject.Find("Zonas"));
            UnityEngine.Object.Destroy(GameObject.Find("Goal"));
            UnityEngine.Object.Destroy(GameObject.Find("FlorAzulUI"));
            UnityEngine.Object.Destroy(GameObject.Find("PowerUpButton"));
            UnityEngine.Object.Destroy(GameObject.Find("Boton Fly"));
            UnityEngine.Object.Destroy(GameObject.Find("NotificationPopup"));
            UnityEngine.Object.Destroy(GameObject.Find("pool_obj"));
            UnityEngine.Object.Destroy(GameObject.Find("tmp_pool"));
            UnityEngine.Object.Destroy(GameObject.Find("RaceStart"));
            UnityEngine.Object.Destroy(GameObject.Find("RatioBandRight"));
            UnityEngine.Object.Destroy(GameObject.Find("RatioBandLeft"));
            UnityEngine.Object.Destroy(GameObject.Find("EndOfRace"));
            UnityEngine.Object.Destroy(GameObject.Find("RankingRace"));
			GameObject Menu_Principal = GameObject.Find("Menu Principal");
			if((bool)(UnityEngine.Object)Menu_Principal)
			{
				// Each StopMusic coroutine is awaited before the owning object is destroyed.
				if((bool)(UnityEngine.Object)((MainMenu)Menu_Principal.GetComponent(typeof(MainMenu))))
					yield return this.StartCoroutine(((MainMenu)Menu_Principal.GetComponent(typeof(MainMenu))).StopMusic());
                UnityEngine.Object.Destroy(Menu_Principal);
			}
            UnityEngine.Object.Destroy(GameObject.Find("HowToPlay"));
			GameObject camara_home = GameObject.Find("CamaraHome");
			if((bool)(UnityEngine.Object)camara_home && (bool)(UnityEngine.Object)((FadeMusica)camara_home.GetComponent(typeof(FadeMusica))))
				yield return this.StartCoroutine(((FadeMusica)camara_home.GetComponent(typeof(FadeMusica))).StopMusic());
			GameObject camara_tutorial = GameObject.Find("Main Camera");
			if((bool)(UnityEngine.Object)camara_tutorial && (bool)(UnityEngine.Object)((FadeMusica)camara_tutorial.GetComponent(typeof(FadeMusica))))
				yield return this.StartCoroutine(((FadeMusica)camara_tutorial.GetComponent(typeof(FadeMusica))).StopMusic());
			GameObject camara_race = GameObject.Find("Camara");
			if((bool)(UnityEngine.Object)camara_race && (bool)(UnityEngine.Object)((Camara)camara_race.GetComponent(typeof(Camara))))
				yield return this.StartCoroutine(((Camara)camara_race.GetComponent(typeof(Camara))).StopMusic());
			// These are children of the main camera, so they are found by path under it rather
			// than by global name.
			if((bool)(UnityEngine.Object)Camera.mainCamera.transform.FindChild("FleaMarketExpress"))
                UnityEngine.Object.Destroy(Camera.mainCamera.transform.FindChild("FleaMarketExpress").gameObject);
			if((bool)(UnityEngine.Object)Camera.mainCamera.transform.FindChild("IngameNotificationPopup"))
                UnityEngine.Object.Destroy(Camera.mainCamera.transform.FindChild("IngameNotificationPopup").gameObject);
			if((bool)(UnityEngine.Object)Camera.mainCamera.transform.FindChild("Flash(Clone)"))
                UnityEngine.Object.Destroy(Camera.mainCamera.transform.FindChild("Flash(Clone)").gameObject);
			if((bool)(UnityEngine.Object)Camera.mainCamera.transform.FindChild("PowerUpButton"))
                UnityEngine.Object.Destroy(Camera.mainCamera.transform.FindChild("PowerUpButton").gameObject);
			if((bool)(UnityEngine.Object)Camera.mainCamera.transform.FindChild("LluviaDeMonedas"))
                UnityEngine.Object.Destroy(Camera.mainCamera.transform.FindChild("LluviaDeMonedas").gameObject);
            UnityEngine.Object.Destroy(GameObject.Find("NotificationPopupPause"));
            UnityEngine.Object.Destroy(GameObject.Find("ContinueNotificationPopup"));
            UnityEngine.Object.Destroy(GameObject.Find("EndOfCup"));
            UnityEngine.Object.Destroy(GameObject.Find("MenuFinalCopa(Clone)"));
            UnityEngine.Object.Destroy(GameObject.Find("MenuFinalCopa"));
            UnityEngine.Object.Destroy(GameObject.Find("Globos"));
            UnityEngine.Object.Destroy(GameObject.Find("PlayerItemsDisplay"));
            UnityEngine.Object.Destroy(GameObject.Find("JoystickControl"));
            UnityEngine.Object.Destroy(GameObject.Find("Habitaciones"));
            UnityEngine.Object.Destroy(GameObject.Find("Mobiliario"));
            UnityEngine.Object.Destroy(GameObject.Find("Inventario"));
            UnityEngine.Object.Destroy(GameObject.Find("home_score"));
            UnityEngine.Object.Destroy(GameObject.Find("BackgroundSHome"));
            UnityEngine.Object.Destroy(GameObject.Find("MenuPrincipalHome"));
            UnityEngine.Object.Destroy(GameObject.Find("Default TextManager"));
			// A forced collection, then an awaited unload of unused assets, so memory is freed
			// before the new level loads.
			GC.Collect();
			yield return Resources.UnloadUnusedAssets();
			// True when the level is in the build; otherwise it must come from a bundle file.
			if(Application.CanStreamedLevelBeLoaded(this.info.level_should_load))
			{
				// For "TakePhoto", waits until 10 s after photo_coldown. A cooldown stamped at
				// 12:00:00 holds the load until after 12:00:10.
				while(this.info.level_should_load == "TakePhoto" && this.info.photo_coldown.AddSeconds(10) >= DateTime.Now)
					yield return null;
				// Not awaited; the coroutine goes straight on to clear level_should_load.
				Application.LoadLevelAsync(this.info.level_should_load);
			}
			else
			{
				// Bundle path rules: infinite mode uses Niveles/<folder_version>/ModoInfinito;
				// otherwise scenes/<folder_version> if that file exists, else
				// Niveles/<folder_version>. For level "Nivel-3" the last case is
				// .../asset_bundles/Niveles/<folder_version>/Streamed-Nivel-3.unity3d.
				object file_bundle = null;
				if(this.info.infinite_mode)
					file_bundle = Application.persistentDataPath + "/asset_bundles/Niveles/" + this.info.folder_version + "/ModoInfinito/Streamed-" + this.info.level_should_load + ".unity3d";
				else if(System.IO.File.Exists(Application.persistentDataPath + "/asset_bundles/scenes/" + this.info.folder_version + "/Streamed-" + this.info.level_should_load + ".unity3d"))
					file_bundle = Application.persistentDataPath + "/asset_bundles/scenes/" + this.info.folder_version + "/Streamed-" + this.info.level_should_load + ".unity3d";
				else
					file_bundle = Application.persistentDataPath + "/asset_bundles/Niveles/" + this.info.folder_version + "/Streamed-" + this.info.level_should_load + ".unity3d";
				WWW www = new WWW("file:///" + file_bundle);
				yield return www;
				// The bundle reference is taken before the WWW is disposed.
				this.asset = www.assetBundle;
				www.Dispose();
				www = null;
				yield return Resources.UnloadUnusedAssets();
				// The level load is attempted only when the bundle loaded.
				if((bool)((UnityEngine.Object)this.asset))
				{
					AsyncOperation load = Application.LoadLevelAsync(this.info.level_should_load);
					yield return load;
				}
			}
			// Clearing the name stops a later CleanAndWait from reloading and affects the banner
			// check in InitWithFade.
			this.info.level_should_load = string.Empty;
		}
	}

	public virtual void Update()
	{
		LoadingScreen col = this;
		this.ResizeInfoBar();
		// An index past the phrase list falls back to plain "Loading.".
		if(this.current_dlc_frase < this.frases.Length)
		{
			if(this.numero_frases_mostradas % 2 == 0 && this.info.DLCpendientes > this.info.DLCinstalados)
			{
				this.infobar_text = TextManager.GetText("DOWNLOADING CONTENT, PLEASE WAIT");
				if(string.IsNullOrEmpty(this.infobar_text))
					this.infobar_text = "DOWNLOADING CONTENT, PLEASE WAIT";
			}
			else
			{
				this.infobar_text = TextManager.GetText(this.frases[this.current_dlc_frase].ToString());
				if(string.IsNullOrEmpty(this.infobar_text))
					this.infobar_text = this.frases[this.current_dlc_frase].ToString();
			}
			// Switches message once more than dlc_message_duration real seconds have passed, so a
			// changed timeScale does not slow it.
			if(!(this.dlc_message_duration >= Time.realtimeSinceStartup - this.last_dlc_change))
			{
				// A new phrase is drawn only after a phrase has been shown or when nothing is
				// downloading. With downloads pending the sequence runs: notice, phrase A, notice,
				// phrase B.
				if(this.numero_frases_mostradas % 2 != 0 || this.info.DLCpendientes <= this.info.DLCinstalados)
				{
					// Random start, then a forward probe with wraparound to the first unused
					// index. Example: 4 phrases, used {2,3}, random 2 -> 3 -> 0.
					this.current_dlc_frase = (int)Mathf.Floor((float)UnityEngine.Random.Range(0, this.frases.Length));
					while(col.contiene())
						this.current_dlc_frase = this.current_dlc_frase + 1 < this.frases.Length ? this.current_dlc_frase + 1 : 0;
					this.frasesUsadas.Push(this.current_dlc_frase);
					if(this.frasesUsadas.length >= this.frases.Length)
						this.frasesUsadas.Clear();
				}
				this.last_dlc_change = Time.realtimeSinceStartup;
				this.numero_frases_mostradas++;
			}
		}
		else
		{
			this.infobar_text = TextManager.GetText("Loading.");
			if(string.IsNullOrEmpty(this.infobar_text))
				this.infobar_text = "Loading.";
		}
		// The bar is tinted red while downloads are pending and brown otherwise.
		if(this.info.DLCpendientes > this.info.DLCinstalados)
		{
			((GameObject)this.transform.FindChild("loading/info_bar").gameObject).renderer.material.SetColor("_Color", new Color(0.5019608f, 0.14509805f, 0.14509805f));
			// Installed share plus the current file's share. Example: 1 of 4 installed and current
			// progress 0.4 gives 25 + 10 = 35, shown as "35%".
			float pct_target = this.info.DLCinstalados * 1f / (this.info.DLCpendientes * 1f) * 100;
			if(LoadingScreen.current_www != null)
			{
				pct_target += LoadingScreen.current_www.progress * 100f / this.info.DLCpendientes;
			}
			// Max stops the number dropping when the next file starts at progress 0 before
			// DLCinstalados is raised.
			this.dlc_pct = Mathf.Max(this.dlc_pct, pct_target);
			this.infobar_text += " " + this.dlc_pct.ToString("00") + "%";
		}
		else
		{
			((GameObject)this.transform.FindChild("loading/info_bar").gameObject).renderer.material.SetColor("_Color", new Color(0.34509805f, 0.24313726f, 0.11372549f));
		}
		GameObject infobar_gameobject = ((GameObject)this.transform.FindChild("loading/info_bar/text bar").gameObject);
		TextMesh infobar = (TextMesh)infobar_gameobject.GetComponent(typeof(TextMesh));
		// Every 0.75 real seconds the dots advance and the text is nudged: -0.1125 when wrapping
		// to one dot, +0.05625 on each step up, so a full cycle nets zero shift.
		if(!(this.last_infobar_change >= Time.realtimeSinceStartup - 0.75f))
		{
			if(this.infobar_points == "...")
			{
				this.infobar_points = ".";
				infobar_gameobject.transform.position = new Vector3(infobar_gameobject.transform.position.x - 0.1125f, infobar_gameobject.transform.position.y, infobar_gameobject.transform.position.z);
			}
			else if(this.infobar_points == "..")
			{
				this.infobar_points = "...";
				infobar_gameobject.transform.position = new Vector3(infobar_gameobject.transform.position.x + 0.05625f, infobar_gameobject.transform.position.y, infobar_gameobject.transform.position.z);
			}
			else if(this.infobar_points == ".")
			{
				this.infobar_points = "..";
				infobar_gameobject.transform.position = new Vector3(infobar_gameobject.transform.position.x + 0.05625f, infobar_gameobject.transform.position.y, infobar_gameobject.transform.position.z);
			}
			this.last_infobar_change = Time.realtimeSinceStartup;
		}
		// Strips every trailing dot so only the animated dots end the text; "Loading." becomes
		// "Loading" plus infobar_points.
		while(this.infobar_text.LastIndexOf(".") == this.infobar_text.Length - 1)
		{
			this.infobar_text = this.infobar_text.Substring(0, this.infobar_text.Length - 1);
		}
		infobar.text = this.infobar_text + this.infobar_points;
	}

	/// <summary>
	/// Sets the bar's width to twice limit_w of whichever camera controller is present. Later
	/// checks override earlier ones, so CameraMenuPhoto wins over Camara, CamaraPlayer and
	/// CamaraMenu.
	/// </summary>
	public virtual void ResizeInfoBar()
	{
		Transform infobar = this.transform.FindChild("loading/info_bar");
		if((bool)(UnityEngine.Object)infobar)
		{
			CamaraMenu camMenu = (CamaraMenu)Camera.mainCamera.GetComponent(typeof(CamaraMenu));
			float targetLimit_w = 0.0f;
			if((bool)(UnityEngine.Object)camMenu)
				targetLimit_w = camMenu.limit_w;
			CamaraPlayer camRun = (CamaraPlayer)Camera.mainCamera.GetComponent(typeof(CamaraPlayer));
			if((bool)(UnityEngine.Object)camRun)
				targetLimit_w = camRun.limit_w;
			Camara camRace = (Camara)Camera.mainCamera.GetComponent(typeof(Camara));
			if((bool)(UnityEngine.Object)camRace)
				targetLimit_w = camRace.limit_w;
			CameraMenuPhoto camPhoto = (CameraMenuPhoto)Camera.mainCamera.GetComponent(typeof(CameraMenuPhoto));
			if((bool)(UnityEngine.Object)camPhoto)
				targetLimit_w = camPhoto.limit_w;
			float prevX = infobar.localScale.x;
			infobar.localScale = new Vector3(targetLimit_w * 2f, infobar.localScale.y, infobar.localScale.z);
			IEnumerator ien = infobar.transform.GetEnumerator();
			while(ien.MoveNext())
			{
				object o = ien.Current;
				if(!(o is Transform))
					o = Boo.Lang.Runtime.RuntimeServices.Coerce(o, typeof(Transform));
				Transform child = (Transform)o;
				// Divides each child's x scale by the bar's growth so the children keep their
				// world width. Example: prevX 10 and limit_w 8 give a bar of 16 and a ratio of
				// 1.6, so a child at 1 becomes 0.625.
				float fRes = (float)(child.localScale.x / ((float)(targetLimit_w) * 2f / prevX));
				child.localScale = new Vector3(fRes, child.localScale.y, child.localScale.z);
				UnityScript.Lang.UnityRuntimeServices.Update(ien, child);
			}
		}
	}

	/// <summary>
	/// Re-anchors after a scene load. Scenes whose name contains "Nivel" get a world position at
	/// the camera, offset 0.65 toward the viewer, and are parented only after the cleanup below.
	/// Other scenes are parented at once at local (0,0,-0.65).
	/// </summary>
	public virtual IEnumerator DoCleanUpAfterLevelLoaded(int level)
	{
        bool is_nivel = Application.loadedLevelName.Contains("Nivel");
        bool is_howto = Application.loadedLevelName.Contains("How to Play");
		if(!is_nivel)
		{
			this.transform.parent = Camera.mainCamera.transform;
			this.transform.localPosition = new Vector3(0, this.transform.localPosition.y, this.transform.localPosition.z);
			this.transform.localPosition = new Vector3(this.transform.localPosition.x, 0, this.transform.localPosition.z);
			this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, -0.65f);
			if(is_howto)
			{
				// In "How to Play" the screen is turned to 90 degrees about x.
				int desiredX = 90;
				Quaternion rTmp = transform.rotation;
				Vector3 eulerTmp = rTmp.eulerAngles;
				eulerTmp.x = desiredX;
				rTmp.eulerAngles = eulerTmp;
				transform.rotation = rTmp;
			}
		}
		else
		{
			this.transform.position = new Vector3(Camera.mainCamera.transform.position.x, this.transform.position.y, this.transform.position.z);
			this.transform.position = new Vector3(this.transform.position.x, Camera.mainCamera.transform.position.y, this.transform.position.z);
			this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, Camera.mainCamera.transform.position.z - 0.65f);
			// The infinite level first frees unused assets, then starts the camera's ModoInfinito
			// without awaiting it.
			if((UnityEngine.Application.loadedLevelName == "Nivel-Infinito"))
			{
				yield return Resources.UnloadUnusedAssets();
				Camara game_camara = (Camara)(UnityEngine.Object)Camera.main.GetComponent(typeof(Camara));
				if((bool)(UnityEngine.Object)game_camara)
					this.StartCoroutine(game_camara.ModoInfinito());
			}
		}
		// One frame passes before the bundle is unloaded and memory is collected.
		yield return null;
		if((bool)((UnityEngine.Object)this.asset))
			this.asset.Unload(false);
		GC.Collect();
		yield return Resources.UnloadUnusedAssets();
		if(is_nivel)
		{
			this.transform.parent = Camera.mainCamera.transform;
			this.transform.localPosition = new Vector3(0, this.transform.localPosition.y, this.transform.localPosition.z);
			this.transform.localPosition = new Vector3(this.transform.localPosition.x, 0, this.transform.localPosition.z);
			this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, -0.65f);
		}
	}

	/// <summary>
	/// Unity sends this after each scene load; it reaches this object because CleanAndWait marked
	/// it DontDestroyOnLoad.
	/// </summary>
	public virtual void OnLevelWasLoaded(int level)
	{
		this.AdaptScreenToNewSize();
		StartCoroutine(this.DoCleanUpAfterLevelLoaded(level));
	}

	/// <summary>
	/// Scales the bee, the bar and the three cloud layers by the ratio of the new orthographic size
	/// to the Awake-time size, on x and y and on local y position. Example: size 5 at Awake and 7.5
	/// now gives 1.5.
	/// </summary>
	public virtual void AdaptScreenToNewSize()
	{
		float scaleFactor = Camera.main.orthographicSize / this.prev_size;
		Transform bee = this.transform.FindChild("loading/bee_round");
		bee.localScale = new Vector3(bee.localScale.x * scaleFactor, bee.localScale.y, bee.localScale.z);
		bee.localScale = new Vector3(bee.localScale.x, bee.localScale.y * scaleFactor, bee.localScale.z);
		bee.localPosition = new Vector3(bee.localPosition.x, bee.localPosition.y * scaleFactor, bee.localPosition.z);
		Transform info_bar = this.transform.FindChild("loading/info_bar");
		info_bar.localScale = new Vector3(info_bar.localScale.x * scaleFactor, info_bar.localScale.y, info_bar.localScale.z);
		info_bar.localScale = new Vector3(info_bar.localScale.x, info_bar.localScale.y * scaleFactor, info_bar.localScale.z);
		info_bar.localPosition = new Vector3(info_bar.localPosition.x, info_bar.localPosition.y * scaleFactor, info_bar.localPosition.z);
		Transform back_cloud = this.transform.FindChild("loading/bg_cloud_back");
		back_cloud.localScale = new Vector3(back_cloud.localScale.x * scaleFactor, back_cloud.localScale.y, back_cloud.localScale.z);
		back_cloud.localScale = new Vector3(back_cloud.localScale.x, back_cloud.localScale.y * scaleFactor, back_cloud.localScale.z);
		back_cloud.localPosition = new Vector3(back_cloud.localPosition.x, back_cloud.localPosition.y * scaleFactor, back_cloud.localPosition.z);
		back_cloud = this.transform.FindChild("loading/bg_cloud_middle");
		back_cloud.localScale = new Vector3(back_cloud.localScale.x * scaleFactor, back_cloud.localScale.y, back_cloud.localScale.z);
		back_cloud.localScale = new Vector3(back_cloud.localScale.x, back_cloud.localScale.y * scaleFactor, back_cloud.localScale.z);
		back_cloud.localPosition = new Vector3(back_cloud.localPosition.x, back_cloud.localPosition.y * scaleFactor, back_cloud.localPosition.z);
		back_cloud = this.transform.FindChild("loading/bg_cloud_front");
		back_cloud.localScale = new Vector3(back_cloud.localScale.x * scaleFactor, back_cloud.localScale.y, back_cloud.localScale.z);
		back_cloud.localScale = new Vector3(back_cloud.localScale.x, back_cloud.localScale.y * scaleFactor, back_cloud.localScale.z);
		back_cloud.localPosition = new Vector3(back_cloud.localPosition.x, back_cloud.localPosition.y * scaleFactor, back_cloud.localPosition.z);
	}

	/// <summary>
	/// Detaches from any parent and starts an unused-asset unload without waiting for it.
	/// </summary>
	public virtual void OnDisable()
	{
		this.transform.parent = null;
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Linear scan of frasesUsadas, unboxing each stored index, for a match with current_dlc_frase.
	/// </summary>
	private bool contiene()
	{
		int n;
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.frasesUsadas);
		while(enumerator.MoveNext())
		{
			n = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(enumerator.Current);
			if(n == this.current_dlc_frase)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Lets other code override the multiplayer flag that Start derived.
	/// </summary>
	public virtual void setBMultiplayer(bool valor)
	{
		this.bMultiplayer = valor;
	}
	
	public virtual void Main()
	{
	}
}
