/*
 * Starts the tutorial on click: moves the Player to x 0, sets Time.timeScale to 0 before calling
 * Yayo.Comenzar, then destroys the parent object of this button.
 */
using UnityEngine;
using System;

[Serializable]
public class TutorialStart : ButtonCallback {



	public override void click(){
			
		
		float reinicio_posicion = 0;
		var posicionIncialPj = GameObject.Find("Player").transform.position;
		posicionIncialPj.x = reinicio_posicion;
		GameObject.Find("Player").transform.position = posicionIncialPj;
			
		var sceneYayo =  GameObject.Find("Yayo").GetComponent("Yayo") as Yayo;
		
		Time.timeScale = 0;
		sceneYayo.Comenzar();
			
		Destroy(transform.parent.gameObject);
	}
}
