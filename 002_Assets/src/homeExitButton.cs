/*
 * Handles the home exit button. Start finds or creates the shared "LocalInfo" object that every
 * other method relies on, so it must run first. A click closes an open friends panel or, outside a
 * race, either shows a three-choice rating popup with time paused, or starts a coroutine that
 * returns to the main home or steps back from a home sub-menu. Each rating stores -1, 0 or 1 in
 * puntuacion_casa, sends "setDailyScore", clears homeMouse.votar and clicks again, so the second
 * pass takes the return path.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class homeExitButton : ButtonCallback {
	public bool	fade = false;
	/// <summary>
	/// Assigned in Start; null until then.
	/// </summary>
	LocalInfo	info;

	public override void Start() {
		// Instantiate names the copy with a "(Clone)" suffix, so it is renamed to let later Find
		// calls by name reach it.
		if(!GameObject.Find("LocalInfo")) {
			GameObject localInfo = (GameObject)Instantiate(Resources.Load("LocalInfo"));
			localInfo.name = "LocalInfo";
		}
		info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent("LocalInfo");
	}

	/// <summary>
	/// Great, NotBad and Horrible differ only in the score stored (1, 0 or -1).
	/// </summary>
	public virtual void Great() {
		CargaInicial ci = (CargaInicial)Camera.main.GetComponent("CargaInicial");
		ci.puntuacion_casa = 1;
		SendPoints();
		Destroy(GameObject.Find("NotificationPopup"));
		((homeMouse)Camera.main.GetComponent("homeMouse")).votar = false;
		// votar was cleared just above, so this click skips the popup branch and goes to
		// ReturnToMainHome, which sets timeScale back to 1.
		click();
	}

	public virtual void NotBad() {
		CargaInicial ci = (CargaInicial)Camera.main.GetComponent("CargaInicial");
		ci.puntuacion_casa = 0;
		SendPoints();
		Destroy(GameObject.Find("NotificationPopup"));
		((homeMouse)Camera.main.GetComponent("homeMouse")).votar = false;
		click();
	}

	public virtual void Horrible() {
		CargaInicial ci = (CargaInicial)Camera.main.GetComponent("CargaInicial");
		ci.puntuacion_casa = -1;
		SendPoints();
		Destroy(GameObject.Find("NotificationPopup"));
		((homeMouse)Camera.main.GetComponent("homeMouse")).votar = false;
		click();
	}

	public virtual void SendPoints() {
		UnityScript.Lang.Array	ret = new UnityScript.Lang.Array();
		ret.Push("setDailyScore");
		// Runs as a coroutine on this component, so the popup being destroyed right after does not
		// stop it.
		StartCoroutine_Auto(info.callWebService(ret, string.Empty));
	}

	public override void reproducirSonido() {
		info.ReproducirSonido(2);
	}

	public override void click() {
		// A friends panel is closed first; only when none exists does the button leave the screen.
		if(GameObject.Find("mainmenu_facebook_friends")) {
			Destroy(GameObject.Find("mainmenu_facebook_friends").gameObject);
		} else {
			Destroy(GameObject.Find("Mano"));
			// While a "RaceStart" object exists, the click does nothing beyond removing "Mano".
			if(!GameObject.Find("RaceStart")) {
				LocalInfo.MutantSetActiveRecursively(Camera.main.transform.FindChild("Challenge").gameObject, false);

				if(!GameObject.Find("MenuPrincipalHome")) {
					if(((homeMouse)Camera.main.GetComponent(typeof(homeMouse))).votar) {
						Destroy(GameObject.Find("PlayerHome"));
						((CamaraPlayer)Camera.main.GetComponent("CamaraPlayer")).camera_vel = Vector2.zero;
						LimpiezaItems();
						GameObject notification = (GameObject)Instantiate(Resources.Load("Notification/NotificationPopup"));
						notification.name = "NotificationPopup";
						NotificationPopup pop = (NotificationPopup)notification.GetComponent("NotificationPopup");
						pop.ChangeHeader("home_header_didyoulike", 1);
                        pop.ChangeImage("n_illust_maribee");
						pop.AddButton("home_but_housescore_great", Great, 0, false);
						pop.AddButton("home_but_housescore_notbad", NotBad, 0, false);
						pop.AddButton("home_but_housescore_horrible", Horrible, 0, false);
						pop.RepositionNotification(false);
						// Freezes time-scaled updates while the rating popup is open.
						Time.timeScale = 0f;
					} else {
						// The coroutine runs synchronously up to its first yield, so analytics and
						// timeScale are handled before the items are cleared.
						StartCoroutine_Auto(ReturnToMainHome());
						LimpiezaItems();
					}
				} else {
					StartCoroutine_Auto(ReturnToMainMenu());
				}
			}
		}
	}

	public virtual IEnumerator ReturnToMainHome() {
		// Read before the loading screen because the market objects are destroyed further down.
		bool return_from_market = GameObject.Find("mainmenu_homemarket") != null;

		if(!return_from_market) {
			if(info.visitar_vecino != 0)
				FlurryUnityPlugin.EndTimeEvent("Time spent in Neighbor's Home");
			else
				FlurryUnityPlugin.EndTimeEvent("Time spent in Home");
		}

		KamcordButton kamcord_but = (KamcordButton)Camera.main.transform.FindChild("Kamcord").GetComponent(typeof(KamcordButton));
		if(kamcord_but && kamcord_but.gameObject.activeInHierarchy)
			StartCoroutine_Auto(kamcord_but.StopRecording());

		Time.timeScale = 1f;
		info.setDestiniLoad(TiposPantallas.MenuHome);
		// "Blanco" is used when coming from the market, "Marron" when leaving a house.
		yield return StartCoroutine_Auto( info.loadingScreen(return_from_market ? "Blanco" : "Marron", string.Empty, false, false));

		if(return_from_market) {
			// borrar mercado
			Destroy(GameObject.Find("mainmenu_homemarket"));
			Destroy(GameObject.Find("mainmenu_infopanel"));
			Destroy(GameObject.Find("mainmenu_marquee"));
			Destroy(GameObject.Find("Header"));
		} else {
			Destroy(GameObject.Find("Habitaciones"));
			Destroy(GameObject.Find("Mobiliario"));
			Destroy(GameObject.Find("JoystickControl"));
			// Waits for the house reload to finish before clearing neighbour data and saving.
			yield return StartCoroutine_Auto( ((RecargaCasa)Camera.main.GetComponent(typeof(RecargaCasa))).ActualizarCasa(false));
			StartCoroutine_Auto( ((FadeMusica)Camera.main.GetComponent(typeof(FadeMusica))).CambiarMusica(1) );
			info.casa_vecino.Clear();
			info.muebles_vecino.Clear();
			info.GuardarCasa();
		}
		
		GameObject menuHome = (GameObject)Instantiate(Resources.Load("MenuPrincipalHome"));
		menuHome.transform.parent = Camera.main.transform;
		// x and y are zeroed one at a time, keeping the prefab's local z.
		Vector3 position = menuHome.transform.localPosition;
		position.x = 0;
		menuHome.transform.localPosition = position;
		position = menuHome.transform.localPosition;
		position.y = 0;
		menuHome.transform.localPosition = position;
		menuHome.name = "MenuPrincipalHome";
		// Opens the ranking only when a house other than the user's own was being visited.
		if(info.visitar_vecino != 0 && info.visitar_vecino != info.usuario.idUser)	// vecino
			StartCoroutine_Auto( ((MenuPrincipalHome)menuHome.GetComponent(typeof(MenuPrincipalHome))).AbrirMenu(MenuCasa.ranking));
	}

	public virtual IEnumerator ReturnToMainMenu() {
		// The fade flag blocks a second run while this coroutine is waiting on a loading screen.
		if(!this.fade) {
			this.fade = true;
			// Only the first existing child, checked in this order, decides the action.
			if(GameObject.Find("MenuPrincipalHome/NextGift")) {
				yield return StartCoroutine_Auto( info.loadingScreen("Blanco", string.Empty) );
				StartCoroutine_Auto(((MenuPrincipalHome)GameObject.Find("MenuPrincipalHome").GetComponent("MenuPrincipalHome")).AbrirMenu(MenuCasa.menu));
				// Same call with the arguments swapped, fading back out after the menu is opened.
				yield return StartCoroutine_Auto( info.loadingScreen(string.Empty, "Blanco") );
			} else if(GameObject.Find("MenuPrincipalHome/Menu Principal")) {
				info.setDestiniLoad(TiposPantallas.MenuPrincipal);
				info.level_should_load = "Menu Principal";
				info.bOpenWelcomeMenu = true;
				yield return StartCoroutine_Auto(info.loadingScreen("Blanco", string.Empty, false, false));
			} else if(GameObject.Find("MenuPrincipalHome/Ranking")) {
				GameObject[] slots = GameObject.FindGameObjectsWithTag("RankingSlot");
				foreach(GameObject slot in slots)
					Destroy(slot);
				StartCoroutine_Auto(((MenuPrincipalHome)GameObject.Find("MenuPrincipalHome").GetComponent("MenuPrincipalHome")).AbrirMenu(MenuCasa.menu));
			} else if(GameObject.Find("MenuPrincipalHome/Daily Score")) {
				StartCoroutine_Auto(((MenuPrincipalHome)GameObject.Find("MenuPrincipalHome").GetComponent("MenuPrincipalHome")).AbrirMenu(MenuCasa.menu));
			}
			this.fade = false;
		}
	}

	public virtual void LimpiezaItems() {
		GameObject[] diamantes = GameObject.FindGameObjectsWithTag("Diamante");
		foreach(GameObject diamante in diamantes)
			Destroy(diamante);

		GameObject[] monedas = GameObject.FindGameObjectsWithTag("Moneda");
		foreach(GameObject moneda in monedas)
			Destroy(moneda);

		GameObject[] corazones = GameObject.FindGameObjectsWithTag("Corazon");
		foreach(GameObject corazon in corazones)
			Destroy(corazon);

		// Called after the pickups are destroyed so their assets can be released.
		Resources.UnloadUnusedAssets();
	}
}
