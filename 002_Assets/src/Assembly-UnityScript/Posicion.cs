using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Posicion : MonoBehaviour 
{
	// Texturas de cada posición
	public Texture2D[] posiciones;
	
	// Variables que almacenan la posición del jugador
	private int posicionActual;
	private int posicionAnterior;
	
	// Variable que almacena si el jugador ha finalizado
	private bool goal;
	
	// Referencia al jugador 
	private Player playerScript;
	// Reproducir sonidos para cada cambio lugar
	private bool reproducirSonidos = true;
	// GameObject del player en escena
	private GameObject player;
	// Activar modo infinito
	private bool modo_infinito;
	// Referente a modo multiplayer o modo cursus(por defecto)
	private bool multiplayerMode = false;

	void Awake()
	{
		// Cargar assets localizados para UI
	    if(!modo_infinito)
	    {
			LocalInfo info = (LocalInfo)FindObjectOfType(typeof(LocalInfo));
			if(info)
			{
				for(int i=0;i<posiciones.Length;i++)
				{
					Texture2D txt = (Texture2D)Resources.Load("Localization/"+info.idioma+"/"+posiciones[i].name+"_"+info.idioma, typeof(Texture2D));
					if(txt)
						posiciones[i] = txt;
				}
			}
		}
	}

	void Start () 
	{
		GameObject p = GameObject.Find("Player");
		if(p)
			playerScript = (Player)p.GetComponent(typeof(Player));
		if(GameObject.Find("multiplayerConnection"))
			multiplayerMode = true;
		// Starting at 8 means the first place computed below 8 goes down the "place improved"
		// branch.
		posicionAnterior = 8;
	}
	
	void Update ()
	{
		// The place is first computed on the frame after the player is found.
		if(!player)
			player = GameObject.Find("Player");
		else
		{
			if(!goal)
			{

				GameObject[] player_objs = null;
				
				// The place is 1 plus the number of other players strictly higher. Ties do not
				// push the place down.
				if(multiplayerMode)
				{
					player_objs= GameObject.FindGameObjectsWithTag("Player");
					
					posicionActual = 1;
					
					for(int ap=0;ap<player_objs.Length;ap++) {
						// Comparar si cada punto verifica altura para incrementar posición actual
						if(player_objs[ap] != player)
							if(player_objs[ap].transform.position.y > player.transform.position.y) {
								posicionActual += 1;
							}
					}
				}
				else
				{
					// Only rivals with a visible renderer count. With two of them above the
					// player, the place is 3 and the texture is posiciones[2]. posiciones needs
					// one entry per possible place.
					player_objs = GameObject.FindGameObjectsWithTag("Rival");
					
					posicionActual = 1;
					
					for(int i=0;i<player_objs.Length;i++) {
						// Comparar si cada punto verifica altura para incrementar posición actual
						if(player_objs[i].renderer.enabled)
							if(player_objs[i].transform.position.y > player.transform.position.y) {
								posicionActual += 1;
							}
					}
				}	
				
				renderer.material.mainTexture = posiciones[posicionActual-1];
				
				// posicionAnterior updates even while sounds are blocked, so changes made during
				// the cooldown are never announced later.
				if(posicionActual > posicionAnterior)
			    {	
				      posicionAnterior = posicionActual;
				      if(reproducirSonidos == true)
				        StartCoroutine(ReproducirSonido(11));
			    }
			   
			    if(posicionActual < posicionAnterior)
			    {
			        posicionAnterior = posicionActual;
			        if(reproducirSonidos == true)
			        	StartCoroutine(ReproducirSonido(12));
			    }	
			}
		}
	}
	// Implementación de sonidos secuenciados
	public  IEnumerator ReproducirSonido (int valor)
	{
		// Only one place sound can play at a time, with a 3 s cooldown in scaled time.
		reproducirSonidos = false;
	    playerScript.PlaySound(playerScript.player_sounds[valor],player.transform);
	    yield return new WaitForSeconds(3);
	    reproducirSonidos = true;
	}
	
	// Devuelve la posición actual
	public int ObtenerPosicion ()
	{
		return posicionActual;
	}
		
	
	public void Goal ()
	{
		// After the goal, the place and its texture stay frozen.
		goal = true;
	}
	
	// Desactivar visualización para mutadores
	public void ModoInfinito()
	{
		renderer.enabled = false;
		modo_infinito = true;
	}
}
