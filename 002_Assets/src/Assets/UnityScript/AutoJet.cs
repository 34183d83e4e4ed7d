/*
 * Button that switches the player's control type between 0 and 2. Start replaces each texture in
 * imagenes with a localized copy when one exists, and StartAutoJetImg sets the button and renderer
 * textures from the stored control_type. TogglAotuJet flips the mode, writes it and the guardar
 * flag to the user record, updates any tutorial, and on the profile menu pauses time and shows a
 * notification that PopUpAccept closes and unpauses. Start must run before the other methods
 * because they all read info, and imagenes needs at least four entries.
 */
using UnityEngine;

[System.Serializable]
public class AutoJet : ButtonCallback
{
	// Variables
	public Texture2D[] imagenes;
	private bool autoJet;
	private bool pulsacion;
	private LocalInfo info;

	public virtual void Start (){
		info = GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
		// Looks for Localization/<idioma>/<name>_<idioma>; for example, idioma "es" and a texture
		// named "icon" look for Localization/es/icon_es.
		for(int i = 0; i < imagenes.Length; i++) 
			if(Resources.Load("Localization/" + info.idioma + "/" + imagenes[i].name + "_" + info.idioma)) 
				imagenes[i] = (Resources.Load("Localization/" + info.idioma + "/" + imagenes[i].name + "_" + info.idioma, typeof(Texture2D))) as Texture2D;
	}
	
	public virtual void  OnEnable (){
	 	// Outside the main menu, the button is centred vertically between the market icon (or the
	 	// tutorial popup image when there is no market) and the notification footer, and stays
	 	// where it is if either is missing.
	 	if(Application.loadedLevelName != "Menu Principal"){
	 		Transform market = transform.FindChild("../../../FleaMarketExpress/bg_market/bg_market_icon");
			if(!market && Camera.main.transform.FindChild("IngameNotificationPopup/notification_bg_tutorial(Clone)"))
				market = Camera.main.transform.FindChild("IngameNotificationPopup/notification_bg_tutorial(Clone)/bg_image").transform;
			Transform notification = transform.FindChild("../../../IngameNotificationPopup/window/new_notification_box/box_footer/box_footer_down");
	 		if(market && notification){
	 			Vector3 position = transform.position;
	 			// For example, a market at y 4 and a footer at y -2 give y 1.
	 			position.y = (market.position.y + notification.position.y) / 2;
	 			transform.position = position;
	 		}
	 	}
	}
	
	// Coloca la imagen correcta cuando el icono es creado
	public virtual void  StartAutoJetImg (){
			// Mode 0 sets button images 2 and 3 and renderer texture 0, and mode 2 does the
			// reverse; any other control_type leaves the textures and autoJet unchanged.
			if(info.usuario.control_type == 0){
				(GetComponent("Button") as Button).imgA = imagenes[2];
				(GetComponent("Button") as Button).imgB = imagenes[3];
				renderer.material.mainTexture = imagenes[0];
				autoJet = false;
			}else if(info.usuario.control_type == 2){
				(GetComponent("Button") as Button).imgA = imagenes[0];
				(GetComponent("Button") as Button).imgB = imagenes[1];
				renderer.material.mainTexture = imagenes[2];
				autoJet = true;
			}
	}
	
	// Reproduce el sonido correspondiente al pulsar el boton
	public override void  reproducirSonido (){
		info.ReproducirSonido(2);
	}
	
	// Vuelve al Panel de seleccion del seiscontrole
	public override void  click (){
		MenuControlSelection.InstantiateControlMenu();
	}
	
	
	//Cambia entre autoJet y el control normal
	public virtual void  TogglAotuJet (){
			// pulsacion is raised for the whole toggle and cleared at its end, so it only blocks a
			// nested call made while the toggle runs.
			if(pulsacion == false){
				pulsacion = true;
				if(autoJet == false){
					// When the tutorial object exists, the grandparent's tutorial component is
					// told the new mode.
					if(GameObject.Find("AutoJetTutorial")) 
						(transform.parent.parent.GetComponent("AutoJetSelectTutorial") as AutoJetSelectTutorial).AutoJet(true);
					(GetComponent("Button") as Button).imgA = imagenes[0];
					(GetComponent("Button") as Button).imgB = imagenes[1];
					info.usuario.control_type = 2;
					info.usuario.guardar = "OK";
					autoJet = true;
					
					if(GameObject.Find("mainmenu_beeprofile")){
						// Time stays paused while the popup is open; only PopUpAccept sets
						// timeScale back to 1.
						Time.timeScale = 0;
						NotificationPopup newNotification = (Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
							newNotification.name = "NotificationPopup";
							newNotification.ChangeHeader("n_header_attention",1);
							newNotification.ChangeImage("n_illust_yayo");
							newNotification.ChangeHeaderImage("");	
							newNotification.AddButton("m_btext_accept", PopUpAccept, 0, false);
							newNotification.AddTextLine("You have activated autojet control:");
							newNotification.AddTextLine("You fly all the time. Tap the screen");
							newNotification.AddTextLine("to brake and stop flying.");
							newNotification.RepositionNotification(false);
					}
				}else{
					// Mirror of the branch above, returning to mode 0 with images 2 and 3.
					if(GameObject.Find("AutoJetTutorial")) 
						(transform.parent.parent.GetComponent("AutoJetSelectTutorial") as AutoJetSelectTutorial).AutoJet(false);
					(GetComponent("Button") as Button).imgA = imagenes[2];
					(GetComponent("Button") as Button).imgB = imagenes[3];
					info.usuario.control_type = 0;
					info.usuario.guardar = "OK";
					autoJet = false;
					
					if(GameObject.Find("mainmenu_beeprofile")){
						Time.timeScale = 0;
						NotificationPopup newNotification2 = (Instantiate(Resources.Load("Notification/NotificationPopup")) as GameObject).GetComponent("NotificationPopup") as NotificationPopup;
							newNotification2.name = "NotificationPopup";
							newNotification2.ChangeHeader("n_header_attention",1);
							newNotification2.ChangeImage("n_illust_yayo");
							newNotification2.ChangeHeaderImage("");	
							newNotification2.AddButton("m_btext_accept", PopUpAccept, 0, false);
							newNotification2.AddTextLine("You have activated normal control:");
							newNotification2.AddTextLine("Touch the screen to accelerate.");
							newNotification2.RepositionNotification(false);
					}
				}
				pulsacion = false;
			}	
	}
	
	
	public virtual void PopUpAccept(){
		// Finds the popup by the name given at creation, so both places must use the same name.
		Destroy(GameObject.Find("NotificationPopup"));
		Time.timeScale = 1;
	}
}
