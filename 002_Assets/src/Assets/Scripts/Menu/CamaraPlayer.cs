/*
 * Drives the camera in the player's home scene. Awake sizes the orthographic view from the screen
 * shape, and Update keeps looking up the "PlayerHome" player and the roof height, then turns input
 * into a fly flag for the player. FixedUpdate moves each "Plataforma" object between layers 10 and
 * 11 by its height relative to the player. LateUpdate follows the player and keeps the view inside
 * the level width and under the roof. limit_w is public and is also read by Cortinilla_Fade_Color
 * to size its curtain.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class CamaraPlayer : MonoBehaviour {
	
    public static float
        max_screen_ratio = 1.775f, //Maxima relacion de pantalla permitida (16:9)
        min_screen_ratio = 1.5f; //Minima relacion de pantalla permitida (15:10)

	private GameObject player; private Player playerScript;	

    private LocalInfo info;

    /// <summary>
    /// Sentinel meaning "roof not found yet"; Update keeps searching while it stays below -9999.9.
    /// </summary>
    private float tope_superior = -10000;

    public float limit_w;

    private JoystickController joystick; 
    public Vector2 camera_vel; float damp_time;

    public float lerp_vel = 0.33f;

    public float home_ancho_nivel = 15f;
    public void Awake() {
        // This is height over width. A 640x960 screen gives 1.5, so limit_w is 5; 768x1024 gives
        // 1.333, so limit_w is 5*1.5/1.333 = 5.625.
        float ancho = 1.0f * Screen.height / Screen.width;
        if (ancho >= min_screen_ratio) {
            limit_w = 5.0f; //Expand horizontally
        } else {
            limit_w = 5.0f * min_screen_ratio / ancho; //Expand vertically
        }
        // Keeps clamp_x in LateUpdate from going negative.
        if (home_ancho_nivel < limit_w) home_ancho_nivel = limit_w;
        // The orthographic half-width becomes limit_w; for example 5.625*1.333 gives a size of
        // 7.5.
        Camera.mainCamera.orthographicSize = limit_w * Screen.height / Screen.width; //darle tamano suficiente para que en todas las resoluciones el jugador se vea entero;
        Camera.mainCamera.nearClipPlane = -2;
    }

    // Use this for initialization
    public void Start () {
        info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent("LocalInfo");
	}	
	
	
	// Update is called once per frame
	public void Update () {
			
		// cuando se recarga el nivel cargamos el jugador y seguimos reasginandolo dentro del juego por si se pierde
		if(!player){
            if (GameObject.Find("PlayerHome"))
            {
                player = GameObject.Find("PlayerHome");
				playerScript = (Player) player.GetComponent("Player");
			}

            // Resetting the sentinel while the player is missing forces the roof to be looked up
            // again after a reload.
            tope_superior = -10000;
		}

        if (tope_superior < -9999.9f)
        {
            GameObject habitaciones = GameObject.Find("Habitaciones");
            // The top floor is NumPisos()-1, so with 3 floors the path starts "Habitacion 2".
            Transform plataforma_top = habitaciones.transform.FindChild("Habitacion " + (((CargaInicial)GetComponent(typeof(CargaInicial))).NumPisos() - 1) + "/tejado/Decorado");
            // The roof top edge is the centre y plus half the y scale.
            if (plataforma_top) tope_superior = plataforma_top.transform.position.y + plataforma_top.transform.localScale.y * 0.5f;
        }

        UpdateFly();
	}

    public void UpdateFly() {
        if ((player))
        {
            bool fly = false;

            // In mode 2 any touch keeps fly false; otherwise fly is true only while Space is up
            // and the game is not paused.
            if (info.usuario.control_type == 2)
            {
                if (Input.touchCount > 0)
                {
                    if (Time.timeScale > 0) fly = false;
                }
                else fly = !Input.GetKey(KeyCode.Space) && Time.timeScale > 0;
            }
            else if (info.usuario.control_type == 10)
            {
                if (!joystick) joystick = (JoystickController)FindObjectOfType(typeof(JoystickController));
                if (joystick) fly = joystick.GetJoystickInput().y > 0.5f;
            }
            else
            {
                if ((Input.GetKey(KeyCode.Space) || Input.touchCount > 0) && Time.timeScale > 0)
                    fly = true;
            }

            playerScript.Fly(fly);
        }
    }

    public void FixedUpdate() {
		if(player){
			GameObject[] plataformas = GameObject.FindGameObjectsWithTag("Plataforma");
			for(int i=0, n=plataformas.Length; i<n; i++){
				// Platforms more than 1 unit below the player go to layer 11, and those more than
				// 1 unit above go to layer 10; within ±1 a platform keeps its layer.
				if(player.transform.position.y > plataformas[i].transform.position.y + 1) {plataformas[i].layer = 11;}
				else if(player.transform.position.y < plataformas[i].transform.position.y -1) {plataformas[i].layer = 10;}
			}
		}
	}

    public void LateUpdate() {
		if(player && player.transform.position.z<500){
            // camera_vel holds the previous position here and becomes a velocity further down.
            camera_vel.x = transform.position.x;
            Vector2 _pp = new Vector2();
            _pp.x = player.transform.position.x;
            camera_vel.y = transform.position.y;
            _pp.y = player.transform.position.y;

            // Both ends are equal, so x is the player x whatever damp_time is.
            float x = Mathf.Lerp(_pp.x, _pp.x, damp_time);
            Vector3 posicion = transform.position;
            posicion.x = x;
            transform.position = posicion;

            if (player.transform.position.y < tope_superior)
            {
                // Starts 2 units below the player and reaches the player as damp_time nears 1,
                // since Lerp caps t at 1.
                float y = Mathf.Lerp(_pp.y - 2, _pp.y, damp_time);
                posicion = transform.position;
                posicion.y = y;
                transform.position = posicion;

                posicion = transform.position;
                // The minimum equals the value, so this only caps the camera so its top edge stays
                // under the roof.
                posicion.y = Mathf.Clamp(transform.position.y, transform.position.y, tope_superior - Camera.mainCamera.orthographicSize);
                transform.position = posicion;
            }

            // With home_ancho_nivel 15 and limit_w 5, the camera x stays within [-10, 10].
            float clamp_x = home_ancho_nivel - limit_w;

            float _x = Mathf.Clamp(player.transform.position.x, -clamp_x, clamp_x);
            posicion = transform.position;
            posicion.x = _x;
            transform.position = posicion;

            // damp_time keeps growing; at 0.33 per second the vertical offset is gone after about
            // 3 s.
            damp_time += Time.deltaTime * lerp_vel;

            // Velocity is zero when deltaTime is zero, for example while paused.
            camera_vel.x = Time.deltaTime <= 0 ? 0 : (transform.position.x - camera_vel.x) / Time.deltaTime;
            camera_vel.y = Time.deltaTime <= 0 ? 0 : (transform.position.y - camera_vel.y) / Time.deltaTime;
        } else
            camera_vel = Vector2.zero;
    }

    public IEnumerator StartHomePlayer()
    {
        if ((bool)player)
        {
            // A kinematic player gets physics back and the camera snaps to its position.
            if (player.rigidbody.isKinematic)
            {
                player.rigidbody.isKinematic = false;
                player.rigidbody.useGravity = true;
                float _x = player.transform.position.x;
                Vector3 posicion = transform.position;
                posicion.x = _x;
                transform.position = posicion;
                float _y = player.transform.position.y;
                posicion = transform.position;
                posicion.y = _y;
                transform.position = posicion;
            }
            // bee_state switches to walk only after LoadTrails finishes.
            yield return StartCoroutine(((Player)player.GetComponent(typeof(Player))).LoadTrails());
            ((Player)player.GetComponent(typeof(Player))).bee_state = BeeState.walk;
        }
    }
}
