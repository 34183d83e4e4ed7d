/*
 * A How To Play button that shows a loading screen straight away when the scene content is local.
 * If the content is missing and there is internet, it shows a download popup and waits on the
 * public waiting flag. That flag is cleared by CancelDownload, or by DownloadScene after its
 * loading screen and scene download finish. The first button press of a run is logged once.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class MainMenuGoHowToPlay : ButtonCallback{
	
	private bool fade=false;
	private LocalInfo info;
	public bool waiting=false;

	public override void Awake(){
		info=(LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
	}
	
	public override void reproducirSonido(){
		info.ReproducirSonido(1);
	}
	
	public override void click(){
		// The event is logged only when num_ejecuciones_date is 1. FirstButtonPressed then stops
		// any further logging.
		if(info.num_ejecuciones_date==1 && !info.FirstButtonPressed){
			FlurryUnityPlugin.LogEventWithParams("First button pressed", "HowToPlay", "button");
			info.FirstButtonPressed=true;
		}
		if(!fade){
			fade=true;
			StartCoroutine(FadeColor());
		}
	}
	
	public virtual IEnumerator FadeColor(){
		info.level_should_load="HowToPlay";
		// If the content is missing and there is no internet, nothing loads, and fade is reset so
		// the button can be pressed again.
		if(!info.IsSceneContentInLocal(info.level_should_load)){
			if(info.tieneInternet(true)){
				NotificationPopup new_popup = ((GameObject)Instantiate(Resources.Load("Notification/NotificationPopup"))).GetComponent("NotificationPopup") as NotificationPopup;
				new_popup.name="NotificationPopup";
				new_popup.ChangeHeader("n_header_attention",0);
				new_popup.ChangeImage("n_illust_paquete");
				new_popup.AddButton("m_btext_accept",ApceptDownload,0,false);
				new_popup.AddButton("home_ranking_but_cancel",CancelDownload,0,false);
				string text=TextManager.GetText("You need to download new content\nto access this option (#MB# MB)\nDo you want to continue?");
				if(string.IsNullOrEmpty(text))
					text="You need to download new content\nto access this option (#MB# MB)\nDo you want to continue?";
				// The #MB# placeholder always becomes the fixed size 2.7.
				text=text.Replace("#MB#","2.7");
				new_popup.AddText(text);
				new_popup.RepositionNotification(false);
				// While waiting stays true, fade also stays true, so further clicks do nothing.
				waiting=true;
				while (waiting) yield return null;
			}
		}else{
			info.setDestiniLoad(TiposPantallas.MenuPrincipalHowToPlay);
			yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty,false,false));
		}
		fade=false;
		yield break;
	}
	
	public virtual void ApceptDownload(){
		GameObject.Destroy(GameObject.Find("NotificationPopup"));		
		StartCoroutine(DownloadScene());
	}
	
	/// <summary>
	/// The loading screen starts before the scene download is checked. Clearing waiting then lets
	/// FadeColor finish.
	/// </summary>
	public virtual IEnumerator DownloadScene(){
		info.level_should_load="HowToPlay";
		info.setDestiniLoad(TiposPantallas.MenuPrincipalHowToPlay);
		yield return StartCoroutine(info.loadingScreen("Blanco",string.Empty,false,false));
		yield return StartCoroutine(info.CheckSceneDownload(info.level_should_load));
		waiting=false;
		yield break;
	}
	
	public virtual void CancelDownload(){
		GameObject.Destroy(GameObject.Find("NotificationPopup"));
		waiting=false;
	}
}
