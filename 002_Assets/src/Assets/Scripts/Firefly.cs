/*
 * Drives a firefly that, once the player comes within active_distance, follows the player by
 * parenting itself to the main camera. While following, it flies to the nearest object on layer 12
 * or circles the player, and lights the NightZone it has entered. It then dies after alive_time,
 * or at once when another firefly starts following. Dead fireflies drift down-right and are
 * destroyed below the view. Layer-12 or Diamante objects it touches are passed on to the Player
 * object's handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Firefly : MonoBehaviour
{
	AnimacionSheet anim;
	
	public float active_distance = 5;
	GameObject target;
	Player player;
	NightZone night;
	bool bfirstTime;
	bool bIsFollowing;
	bool bIsDead;
	
	public float light_radius_active = .12f;
	
	/// <summary>
	/// Added to light_radius_active to give the outer radius passed to SetLightZone; with the
	/// defaults the light spans .12 to .27.
	/// </summary>
	public float light_fade_active = .15f;
	
	/// <summary>
	/// Seconds of following before death; read only when StartFollowing begins, and zero or less
	/// means no timed death.
	/// </summary>
	public float alive_time = 8;
		
	public float tingle_radio = 2;
	
	public float tingle_radio_randomness = .1f;
	
	public float tingle_speed = 12;
		
	public float item_found_speed = 15;
	
	float tingle_angle = 90;
	
	float tingle_dist;
	
	float time_last_change;
	
	Vector3 fly_point;
	
	// Use this for initialization
	void Start () 
	{
		anim = (AnimacionSheet)GetComponent (typeof(AnimacionSheet));
		anim.SetAnimation("i_firefly_");	
	}
	
	public virtual void UpdateTinglePoint () 
	{
		// A new orbit point is picked only after the current one around the player is reached.
		// Example: angle 90 becomes 110 and, with radius 2 and randomness .1, the distance lands
		// in [1.95, 2.05).
		if((Vector2.Distance (transform.position , fly_point + player.transform.position) < 0.05f))
		{	
			// Calcular la posicion de vuelo aleatoriamente
			time_last_change = Time.time;
			tingle_angle += 20;
			if(tingle_angle > 360)
				tingle_angle -= 360;
			tingle_dist = tingle_radio + (Random.value - .5f)*tingle_radio_randomness;
			fly_point = Mathf.Sin(tingle_angle * Mathf.Deg2Rad) * Vector3.up * tingle_dist + 
				Mathf.Cos(tingle_angle * Mathf.Deg2Rad) * Vector3.right * tingle_dist;
			// Asegurar de tener la z acorde para verla en la capa delantera
			fly_point.z = transform.position.z;
		}	
	}
	
	// Update is called once per frame
	public virtual void Update () 
	{
		// Until a trigger contact sets it, the player is looked up by the name the Creador
		// component returns.
		if(!player)
		{
			Creador nombre = (Creador)GetComponent(typeof(Creador));
			if(nombre)
			{
				GameObject temp = GameObject.Find(nombre.ObtenerNombre());
				if(temp)
					player = (Player)temp.GetComponent(typeof(Player));
			}
		}
		
		if(bIsDead)
		{
			// Destroyed only once it is below the bottom edge of the orthographic camera view.
			if(transform.position.y < Camera.mainCamera.transform.position.y - Camera.mainCamera.orthographicSize) 
				Destroy (gameObject); 
		}
		if(bIsFollowing && night)
		{
			night.SetLightZone(light_radius_active, light_radius_active + light_fade_active);
			// A dying firefly switches the night light off and drops the zone, so the light is not
			// set again.
			if(bIsDead)
			{
				night.SetLightZone(0,0);
				night = null;
			}
		}
		
		if(!bIsFollowing && !bIsDead)
		{
			if(player)
			{
				// controlar distancia con diferencia
				bIsFollowing = Vector2.Distance(
				new Vector2(player.gameObject.transform.position.x ,player.gameObject.transform.position.y) , new Vector2(transform.position.x,transform.position.y)) < active_distance;
				
				if(bIsFollowing)
				{
					// Only one firefly follows at a time: any other one already following is
					// killed.
					GameObject[] Fireflies = GameObject.FindGameObjectsWithTag("Firefly");
					for(int count = 0; count < Fireflies.Length; count++)
					{
						Firefly temp = Fireflies[count].GetComponent("Firefly") as Firefly;
						if(Fireflies[count] != gameObject && temp.IsFollowing() )
							temp.SetDeadFirefly();
					}
					StartCoroutine(StartFollowing());
				}
			}
		}
		
		if(bIsDead)
		{
			// mover hasta perder de vista
			transform.position = Vector3.MoveTowards(transform.position, 
				transform.position + new Vector3(20,-20,0) , Time.deltaTime * tingle_speed);
			transform.position = new Vector3(transform.position.x , transform.position.y , -.5f);
		}else
		{
			if(bIsFollowing)
			{
				// Outside a night zone, or while the player is outside it, it heads for the
				// nearest layer-12 object, cached in target.
				if(!night || (night && !night.HasPlayerInside()) )
				{
					if(!target)
						target = FindGameObjectWithLayer(12);
					if(target)
						transform.position = Vector3.MoveTowards(transform.position, 
						target.transform.position , Time.deltaTime * item_found_speed);
					transform.position = new Vector3(transform.position.x , transform.position.y , -.5f);
				}

				// Circles the player inside a night zone or when no target exists, so both moves
				// can apply in one frame.
				if(night || !target)
				if(player)
				{
					transform.position = Vector3.MoveTowards(transform.position, 
					fly_point + player.transform.position , Time.deltaTime * tingle_speed);
					// Animar el punto de vuelo
					UpdateTinglePoint();
				}
			}
		}
	}
	
	public GameObject FindGameObjectWithLayer (int layer) {
	    GameObject[] goArray = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));
	    GameObject goReturn   = null;
	    for (int i = 0; i < goArray.Length; i++) {
	        if (goArray[i].layer == layer) {
	          	// Keeps the nearest match; returns null when no active object is on the layer.
	          	if(!goReturn || Vector3.Distance(goReturn.transform.position , transform.position) > Vector3.Distance(goArray[i].transform.position , transform.position))
					goReturn = goArray[i];
	        }
	    }
	    return goReturn;
	}
	
	public virtual void OnTriggerEnter(Collider other) 
	{
		// si el jugador actual es el jugador que eligio el personaje
		if(!bfirstTime && other.name == "Player")
		{
			// Set once, so the sound at index 22 plays only on the first contact with the object
			// named Player.
			bfirstTime = true;
			player = (Player)other.gameObject.GetComponent(typeof(Player));
			player.PlaySound(player.object_sounds[22], this.transform);
		}
		
		if(other.CompareTag("Night"))
		{
			night = (NightZone)other.GetComponent("NightZone");	
		}else
		if(other.gameObject.layer == 12 || other.gameObject.CompareTag("Diamante"))
		{
			GameObject playerObject = GameObject.Find("Player") as GameObject;
			
			if(playerObject) 
			{
				// Objects the firefly touches go to the trigger handlers of the object named
				// Player.
				StartCoroutine(((Player)playerObject.GetComponent(typeof(Player))).OnTriggerEnter(other));
				((PowerUpManager)playerObject.GetComponent(typeof(PowerUpManager))).OnTriggerEnter(other);
			}

		}
	}
	
	public virtual IEnumerator StartFollowing()
	{
		// Parenting to the camera carries the firefly along with the view; tingle_dist is still
		// zero on the first follow, so the first fly point is the player's own position.
		transform.parent = Camera.mainCamera.transform;
		// fijar z = -0.5
		transform.position = new Vector3(transform.position.x , transform.position.y, -.5f);
		// definir punto de vuelo
		fly_point = Mathf.Sin(tingle_angle * Mathf.Deg2Rad) * Vector3.up * tingle_dist + 
				Mathf.Cos(tingle_angle * Mathf.Deg2Rad) * Vector3.right * tingle_dist;
		// animacion de follow
		anim.SetAnimation("firefly_");
		if(alive_time > 0)
		{
			yield return new WaitForSeconds(alive_time);
			bIsDead = true;
		}
	}
	
	public virtual void AddAliveTime(float time) {alive_time = time;}
	
	public virtual bool IsFollowing() { return bIsFollowing;}
	
	/// <summary>
	/// Negative alive_time keeps a later StartFollowing from scheduling death; clearing
	/// bIsFollowing stops following and the light update.
	/// </summary>
	public virtual void SetDeadFirefly() {alive_time = -1; bIsDead = true; bIsFollowing = false;}
}
