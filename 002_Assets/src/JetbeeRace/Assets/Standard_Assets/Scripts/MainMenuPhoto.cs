/*
 * Photo button of the main menu. When LocalInfo allows it, a click records the first visit,
 * removes the new badge, and through FadeColor starts a loading screen toward the TakePhoto level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MainMenuPhoto : ButtonCallback
{
	private bool fade = false;
	
	private LocalInfo info;
	private MainMenu mainMenu;
	
	public override void Awake()
	{
		if ( GameObject.Find("Menu Principal") )
		{
			mainMenu = (GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu);
		}
		if ( GameObject.Find("LocalInfo") )
		{		
			info = (GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo);
		}
	}
	/// <summary>
	/// Plays sound 1 when accessible and sound 4 otherwise, the reverse of the multiplayer button.
	/// </summary>
	public override void  reproducirSonido(){
		if(info.EsAccesible("photo", false)){
			info.ReproducirSonido(1);
		}else{
			info.ReproducirSonido(4);
		}
	}
	public override void click(){
		if(info.EsAccesible("photo", true)){
			StartCoroutine(FadeColor());
			// The visit is recorded only when the badge is present, that is, on the first
			// accessible click after it was shown.
			if(transform.FindChild("NewAlert(Clone)")){
				GameObject.Destroy(transform.FindChild("NewAlert(Clone)").gameObject);
				info.usuario.SetVisited(FirstVisit.Photo);
			}
		}
	}

	/// <summary>
	/// Lookups are retried here because the objects may not have existed at Awake; without
	/// LocalInfo the badge logic is skipped.
	/// </summary>
	public override void OnEnable(){
		if ( !mainMenu && GameObject.Find("Menu Principal") )
		{
			mainMenu = (GameObject.Find("Menu Principal").GetComponent("MainMenu") as MainMenu);
		}
		if ( !info && GameObject.Find("LocalInfo") )
		{		
			info = (GameObject.Find("LocalInfo").GetComponent("LocalInfo") as LocalInfo);
		}
		if ( !info )
		{
			return;
		}

		if(info.EsAccesible("photo", false) && info.usuario.HasAlreadyVisited( FirstVisit.Photo ) == 0){
			if(!transform.FindChild("NewAlert(Clone)")){
				GameObject newAlert = (GameObject)(Instantiate(Resources.Load("NewAlert")) as GameObject);
				newAlert.transform.parent = gameObject.transform;
				newAlert.transform.localPosition = new Vector3(0.3f,0.5f,-1);
			}
		}
	}
	
	public virtual IEnumerator FadeColor(){
		info.level_should_load = "TakePhoto";
		info.setDestiniLoad(TiposPantallas.MenuPrincipalPhoto);
		yield return StartCoroutine(info.loadingScreen("Blanco", string.Empty, false, false));
	}
}
