/*
 * Friends panel that asks the server for friends' games and fills its slots from the JSON reply.
 * On enable it builds one friend request from the stored friend codes and sends it. StartLoad
 * fills the slots, shows a loading screen, waits twenty seconds and sends the same request again.
 * UpdateSlots turns each game entry into a Game record. It then walks the child slots named
 * GameInCurse in order, giving the nth slot the nth game or marking it empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class MenuMultiFriends : MonoBehaviour{

	private LocalInfo info;
	private Conexion conexion;
	private string peticionRefresco;

	public virtual void OnEnable(){
		info = GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo)) as LocalInfo;
		conexion = GameObject.Find("multiplayerConnection").GetComponent(typeof(Conexion)) as Conexion;
		
		peticionRefresco =  "/FRIEND#";
		
		// With friend codes a, b and c the request becomes /FRIEND#a:b:c; with no friends it stays
		// /FRIEND#.
		for(int i=0; i<info.amigos.Count; i++){
			peticionRefresco += (info.amigos[i] as Amigo).codigo;
			
			if(i!=info.amigos.Count-1) peticionRefresco+=":";
		}
		conexion.enviar(peticionRefresco);
		
		
	}

	public virtual void Update () {
	}

	public virtual IEnumerator StartLoad(Dictionary<string, object> json){
		// UpdateSlots is started without being awaited, so slot filling runs alongside the loading
		// screen.
		StartCoroutine(UpdateSlots(json));
		yield return StartCoroutine(info.loadingScreen(string.Empty,"Blanco"));

		yield return new WaitForSeconds(20);
		conexion.enviar(peticionRefresco);
	}

	public virtual IEnumerator UpdateSlots(Dictionary<string, object> json){	
		UnityScript.Lang.Array games = new UnityScript.Lang.Array();
		//init juegos
		int count_child=0;
		// Each entry's codigo, nombre, img and capacidad are cast to string, so any non-string
		// value throws here.
		foreach(Dictionary<string, object> jgame in (IEnumerable)json["games"]){
			
			Game game = new Game();
			game.id = (string)jgame["codigo"];
			game.nombre = (string)jgame["nombre"];
			game.img = (string)jgame["img"];
			game.capacidad = (string)jgame["capacidad"];
			games.push(game);
			count_child++;
		}
		
		count_child=0;
		//asignacion de juegos
		foreach(Transform child in transform){
			if(child.gameObject.name == "GameInCurse"){
				if(games.length>count_child){
					
					((child.FindChild("Name").GetComponent(typeof(TextMesh)) as TextMesh)).text = (games[count_child] as Game).nombre;
					((child.FindChild("Capacity").GetComponent(typeof(TextMesh)) as TextMesh)).text = (games[count_child] as Game).capacidad;		
					
					// Waits for the thumbnail to load before moving on, so slots are filled one
					// after another.
					yield return StartCoroutine(conexion.UpdatePlayerThumb(child.gameObject, (games[count_child] as Game).img));
					
					(child.FindChild("bt_join").GetComponent(typeof(MenuMultiSendAndLoad)) as MenuMultiSendAndLoad).room_code = (games[count_child] as Game).id;
					
					// Switching the slot off and on again reactivates its whole hierarchy,
					// including the image and join button that an earlier empty pass hid.
					LocalInfo.MutantSetActiveRecursively(child.gameObject, false);
					LocalInfo.MutantSetActiveRecursively(child.gameObject, true);
				}
				else{//si no hay juegos
					// An empty slot shows the localized Available text, falling back to the
					// English word, and hides its image and join button.
					string disponible = TextManager.GetText("Available");
					if(string.IsNullOrEmpty(disponible)) disponible = "Available";
					((child.FindChild("Name").GetComponent(typeof(TextMesh)) as TextMesh)).text = disponible;
					
					((child.FindChild("Capacity").GetComponent(typeof(TextMesh)) as TextMesh)).text = "0/8";
					
					LocalInfo.MutantSetActiveRecursively(child.FindChild("player_img").gameObject, false);
					LocalInfo.MutantSetActiveRecursively(child.FindChild("bt_join").gameObject, false);
				}
				count_child++;
			}
			
		}
		

	}
}
