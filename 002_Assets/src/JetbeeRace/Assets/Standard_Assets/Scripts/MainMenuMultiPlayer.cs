/*
 * Handles the online multiplayer button. A click checks access and connectivity, then connects at
 * once unless bodies, trails or any cup's races are missing locally; in that case it opens a popup
 * offering to download them. Accepting runs downloadAll, which fetches everything in sequence and
 * connects only if a recheck finds all content present. conectar shows a loading screen, switches
 * to the connecting menu, creates one named connection object and starts the search. OnEnable
 * marks the button as new or locked and shows the helper hand only while multiplayer is accessible
 * and unvisited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MainMenuMultiPlayer : ButtonCallback
{
	private MainMenu mainMenu;
	private LocalInfo info;
	public GameObject multiplayer_object;
	private GameObject DedoAyuda;
	public override void  reproducirSonido(){
		if(info.EsAccesible("multiplayer", false)){
			info.ReproducirSonido(4);
		}else{
			info.ReproducirSonido(1);
		}
	}
	public override void  click(){
		MainMenuMultiPlayer self = this;
		if(!info.EsAccesible("multiplayer", true)) return;
		if(info.tieneInternet(true)){
			if(transform.FindChild("NewAlert(Clone)")){
				GameObject.Destroy(transform.FindChild("NewAlert(Clone)").gameObject);
			}
			bool hasBodies = info.HasAllBodiesInLocal();
			bool hasTrails = info.HasAllTrailsInLocal();
			bool hasRaces = true;
			float downloadSize = 0;
			for(int i = 0;i < info.jetbee_cups.Length;i++){
				if(!info.HasAllRacesInLocal(i)){
					hasRaces = false;
					// Each cup with missing races adds 14 to the size shown in the popup, and each
					// pending DLC then adds 0.28. For example, two cups and 10 pending give 28 +
					// 2.8 = 30.8.
					downloadSize += 14;
				}
			}
			info.setDestiniLoad(TiposPantallas.MenuMultiplayer);
			if(hasTrails==true && (hasBodies!=false && hasRaces!=false)){
				StartCoroutine(self.conectar());
			}else{
				NotificationPopup popup = (NotificationPopup)(((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup"))) as GameObject).GetComponent(typeof(NotificationPopup));
				// Renamed so that ApceptDownload and CancelDownload can find and destroy the popup
				// by name.
				popup.name = "NotificationPopup";
				popup.ChangeHeader("n_header_attention", 1);
				popup.ChangeImage("n_illust_paquete");
				popup.AddButton("m_btext_accept", ApceptDownload, 0, false);
				popup.AddButton("home_ranking_but_cancel", CancelDownload, 0, false);
				string message = TextManager.GetText("You need to download new content\nto access this option (#MB# MB)\nDo you want to continue?");
				if(string.IsNullOrEmpty(message)){
					message = "You need to download new content\nto access this option (#MB# MB)\nDo you want to continue?";
				}
				downloadSize += (info.DLCpendientes*0.28f);
				message = message.Replace("#MB#", downloadSize.ToString());
				popup.AddText(message);
				popup.RepositionNotification(false);
			}
		}
	}

	public virtual void ContinueMultiplayerWarning(){
		GameObject.Destroy(GameObject.Find("NotificationPopup"));
		GameObject.Destroy(GameObject.Find("FleaMarketExpress(Clone)"));
	}

	public virtual void AcceptMoreHearts(){
		info.usuario.AddHearts(1000);
		CancelMoreHearts();
	}
	
	public virtual void CancelMoreHearts(){
		GameObject.Destroy(GameObject.Find("MoreHeartsNotificationPopup"));
	}
	
	/// <summary>
	/// Lookups happen in Awake because OnEnable, which Unity calls right after Awake, already needs
	/// info.
	/// </summary>
	public override void Awake(){
		info = (GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo);
		mainMenu = (GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu);
	}
	
	public override void OnEnable(){
		MainMenuMultiPlayer self = this;
		if(info.EsAccesible("multiplayer", false) && info.usuario.HasAlreadyVisited( FirstVisit.Multiplayer ) == 0){
			if(!transform.FindChild("NewAlert(Clone)")){
				GameObject newAlert = (GameObject)(Instantiate(Resources.Load("NewAlert")) as GameObject);
				newAlert.transform.parent = gameObject.transform;
				newAlert.transform.localPosition = new Vector3(0.4f,0.5f,-1);
			}
			renderer.material.shader = Shader.Find("Custom/BeeShader");
		}
		else{
			// Reached when multiplayer is locked or already visited; it turns off blinking and
			// applies the lock shader.
			BotonParpadeante blink = (BotonParpadeante)GetComponent(typeof(BotonParpadeante));
			blink.enabled=false;
			renderer.material.shader = Shader.Find("Custom/LockShader");
		}
		self.MostrarDedo();
	}

	public virtual void ApceptDownload(){
		GameObject.Destroy(GameObject.Find("NotificationPopup"));
		StartCoroutine(downloadAll());
	}
	
	public virtual void CancelDownload(){
		GameObject.Destroy(GameObject.Find("NotificationPopup"));
		// Clearing the pending DLC count means the next popup's size counts only missing cups.
		info.DLCpendientes=0;
	}
	
	public virtual IEnumerator downloadAll(){
		MainMenuMultiPlayer self = this;
		yield return StartCoroutine(self.info.loadingScreen("Blanco", string.Empty, false, false));
		yield return StartCoroutine(self.info.CheckCustomsBodiesDownload());
		yield return StartCoroutine(self.info.CheckCustomsTrailsDownload());
		for(int i = 0;i < self.info.jetbee_cups.Length;i++){
			yield return StartCoroutine(self.info.CheckRacesDownload(i));
		}
		yield return null;
		bool hasBodies = self.info.HasAllBodiesInLocal();
		bool hasTrails = self.info.HasAllTrailsInLocal();
		bool hasRaces = true;
		float downloadSize = 0;
		for(int i = 0;i < self.info.jetbee_cups.Length;i++){
			if(!self.info.HasAllRacesInLocal(i)){
				hasRaces = false;
				downloadSize += 14;
			}
		}
		// If content is still missing after the downloads, the coroutine ends without connecting
		// or reopening the popup.
		if(hasTrails && (hasBodies && hasRaces)){
			StartCoroutine(self.conectar());
		}
	}
	
	private IEnumerator conectar(){
		// A loading screen is started only when LocalInfo is not already showing one.
		if(!info.loading_screen) yield return StartCoroutine(info.loadingScreen("Blanco", string.Empty));
		mainMenu.StartCoroutine(mainMenu.GoToMenu("MultiplayerConecting"));
		// The name check keeps a single connection object even if conectar runs again.
		if(!GameObject.Find("multiplayerConnection")){
			GameObject conexion = (GameObject)(Instantiate(multiplayer_object));
			conexion.name = "multiplayerConnection";
		}
		mainMenu.StartCoroutine(mainMenu.findMultiplayer(true));
	}
	
	private void MostrarDedo(){
		if ( !DedoAyuda )
		{
			DedoAyuda = transform.FindChild("Mano Multiplayer").gameObject;
		}
		bool mostrar = false;
		if(info.EsAccesible("multiplayer", false) && info.usuario.HasAlreadyVisited( FirstVisit.Multiplayer ) == 0)
		{
			mostrar = true;
		}
		// The hand's activation changes only when the desired state differs, so repeated OnEnable
		// calls leave it alone.
		if(mostrar && !DedoAyuda.activeInHierarchy)
		{
			LocalInfo.MutantSetActiveRecursively(DedoAyuda,true);
		}
		else if(!mostrar && DedoAyuda.activeInHierarchy)
		{
			LocalInfo.MutantSetActiveRecursively(DedoAyuda,false);
		}
	}
}
