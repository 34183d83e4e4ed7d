using UnityEngine;
using System.Collections;

[System.Serializable]
public class MainMenuGoBeeProfile : ButtonCallback{
	
	// menu principal
	private MainMenu mainMenu;

	// info local
	private LocalInfo info;

	// A pesar de que falten custom, cuando nos devuelven a este menu pase lo que pase no queremos que se vuelva a preguntar si descargar
	public bool bShouldAvoidCheckDownload;

	// what to do with pending downloads? 0 -> delete, 1 -> download, -1 -> waiting for answerer
	private int bShouldDownload;
	
	// Use this for initialization
	public MainMenuGoBeeProfile(){

		bShouldDownload = -1;

	}

	// Use this for initialization
	public override void Start () {
		GameObject tmp= GameObject.Find("Menu Principal");
		if(tmp) {
			mainMenu = (MainMenu) tmp.GetComponent(typeof(MainMenu));
		}
		// Unlike mainMenu, this assumes a LocalInfo object always exists.
		info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
	}

	public override void OnEnable(){


	}

	public override void reproducirSonido(){
		// Sound 1 plays when entering the profile. Sound 2 plays when leaving it or when there is
		// no main menu.
		if(mainMenu && mainMenu.GetCurrentMenu() != "BeeProfile")
			info.ReproducirSonido(1);
		else
			info.ReproducirSonido(2);
	}

	public override void click(){

		// mandamos un mensaje para ver si el jugador entra por primera vez
		if(info.num_ejecuciones_date == 1 && !info.FirstButtonPressed){
			FlurryUnityPlugin.LogEventWithParams("First button pressed",
			                                     "Profile",
			                                     "button");
			info.FirstButtonPressed = true;
		}

		// Al volver del menu de perfil
		if(mainMenu && mainMenu.GetCurrentMenu() != "BeeProfile"){
			// destruimos la notificacion por si se ve
			Destroy(GameObject.Find("Mini Notificacion Profile"));

			// Quitamos la mano (tutorial)
			Destroy(GameObject.Find("Mano"));

			// lo marcamos como usado
			info.usuario.SetVisited(FirstVisit.TutoProfile);

			StartCoroutine(FadeColor(false));
		} else {

			StartCoroutine(FadeColor(true));
		}

	}
	
	
	// Método para el FadeOut de color, es llamado desde el boton
	public virtual IEnumerator FadeColor(bool go_back){

		bool tenemosBodies = info.HasAllBodiesInLocal();
		bool tenemosTrails = info.HasAllTrailsInLocal();
		// Is player going to beeprofile?
		if(!go_back){

			// por defecto, si nos dejan benishes qué hacemos? de momento decimos que no bajar
			bShouldDownload = 0;

			// if should avoid, stop
			if(bShouldAvoidCheckDownload == false){


				// if we don't have the skins, preguntar a ver si quiere bajarlos, NO SI O SI
				if(!tenemosBodies || !tenemosTrails){ // Just if we run out of assets we should not be reminding over and over

					// quickly check for internet
					bool hayInternet = info.tieneInternet(false);

					if(hayInternet){
						// -1 holds the loop below until one of the popup buttons sets 0 or 1.
						bShouldDownload = -1;
						NotificationPopup new_popup = (Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
						new_popup.name = "ConfirmDownloadNotificationPopup";
						new_popup.ChangeHeader("n_header_attention");
						new_popup.ChangeHeaderImage("s_flea");
						new_popup.ChangeImage("n_illust_paquete");
						new_popup.AddButton("m_btext_accept", delegate{
							Destroy(GameObject.Find("ConfirmDownloadNotificationPopup"));
							bShouldDownload = 1;
						});
						new_popup.AddButton("m_btext_store_nothanks", delegate{
							 Destroy(GameObject.Find("ConfirmDownloadNotificationPopup"));
							bShouldDownload = 0;});

						// Intentamos traducir lo anterior, si falla lo traducimos en local
						string textoSinTraducir = TextManager.GetText("New content for the shop in Flea Town.");
						if(string.IsNullOrEmpty(textoSinTraducir)) {
							textoSinTraducir = "New content for the shop in Flea Town.";
						}
						// The size is estimated at 0.28 MB per pending item, so 10 pending items
						// show as 2.8MB.
						new_popup.AddTextLine(textoSinTraducir + "(" + (info.DLCpendientes * 0.28f).ToString() + "MB)");
						new_popup.AddTextLine("Should I bring it for you?");
						new_popup.RepositionNotification(false);
					} else {
						bShouldDownload = 0;
					}
				}
			}


			// This loop only waits on the path into the profile. On go_back, bShouldDownload keeps
			// what the last call left, or -1 before any call.
			while(bShouldDownload < 0){ // wait for net && the popup and whatever
				yield return null;
			}
		}

		if(bShouldDownload == 0){
			info.DLCpendientes = 0;
			info.DLCinstalados = 0;
		}

		// Once it's over allow checking again
		bShouldAvoidCheckDownload = false;

		// le digo al siguiente escenario lo que tiene que hacer cuando se active
		if(go_back) {
			info.setDestiniLoad(TiposPantallas.MenuPrincipal); // Para que sepa que debemos cargar la escena despues de ver los ids de los usuarios
		} else {
			info.setDestiniLoad(TiposPantallas.MenuPrincipalProfile); // Para que sepa que debemos cargar la escena despues de ver los ids de los usuarios
			// si todo ha ido bien vamos a la ciudad
			yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty,false,false));
		}
		
		// Downloads run only when the answer was not 0 and some bodies or trails are missing.
		// Otherwise the counters are reset.
		if(bShouldDownload != 0 && (!tenemosBodies || !tenemosTrails)){
			
			yield return StartCoroutine(info.CheckCustomsBodiesDownload());
			
			yield return StartCoroutine(info.CheckCustomsTrailsDownload());
		} else {
			info.DLCpendientes = 0;
			info.DLCinstalados = 0;
		}
		
		if(mainMenu){
			if(go_back){
				StartCoroutine(mainMenu.Back());
			} else {
				mainMenu.StartCoroutine(mainMenu.GoToMenu("BeeProfile"));
			}
		}

	}
}
