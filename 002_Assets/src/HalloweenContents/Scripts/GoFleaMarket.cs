/*
 * A flea market menu button that, when clicked while the flea market is accessible, checks whether
 * the local shop bodies, trails and specials are complete and whether the special-offers table has
 * changed. If content is out of date and there is internet, it shows a popup and waits for the
 * player's answer. It then shows a loading screen, runs the matching checks only if the player
 * accepted, and asks the main menu to open the FleaMarket menu. The bShouldDownload field passes
 * the popup answer to the coroutine, and fade blocks repeat clicks until the coroutine ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class MainMenuGoFleaMarket : ButtonCallback{

	private bool fade=false;
	private MainMenu mainMenu;
	private LocalInfo info;
	/// <summary>
	/// Values used: -1 waits for a popup answer, 0 means nothing needed downloading, 1 means
	/// accepted, and 2 means declined or offline.
	/// </summary>
	private int bShouldDownload=-1;


	public override void Awake(){
		mainMenu=GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu;	
		info=GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo;
	}

	public override void reproducirSonido(){
		if(info.EsAccesible("flea market",false))
			info.ReproducirSonido(1);
		else
			info.ReproducirSonido(4);
	}
	
	public override void click(){
		if(info.EsAccesible("flea market",true)){			
			if(!fade){
				fade=true;
				StartCoroutine(FadeColor());
			}	
		}
	}

	/// <summary>
	/// Called by the popup's accept button. The popup is found by the name FadeColor gives it, and
	/// setting 1 ends the wait loop.
	/// </summary>
	internal void AcceptDownload(){
		GameObject.Destroy(GameObject.Find("ConfirmDownloadNotificationPopup"));
		bShouldDownload=1;
	}
	internal void DeclineDownload(){
		GameObject.Destroy(GameObject.Find("ConfirmDownloadNotificationPopup"));
		bShouldDownload=2;
	}
	public override void OnEnable(){
		// A NewAlert marker is added only when the market is accessible, the shop has not been
		// visited yet, and no marker child exists. Otherwise any existing marker is hidden.
		if(info.EsAccesible("flea market",false) && info.usuario.HasAlreadyVisited(FirstVisit.Shop)==0 && !transform.FindChild("NewAlert(Clone)")){
			GameObject tada=Instantiate(Resources.Load("NewAlert")) as GameObject;
			tada.transform.parent=this.gameObject.transform;
			tada.transform.localPosition=new Vector3(0.3f,0.3f,-1f);
		}else{
			if(transform.FindChild("NewAlert(Clone)")){
				transform.FindChild("NewAlert(Clone)").gameObject.SetActive(false);
			}
		}
	}
	
	public virtual IEnumerator FadeColor(){;
		// Starting at 0 means that, when everything is local and unchanged, the wait loop is
		// skipped.
		bShouldDownload=0;
		bool tenemosBodies=info.HasAllBodiesInLocal();
		bool tenemosTrails=info.HasAllTrailsInLocal();
		bool tenemosSpecials=info.HasAllSpecialsInLocal();
		bool CambiaHashTableWare=info.CambiaHashTableWare();
		if(CambiaHashTableWare || !tenemosBodies || !tenemosTrails || !tenemosSpecials){
			if( info.tieneInternet(false)){

				// Setting -1 holds the loop below until AcceptDownload or DeclineDownload sets 1
				// or 2.
				bShouldDownload=-1;
				NotificationPopup new_popup = ((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup"))).GetComponent("NotificationPopup") as NotificationPopup;
				new_popup.name = "ConfirmDownloadNotificationPopup";
				new_popup.ChangeHeader("n_header_attention", 0);
				new_popup.ChangeHeaderImage(string.Empty);
				new_popup.ChangeImage("n_illust_paquete");
				new_popup.AddButton("m_btext_accept", delegate {
					AcceptDownload();
				}, 0, false);
				new_popup.AddButton("m_btext_store_nothanks", delegate {
					DeclineDownload();
				}, 0, false);
				
				string text = TextManager.GetText("New content for the shop in Flea Town.");
				if(string.IsNullOrEmpty(text))
					text = "New content for the shop in Flea Town.";
				if(CambiaHashTableWare){
					text=text+"\n\nSpecial offers confirmed.";
				}
				// The size shown is DLCpendientes times 0.28 MB, so 10 pending items show as
				// 2.8MB.
				new_popup.AddTextLine(text + "(" + (info.DLCpendientes*0.28f).ToString() + "MB)");
				new_popup.AddTextLine("Should I bring it for you?");
				new_popup.RepositionNotification(false);
			}else{
				bShouldDownload=2;
			}
		}
		while(bShouldDownload<0){
			yield return null;
		}
		// When nothing will be downloaded, the pending and installed counters are reset.
		if(bShouldDownload==0 || bShouldDownload==2){
			info.DLCpendientes=0;
			info.DLCinstalados=0;
		}
		info.setDestiniLoad(TiposPantallas.MenuPrincipalFleaMarket);
		yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty,false,false));
		// Each check runs only for the condition that failed, so changed offers and missing
		// customs are handled separately.
		if(bShouldDownload==1){
			if(CambiaHashTableWare){
				yield return StartCoroutine(info.CheckSpecialOffers());
			}
			if(!tenemosBodies || !tenemosTrails || !tenemosSpecials){
				yield return StartCoroutine(info.CheckCustomsDownload());	
			}
		}
		mainMenu.StartCoroutine(mainMenu.GoToMenu("FleaMarket"));
		fade=false;
	}
}
