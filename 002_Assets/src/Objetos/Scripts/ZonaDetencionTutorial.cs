/*
 * Trigger zone that, on the first entry of an object tagged Player, asks the scene's Yayo
 * component to pause at the object named Plataforma Especial with diametroLuz.
 */
using UnityEngine;
using System;

[Serializable]
public class ZonaDetencionTutorial : MonoBehaviour {

	public GameObject nigth;
	public Vector4 posicionLuz;

	public float diametroLuz = 0.2f;
	
	public bool interruptor;
	
	public  void OnTriggerEnter (Collider colision){
			if(colision.CompareTag("Player") && interruptor != true){
				// Set before the call so later entries are ignored; nothing here clears it again.
				interruptor = true;
				
				
				var sceneYayo =  GameObject.Find("Yayo").GetComponent("Yayo") as Yayo;
				
				sceneYayo.ZonaPause(GameObject.Find("Plataforma Especial"), diametroLuz,true);
				
				
			}
	}
}
