/*
 * Sets the control type before the tutorial starts. BotonNormal stores control_type 0 and any
 * other button stores 2; each choice is logged to Flurry and sets guardar to OK. It then calls
 * Yayo.Comenzar and destroys the parent object of this button.
 */
using UnityEngine;
using System;

[Serializable]
public class TutorialStartButton : ButtonCallback {



	public override void click(){
		
		var info = GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo)) as LocalInfo;
		if(gameObject.name == "BotonNormal") {
			FlurryUnityPlugin.LogEventWithParams("Control Type", "Normal", "Type");
			info.usuario.control_type = 0;
			info.usuario.guardar = "OK";
		}
		else {
			FlurryUnityPlugin.LogEventWithParams("Control Type", "Auto", "Type");
			info.usuario.control_type = 2;
			info.usuario.guardar = "OK";
		}
		
		var sceneYayo = GameObject.Find("Yayo").GetComponent("Yayo") as Yayo;		
		sceneYayo.Comenzar();
			
		Destroy(transform.parent.gameObject);
	}
}
