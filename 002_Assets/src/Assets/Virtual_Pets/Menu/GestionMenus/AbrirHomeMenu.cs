using System;
using UnityEngine;

[Serializable]
	public class AbrirHomeMenu : ButtonCallback {
	
	public MenuCasa menu;
	private LocalInfo info;
	
	// Use this for initialization

	public virtual void Awake () {
		
		// Needs an object named LocalInfo in the scene when Awake runs.
		info = (LocalInfo) GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
	}
	
	public override void reproducirSonido(){
		info.ReproducirSonido(1);
	}
	
	public override void click(){
		
		// cuando toco un menu, si tenia una notificacion pendiente la destruyo.
		if(transform.FindChild("NewAlert(Clone)")) Destroy(transform.FindChild("NewAlert(Clone)").gameObject);
		
		
		// The coroutine runs on this button, so it stops if the button is disabled or destroyed.
		StartCoroutine(((MenuPrincipalHome) GameObject.Find("MenuPrincipalHome").GetComponent(typeof(MenuPrincipalHome))).AbrirMenu(this.menu));
	}
}
