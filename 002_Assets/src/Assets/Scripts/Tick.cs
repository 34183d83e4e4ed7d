/*
 * An enemy that picks the nearest Player-tagged object, turns to face it and hops at it with a
 * physics impulse. A water bubble can catch it, after which it rides that bubble and may award
 * points. Start runs init, which waits for a Player-tagged object, so Update guards every use of
 * player. Update chases while pegado is false; once OnCollisionEnter parents the tick to a bubble,
 * Update pulls it to the bubble's centre and starts Agarrado, whose timer ends in Soltar. Soltar
 * is the only place that clears pegado, returning the tick to chasing.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Tick : MonoBehaviour {
	
	/// <summary>
	/// Update starts a jump only when the target is strictly closer than this.
	/// </summary>
	public float jump_distance = 3f; // distancia a la que salta
	/// <summary>
	/// Salto scales the normalized jump direction to this length before multiplying it by 20.
	/// </summary>
	public float jump_force = 33f; // fuerza al saltar
	public float jump_interval = 0.5f; // tiempo entre saltos
    
    GameObject player;
    Player playerScript;

    GameObject target;
    /// <summary>
    /// Set when a bubble catches the tick; it switches Update to riding mode and makes
    /// OnCollisionEnter ignore further hits.
    /// </summary>
    bool pegado;
    /// <summary>
    /// Set at the start of Salto so Update does not launch a new jump each frame while the target
    /// stays in range.
    /// </summary>
    bool salto;
    /// <summary>
    /// Read by Salto to choose the held animation over the landing one if the tick was grabbed
    /// mid-jump.
    /// </summary>
    bool agarrado;

    Animacion animacion;
	
    public virtual void Start () {
		animacion = (Animacion) gameObject.GetComponent(typeof(Animacion));
		StartCoroutine(init());
	}
	
	/// <summary>
	/// Polls once per frame until a Player-tagged object exists, then caches it as the local
	/// player.
	/// </summary>
	IEnumerator init () {
	    while (!GameObject.FindWithTag("Player")) {
			yield return null;
		}
		player = GameObject.FindWithTag("Player");
	    playerScript = player.GetComponent("Player") as Player;
		salto = false;
	}
	
	// Actualizar una vez por fotograma
	
	public virtual void Update () {
    	// Anything that falls below y = -10 is treated as lost and destroyed.
    	if (transform.position.y < -10) {
    		Destroy(gameObject);
    	}
    	
    	if (!pegado) {
	        // An empty name is used when there is no Creador, so no player name matches it and no
	        // target is excluded.
	        string creador = ((bool) GetComponent("Creador")) ? ((Creador) GetComponent("Creador")).ObtenerNombre() : "";
	        GameObject[] targets = GameObject.FindGameObjectsWithTag("Player");
	        for (int i = 0; i < targets.Length; i++) {
	            if (creador == targets[i].name || (player && targets[i] == player && ((Player) targets[i].GetComponent(typeof(Player))).GetGhostMode()))continue;
	            // The target field persists between frames, but its distance is measured again
	            // each time, so it ends up as the nearest remaining candidate.
	            if (!(target) || Vector3.Distance(target.transform.position,transform.position) > Vector3.Distance(targets[i].transform.position,transform.position))
	                    target = targets[i];
	        }
	        if (target) {
	            // Mirrors the sprite through the sign of scale.x: -2 when the target is to the
	            // right, 2 otherwise.
	            if (target.transform.position.x > transform.position.x) {
	                Vector3 scale = transform.localScale;
	                scale.x = -2;
	                transform.localScale = scale;
	            } else {
	                Vector3 scale = transform.localScale;
	                scale.x = 2;
	                transform.localScale = scale;
	            }
	            if (!salto && target && Vector3.Distance(target.transform.position,transform.position) < jump_distance) {
	                // Only the cached local player, when not in ghost mode, triggers a jump; any
	                // other target in range just plays the idle range.
	                if (creador != target.name && player && target == player && !((Player) target.GetComponent(typeof(Player))).GetGhostMode())
	                    StartCoroutine(Salto());
	                else animacion.CambiarAnimacion(0,3);
	            }
	    
	        }
    	}
    	else {
            // A bubble power-up on the carrier or ghost mode on the target frees the tick at once.
            if (((PowerUpManager) transform.parent.GetComponent(typeof(PowerUpManager))).HasBubble() || (player && target == player && ((Player) target.GetComponent(typeof(Player))).GetGhostMode())) {
                Soltar();
            }
            // MoveTowards stops exactly on the goal, so y reaches exactly 0 and the equality test
            // on the next line can succeed.
            if (transform.parent) transform.localPosition = Vector3.MoveTowards(transform.localPosition,new Vector3(0,0,-0.2f),Time.deltaTime*1.75f);
            // Compares with the same 7 that Agarrado passes to CambiarAnimacion.
            if (transform.localPosition.y == 0 && animacion.imagenInicial != 7) {
            	StartCoroutine(Agarrado());
            }
            
    	}
	  }

	public virtual IEnumerator OnCollisionEnter (Collision colision) {
        // Runs as a coroutine so it can wait; it only reacts to bubble clones while the tick has a
        // parent and is not already stuck.
        if (pegado || !transform.parent || colision.gameObject.name != "bolawater(Clone)") yield break;
        PowerUpManager pupm = ((PowerUpManager) transform.parent.GetComponent(typeof(PowerUpManager)));
        pupm.Steamed();
        // Steamed is called before and after a 0.4 s wait; the tick is caught only if the second
        // call returns true, otherwise it is released.
        yield return new WaitForSeconds(0.4f);
        if (pupm.Steamed() == true)
        {
            Creador will = ((Creador)((GameObject)colision.gameObject).GetComponent(typeof(Creador)));
            // Bubbles above y = 0 do not catch the tick.
            if (will.transform.position.y > 0) yield break;
            string name = "<Por Defecto>";
            if (transform) name = transform.name;
            // The bubble is detached from its own parent before the tick is parented to it, so the
            // tick follows only the bubble.
            if (colision.transform) colision.transform.parent = null;
            transform.parent = colision.transform;
            transform.localPosition = Vector3.zero;
            pegado = true;
            transform.FindChild("Humo/Scene Root/FX/0 Orientation/az1").GetComponent<ParticleAnimator>().colorAnimation[1] = Color.white;
            transform.FindChild("Humo/Scene Root/FX/0 Orientation/az2").GetComponent<ParticleAnimator>().colorAnimation[1] = Color.white;
            transform.FindChild("Humo/Scene Root/FX/0 Orientation/az3").GetComponent<ParticleAnimator>().colorAnimation[1] = Color.white;
            transform.FindChild("Humo/Scene Root/FX/0 Orientation/az4").GetComponent<ParticleAnimator>().colorAnimation[1] = Color.white;
            transform.FindChild("Humo/Scene Root/FX/0 Orientation/az5").GetComponent<ParticleAnimator>().colorAnimation[1] = Color.white;
            transform.FindChild("Humo/Scene Root/FX/0 Orientation/1 Emiter/particle1").GetComponent<ParticleAnimator>().colorAnimation[2] = Color.white;
            transform.FindChild("Humo/Scene Root/FX/0 Orientation/2 Emiter/particle2").GetComponent<ParticleAnimator>().colorAnimation[2] = Color.white;
            transform.FindChild("Salida 1").gameObject.SetActive(false);
            transform.FindChild("Salida 2").gameObject.SetActive(false);
            // Kinematic mode stops physics from pulling the tick away while Update moves it to the
            // bubble's centre.
            if (transform) transform.rigidbody.isKinematic = true;
            animacion.CambiarAnimacion(8,8);
            // Points are given only to a named creator, only when neither player is a guest, and
            // only when a score preference is nonzero.
            if (!((Creador)((GameObject)colision.gameObject).GetComponent(typeof(Creador))))
		        print("Error: No se encontró el GameObject creador de sí mismo!");
		    else if (((Creador)((GameObject)colision.gameObject).GetComponent(typeof(Creador))).ObtenerNombre() != "Por Defecto"
		    		&& transform.tag != "PlayerWater"
		    		&& PlayerPrefs.GetInt("1PGuest", 0) == 0
		    		&& PlayerPrefs.GetInt("2PGuest", 0) == 0
		    		&& (PlayerPrefs.GetInt("Score", 0) != 0 || PlayerPrefs.GetInt("Score2", 0) != 0)
		    		) {
		        // A tick whose name begins with the bubble owner's name counts as that player's
		        // own and scores nothing.
		        if (name.StartsWith(((Creador)((GameObject)colision.gameObject).GetComponent(typeof(Creador))).ObtenerNombre()))
		            print("Un jugador no puede atrapar sus propias burbujas!");
		        else {
		            GameObject owner = GameObject.Find(((Creador)((GameObject)colision.gameObject).GetComponent(typeof(Creador))).ObtenerNombre());
		            if (!((GameObject)owner))
		    		print("Error: El dueño de la burbuja fue descalificado!");
		            else {
		                Jugador jugador = ((Jugador)(object) owner.GetComponent(typeof(Jugador)));
		                if (jugador == null) print("Error: Jugador no encontrado!");
		                else { 
		                	jugador.puntos += 25; 
		                	jugador.anadirpts = "+25"; 
		                	if(((Player)((GameObject)colision.gameObject).GetComponent(typeof(Player))).pressingKeyboard)
		                		GameObject.Find("speech").GetComponent<Speech>().AddScore(25, (((Player) colision.gameObject.GetComponent(typeof(Player))).pressingKeyboard)?1:2,((GameObject)colision.gameObject).name);
		                }
		            }
		        }
		    }
		    else if (!(transform.tag != "Player" || (PlayerPrefs.GetInt("Score", 0) != 0 && IntegratedSpeech.Instance.Recognizing))) {
	        	// Bubbles with Derecha in their name credit player 2; all others credit player 1.
	        	if(colision.gameObject.name.Contains("Derecha"))
			       	GameObject.Find("speech").GetComponent<Speech>().AddScore(25, 2, GameObject.Find(((Creador)((GameObject)colision.gameObject).GetComponent(typeof(Creador))).ObtenerNombre()).name);
			   	else
			       	GameObject.Find("speech").GetComponent<Speech>().AddScore(25, 1, GameObject.Find(((Creador)((GameObject)colision.gameObject).GetComponent(typeof(Creador))).ObtenerNombre()).name);
		    }
		    
        }
		else Soltar();
    }
    
    public virtual IEnumerator Salto () {
     	salto = true;
    	if(!animacion) animacion = (Animacion) gameObject.GetComponent(typeof(Animacion));
    	animacion.CambiarAnimacion(4,4);
    	yield return new WaitForSeconds(0.2f);
		// Example: a target 3 units to the right gives (6,0,0), then (6,15,0) after the lift,
		// normalized to about (0.37,0.93,0), times 33 gives (12.3,30.6,0), and the impulse is
		// about (245,613,0); nearer targets jump more steeply.
		Vector3 cur_jump_force = (target.transform.position - transform.position) * 2f;
		cur_jump_force.z = 0;
		cur_jump_force.y += 15;
		cur_jump_force.Normalize();
		cur_jump_force *= jump_force;
		rigidbody.AddForce(cur_jump_force * 20, ForceMode.Impulse);
    	if(!agarrado)
    		animacion.CambiarAnimacion(5,6);
    	else animacion.CambiarAnimacion(7,7);
	}
	
	/// <summary>
	/// Holds the grabbed pose for five seconds, then lets go through Soltar.
	/// </summary>
	public virtual IEnumerator Agarrado () {
    	agarrado = true;
    	animacion.CambiarAnimacion(7,7);
    	yield return new WaitForSeconds(5);
    	Soltar();
	}
	
	/// <summary>
	/// Restores physics and unparents the tick, so Update goes back to chasing on the next frame.
	/// </summary>
	public virtual void Soltar () {
    	pegado = false;
    	agarrado = false;
		rigidbody.isKinematic = false;
		transform.parent = null;
    	animacion.CambiarAnimacion(5,6);
	}
}
