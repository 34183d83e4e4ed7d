using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MainMenuFacebookLogin : ButtonCallback{
	
	// menu principal
	private MainMenu mainmenu;

	// info local
	private LocalInfo info;
	
	// deslizador de loading
	private GameObject loading_bar;

	public override void reproducirSonido(){
		info.ReproducirSonido(1);
	}

	public override void click(){
		StartCoroutine(do_click());
	}

	public virtual IEnumerator do_click(){
		StartLoadingBar();
		// The flag keeps this event to a single log while num_ejecuciones_date is 1.
		if(info.num_ejecuciones_date == 1 && !info.FirstButtonPressed){
			FlurryUnityPlugin.LogEventWithParams("First button pressed", "Facebook", "button");
			info.FirstButtonPressed = true;
		}

		if(info.tieneInternet(true)){
			// esperar a que la comunicacion con Facebook deje de estar ocupada
			while(FacebookUnityPlugin.isBussy()){
				yield return null;
			}

			// realizo un request para sacar la info de los amigos
			FacebookUnityPlugin.FacebookRequestFriendInfo();
	
			// espero a que el request pare de estar pendiente
			while(FacebookUnityPlugin.isPending()){
				yield return null;
			}

			// me guardo el resultado
			bool isFriendsLoginOK = FacebookUnityPlugin.FinishOk();
		
			// libero a Facebook y continuamos con lo que estabamos haciendo
			FacebookUnityPlugin.setUnbusy();

			// si hay usuario guardado en plugin info le paso al mundo
			if(isFriendsLoginOK){
			
				info.usuario.SetVisited(FirstVisit.FBFriends);	// both login, first time and usual time, go here
			
				// Start-screen buttons go to the Welcome menu. Other buttons load the friends
				// scene. The check further down makes the same split.
				if(gameObject.name != "mm_startscreen_FB_bt" && gameObject.name != "mm_startscreen_weibo_bt"){
					StartCoroutine(InitWithFade());
				} else {
					if(mainmenu) mainmenu.StartCoroutine(mainmenu.GoToMenu("Welcome"));
				}

			// Si no, pregunto si el usuario acepta.
			} else {
				// hacemos un request para ver si soy un nuevo usuario
				while(FacebookUnityPlugin.isBussy()){
					yield return null;
				}
				FacebookUnityPlugin.FacebookLogin();
				// espero a que este respondiendo
				while(FacebookUnityPlugin.isPending()){
					yield return null;
				}
				// guardo la info
				bool login_ok = FacebookUnityPlugin.FinishOk();
				// Both results are read before setUnbusy. When neither is set, no popup is shown
				// and only the loading bar is removed.
				bool login_error = FacebookUnityPlugin.FinishError();
				FacebookUnityPlugin.setUnbusy();	// ya terminado
				if(login_ok){
					// por si no lo estaba ya, ya marcamos que ha logeado desde un dispositivo a traves de Facebook
					info.FirstFBLogin();

					if(gameObject.name == "mm_startscreen_FB_bt" || gameObject.name == "mm_startscreen_weibo_bt"){
						if(mainmenu) mainmenu.StartCoroutine(mainmenu.GoToMenu("Welcome"));
					} else {
						StartCoroutine(InitWithFade());	// Return to choose user name and main game
					}
				} else if (login_error){
					NotificationPopup new_popupF = (Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
					new_popupF.name = "FacebookFailNotificationPopup";
					new_popupF.ChangeHeader("n_header_attention");
					new_popupF.ChangeImage("n_illust_sad");
					// The popup is closed by looking up its name, so that name must stay unique.
					new_popupF.AddButton("m_btext_accept", delegate{ Destroy(GameObject.Find("FacebookFailNotificationPopup"));;});
					new_popupF.AddTextLine("You need internet connection.");
					new_popupF.AddTextLine("Connect to internet and try again.");
					new_popupF.RepositionNotification(false);
				}
			}
		}

		// Reached on every path, including no internet, so the bar never stays on screen.
		StopLoadingBar();
	}
	
	
	// Cuando ha terminado de hacerse la transicion pasarle el mensaje a la siguiente pantalla para que haga su fadeIn
	public virtual IEnumerator InitWithFade(){

		// le digo al siguiente escenario lo que tiene que hacer cuando se active
		info.setDestiniLoad(TiposPantallas.MenuPrincipalFacebook); // Para que sepa que debemos cargar la escena despues de ver los ids de los usuarios

		// si todo ha ido bien vamos a la ciudad
		yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty,false,false));

		// sacamos los amigos y los guardamos en amigosFB
		List<FacebookFriend> amigos = FacebookUnityPlugin.GetAllFacebookFriends();
		// The list is rebuilt on each login rather than appended to.
		info.amigosFB = new UnityScript.Lang.Array();
		foreach(FacebookFriend amigo in amigos){
			info.amigosFB.Push(amigo.friend_id);
		}
					
		// The name is replaced only while it still equals the backup, so a name the user chose is
		// kept.
		if(info.usuario.name == info.user_backup.name) info.usuario.name = FacebookUnityPlugin.GetUserName();
		info.usuario.idFacebook = FacebookUnityPlugin.GetUserID();
		info.GuardarUsuario();
		
		
		// amigosFB and idFacebook are filled before this call, so setAmigosFB sends current data.
		UnityScript.Lang.Array peticiones = new UnityScript.Lang.Array();
		
		peticiones.Push("setAmigosFB");
		peticiones.Push("getAmigos");
		
		yield return(StartCoroutine(info.callWebService(peticiones,"amigos")));
		
		if(mainmenu) mainmenu.StartCoroutine(mainmenu.GoToMenu("FacebookFirends"));
		else { // Si no hay menu principal (otra escena), intentamos abrir el nuevo menu de facebook amigos
			if(!transform.FindChild("mainmenu_facebook_friends")) {
				// inicializo una escena de Cargando
				GameObject new_menu = Instantiate(Resources.Load("MainMenu/mainmenu_facebook_friends")) as GameObject;
				new_menu.name = "mainmenu_facebook_friends";
				new_menu.transform.parent = null;
	
				yield return(StartCoroutine(info.loadingScreen(string.Empty,"Blanco")));
			}
		}
	}

	public override void Start(){
		GameObject go = GameObject.Find("Menu Principal");
		if(go){
			mainmenu = (MainMenu) go.GetComponent(typeof(MainMenu));
		}
		info = (LocalInfo) FindObjectOfType(typeof(LocalInfo));
	}

	public override void OnEnable(){
		// Start-screen and invite buttons never show the gift.
		if(this.gameObject.name != "mm_startscreen_FB_bt" && this.gameObject.name != "mm_startscreen_weibo_bt"
		   && this.gameObject.name != "BotonInvitarFB" && this.gameObject.name != "bt_invite_friends(Clone)")
			StartCoroutine(mostrarRegalo());
	}

	public override void Awake(){
		// Invite buttons keep only the caption for the active network.
		if(this.gameObject.name == "BotonInvitarFB"
		   || this.gameObject.name == "bt_invite_friends(Clone)"
		   || this.gameObject.name == "bt_invite_friends"){
			if(FacebookUnityPlugin.use_weibo){
				Destroy(transform.FindChild("bt_invitar_FB_txt").gameObject);
			}else{
				Destroy(transform.FindChild("bt_invitar_txt").gameObject);
			}
		}
	}

	public virtual IEnumerator mostrarRegalo(){
		// info is set in Start, which can run after OnEnable, so wait for it.
		while(!info){
			yield return null;
		}

		// Destroy old present if there is one
		if(transform.FindChild("NewGift(Clone)")){
			Destroy(transform.FindChild("NewGift(Clone)").gameObject);
		}

		// Si el jugador nunca se ha conectado, y el num de ejecuciones es 3, en ese caso mostramos el regalito
		if(info.usuario.HasAlreadyVisited(FirstVisit.FBFriends) == 0 && info.num_ejecuciones >= 3){
			GameObject regalo = Instantiate(Resources.Load("NewGift")) as GameObject;
			regalo.transform.parent = transform;
			regalo.transform.localPosition = new Vector3(0.4f, 0.5f, -1);
		}
	}

	public virtual void StartLoadingBar(){
		// Only one bar exists at a time, so repeated clicks reuse it.
		if(!loading_bar){
			// Creamos el prefab de la LoadingBar
			loading_bar = (GameObject)Instantiate((GameObject)Resources.Load("DulceHogar/Loading_bar", typeof(GameObject)));
			loading_bar.name = "Loading_bar";
			
			// Lo situamos a una distancia de la camara específica y encima del suelo (tombstone en el suelo)
			Vector3 local_pos = loading_bar.transform.localPosition;
			local_pos.z = -2.5f;
			loading_bar.transform.localPosition = local_pos;
			Vector3 pos = loading_bar.transform.position;
			pos.y = 0;
			loading_bar.transform.position = pos;
			
			float limit_w = 0;
			float size_x;
			// calcular el factor de escala en X (2 * width cam)
			size_x = loading_bar.transform.localScale.x;
			
			// primero escalamos el eje X para cubrir toda la pantalla
			CamaraMenu script_menu = (CamaraMenu) Camera.mainCamera.GetComponent(typeof(CamaraMenu));
			if(script_menu)
				limit_w = script_menu.limit_w;

			CamaraPlayer script_player = (CamaraPlayer) Camera.mainCamera.GetComponent(typeof(CamaraPlayer));
			if(script_player)
				limit_w = script_player.limit_w;

			// The checks run in order, so when several camera scripts are present, Camara wins
			// over CamaraPlayer, which wins over CamaraMenu. If none is found, limit_w stays 0.
			Camara script_camara = (Camara) Camera.mainCamera.GetComponent(typeof(Camara));
			if(script_camara)
				limit_w = script_camara.limit_w;

			float factor_scale_x = limit_w * 2;
			// asignamos el factor
			Vector3 scale = loading_bar.transform.localScale;
			scale.x = factor_scale_x;
			loading_bar.transform.localScale = scale;
			
			// pero 2 partes de la loadingbar (Background y Full_Bar) tienen un tamaño más pequeño, por lo que hay que escalar más esas partes
			foreach(Transform ch_tr in loading_bar.transform){
				// Dividing by the parent's growth keeps each child's world width as it was before
				// the parent was widened. For example, size_x 1 and limit_w 5 give a parent scale
				// of 10, so a child at 0.8 becomes 0.08, still 0.8 wide.
				float new_one = ch_tr.localScale.x / (loading_bar.transform.localScale.x / size_x);
				Vector3 ch_scale = ch_tr.localScale;
				ch_scale.x = new_one;
				ch_tr.localScale = ch_scale;
			}
		}
	}

	public virtual void StopLoadingBar(){
		if(loading_bar){
			Destroy(loading_bar);
		}
	}
}
